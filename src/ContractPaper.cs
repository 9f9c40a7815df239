/*
 * Runs the contract form for one order and one provider. It fills the fixed fields, unlocks only
 * the day and option checkboxes the provider supports, and writes each checkbox change into a
 * draft ContractState. After every change UpdateContract recomputes the derived fields. The public
 * Setup builds a fresh draft, SetupAdjusting reloads an existing contract's choices, and
 * SetupViewing makes that reload read-only; all of them go through the private Setup, which runs
 * Reset first and UpdateContract last. Awake must run before any of these because it wires the
 * callbacks. Sign checks the choices and pricing, asks the order state to accept the draft and
 * then starts a confirm call through CallProviderUI; the cost and emissions calls refresh the form
 * when they end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class ContractPaper : MonoBehaviour
{
    // States
    private ContractState contractState;
    /// <summary>
    /// Read for IsPricingLearned, which decides whether the cost button shows, whether cost is
    /// displayed and whether Sign may go on.
    /// </summary>
    private ProviderState providerState;
    private OrderState orderState;

    // Order and Provider references
    private Provider provider;
    /// <summary>
    /// Order and provider feed only the fixed fields and the allowed days and options set in Setup.
    /// </summary>
    private Order order;

    [Header("References")]
    public Text contractTitle;
    public InformationField providerField;
    public Image providerLogo;
    public InformationField productField;
    public InformationField modalityField;
    public InformationField routeField;
    public InformationField periodField;
    public InformationField pickupField;
    public InformationField deliveryField;
    public InformationField weeklyTeuField;
    public InformationField emissionsField;
    public InformationField costField;

    // Arranged here Monday -> Sunday
    public List<Checkbox> pickupDays;
    /// <summary>
    /// The index of each delivery checkbox is the number of days underway: the box at index 2
    /// stores 2 in the contract.
    /// </summary>
    public List<Checkbox> deliveryDays;
    /// <summary>
    /// Index 0 is last mile, 1 track and trace, 2 insurance against late arrival, 3 trucking in
    /// case of hindrance; the methods below use these fixed indexes.
    /// </summary>
    public List<Checkbox> options;

    public GameObject signButton;
    public Button callForCostButton;
    public Button callForEmissionsButton;

    public Text pickupTitle;
    public Text deliveryTitle;
    public Text servicesTitle;
    public Text signTitle;
    public Text uponTruckingUseInfo;

    public Text responseField;
    /// <summary>
    /// Its "sign_response" transition shows or ends the response text set by Sign.
    /// </summary>
    public Transform responseFrame;

    [Space(20)]
    public GameState gameState;

    // Unity lifecycle

    private void OnDestroy()
    {
        // Calls Checkbox's static teardown hook each time the paper is destroyed.
        Checkbox.OnSceneDestroy();
    }

    private void Awake()
    {
        // Titles are localized once here; field contents are filled later by Setup and
        // UpdateContract.
        contractTitle.text = Localization.GetText(LocalizationTag.LABEL_CONTRACT).ToUpper();

        // Initialize titles
        providerField.SetTitle(Localization.GetText(LocalizationTag.LABEL_PROVIDER));
        productField.SetTitle(Localization.GetText(LocalizationTag.LABEL_PRODUCT));
        modalityField.SetTitle(Localization.GetText(LocalizationTag.LABEL_MODALITY));
        routeField.SetTitle(Localization.GetText(LocalizationTag.LABEL_ROUTE));
        periodField.SetTitle(Localization.GetText(LocalizationTag.LABEL_PERIOD));
        pickupField.SetTitle(Localization.GetText(LocalizationTag.LABEL_PICK_UP));
        deliveryField.SetTitle(Localization.GetText(LocalizationTag.LABEL_DELIVERY));
        weeklyTeuField.SetTitle(Localization.GetText(LocalizationTag.LABEL_WEEKLY));
        emissionsField.SetTitle(Localization.GetText(LocalizationTag.LABEL_EXP_EMISSIONS));
        costField.SetTitle(Localization.GetText(LocalizationTag.LABEL_COST));

        // Initialize titles
        pickupTitle.text = Localization.GetText(LocalizationTag.LABEL_PICK_UP).ToUpper();
        deliveryTitle.text = Localization.GetText(LocalizationTag.LABEL_DELIVERY_TIME).ToUpper();
        servicesTitle.text = Localization.GetText(LocalizationTag.LABEL_SERVICES).ToUpper();
        signTitle.text = Localization.GetText(LocalizationTag.LABEL_SIGNATURE).ToUpper();

        // Initialize checkboxes

        // Departure days
        for (int i = 0; i < 7; i++)
        {
            // Workaround for capturing lamda variables; see: http://stackoverflow.com/questions/12538723/c-sharp-predicate-function-does-not-survive-call-on-different-object
            int day = i;
            // The label is the localized text i steps after DAY_0, so the order of this list has
            // to match the order of those day texts and of Weekday.
            pickupDays[i].SetContentText(Localization.GetTextOffsetted(LocalizationTag.DAY_0, i));
            pickupDays[i].onCheckboxUpdate = () =>
            {

                // Only a check writes the day. After an uncheck the contract keeps its last day,
                // which is why UpdateContract looks at the checkboxes and not at the state to
                // decide whether a day is chosen.
                if (pickupDays[day].IsChecked())
                {
                    contractState.SetDepartureDay((Weekday)day);
                }

                UpdateContract();
            };
        }

        // Arrival days
        for (int i = 0; i < 6; i++)
        {
            // Workaround for capturing lamda variables; see: http://stackoverflow.com/questions/12538723/c-sharp-predicate-function-does-not-survive-call-on-different-object
            int days = i;
            deliveryDays[i].SetContentText(Localization.GetTextOffsetted(LocalizationTag.DELIVER_DAYS_0, i));
            deliveryDays[i].onCheckboxUpdate = () =>
            {
                if (deliveryDays[days].IsChecked())
                {
                    // The checkbox index is stored as the days underway: the fourth box (index 3)
                    // calls SetDaysUnderway(3).
                    int daysUnderway = days;
                    contractState.SetDaysUnderway(daysUnderway);
                }

                UpdateContract();
            };
        }

        // Service options

        options[0].SetContentText(Localization.GetText(LocalizationTag.SERVICE_LAST_MILE));
        // Unlike the day boxes, options write both checked and unchecked states into the contract
        // before refreshing.
        options[0].onCheckboxUpdate = () => { contractState.SetOptionChecked(ContractOption.IncludingLastMile, options[0].IsChecked()); UpdateContract(); };

        // Track and trace gets a label only and no callback; Setup sets its check from the
        // provider's communication level, so it never changes the contract.
        options[1].SetContentText(Localization.GetText(LocalizationTag.SERVICE_TRACK_AND_TRACE));

        options[2].SetContentText(Localization.GetText(LocalizationTag.SERVICE_LATE_INSURANCE));
        options[2].onCheckboxUpdate = () => { contractState.SetOptionChecked(ContractOption.InsuranceAgainstLateArrival, options[2].IsChecked()); UpdateContract(); };

        options[3].SetContentText(Localization.GetText(LocalizationTag.SERVICE_HINDRANCE_TRUCKING));
        options[3].onCheckboxUpdate = () => { contractState.SetOptionChecked(ContractOption.TruckingInCaseOfHindrance, options[3].IsChecked()); UpdateContract(); };
    }

    // Public methods

    public void SetupViewing(ContractState contract)
    {
        // Read-only view: the paper shows a draft copy of the contract with its chosen days and
        // options, every checkbox is locked and every action button is hidden afterwards. Reset
        // switches them back on, so this must come after the setup.
        SetupAdjusting(contract);

        // The three checkbox lists are walked in one loop so every box on the paper ends up
        // locked.
        foreach (List<Checkbox> checkBoxes in new[] { pickupDays, deliveryDays, options })
        {
            foreach (Checkbox checkBox in checkBoxes)
            {
                checkBox.SetInteractable(false);
            }
        }

        callForCostButton.gameObject.SetActive(false);
        callForEmissionsButton.gameObject.SetActive(false);
        signButton.gameObject.SetActive(false);
    }

    public void SetupAdjusting(ContractState contract)
    {
        // The references come from the given contract, but edits go to a draft that GameInput
        // builds from it, not to the contract itself.
        order = contract.Order;
        provider = contract.Provider;
        orderState = contract.OrderState;
        providerState = contract.ProviderState;
        contractState = GameInput.CreateDraftContractFromExisting(contract);

        // Setup clears every check through Reset, so the contract's saved choices can only be
        // restored after it.
        Setup();

        // A departure day outside the list is skipped, which leaves no pickup day checked.
        if((int) contract.DepartureDay < pickupDays.Count)
        {
            pickupDays[(int) contract.DepartureDay].SetChecked(true);
        }

        int daysUnderway = contract.GetDaysUnderway(false);
        // The same bounds rule applies to days underway: a value of 6 or more checks no delivery
        // box.
        if(daysUnderway < deliveryDays.Count)
        {
            deliveryDays[daysUnderway].SetChecked(true);
        }

        // Option 1 is not restored here because Setup already set it from the provider.
        options[0].SetChecked(contract.IsOptionChecked(ContractOption.IncludingLastMile));
        options[2].SetChecked(contract.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival));
        options[3].SetChecked(contract.IsOptionChecked(ContractOption.TruckingInCaseOfHindrance));
    }

    public void Setup(Order order, Provider provider)
    {
        this.order = order;
        this.provider = provider;
        // States are looked up in the game state so that the draft is tied to the live order and
        // provider states.
        orderState = gameState.GetOrderStateByOrder(order);
        providerState = gameState.GetProviderStateByProvider(provider);

        contractState = GameInput.CreateDraftContract(orderState, providerState);

        Setup();
    }

    private void Setup()
    {
        // Reset locks and unchecks every box and shows the buttons; the steps below unlock only
        // what this provider offers.
        Reset();

        // Fixed values

        providerField.SetContent(provider.name);
        providerLogo.sprite = IconManager.GetProviderLogo(provider.iconIDEnum);
        // The product name is the text offset from PRODUCT_TYPE_0_NAME by the product type's enum
        // value.
        productField.SetContent(Localization.GetTextOffsetted(LocalizationTag.PRODUCT_TYPE_0_NAME, (int) order.productTypeEnum));

        List<Modality> modalities = new List<Modality>(provider.GetModalities());
        // One modality shows its own name; no modality or several show the multi-modality label.
        if (modalities.Count == 1)
        {
            modalityField.SetContent(Localization.GetTextOffsetted(LocalizationTag.MODALITY_0, (int) modalities[0]));
        }
        else
        {
            modalityField.SetContent(Localization.GetText(LocalizationTag.MODALITY_MULTI));
        }
        
        // Reads as the activation week, the localized "until" text and the deactivation week, both
        // converted to display weeks by GameClock.
        periodField.SetContent( Localization.GetValue(LocalizationUnit.WEEK, SingletonBehaviour<GameClock>.Get().GetDisplayWeek(order.weekActivate)) + " " + Localization.GetText(LocalizationTag.WEEKS_UNTIL) + " " + SingletonBehaviour<GameClock>.Get().GetDisplayWeek(order.weekDeactivate));
        weeklyTeuField.SetContent(Localization.GetValue(LocalizationUnit.TEU, order.weeklyTEU.ToString()));

        // Configurable part of the contract has to be reset

        ReadOnlyCollection<Weekday> departureDays = provider.GetDepartureDays();
        foreach (Weekday weekday in departureDays)
        {
            pickupDays[(int)weekday].SetInteractable(true);
        }

        ReadOnlyCollection<ScheduleEntry> arrivalDays = provider.GetArrivalDays();

        foreach (ScheduleEntry arrivalTime in arrivalDays)
        {
            bool lastMileRequired = provider.IsOptionIncluded(ContractOption.IncludingLastMile);
            // Each schedule entry's daysUnderwayToShow is used as a delivery index, so it must be
            // below the number of delivery checkboxes.
            int deliveryDay = arrivalTime.daysUnderwayToShow;
            deliveryDays[deliveryDay].SetInteractable(true); 
        }

        HandleOption(provider, 0, ContractOption.IncludingLastMile);
        HandleOption(provider, 2, ContractOption.InsuranceAgainstLateArrival);
        HandleOption(provider, 3, ContractOption.TruckingInCaseOfHindrance);

        // This box is never unlocked after Reset, so it only shows whether the provider's level is
        // TrackAndTrace.
        options[1].SetChecked(provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace);

        // Label suffix: an included last mile or 0 extra days gives the plain label, 1 day adds
        // the singular text, and 3 days adds the plural text with {N} replaced by 3.
        int extraLastMileDays = provider.daysUnderwayLastMileToShow;
        if (provider.IsOptionIncluded(ContractOption.IncludingLastMile) || extraLastMileDays == 0)
        {
            options[0].SetContentText(Localization.GetText(LocalizationTag.SERVICE_LAST_MILE));
        }
        else if (extraLastMileDays == 1)
        {
            options[0].SetContentText(Localization.GetText(LocalizationTag.SERVICE_LAST_MILE) + " " + Localization.GetText(LocalizationTag.SERVICE_LAST_MILE_EXTRA_DAY));
        }
        else
        {
            options[0].SetContentText(Localization.GetText(LocalizationTag.SERVICE_LAST_MILE) + " " + Localization.GetText(LocalizationTag.SERVICE_LAST_MILE_EXTRA_DAYS).Replace("{N}", extraLastMileDays.ToString()));
        }

        // The trucking cost note only appears when the provider offers that option; otherwise it
        // is cleared.
        if (provider.IsOptionAvailable(ContractOption.TruckingInCaseOfHindrance))
        {
            string truckingcost = Localization.GetValue(LocalizationUnit.COST_PER_TEU, provider.costTruckingInCaseOfHindrance);
            uponTruckingUseInfo.text = Localization.GetText(LocalizationTag.REPORT_SERVICE_TRUCKING_COST).Replace("{cost}", truckingcost);
        }
        else
        {
            uponTruckingUseInfo.text = "";
        }

        // Fills the derived fields and route from the checks restored or left by Reset.
        UpdateContract();
    }

    /// <summary>
    /// An included option is checked and locked, an available one is unlocked and unchecked, and an
    /// unavailable one stays locked and unchecked; included wins over available.
    /// </summary>
    private void HandleOption(Provider provider, int optionIndex, ContractOption option)
    {
        options[optionIndex].SetInteractable(provider.IsOptionAvailable(option)&& !provider.IsOptionIncluded(option));
        options[optionIndex].SetChecked(provider.IsOptionIncluded(option));
    }

    // Private methods

    private bool IsPickupDaySelected()
    {
        foreach (Checkbox checkBox in pickupDays)
        {
            if (checkBox.IsChecked())
            {
                return true;
            }
        }

        return false;
    }
    
    private bool IsDeliveryDaySelected()
    {
        foreach (Checkbox checkBox in deliveryDays)
        {
            if (checkBox.IsChecked())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the paper to its blank state. The response frame is made active before its end
    /// transition runs, and emissions and cost are cleared so nothing from a former contract shows.
    /// </summary>
    private void Reset()
    {
        emissionsField.SetContent("");
        costField.SetContent("");

        responseFrame.gameObject.SetActive(true);
        Transition.UnpopEnd(responseFrame, "sign_response");

        foreach (Checkbox checkBox in pickupDays)
        {
            checkBox.SetInteractable(false);
            checkBox.SetChecked(false);
        }

        foreach (Checkbox checkBox in options)
        {
            checkBox.SetInteractable(false);
            checkBox.SetChecked(false);
        }

        foreach (Checkbox checkBox in deliveryDays)
        {
            checkBox.SetInteractable(false);
            checkBox.SetChecked(false);
        }

        signButton.gameObject.SetActive(true);

        callForCostButton.interactable = true;
        callForCostButton.gameObject.SetActive(true);

        callForEmissionsButton.interactable = true;
        callForEmissionsButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Recomputes every derived field from the checkboxes and the draft. Pickup shows once a pickup
    /// day is checked. Delivery and emissions also need a delivery day, and cost further needs
    /// learned pricing. The cost button stays visible until pricing is learned, while this method
    /// always hides the emissions button.
    /// </summary>
    private void UpdateContract()
    {
        callForCostButton.gameObject.SetActive(!providerState.IsPricingLearned);

        callForEmissionsButton.gameObject.SetActive(false);

        // Fields are cleared first so that unchecking a day blanks them, not leaves stale values.
        pickupField.SetContent("");
        costField.SetContent("");
        emissionsField.SetContent("");

        deliveryField.SetContent("");

        if (IsPickupDaySelected())
        {
            pickupField.SetContent(Localization.GetTextOffsetted(LocalizationTag.DAY_0, (int)contractState.DepartureDay));

            if (IsDeliveryDaySelected())
            {
                // The expected day comes from the draft and uses the same day texts as pickup.
                deliveryField.SetContent(Localization.GetTextOffsetted(LocalizationTag.DAY_0, (int)contractState.ExpectedDay));

                emissionsField.SetContent(Localization.GetValue(LocalizationUnit.EMISSIONS_PER_TEU, contractState.GetPredictedEmissionsPerTEU()));

                if (providerState.IsPricingLearned)
                {
                    costField.SetContent(Localization.GetValue(LocalizationUnit.COST_PER_TEU, contractState.GetWeeklyCostPerTEU()));
                }

            }
        }

        // Route description

        string from = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_FROM);
        string to = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_TO);
        string via = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_VIA);
        string direct = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_DIRECT);

        string port = Localization.GetText(LocalizationTag.NODE_PORT);
        string north = Localization.GetText(LocalizationTag.NODE_NORTH);
        string south = Localization.GetText(LocalizationTag.NODE_SOUTH);
        string desti = Localization.GetText(LocalizationTag.NODE_DESTI);

        string route = "";

        // The route words are joined with spaces, so PortToDestiViaSouth gives the destination
        // text, the via text and the south text. Any route type not listed leaves the field empty.
        switch (contractState.GetRouteType())
        {
            case RouteType.PortToNorth:
                route = to + " " + north;
                break;
            case RouteType.PortToSouth:
                route = to + " " + south;
                break;
            case RouteType.PortToDestiDirect:
                route = desti + " " + direct;
                break;
            case RouteType.PortToDestiViaNorth:
                route = desti + " " + via + " " + north;
                break;
            case RouteType.PortToDestiViaSouth:
                route = desti + " " + via + " " + south;
                break;
            case RouteType.NorthToDesti:
                route = from + " " + north + " " + to + " " + desti;
                break;
            case RouteType.SouthToDesti:
                route = from + " " + south + " " + to + " " + desti;
                break;
        }

        routeField.SetContent(route);
    }

    public void Sign()
    {
        // Check user choices

        if (!pickupDays[0].IsCheckedRadioGroup() || !deliveryDays[0].IsCheckedRadioGroup())
        {
            Transition.Unpop(responseFrame, "sign_response");
            responseField.text = Localization.GetText(LocalizationTag.CONTRACT_INVALID);
            return;
        }

        // Signing is refused until pricing is learned, for example through CallforCost.
        if (!providerState.IsPricingLearned)
        {
            Transition.Unpop(responseFrame, "sign_response");
            responseField.text = Localization.GetText(LocalizationTag.CONTRACT_NOPRICE);
            return;
        }
        
        // Handle decision chosen by user
        switch (contractState.OrderState.AcceptsNewContract(contractState))
        {
            case AcceptContractResult.Accepted:
                Transition.UnpopEnd(responseFrame, "sign_response");
                break;
            case AcceptContractResult.RouteOverlap:
                Transition.Unpop(responseFrame, "sign_response");
                responseField.text = Localization.GetText(LocalizationTag.CONTRACT_OVERLAP);
                break;
            case AcceptContractResult.RouteDisconnect:
                Transition.Unpop(responseFrame, "sign_response");
                responseField.text = Localization.GetText(LocalizationTag.CONTRACT_DISCONNECT);
                break;
            default:
                Transition.Unpop(responseFrame, "sign_response");
                responseField.text = Localization.GetText(LocalizationTag.ERROR_IMPOSSIBLE);
                break;
        }

        // Whatever the acceptance result, the confirm call is started after the switch, and the
        // provider's answer is stored in the draft.
        CallProviderUI callProviderUI = SingletonBehaviour<CallProviderUI>.Get();

        // The willingness of the provider to sign is saved inside the contractState.
        callProviderUI.CallToConfirmContract(contractState);
        // Runs when the call ends with a result and reads the status set during the call.
        callProviderUI.SetOnCallEndedWithResultListener(() =>
        {
            // Don't close the office window if there is an overlapping contract. 
            // Otherwise, the player will not know why it isn't possible to sign the contract.
            if (contractState.Status == ContractStatus.Active)
                SingletonBehaviour<SigningUI>.Get().Close();
        });
    }

    /// <summary>
    /// Starts a price call for the draft's provider state; when it ends, UpdateContract runs again
    /// so a learned price shows in the cost field and hides the button.
    /// </summary>
    public void CallforCost()
    {
        CallProviderUI callProviderUI = SingletonBehaviour<CallProviderUI>.Get();
        callProviderUI.CallForProviderPrices(contractState, contractState.ProviderState);
        callProviderUI.SetOnCallEndedWithResultListener(() =>
        {
            UpdateContract();
        });
    }

    /// <summary>
    /// Same flow as CallforCost, but for the provider's emissions.
    /// </summary>
    public void CallForEmissions()
    {
        CallProviderUI callProviderUI = SingletonBehaviour<CallProviderUI>.Get();
        callProviderUI.CallForProviderEmissions(contractState, contractState.ProviderState);
        callProviderUI.SetOnCallEndedWithResultListener(() =>
        {
            UpdateContract();
        });
    }
}
