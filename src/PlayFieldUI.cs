/*
 * Maintains the stack of banners on the play field. Each order gets an OrderField holding its
 * order, sign and contract banners. ReorderBanners walks the fields in list order and gives each
 * banner and its ghost consecutive sibling indices. OnInitialize subscribes to game events and
 * routes each one to the field whose order matches, which passes it on to its banners. Banners
 * come from Pool under bannerBase and their ghosts under ghostBase. RemoveBanner detaches a
 * banner, drops fields left empty and restacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayFieldUI : SingletonBehaviour<PlayFieldUI>
{
	[Serializable]
	public class OrderField
	{
		/// <summary>
		/// Shared by every field; each new field gets the next ID, starting at 1.
		/// </summary>
		static int fieldcount = 0;
		public int fieldID;
		public Order order;
		public OrderState orderState;
		public OrderBanner orderBanner;
		public SignBanner signBanner;
		public List<ContractBanner> contractBanners = new List<ContractBanner>();

		public OrderField(Order order, OrderState orderState)
		{
			this.fieldID = ++fieldcount;
			this.order = order;
			this.orderState = orderState;
		}

		public bool IsEmpty()
		{
			return (orderBanner == null) && (contractBanners.Count == 0) && (signBanner == null);
		}

		/// <summary>
		/// Checks the order slot, then the sign slot, then removes every matching contract banner.
		/// </summary>
		public void RemoveBanner(BaseBanner banner)
		{
			if (orderBanner == banner)
			{
				orderBanner = null;
				return;
			}

			if (signBanner == banner)
			{
				signBanner = null;
				return;
			}

			contractBanners.RemoveAll((i) => i == banner);
		}


		/// <summary>
		/// Returns the next free index, e.g. pointer 0 with an order, two contracts and a sign uses
		/// 0–3 and returns 4.
		/// </summary>
		public int Sort(int currentIndexPointer)
		{
			// Order on top
			if (orderBanner != null)
			{
				orderBanner.transform.SetSiblingIndex(currentIndexPointer);
				// The ghost takes the same index, so the ghost stack follows the banner order.
				orderBanner.ghost.SetSiblingIndex(currentIndexPointer);
				currentIndexPointer++;
			}

			// Sort the contracts
			contractBanners.Sort((c1, c2) => { return (c1.contractState.GetRouteType() < c2.contractState.GetRouteType()) ? -1 : ((c1.contractState.GetRouteType() != c2.contractState.GetRouteType()) ? 1 : (c1.contractState.generatedID < c2.contractState.generatedID ? -1 : 1)); });

			// Place the contracts
			foreach (var contractBanner in contractBanners)
			{
				contractBanner.transform.SetSiblingIndex(currentIndexPointer);
				contractBanner.ghost.SetSiblingIndex(currentIndexPointer);
				currentIndexPointer++;
			}

			// Sign banner on bottom
			if (signBanner != null)
			{
				signBanner.transform.SetSiblingIndex(currentIndexPointer);
				signBanner.ghost.SetSiblingIndex(currentIndexPointer);
				currentIndexPointer++;

				// Sign visibility is re-evaluated on every restack.
				HandleSignBanner();
			}

			return currentIndexPointer;
		}

		public void HandleSignBanner()
		{
			// A fulfilled route hides the sign banner; otherwise it is shown.
			if (orderState.IsRouteFulfilled())
			{
				signBanner.HideBanner();
			}
			else
			{
				signBanner.ShowBanner();
			}
		}
	}

	[Header("State")]
	public List<OrderField> orderFields = new List<OrderField>();

	[Header("References")]
	public GameState gameState;

	[Header("References")]
	public OrderBanner orderBannerPrefab;
	public ContractBanner contractBannerPrefab;
	public SignBanner signBannerPrefab;
	public SpaceBanner spaceBannerPrefab;

	public Transform ghostOrderBannerPrefab;
	public Transform ghostContractBannerPrefab;
	public Transform ghostSignBannerPrefab;

	public GameClock gameClock;

	public Transform ghostBase;
	public Transform bannerBase;

	protected override void OnDestroying()
	{
	}

	protected override void OnEnabling()
	{

	}

	protected override void OnInitialize()
	{
		SingletonBehaviour<GameEvents>.Get().onContractConfirmed += OnContractConfirmed;
		SingletonBehaviour<GameEvents>.Get().onContractStopped += OnContractStopped;
		SingletonBehaviour<GameEvents>.Get().onOrderCompleted += OnOrderCompleted;
		SingletonBehaviour<GameEvents>.Get().onContractPaused += OnContractPaused;
		SingletonBehaviour<GameEvents>.Get().onContractResumed += OnContractResumed;
		SingletonBehaviour<GameEvents>.Get().onShipmentDeparted += OnShipmentDeparted;
		SingletonBehaviour<GameEvents>.Get().onShipmentArrived += OnShipmentArrived;
		SingletonBehaviour<GameEvents>.Get().onDayStarted += OnDayStarted;
	}

	public void AddOrder(Order orderToPlace)
	{
		// An order that already has a field is ignored.
		if (orderFields.Find(item => item.order == orderToPlace) != null) return;

		var orderState = gameState.GetOrderStateByOrder(orderToPlace);

		var orderField = new OrderField(orderToPlace, orderState);

		orderField.orderBanner = Pool.get(bannerBase, orderBannerPrefab);
		orderField.signBanner = Pool.get(bannerBase, signBannerPrefab);

		orderField.orderBanner.Setup(orderToPlace, orderState, Pool.get(ghostBase, ghostOrderBannerPrefab));
		orderField.orderBanner.ShowBanner();

		orderField.signBanner.Setup(orderToPlace, orderState, Pool.get(ghostBase, ghostSignBannerPrefab));
		// Visibility depends on route fulfilment rather than always showing.
		orderField.HandleSignBanner();

		orderFields.Add(orderField);
		ReorderBanners();
	}

	public ContractBanner GetContractBanner(ContractState contractState)
	{
		foreach (var orderField in orderFields)
		{
			if (orderField.order == contractState.Order)
			{
				foreach (var contractBanner in orderField.contractBanners)
				{
					if (contractBanner.contractState == contractState)
					{
						return contractBanner;
					}
				}
			}
		}
		return null;
	}

	private void OnDayStarted(Date date)
	{
		foreach (var orderField in orderFields)
		{
			orderField.orderBanner.OnDayStarted(date);
		}
	}

	private void OnShipmentArrived(Shipment shipment, Location from, Location to)
	{
		// The tutorial step fires for any arrival at Desti, whether or not a field matches.
		if (to == Location.Desti)
		{
			SingletonBehaviour<TutorialManager>.Get().HandleTutorialStep(TutorialStep.Step11_DeliveryTooLate);
		}

		foreach (var orderField in orderFields)
		{
			if (orderField.order == shipment.Order && to == Location.Desti)
			{
				orderField.orderBanner.OnShipmentDelivery((int)gameClock.Date.day, shipment);

				// Exactly one of the two branches runs. With a non-wrapping window, on time needs
				// day ≤ expected within the shipment's week, e.g. expected 3, week 4: week 4 day 2
				// is on time, week 5 day 1 is late. With a wrapping window, e.g. available 5,
				// expected 1, week 4, the deadline is week 5 day 1.
				if (shipment.Order.dayExpectedEnum >= shipment.Order.dayAvailableEnum)
				{
					orderField.orderBanner.ShowDelivery((int)gameClock.Date.day, shipment.Week, gameClock.Date.day <= shipment.Order.dayExpectedEnum && gameClock.Date.week <= shipment.Week);
				}

				// ...west coast arrivals on saturdays and sundays will result in late arrival the following week
				// hence
				// ...for when you depart on: friday,thursday,wednesday,tuesday,monday => shipment may arrive on: sunday,saturday,friday,thursday,wednesday
				// ...for when you depart on: sunday,saturday => shipment may not arrive on time - hence you need to arrive at your destination a week later
				if (shipment.Order.dayExpectedEnum < shipment.Order.dayAvailableEnum)
				{
					// Wrapping window ends on the expected day of the following week.
					orderField.orderBanner.ShowDelivery((int)gameClock.Date.day, shipment.Week, gameClock.Date.CompareTo(new Date(shipment.Week + 1, shipment.Order.dayExpectedEnum)) <= 0);
				}
				// Only the first field for the order is updated.
				break;
			}
		}
	}

	private void OnShipmentDeparted(Shipment shipment, Location from, Location to)
	{
		foreach (var orderField in orderFields)
		{
			if (orderField.order == shipment.Order)
			{
				// Pickup first records the shipment and marks the day; ShowPickup then marks the
				// week bullet.
				orderField.orderBanner.OnShipmentPickup((int)gameClock.Date.day, shipment);
				orderField.orderBanner.ShowPickup((int)gameClock.Date.day, shipment.Week);
				break;
			}
		}
	}

	private void OnContractResumed(ContractState contractState)
	{
		foreach (var orderField in orderFields)
		{
			if (orderField.order == contractState.Order)
			{
				foreach (var contractBanner in orderField.contractBanners)
				{
					if (contractBanner.contractState == contractState)
					{
						contractBanner.SetPaused(false);
						orderField.HandleSignBanner();
						// Returns after the first matching banner.
						return;
					}
				}
			}
		}
	}

	private void OnContractPaused(ContractState contractState)
	{
		foreach (var orderField in orderFields)
		{
			if (orderField.order.generatedID == contractState.Order.generatedID)
			{
				foreach (var contractBanner in orderField.contractBanners)
				{
					if (contractBanner.contractState == contractState)
					{
						contractBanner.SetPaused(true);
						orderField.HandleSignBanner();
						return;
					}
				}
			}
		}
	}

	private void OnContractConfirmed(ContractState newContract)
	{
		foreach (var orderField in orderFields)
		{
			if (orderField.order.generatedID == newContract.Order.generatedID)
			{
				// A confirmed contract for an order with no field is ignored.
				var ghostContractBanner = Pool.get(bannerBase, contractBannerPrefab);
				ghostContractBanner.Setup(newContract, Pool.get(ghostBase, ghostContractBannerPrefab));
				ghostContractBanner.ShowBanner();
				orderField.contractBanners.Add(ghostContractBanner);

				orderField.HandleSignBanner();

				ReorderBanners();
				break;
			}
		}
	}

	private void OnContractStopped(ContractState oldContract)
	{
		foreach (var orderField in orderFields)
		{
			if (orderField.order.generatedID == oldContract.Order.generatedID)
			{
				foreach (var contractBanner in orderField.contractBanners)
				{
					if (contractBanner.contractState == oldContract)
					{
						contractBanner.RemoveBanner();

						orderField.HandleSignBanner();
						return;
					}
				}
			}
		}
	}

	private void OnOrderCompleted(OrderState orderState)
	{
		foreach (var orderField in orderFields)
		{
			// orderBanner may already be null after RemoveBanner cleared that slot.
			if (orderField.orderBanner != null && orderField.orderBanner.order.generatedID == orderState.Order.generatedID)
			{
				orderField.orderBanner.RemoveBanner();
				if (orderField.signBanner) orderField.signBanner.RemoveBanner();

				foreach (var contractBanner in orderField.contractBanners)
				{
					contractBanner.RemoveBanner();
				}

				break;
			}
		}
	}

	public void RemoveBanner(BaseBanner banner)
	{
		// The pooled temporary list collects fields to drop, because orderFields can't change
		// inside its own foreach.
		var removableFields = ListPool<OrderField>.Get();

		foreach (var orderField in orderFields)
		{
			orderField.RemoveBanner(banner);

			if (orderField.IsEmpty())
			{
				removableFields.Add(orderField);
			}
		}

		// Drops the empty fields after the loop; the temporary list then goes back to ListPool.
		orderFields.RemoveAll(i => removableFields.Contains(i));

		ListPool<OrderField>.Put(ref removableFields);

		ReorderBanners();
	}

	private void ReorderBanners()
	{
		// Numbering carries on across fields, so every banner under a base gets a distinct index.
		int currentIndexPointer = 0;
		foreach (var orderField in orderFields)
		{
			currentIndexPointer = orderField.Sort(currentIndexPointer);
		}
	}
}
