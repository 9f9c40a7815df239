/*
 * Shows one of three week markers: on route, delivered on time or delivered late.
 */
using UnityEngine;

public class WeekBulletScript : MonoBehaviour
{
	public GameObject deliveredOnTime;

	public GameObject deliveredDelayed;

	public GameObject onRoute;

	public void ShowOnRoute()
	{
		Activate(onRoute);
	}

	public void ShowDelivered(bool onTime)
	{
		if (onTime)
		{
			Activate(deliveredOnTime);
		}
		else
		{
			Activate(deliveredDelayed);
		}
	}

	public void ShowInactive()
	{
		Activate(null);
	}

	private void Activate(GameObject go)
	{
		// Each marker is active only when it is the argument, so passing null hides all three.
		deliveredOnTime.SetActive(deliveredOnTime == go);
		deliveredDelayed.SetActive(deliveredDelayed == go);
		onRoute.SetActive(onRoute == go);
	}
}
