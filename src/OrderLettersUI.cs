/*
 * Tracks the pile of unopened order letters. An announced order spawns a pooled letter at a random
 * position and rotation and plays the notification. Opening a letter removes it, previews the
 * order in SigningUI and logs the action. Completing an order removes any letter still unopened
 * for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderLettersUI : SingletonBehaviour<OrderLettersUI>
{
	[Header("Settings")]
	public float rotationMin;
	public float rotationMax;
	public Vector2 spawnMin;
	public Vector2 spawnMax;

	[Header("State")]
	public List<OrderLetter> activeLetters = new List<OrderLetter>();

	[Header("References")]
	public OrderLetter orderPrefab;
	public AlphaLooper letterNotification;

	protected override void OnInitialize()
	{
		SingletonBehaviour<GameEvents>.Get().onOrderAnnounced += OnOrderAnnounced;
		SingletonBehaviour<GameEvents>.Get().onOrderCompleted += OnOrderCompleted;
	}

	public void SetNotificationEnabled(bool enabled)
	{
		letterNotification.gameObject.SetActive(enabled);
	}

	private void OnOrderCompleted(OrderState orderState)
	{
		foreach (OrderLetter activeLetter in activeLetters)
		{
			// The orders are compared as plain object references. The break is needed because
			// removing from the list during foreach would throw on the next iteration.
			if ((object)activeLetter.order == (object)orderState.Order)
			{
				activeLetters.Remove(activeLetter);
				Transition.Unpop(activeLetter, "");
				break;
			}
		}
	}

	private void OnOrderAnnounced(OrderState orderState)
	{
		OrderLetter orderLetter = Pool.get(base.transform, orderPrefab);
		orderLetter.Setup(orderState.Order);
		// The first sibling is drawn first, so the new letter sits beneath the letters already
		// shown.
		orderLetter.transform.SetAsFirstSibling();
		orderLetter.transform.localPosition = Randomg.Range(spawnMin, spawnMax);
		orderLetter.transform.localEulerAngles = new Vector3(0f, 0f, Randomg.Range(rotationMin, rotationMax));
		activeLetters.Add(orderLetter);
		letterNotification.Play();
	}

	public void OpenLetter(OrderLetter openingLetter)
	{
		activeLetters.Remove(openingLetter);
		Transition.Unpop(openingLetter, "");
		SingletonBehaviour<SigningUI>.Get().PreviewOrder(openingLetter.order);
		// The notification stops only when this was the last unopened letter.
		if (activeLetters.Count == 0)
		{
			letterNotification.Stop();
		}
		SingletonBehaviour<LoggedEvents>.Get().AddEvent(new PlayerAction_OrderOpened(openingLetter.order));
	}

	protected override void OnEnabling()
	{
	}

	protected override void OnDestroying()
	{
	}
}
