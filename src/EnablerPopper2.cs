/*
 * Activates a list of GameObjects one after another on pop and deactivates them on unpop, with a
 * delay before each. fwObjectDelay and rvObjectDelay run parallel to objects and are read with the
 * same index, so they must be at least as long as objects. InitObjectDelays pads or trims them to
 * match. SetPopping and SetUnpopping turn a percent into how many leading objects have had their
 * delay fully used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EnablerPopper2 : BasePopper
{
#region Settings

	[Header("Forward")]
	public List<GameObject> objects = new List<GameObject>();

	public List<float> fwObjectDelay = new List<float>();
	public float fwDelay;
	public float fwChildDelay;

	public bool onAwake;
	public bool onEnable;
	public bool skipFirst;

	[Header("Backward")]
	public List<float> rvObjectDelay = new List<float>();
	public float rvDelay;
	public float rvChildDelay;
	public float rvDuration;

	/// <summary>
	/// Inspector buttons that call InsertChildren and InitObjectDelays by name.
	/// </summary>
	[Buttons("Insert Children", "InsertChildren", "Init Object Delays", "InitObjectDelays")]
	public Nothing helperButtons;

	public void InsertChildren()
	{
		foreach (Transform child in transform)
			objects.AddUnique(child.gameObject);

		InitObjectDelays();
	}

	public void InitObjectDelays()
	{
		// Pads with zero delays and trims through RemoveAtLooped(-1) until both lists have exactly
		// objects.Count entries.
		while (fwObjectDelay.Count < objects.Count)
			fwObjectDelay.Add(0);

		while (rvObjectDelay.Count < objects.Count)
			rvObjectDelay.Add(0);


		while (fwObjectDelay.Count > objects.Count)
			fwObjectDelay.RemoveAtLooped(-1);

		while (rvObjectDelay.Count > objects.Count)
			rvObjectDelay.RemoveAtLooped(-1);
	}
    

#endregion
    

    public override void DoPop()
    {
        StopAllCoroutines();
        StartCoroutine(popSequence());
    }

    public override void DoUnpop()
    {
        StopAllCoroutines();
        StartCoroutine(unpopSequence());
    }


    /// <summary>
    /// Example: delays 0.5, 1, 0.5 sum to 2; percent 0.5 gives a threshold of 1, so object 0
    /// (running total 0.5) is activated and the loop stops at object 1 (1.5). Percent 1 activates
    /// all three, because 2 is not above 2. Objects are only switched on here, never off.
    /// </summary>
    public override void SetPopping(float percent)
    {
        //count time so that we can know when to turn on and off things.
        float totalDivisions = percent*fwObjectDelay.Sum(a=>a);
        float counting = 0;

        for(int i = 0; i < objects.Count; i++)
        {
            counting += fwObjectDelay[i];
            if(counting > totalDivisions)
                break;

            if(!objects[i].activeSelf)
                objects[i].SetActive(true);
        }
    }

    public override void SetUnpopping(float percent)
    {
        //count time so that we can know when to turn on and off things.
        float totalDivisions = percent*rvObjectDelay.Sum(a=>a);
        float counting = 0;
        
        for(int i = 0; i < objects.Count; i++)
        {
            counting += rvObjectDelay[i];
            if(counting > totalDivisions)
                break;

            if(objects[i].activeSelf)
                objects[i].SetActive(false);
        }
    }
    
    
    

    IEnumerator popSequence()
    {
        // Delays add up: each object waits its own delay after the previous one; zero delays
        // switch on in the same frame.
        yield return new WaitForSeconds(fwDelay+fwChildDelay*transform.GetSiblingIndex());
        
        for(int i = 0; i < objects.Count; i++)
        {
            if(fwObjectDelay[i] > 0)
                yield return new WaitForSeconds(fwObjectDelay[i]);

            objects[i].SetActive(true);
        }
    }

    IEnumerator unpopSequence()
    {
        // rvDuration only lengthens the first wait before any object is switched off.
        yield return new WaitForSeconds(rvDelay+rvChildDelay*transform.GetSiblingIndex() + rvDuration);

        for(int i = 0; i < objects.Count; i++)
        {
            if(rvObjectDelay[i] > 0)
                yield return new WaitForSeconds(rvObjectDelay[i]);

            objects[i].SetActive(false);
        }
    }
}
