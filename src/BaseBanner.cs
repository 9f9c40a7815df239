/*
 * A banner that trails a separate ghost transform. After setup it snaps to the ghost plus an
 * offset on the next Update. It then waits a random delay and slides toward the ghost at a fixed
 * speed, shaking when each move starts and ends. RemoveBanner runs the hide and pool transitions;
 * PoolBanner returns both banner and ghost to the pool and unregisters the banner from
 * PlayFieldUI.
 */
using UnityEngine;

public class BaseBanner : MonoBehaviour
{
	[Header("Display State")]
	public bool displayed;
	public bool removing;
	public bool removed;

	[Header("Ghost State")]
	public Transform ghost;
	[ReadOnly]
	public float nextMoveDelay;
	[ReadOnly]
	public bool moving;
	[ReadOnly]
	public bool teleportNextFrame;
	[ReadOnly]
	public Vector3 teleportOffset;

	[Header("Ghost Settings")]
	public float speed = 3f;
	public float maxMoveDelay = 0.4f;

	public void Shake()
	{
		Transition.Pop(this, "shake");
	}

	public void SetupBase(Transform ghost)
	{
		Transition.PopStart(this, "display");
		this.ghost = ghost;
		// The teleport is deferred to Update, which places the banner 1.5 units to the right of
		// the ghost so that its first move is visible.
		teleportNextFrame = true;
		teleportOffset = new Vector3(1.5f, 0f, 0f);
		nextMoveDelay = Randomg.Range(maxMoveDelay);
		displayed = false;
		removing = false;
		removed = false;
	}

	public void ShowBanner()
	{
		Transition.Pop(this, "display");
		displayed = true;
	}

	public void HideBanner()
	{
		Transition.Unpop(this, "display");
		displayed = false;
	}

	public void RemoveBanner()
	{
		removing = true;
		Shake();
		Transition.Unpop(this, "display");
		Transition.Unpop(this, "pool");
	}

	public void PoolBanner()
	{
		removed = true;
		Transition.PopEnd(this, "shake");
		Transition.PopStart(this, "display");
		Pool.put(ghost);
		Pool.put(this);
		SingletonBehaviour<PlayFieldUI>.Get().RemoveBanner(this);
	}

	private void Update()
	{
		// Unity's overloaded bool check also treats a destroyed ghost as missing.
		if (!ghost)
		{
			return;
		}
		if (teleportNextFrame)
		{
			base.transform.position = ghost.position + teleportOffset;
			teleportNextFrame = false;
			moving = base.transform.position != ghost.position;
			Transition.PopEnd(this, "shake");
		}
		else if (base.transform.position != ghost.position)
		{
			if (!moving)
			{
				if (nextMoveDelay > 0f)
				{
					nextMoveDelay -= Time.deltaTime;
					return;
				}
				moving = true;
				Shake();
			}
			Vector3 a = ghost.position - base.transform.position;
			// Example: speed 3 and deltaTime 0.02 give a step of 0.06. With only 0.05 left, that
			// step would overshoot, so the banner snaps onto the ghost instead.
			Vector3 b = (ghost.position - base.transform.position).normalized * speed * Time.deltaTime;
			if (b.magnitude > a.magnitude)
			{
				base.transform.position = ghost.position;
			}
			else
			{
				base.transform.position += b;
			}
		}
		else if (moving)
		{
			// Arrival draws a fresh delay, so the next move waits again before starting.
			moving = false;
			nextMoveDelay = Randomg.Range(maxMoveDelay);
			Shake();
		}
	}
}
