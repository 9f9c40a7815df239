/*
 * Shows one order as a banner. Setup stores the order and its state, refills the pooled bullets,
 * and marks which of seven track-and-trace day cells fall inside the order's availability window.
 * PlayFieldUI then forwards events to it. Pickups and deliveries mark that day's cell by location,
 * OnDayStarted marks en-route days while a shipment is out, and ShowPickup and ShowDelivery
 * recolour that week's bullet. currentShipment, currentShipmentWeek and lastShipment carry this
 * state between calls. ended stops the day updates once the order is past its last week and its
 * last shipment has completed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrderBanner : BaseBanner
{
	public Order order { get; private set; }
	public OrderState orderState { get; private set; }

	[Header("State")]
	public int currentShipmentWeek = -1;

	[Header("Settings")]
	public List<Sprite> productTypeIcons = new List<Sprite>();

	public float shipmentIndicatorStartY;
	public float shipmentIndicatorStepY;
	// Day
	public float dayIndicatorStartY;
	public float dayIndicatorStepY;
	// Week
	public float weekIndicatorStartY;
	public float weekIndicatorStepY;

	private bool ended = false;
	/// <summary>
	/// Non-null from pickup until delivery; while set, each new day is marked en route.
	/// </summary>
	private Shipment currentShipment;

	[Header("References")]
	public List<BannerTrackTraceDay> bannerTrackTracers;
	public List<LocalizedTooltipArea> bannerTrackTracerTooltips;

	public RectTransform daysIndicatorNormal;
	public RectTransform daysIndicatorOverflowStart;
	public RectTransform daysIndicatorOverflowEnd;
	public RectTransform weekIndicator;
	/// <summary>
	/// Kept after delivery, so OnDayStarted can wait for IsCompleted before ending the banner.
	/// </summary>
	private Shipment lastShipment;
	public RectTransform pickupIndicator;
	public RectTransform deliveryIndicator;

	public Image productTypeIcon;
	public Text teuField;

	public GameObject dayBulletPrefab;
	public WeekBulletScript weekBulletPrefab;

	public void Setup(Order order, OrderState orderState, Transform ghost)
	{
		SetupBase(ghost);
		this.order = order;
		this.orderState = orderState;

		// Clear runs before the bullets are added, so a reused banner doesn't keep bullets from
		// its previous order.
		Clear();

		teuField.text = order.weeklyTEU.ToString();
		productTypeIcon.sprite = productTypeIcons[(int)order.productTypeEnum];

		SetupTrackTraceIndicators();
		SetupRangeIndicators();
	}

	public void OnDayStarted(Date date)
	{
		if (currentShipment != null)
		{
			ContractState contract = currentShipment.Contract;
			bool hasTnT = contract != null && contract.Provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace;
			// Track-and-trace is true only when the shipment has a contract whose provider offers
			// TrackAndTrace.
			bannerTrackTracers[(int)date.day].OnEvent(BannerTrackTraceEvent.EnRoute, hasTnT);
			bannerTrackTracerTooltips[(int)date.day].localizedTooltip = bannerTrackTracers[(int)date.day].GetLocalizationTag(hasTnT);
		}
		else if (!ended)
		{
			// Ends once the current week is past weekDeactivate and no shipment is pending, e.g.
			// deactivate 4, now week 5, last shipment completed. It then clears all cells and
			// stops further updates.
			if (order.weekDeactivate < SingletonBehaviour<GameClock>.Get().Date.week && (lastShipment == null || lastShipment.IsCompleted))
			{
				ClearAll();
				ended = true;
			}
			else
			{
				bannerTrackTracers[(int)date.day].OnEvent(BannerTrackTraceEvent.None, false);
				bannerTrackTracerTooltips[(int)date.day].localizedTooltip = bannerTrackTracers[(int)date.day].GetLocalizationTag(false);
			}
		}
	}

	public void ClearAll()
	{
		foreach (var banner in bannerTrackTracers)
		{
			banner.Clear();
		}
	}

	public void OnShipmentPickup(int day, Shipment shipment)
	{
		// Ignores events from an older week, e.g. a week-2 shipment after week 3 was recorded.
		if (currentShipmentWeek > shipment.Week) return;

		lastShipment = shipment;
		currentShipment = shipment;
		currentShipmentWeek = shipment.Week;

		// A port pickup starts a fresh trace; North and South pickups keep the earlier cells.
		if (shipment.Location == Location.Port)
		{
			ClearAll();
		}

		// Any location other than North or South is treated as the port.
		var trackTraceEvent = BannerTrackTraceEvent.PickupPort;
		if (shipment.Location == Location.North)
		{
			trackTraceEvent = BannerTrackTraceEvent.PickupNorth;
		}
		else if (shipment.Location == Location.South)
		{
			trackTraceEvent = BannerTrackTraceEvent.PickupSouth;
		}

		var contract = currentShipment.Contract;
		bool hasTnT = (contract != null) && (contract.Provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace);
		bannerTrackTracers[day].OnEvent(trackTraceEvent, hasTnT);
		bannerTrackTracerTooltips[day].localizedTooltip = bannerTrackTracers[day].GetLocalizationTag(hasTnT);
	}

	public void OnShipmentDelivery(int day, Shipment shipment)
	{
		if (currentShipmentWeek > shipment.Week) return;
		// A delivery with no pickup in progress is ignored.
		if (currentShipment == null) return;

		var trackTraceEvent = BannerTrackTraceEvent.DeliverDesti;

		if (shipment.Location == Location.North)
		{
			trackTraceEvent = BannerTrackTraceEvent.DeliverNorth;
		}
		else if (shipment.Location == Location.South)
		{
			trackTraceEvent = BannerTrackTraceEvent.DeliverSouth;
		}

		// Track-and-trace comes from the delivered shipment's own contract.
		var contract = shipment.Contract;
		bool hasTnT = (contract != null) && (contract.Provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace);
		bannerTrackTracers[day].OnEvent(trackTraceEvent, hasTnT);
		bannerTrackTracerTooltips[day].localizedTooltip = bannerTrackTracers[day].GetLocalizationTag(hasTnT);

		// Stops the en-route marking from the next day on.
		currentShipment = null;
	}

	public void ShowPickup(int day, int week)
	{
		// Child 0 is the bullet for weekActivate, so week must lie between weekActivate and
		// weekDeactivate, e.g. activate 3 and week 5 give child 2.
		int idx = week - order.weekActivate;
		weekIndicator.GetChild(idx).GetComponent<WeekBulletScript>().ShowOnRoute();
		Transition.Unpop(pickupIndicator);
	}

	public void ShowDelivery(int day, int week, bool onTime)
	{
		int idx = week - order.weekActivate;
		weekIndicator.GetChild(idx).GetComponent<WeekBulletScript>().ShowDelivered(onTime);
		Transition.Unpop(deliveryIndicator);
	}

	private void Clear()
	{
		//Shipment indicators
		Pool.putChildren(daysIndicatorNormal);
		Pool.putChildren(daysIndicatorOverflowStart);
		Pool.putChildren(daysIndicatorOverflowEnd);
		Pool.putChildren(weekIndicator);

		for (int i = daysIndicatorNormal.childCount - 1; i >= 0; i--)
		{
			Destroy(daysIndicatorNormal.GetChild(i).gameObject);
		}
		for (int i = daysIndicatorOverflowStart.childCount - 1; i >= 0; i--)
		{
			Destroy(daysIndicatorOverflowStart.GetChild(i).gameObject);
		}
		for (int i = daysIndicatorOverflowEnd.childCount - 1; i >= 0; i--)
		{
			Destroy(daysIndicatorOverflowEnd.GetChild(i).gameObject);
		}
		for (int i = weekIndicator.childCount - 1; i >= 0; i--)
		{
			Destroy(weekIndicator.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// A window wraps when available is after expected, e.g. available 5 and expected 1 put days 5,
	/// 6, 0 and 1 in range.
	/// </summary>
	private void SetupTrackTraceIndicators()
	{
		for (int d = 0; d < 7; ++d)
		{
			bannerTrackTracers[d].Clear();

			int dayAvailable = (int)order.dayAvailableEnum;
			int dayExpected = (int)order.dayExpectedEnum;
			if (dayAvailable <= dayExpected)
			{
				bannerTrackTracers[d].SetWithinRange(dayAvailable <= d && d <= dayExpected);
			}
			else
			{
				bannerTrackTracers[d].SetWithinRange(dayAvailable <= d || d <= dayExpected);
			}
		}
	}

	private void SetupRangeIndicators()
	{
		// Shipment indicators
		if ((int)order.dayAvailableEnum <= (int)order.dayExpectedEnum)
		{
			daysIndicatorNormal.gameObject.SetActive(true);
			daysIndicatorOverflowStart.gameObject.SetActive(false);
			daysIndicatorOverflowEnd.gameObject.SetActive(false);

			daysIndicatorNormal.anchoredPosition = daysIndicatorNormal.anchoredPosition.sety(dayIndicatorStartY + dayIndicatorStepY * (int)order.dayAvailableEnum);
			for (int i = (int)order.dayExpectedEnum - (int)order.dayAvailableEnum + 1; i-- > 0;)
			{
				Pool.get(daysIndicatorNormal, dayBulletPrefab);
			}
		}
		else
		{
			daysIndicatorNormal.gameObject.SetActive(false);
			daysIndicatorOverflowStart.gameObject.SetActive(true);
			daysIndicatorOverflowEnd.gameObject.SetActive(true);

			// The wrapped layout pins the start container at day 0 and the end container at the
			// available day.
			daysIndicatorOverflowStart.anchoredPosition = daysIndicatorOverflowStart.anchoredPosition.sety(dayIndicatorStartY);
			daysIndicatorOverflowEnd.anchoredPosition = daysIndicatorOverflowEnd.anchoredPosition.sety(dayIndicatorStartY + dayIndicatorStepY * (int)order.dayAvailableEnum);
			for (int i = (int)order.dayExpectedEnum + 1; i-- > 0;)
			{
				Pool.get(daysIndicatorOverflowStart, dayBulletPrefab);
			}
			for (int i = 7 - (int)order.dayAvailableEnum; i-- > 0;)
			{
				Pool.get(daysIndicatorOverflowEnd, dayBulletPrefab);
			}
		}

		// Week 1 sits at weekIndicatorStartY, and each later week shifts by one step.
		weekIndicator.anchoredPosition = weekIndicator.anchoredPosition.sety(weekIndicatorStartY + weekIndicatorStepY * (order.weekActivate - 1));
		// Creates one inactive bullet per week, inclusive, e.g. weeks 2–5 give 4 bullets.
		for (int i = order.weekDeactivate - order.weekActivate + 1; i-- > 0;)
		{
			Pool.get(weekIndicator, weekBulletPrefab).ShowInactive();
		}
		Transition.UnpopEnd(pickupIndicator);
		Transition.UnpopEnd(deliveryIndicator);
	}

	public void ViewOrder()
	{
		SingletonBehaviour<SigningUI>.Get().OpenOrder(order);
	}
}
