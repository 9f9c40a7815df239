/*
 * Fades one UI or sprite element's alpha in (pop) and out (unpop) as a BasePopper. DoPop and
 * DoUnpop stop any running sequence, record the current alpha, then start a coroutine that waits a
 * delay scaled by sibling index and drives SetPopping or SetUnpopping with a rising percent each
 * frame. Those two pass the percent through their curve and use it between a start and an end
 * value, then hand the result to SetAlpha. SetAlpha writes to the first assigned target in the
 * order canvas group, image, text, sprite renderer. Both sequences share the time field, so
 * starting one stops the other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AlphaPopper2 : BasePopper
{
	#region References
	/// <summary>
	/// Only the first non-null of these four targets is driven, checked in the order canvasGroup,
	/// image, text, spriteRenderer; if all are empty, _initialize fills them from this GameObject.
	/// </summary>
	[Header("Reference")]
	public CanvasGroup canvasGroup;

	public Image image;
	public Text text;

	public SpriteRenderer spriteRenderer;
	#endregion

#region Settings
	[Header("Forward Settings")]
	public AnimationCurve fwScaleCurve;
	/// <summary>
	/// When true, the fade starts from the alpha captured in DoPop instead of fwStart, so an
	/// interrupted fade continues from where it stopped rather than jumping.
	/// </summary>
	public bool fwCurrentAsStart;
	public float fwDelay;
	/// <summary>
	/// Extra delay per sibling index; e.g. fwDelay 0.1 and fwChildDelay 0.05 make the child at
	/// index 2 wait 0.2 seconds.
	/// </summary>
	public float fwChildDelay;
	/// <summary>
	/// Counts the child delay from the end of the parent's children: with 4 children, index 0 waits
	/// 4 times fwChildDelay and index 3 waits once.
	/// </summary>
	public bool fwInvertChildDelay;

	public float fwStart;
	public float fwEnd = 1;
	public float fwDuration = 0.5f;
	public float fwMutation;

	public bool onAwake;
	public bool onEnable;
	/// <summary>
	/// Suppresses whichever of Awake or OnEnable runs first, then clears itself.
	/// </summary>
	public bool skipFirst;
	/// <summary>
	/// Activates the GameObject in DoPop, because a coroutine cannot start on an inactive object.
	/// </summary>
	public bool enableMyself;

	[Header("Reverse Settings")]
	public AnimationCurve rvScaleCurve;
	public float rvDelay;
	public float rvChildDelay;
	public bool rvInvertChildDelay;
	public bool rvCurrentAsStart;

	public float rvStart = 1;
	public float rvEnd;
	public float rvDuration = 0.5f;
	public float rvMutation;

	public bool disableMyself;
#endregion

#region States
	/// <summary>
	/// Elapsed time of the running sequence, counting up during pop and down during unpop.
	/// </summary>
	[Header("State")]
	[ReadOnly]
	public float time;

	/// <summary>
	/// Set on the first SetAlpha or GetAlpha call, so the component lookup happens at most once.
	/// </summary>
	bool initialized = false;
	/// <summary>
	/// Alphas captured when a sequence begins; used as the start value only when the matching
	/// CurrentAsStart flag is on.
	/// </summary>
	float onPopStart;
	float onUnpopStart;

	/// <summary>
	/// Unity calls this when the component is added or reset in the editor; each direction gets its
	/// own EaseInOut curve copy.
	/// </summary>
	void Reset()
	{
		fwScaleCurve = Transition.GetAnimationCurveCopy(AnimationType.EaseInOut);
		rvScaleCurve = Transition.GetAnimationCurveCopy(AnimationType.EaseInOut);
	}

	/// <summary>
	/// Sometimes we do not know who is what!
	/// </summary>
	void _initialize()
	{
		if(initialized)
			return;
		initialized = true;

		// The lookup runs only when nothing was assigned, so a single manual reference stops
		// GetComponent from filling the other three.
		if(image == null && text == null && canvasGroup == null && spriteRenderer == null)
		{
			image = GetComponent<Image>();
			text = GetComponent<Text>();
			canvasGroup = GetComponent<CanvasGroup>();
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	void Awake()
	{
		// On an active object Awake runs before OnEnable, so skipFirst is consumed here and
		// OnEnable right after will pop if onEnable is set. Both call DoPop directly, bypassing
		// the BasePopper checks and leaving state unchanged.
		if(skipFirst)
		{
			if(debug)
				Debug.Log("MovementPopper2.Awake(); Skipping first");
			skipFirst = false;
		}
		else if(onAwake)
		{
			if(debug)
				Debug.Log("MovementPopper2.Awake(); On Awake!");
			DoPop();
		}
	}

	void OnEnable()
	{
		if(skipFirst)
		{
			if(debug)
				Debug.Log("MovementPopper2.OnEnable(); Skipping first");
			skipFirst = false;
		}
		else if(onEnable)
		{
			if(debug)
				Debug.Log("MovementPopper2.OnEnable(); On Enable!");
			DoPop();
		}
	}


	public override void DoPop()
	{
		if(enableMyself)
		{
			if(debug)
				Debug.Log("AlphaPopper2.DoPop(); Enabling myself");
			gameObject.SetActive(true);
		}

		// Cancels a sequence still running in either direction before sampling, so onPopStart is
		// the alpha at the point where it stopped.
		StopAllCoroutines();
		onPopStart = GetAlpha();
		StartCoroutine(popSequence());
	}

	public override void DoUnpop()
	{
		StopAllCoroutines();

		// A coroutine cannot run on an inactive object, so nothing is animated then;
		// BasePopper.Unpop sets the end value directly in that case.
		if(gameObject.activeInHierarchy) //we animate only if we are active
		{
			if(debug)
				Debug.Log("AlphaPopper2.DoUnpop(); Do the unpop, becase we are active in hierarchy");
			onUnpopStart = GetAlpha();
			StartCoroutine(unpopSequence());
		}
	}


	public override void SetPopping(float percent)
	{
		if(debug) Debug.Log("AlphaPopper2.SetPopping("+percent+")");

		// The percent goes through fwScaleCurve, and that curve value is passed to lerp between
		// start and fwEnd.
		float start = fwCurrentAsStart ? onPopStart : fwStart;
		if(debug) Debug.Log("    fwScaleCurve.Evaluate(percent) = " + fwScaleCurve.Evaluate(percent));
		if(debug) Debug.Log("    start = " + start);
		if(debug) Debug.Log("    start.lerp(fwEnd, fwScaleCurve.Evaluate(percent)) = " + start.lerp(fwEnd, fwScaleCurve.Evaluate(percent)));

		SetAlpha(start.lerp(fwEnd, fwScaleCurve.Evaluate(percent)));
	}

	public override void SetUnpopping(float percent)
	{
		if(debug) Debug.Log("AlphaPopper2.SetUnpopping("+percent+")");	

		float start = rvCurrentAsStart ? onUnpopStart : rvStart;
		SetAlpha(start.lerp(rvEnd, rvScaleCurve.Evaluate(percent)));
	}


	//////////////////////////////////////////////////////////////
	//ALPHA MANIPULATION!
	//////////////////////////////////////////////////////////////
	private void SetAlpha(float a)
	{
		if(debug) Debug.Log("Setting Alpha: "+a + " on Canvas? " + (canvasGroup != null)+ " on Image? " + (image != null)+ " on Text? " + (text != null)+ " on Sprite? " + (spriteRenderer != null));
		_initialize();

		if(canvasGroup != null)
		{
			canvasGroup.alpha = a;
		}
		else if(image != null)
		{
			image.color = image.color.seta(a);
		}
		else if(text != null)
		{
			text.color = text.color.seta(a);
		}
		else if(spriteRenderer != null)
		{
			spriteRenderer.color = spriteRenderer.color.seta(a);
		}
	}

	private float GetAlpha()
	{
		_initialize();

		if(canvasGroup != null)
		{
			return canvasGroup.alpha;
		}
		else if(image != null)
		{
			return image.color.a;
		}
		else if(text != null)
		{
			return text.color.a;
		}
		else if(canvasGroup != null)
		{
			return canvasGroup.alpha;
		}
		else if(spriteRenderer != null)
		{
			return spriteRenderer.color.a;
		}

		return 0;
	}



	IEnumerator popSequence()
	{
		if(debug) Debug.Log("AlphaPopper2.popSequence(); Start. Setting popping to initial "+0);
		// Applies the start value right away, so the element sits there for the whole delay.
		SetPopping(0);

		float delayT = fwDelay;
		if(fwInvertChildDelay)
			delayT += (transform.parent.childCount - transform.GetSiblingIndex())*fwChildDelay;
		else
			delayT += transform.GetSiblingIndex()*fwChildDelay;

		yield return new WaitForSeconds(delayT);

		if(debug) Debug.Log("AlphaPopper2.popSequence(); After start delay");
		// Duration is fwDuration shifted by Randomg.Symmetrical(fwMutation), taken once per
		// sequence.
		float duration = fwDuration + Randomg.Symmetrical(fwMutation);
		this.time = 0;

		// time passes duration by up to one frame, so the last SetPopping call gets a percent at
		// or slightly above 1.
		while(this.time <= duration)
		{
			this.time += Time.deltaTime;
			if(debug) Debug.Log("AlphaPopper2.popSequence(); In loop, setting time: " + time);
			SetPopping(this.time / duration);
			yield return null;
		}
	}




	IEnumerator unpopSequence()
	{
		if(debug) Debug.Log("AlphaPopper2.unpopSequence(); Start. Setting unpopping to initial "+0);
		SetUnpopping(0);

		float delayT = rvDelay;
		if(rvInvertChildDelay)
			delayT += (transform.parent.childCount - transform.GetSiblingIndex())*rvChildDelay;
		else
			delayT += transform.GetSiblingIndex()*rvChildDelay;

		yield return new WaitForSeconds(delayT);
		if(debug) Debug.Log("AlphaPopper2.unpopSequence(); After start delay");
		float duration = rvDuration + Randomg.Symmetrical(rvMutation);
		// time counts down from duration, so (duration - time) / duration still rises from 0; e.g.
		// duration 0.5 and time 0.2 give 0.6.
		this.time = duration;
		

		while(this.time >= 0)
		{
			this.time -= Time.deltaTime;
			if(debug) Debug.Log("AlphaPopper2.unpopSequence(); In loop, setting time: " + time);
			SetUnpopping((duration-this.time) / duration);
			yield return null;
		}

		// Deactivation waits until the fade has finished.
		if(disableMyself)
			gameObject.SetActive(false);
	}
#endregion
}
