/*
 * Shows one signed contract as a banner. Setup fills the icons, weekly cost, provider logo and
 * day-range bullets from a ContractState, and it has to run before any event arrives, because
 * every handler checks events against that state. Start subscribes to game events. An insurance or
 * trucking trigger for this contract pops the service-cost frame and one tick. A later port
 * departure of a different shipment hides them again. lastShipment holds the shipment that last
 * touched the banner. SetPaused shows or hides a cloth over the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContractBanner : BaseBanner
{
	/// <summary>
	/// Assigned by Setup; the handlers compare events against it by generatedID or by membership in
	/// a shipment's contracts.
	/// </summary>
	public ContractState contractState;

	[Header("Settings")]
	public float daySingleIndicatorStartY;
	public float daySingleIndicatorStepY;
	public float dayMultiIndicatorStartY;
	public float dayMultiIndicatorStepY;

	[Header("References")]
	public CanvasGroup	canvasGroup;
	public Image		modality;
	public Image		route;
	public Text			cost;

	public Image		trackTrace;
	public Image		moneyBackInsurance;
	public Image		truckInsurance;

	public Image		providerLogo;
	public Text			providerAbbreviation;

	public GameObject	serviceCostFrame;
	public Text			serviceCostField;
	public GameObject	tickMoneyBack;
	public GameObject	tickHindranceTrucking;

	public Transform	beacon;
	public RectTransform daysIndicatorSingle;
	public RectTransform daysIndicatorNormal;
	public RectTransform daysIndicatorOverflowStart;
	public RectTransform daysIndicatorOverflowEnd;

	public GameObject dayBulletPrefab;

	public GameObject pauseCloth;

	/// <summary>
	/// Set by both triggers, so the departure of the shipment that caused a trigger leaves its
	/// service marks visible. Only a different shipment departing from the port clears them.
	/// </summary>
	private Shipment lastShipment;

	private bool isPaused;

	void Start()
	{
		SingletonBehaviour<GameEvents>.Get().onShipmentInsuranceTriggered += onShipmentInsuranceTriggered;
		SingletonBehaviour<GameEvents>.Get().onShipmentTruckingTriggered += onShipmentTruckingTriggered;
		SingletonBehaviour<GameEvents>.Get().onShipmentDeparted += onShipmentDeparted;
	}

	void onShipmentDeparted(Shipment shipment, Location from, Location to)
	{
		if (!shipment.AllContracts.Contains(contractState)) return;
		if (from != Location.Port) return;
		if (lastShipment == shipment) return;
		lastShipment = shipment;

		// The three Unpop calls use the "service" channel, the same one the triggers Pop.
		Transition.Unpop(serviceCostFrame, "service");
		Transition.Unpop(tickHindranceTrucking, "service");
		Transition.Unpop(tickMoneyBack, "service");
	}

	void onShipmentTruckingTriggered(ContractState contract, IncidentState incident, Shipment shipment)
	{
		if (contractState.generatedID != contract.generatedID) return;

		Transition.Pop(serviceCostFrame, "service");
		// Per-TEU trucking cost times the shipment's TEU, e.g. 150 × 4 = 600.
		serviceCostField.Localize(LocalizationUnit.COST, contract.Provider.costTruckingInCaseOfHindrance * shipment.NumTEU);
		Transition.Pop(tickHindranceTrucking, "service");

		lastShipment = shipment;
	}

	void onShipmentInsuranceTriggered(ContractState contract, IncidentState incident, Shipment shipment)
	{
		if (contractState.generatedID != contract.generatedID) return;

		lastShipment = shipment;

		Transition.Pop(serviceCostFrame, "service");
		serviceCostField.Localize(LocalizationTag.LABEL_REFUNDED);
		Transition.Pop(tickMoneyBack, "service");
	}

	public void SetPaused(bool paused)
	{
		isPaused = paused;

		if (paused)
		{
			Transition.Pop(pauseCloth, "pause");
		}
		else
		{
			Transition.Unpop(pauseCloth, "pause");
		}
	}

	public void Setup(ContractState contractState, Transform ghost)
	{
		SetupBase(ghost);
		this.contractState = contractState;

		Clear();

		// Three modalities get the multimodal icon. Otherwise the loop assigns one sprite per
		// modality, so with several the last one enumerated is what shows.
		if (contractState.Provider.GetModalities().Count == 3)
		{
			modality.sprite = IconManager.GetMultiModalityContractIcon();
		}
		else
		{
			foreach (var modality in contractState.Provider.GetModalities())
			{
				this.modality.sprite = IconManager.GetModalityContractIcon(modality);
			}
		}

		// Sets the start state of the "pause" and "service" channels, which SetPaused and the
		// handlers later Pop and Unpop.
		Transition.PopStart(pauseCloth, "pause");

		// Forces full opacity, whatever alpha the pooled banner had before.
		canvasGroup.alpha = 1;

		route.sprite = IconManager.GetFullRouteIcon(contractState.GetRouteType());

		cost.text = Localization.GetValue(LocalizationUnit.COST, contractState.GetWeeklyCost());

		moneyBackInsurance.sprite = IconManager.GetContractOptionIcon(ContractOption.InsuranceAgainstLateArrival, contractState.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival));
		truckInsurance.sprite = IconManager.GetContractOptionIcon(ContractOption.TruckingInCaseOfHindrance, contractState.IsOptionChecked(ContractOption.TruckingInCaseOfHindrance));

		trackTrace.sprite = IconManager.GetContractTrackTraceIcon(contractState.Provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace);

		providerLogo.sprite = IconManager.GetProviderLogo(contractState.Provider.iconIDEnum);
		providerAbbreviation.text = contractState.Provider.shortName;

		// Service marks start in their PopStart state until a trigger for this contract pops them.
		Transition.PopStart(serviceCostFrame, "service");
		Transition.PopStart(tickHindranceTrucking, "service");
		Transition.PopStart(tickMoneyBack, "service");

		SetupRangeIndicators();
	}

	/// <summary>
	/// Hands each container's children back to Pool, then destroys whatever is still parented
	/// there, so SetupRangeIndicators starts from empty containers.
	/// </summary>
	private void Clear()
	{
		//Day indicators
		Pool.putChildren(daysIndicatorNormal);
		Pool.putChildren(daysIndicatorOverflowStart);
		Pool.putChildren(daysIndicatorOverflowEnd);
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
	}

	/// <summary>
	/// Shows one of three layouts. If departure equals expected day, the single marker sits at that
	/// day. If departure is earlier, the normal container sits at departure with one bullet per
	/// day. Otherwise the range wraps past the week's end, e.g. departure 5 and expected 1 give two
	/// bullets for days 0–1 and two for days 5–6.
	/// </summary>
	private void SetupRangeIndicators()
	{
		var order = contractState.Order;

		//Day indicators
		daysIndicatorSingle.gameObject.SetActive(false);
		daysIndicatorNormal.gameObject.SetActive(false);
		daysIndicatorOverflowStart.gameObject.SetActive(false);
		daysIndicatorOverflowEnd.gameObject.SetActive(false);

		int depDay = (int)contractState.DepartureDay;
		int expDay = (int)contractState.ExpectedDay;

		if (depDay == expDay)
		{
			daysIndicatorSingle.gameObject.SetActive(true);
			daysIndicatorSingle.anchoredPosition = daysIndicatorSingle.anchoredPosition.sety(daySingleIndicatorStartY + daySingleIndicatorStepY * depDay);
		}
		else if (depDay <= expDay)
		{
			daysIndicatorNormal.gameObject.SetActive(true);
			daysIndicatorNormal.anchoredPosition = daysIndicatorNormal.anchoredPosition.sety(dayMultiIndicatorStartY + dayMultiIndicatorStepY * depDay);
			// The post-decrement condition runs the body exactly expDay − depDay + 1 times, e.g. 3
			// for days 1 to 3.
			for (int i = expDay - depDay + 1; i-- > 0;)
			{
				Pool.get(daysIndicatorNormal, dayBulletPrefab);
			}
		}
		else
		{
			daysIndicatorOverflowStart.gameObject.SetActive(true);
			daysIndicatorOverflowEnd.gameObject.SetActive(true);

			daysIndicatorOverflowEnd.anchoredPosition = daysIndicatorOverflowEnd.anchoredPosition.sety(dayMultiIndicatorStartY + dayMultiIndicatorStepY * depDay);
			// expDay + 1 bullets cover days 0 through expDay.
			for (int i = expDay + 1; i-- > 0;)
			{
				Pool.get(daysIndicatorOverflowStart, dayBulletPrefab);
			}
			// 7 − depDay bullets cover depDay through day index 6.
			for (int i = 7 - depDay; i-- > 0;)
			{
				Pool.get(daysIndicatorOverflowEnd, dayBulletPrefab);
			}
		}
	}

	/// <summary>
	/// Opens the phone inquiry for this banner's contract.
	/// </summary>
	public void CallProvider()
	{
		SingletonBehaviour<PhoneUI>.Get().OpenContractInquiry(contractState);
	}

	public void ViewContract()
	{
		// Opens the signing view on this banner's contract.
		SingletonBehaviour<SigningUI>.Get().OpenContract(contractState);
	}
}
