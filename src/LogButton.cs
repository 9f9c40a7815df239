/*
 * Fires onActivate once the button has been held longer than holdTimer seconds, or when the
 * back-quote key is released.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class LogButton : MonoBehaviour
{
#region References
	public GameObject logContainer;
#endregion

#region Settings
	public float holdTimer = 3;
#endregion

	bool down = false;
	float downTimer = 0;
	public UnityEvent onActivate;

	void Update()
	{
		if(down)
			downTimer += Time.deltaTime;
		
		// Resets down and downTimer, so one hold fires only once; ButtonUp before then clears the
		// timer.
		if(downTimer > holdTimer)
		{
			down = false;
			downTimer = 0;
			
			onActivate.Invoke();
		}

        if(Input.GetKeyUp(KeyCode.BackQuote))
            onActivate.Invoke();
	}

	public void ButtonDown()
	{
		down = true;
		downTimer = 0;
	}

	public void ButtonUp()
	{
		down = false;
		downTimer = 0;
	}
}
