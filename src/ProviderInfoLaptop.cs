/*
 * Fills a singleton laptop page with a provider's public profile. OnInitialize localizes the
 * static titles and day labels once. Each ShowProvider call then writes the provider's values:
 * availability, delivery days and review stars are shown by changing text and image alpha, and
 * options are mapped by HandleOption to an included, available or unavailable icon and text.
 * GetRouteText builds the route sentence from the provider stored by ShowProvider, so it must run
 * after that field is set.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class ProviderInfoLaptop : SingletonBehaviour<ProviderInfoLaptop>
{

    [Header("References")]
    public Text websiteTitle;
    [Space(10)]
    public Text providerName;
    public Image providerLogoSmall;
    public Image providerLogoLarge;

    [Space(10)]
    public Text mottoTitle;
    public Text mottoText;

    [Space(10)]
    public Text costTitle;
    public Text costText;
    [Space(10)]
    public Text co2Title;
    public Text co2Text;

    [Space(10)]
    public Text availabilityTitle;
    public Transform availabilityDays;

    [Space(10)]
    public Text deliveryDaysTitle;
    public Transform deliveryDays;
    public Text deliverySameValue;
    public Text deliveryValueSuffix;

    [Space(10)]
    public Text routeTitle;
    public Image routeIcon;
    public Text routeText;

    [Space(10)]
    public Text lastMileTitle;
    public Image lastMileOptionIcon;
    public Text lastMileOptionValue;

    [Space(10)]
    public Text trackTraceTitle;
    public Image trackTraceOptionIcon;
    public Text trackTraceOptionValue;

    [Space(10)]
    public Text moneyBackTitle;
    public Image moneyBackOptionIcon;
    public Text moneyBackOptionValue;

    [Space(10)]
    public Text truckingHindranceTitle;
    public Image truckingHindranceOptionIcon;
    public Text truckingHindranceOptionValue;

    [Space(10)]
    public Text modalityTitle;
    public Image modalityIcon;
    public Text modalityText;

    [Space(10)]
    public Text reviewTitle;
    public Transform reviewStars;
    public Text reviewText;

    /// <summary>
    /// Set by ShowProvider and read by GetRouteText.
    /// </summary>
    private Provider provider;
 
    protected override void OnDestroying()
    {
    }

    protected override void OnInitialize()
    {
        // Initiate texts
        websiteTitle.LocalizeUppercase(LocalizationTag.LABEL_WEBSITE_NAME);
        mottoTitle.LocalizeUppercase(LocalizationTag.LABEL_MOTTO);
        co2Title.LocalizeUppercase(LocalizationTag.LABEL_EXP_EMISSIONS);
        costTitle.LocalizeUppercase(LocalizationTag.LABEL_COST);
        availabilityTitle.LocalizeUppercase(LocalizationTag.LABEL_LSP_DEPARTURE_DAYS);
        deliveryDaysTitle.LocalizeUppercase(LocalizationTag.LABEL_DELIVERY);
        routeTitle.LocalizeUppercase(LocalizationTag.LABEL_ROUTE);
        lastMileTitle.Localize(LocalizationTag.LABEL_LAST_MILE);
        trackTraceTitle.Localize(LocalizationTag.LABEL_TRACK_TRACE);
        truckingHindranceTitle.Localize(LocalizationTag.LABEL_TRUCKING_HINDRANCE);
        moneyBackTitle.Localize(LocalizationTag.LABEL_MONEY_BACK);
        modalityTitle.LocalizeUppercase(LocalizationTag.LABEL_MODALITY);
        reviewTitle.LocalizeUppercase(LocalizationTag.LABEL_REVIEW);

        deliverySameValue.Localize(LocalizationTag.LABEL_DELIVERY_SAME_VALUE);
        deliveryValueSuffix.Localize(LocalizationTag.LABEL_DELIVERY_SUFFIX);

        // Set day tags

        for (int i = 0; i < availabilityDays.childCount; i++)
        {
            // Children are labelled in order, so the i-th child under availabilityDays must stand
            // for the i-th weekday.
            availabilityDays.GetChild(i).GetComponent<Text>().text = Localization.GetTextOffsetted(LocalizationTag.DAY_SHORT_0, i);
        }
    }

    protected override void OnEnabling()
    {
        Transition.Pop(this, "load provider");
    }

    public void ShowProvider(Provider provider)
    {
        this.provider = provider;

        Transition.Pop(this, "load provider");
        
        // Set shipping line name & image
        providerName.text = provider.name.ToUpper();
        providerLogoSmall.sprite = IconManager.GetProviderLogo(provider.iconIDEnum);
        providerLogoLarge.sprite = IconManager.GetProviderLogo(provider.iconIDEnum);

        // Set motto
        mottoText.text = provider.motto;

        // Set accurate cost
        bool guaranteed;
        // If the minimum cost is not guaranteed, the pretext goes in front, giving the pretext,
        // then the value formatted as cost per TEU.
        int minCost = provider.GetMinCost(out guaranteed);
        
        costText.text = "";
        if (!guaranteed)
        {
            costText.text += Localization.GetText(LocalizationTag.PROVIDER_PRICE_PRETEXT) + " ";
        }
        costText.text += Localization.GetValue(LocalizationUnit.COST_PER_TEU, minCost.ToString());

        // Set accurate emissions
        bool emissionsguaranteed;
        // Emissions use the same pretext rule as cost.
        int minPrediction = provider.GetMinimumCO2Usage(out emissionsguaranteed);
        co2Text.text = "";
        if (!emissionsguaranteed)
        {
            co2Text.text += Localization.GetText(LocalizationTag.PROVIDER_PRICE_PRETEXT) + " ";
        }
        co2Text.text += Localization.GetValue(LocalizationUnit.EMISSIONS_PER_TEU, minPrediction);

        // Handle availability of days of departures and arrivals
        ReadOnlyCollection<Weekday> departureDays = provider.GetDepartureDays();
        for (int i = 0; i < availabilityDays.childCount; i++)
        {
            Text day = availabilityDays.GetChild(i).GetComponent<Text>();
            // Departure days get full alpha and all other days 0.15; the child index is cast to
            // Weekday.
            day.color = day.color.seta(departureDays.Contains((Weekday)i) ? 1 : 0.15f);
        }

        ReadOnlyCollection<ScheduleEntry> arrivalDays = provider.GetArrivalDays();
        // Every child but the last is dimmed first, and the last is left as it is; the loop below
        // then brightens the index of each arrival's daysUnderwayToShow.
        for (int i = 0; i < deliveryDays.childCount - 1; i++)
        {
            Text day = deliveryDays.GetChild(i).GetComponent<Text>();
            day.color = day.color.seta(0.15f);
        }
        foreach (ScheduleEntry arrivalTime in arrivalDays)
        {
            Text day = deliveryDays.GetChild(arrivalTime.daysUnderwayToShow).GetComponent<Text>();
            day.color = day.color.seta(1);
        }

        // Handle route type and icon
        routeIcon.sprite = IconManager.GetRouteOptionsIcon(provider.GetRouteType(provider.IsOptionIncluded(ContractOption.IncludingLastMile)), provider.IsOptionAvailable(ContractOption.IncludingLastMile));
        routeText.text = GetRouteText();

        // Handle options
        HandleOption(provider, lastMileOptionIcon, lastMileOptionValue, ContractOption.IncludingLastMile);
        HandleOption(provider, truckingHindranceOptionIcon, truckingHindranceOptionValue, ContractOption.TruckingInCaseOfHindrance);
        HandleOption(provider, moneyBackOptionIcon, moneyBackOptionValue, ContractOption.InsuranceAgainstLateArrival);
        // Track and trace has only two states here: included or unavailable.
        if (provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace)
        {
            trackTraceOptionIcon.sprite = IconManager.GetAvailabilityIcon(OptionAvailability.Included);
            trackTraceOptionValue.Localize(LocalizationTag.OPTION_AVAILABILITY_INCLUDED);
        }
        else
        {
            trackTraceOptionIcon.sprite = IconManager.GetAvailabilityIcon(OptionAvailability.Unavailable);
            trackTraceOptionValue.Localize(LocalizationTag.OPTION_AVAILABILITY_UNAVAILABLE);
        }

        // Handle modality
        List<Modality> modalities = new List<Modality>(provider.GetModalities());
        // Same rule as on the contract paper: exactly one modality shows its own icon and name,
        // anything else shows the multi icon.
        if (modalities.Count == 1)
        {
            modalityIcon.sprite = IconManager.GetModalityIcon(modalities[0]);
            modalityText.text = Localization.GetTextOffsetted(LocalizationTag.MODALITY_0, (int)modalities[0]);
        }
        else
        {
            modalityIcon.sprite = IconManager.GetMultiModalityIcon();
            modalityText.Localize(LocalizationTag.MODALITY_MULTI);
        }

        // Handle review
        for (int i = 0; i < 5; i++)
        {
            Image star = reviewStars.GetChild(i).GetComponent<Image>();
            star.color = star.color.seta(i < provider.reviewStars ? 1 : 0.35f);
        }
        reviewText.text = provider.reviewText;
    }

    /// <summary>
    /// Checks included before available, so an option that is both shows as included.
    /// </summary>
    private void HandleOption(Provider provider, Image icon, Text value, ContractOption option)
    {
        if (provider.IsOptionIncluded(option))
        {
            icon.sprite = IconManager.GetAvailabilityIcon(OptionAvailability.Included);
            value.Localize(LocalizationTag.OPTION_AVAILABILITY_INCLUDED);
        }
        else if (provider.IsOptionAvailable(option))
        {
            icon.sprite = IconManager.GetAvailabilityIcon(OptionAvailability.Available);
            value.Localize(LocalizationTag.OPTION_AVAILABILITY_AVAILABLE);
        }
        else
        {
            icon.sprite = IconManager.GetAvailabilityIcon(OptionAvailability.Unavailable);
            value.Localize(LocalizationTag.OPTION_AVAILABILITY_UNAVAILABLE);
        }
    }

    private string GetRouteText()
    {
        string from = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_FROM);
        string to = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_TO);
        string via = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_VIA);
        string direct = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_DIRECT);

        string port = Localization.GetText(LocalizationTag.NODE_PORT);
        string north = Localization.GetText(LocalizationTag.NODE_NORTH);
        string south = Localization.GetText(LocalizationTag.NODE_SOUTH);
        string desti = Localization.GetText(LocalizationTag.NODE_DESTI);

        // Via routes depend on last mile: with it included the text names the destination via
        // north or south; without it the text ends at north or south with the destination in
        // brackets.
        switch (provider.GetRouteType(true))
        {
            case RouteType.PortToNorth:
                return StringUtils.JoinWords(from, port, to, north);
            case RouteType.PortToSouth:
                return StringUtils.JoinWords(from, port, to, south);
            case RouteType.PortToDestiDirect:
                return StringUtils.JoinWords(from, port, to, desti, direct);
            case RouteType.PortToDestiViaNorth:
                if (provider.IsOptionIncluded(ContractOption.IncludingLastMile))
                {
                    return StringUtils.JoinWords(from, port, to, desti, via, north);
                }
                else
                {
                    return StringUtils.JoinWords(from, port, to, north, "(" + to + " " + desti + ")");
                }
            case RouteType.PortToDestiViaSouth:
                if (provider.IsOptionIncluded(ContractOption.IncludingLastMile))
                {
                    return StringUtils.JoinWords(from, port, to, desti, via, south);
                }
                else
                {
                    return StringUtils.JoinWords(from, port, to, south, "(" + to + " " + desti + ")");
                }
            case RouteType.NorthToDesti:
                return StringUtils.JoinWords(from, north, to, desti);
            case RouteType.SouthToDesti:
                return StringUtils.JoinWords(from, south, to, desti);
            case RouteType.Invalid:
                // Invalid routes show this marker, and any other unmatched type gives an empty
                // string.
                return "#ROUTE INVALID";
            default:
                return "";
        }
    }
}
