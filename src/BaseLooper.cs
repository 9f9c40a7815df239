using UnityEngine;

/// <summary>
/// While playing, runs a time from 0 to 1 that starts over every duration seconds and hands it to
/// OnUpdate.
/// </summary>
public abstract class BaseLooper : MonoBehaviour
{
	[Header("Loop Settings")]
	public float duration = 1f;

	[Header("Loop State")]
	[ReadOnly]
	public bool playing = false;
	[ReadOnly]
	public float time;

	public abstract void OnStart();
	public abstract void OnUpdate(float time);
	public abstract void OnEnd();

	public void Play()
	{
		playing = true;
		time = 0;
		OnStart();
	}

	public void Stop()
	{
		playing = false;
		OnEnd();
	}

	void Update()
	{
		if (!playing)
			return;

		time = (time + Time.deltaTime / duration) % 1f;
		OnUpdate(time);
	}
}
