/*
 * Fills one contact card's UI from a provider (route text, name, logo, minimum price and a
 * modality icon) and forwards clicks to the CardWheel singleton. Setup must run before the card is
 * used, since it stores the provider that SetRoute and PickMe rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContactCard : MonoBehaviour
{
    [Header("References")]
    public Button button;
    public Image providerLogo;
    public Text providerName;
    public Text route;
    public Text prePrice;
    public Text price;
    public Text postPrice;
    public Image modality;
    public GameObject cardHider;

    public Provider provider { get; private set; }

    public void Setup(Provider provider)
    {
        // The Button is looked up in the children on every Setup, replacing any reference set in
        // the inspector. CardWheel reads it to toggle interactability.
        button = GetComponentInChildren<Button>();

        // Stored before SetRoute, which reads the provider.
        this.provider = provider;

        SetRoute();

        //RouteLabel is implemented in SetRoute
        providerName.text = provider.name;
        providerLogo.sprite = IconManager.GetProviderLogo(provider.iconIDEnum);

        bool onlySingleModalityOption;
        // The price prefix text is shown only when GetMinCost reports onlySingleModalityOption as
        // false.
        int minCost = provider.GetMinCost(out onlySingleModalityOption);
        prePrice.text = Localization.GetText(LocalizationTag.PROVIDER_PRICE_PRETEXT);
        prePrice.gameObject.SetActive(!onlySingleModalityOption);
        price.text = Localization.GetValue(LocalizationUnit.COST, minCost.ToString());
        postPrice.text = Localization.GetText(LocalizationTag.PROVIDER_PRICE_POSTTEXT);

        List<Modality> modalities = new List<Modality>(provider.GetModalities());

        // One modality shows its own icon, while zero or several show the multi-modality icon.
        if(modalities.Count == 1)
        {
            modality.sprite = IconManager.GetModalityIcon(modalities[0]);
        }
        else
        {
            modality.sprite = IconManager.GetMultiModalityIcon();
        }
    }

    void SetRoute()
    {
        string fromTag = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_FROM);
        string toTag = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_TO);
        string viaTag = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_VIA);
        string directTag = Localization.GetText(LocalizationTag.PROVIDER_ROUTE_DIRECT);

        string portTag = Localization.GetText(LocalizationTag.NODE_PORT);
        string northTag = Localization.GetText(LocalizationTag.NODE_NORTH);
        string southTag = Localization.GetText(LocalizationTag.NODE_SOUTH);
        string destiTag = Localization.GetText(LocalizationTag.NODE_DESTI);

        RouteType routeType = provider.GetRouteType();
        switch(routeType)
        {
            case RouteType.PortToNorth:
                route.text = portTag + " - " + northTag;
                break;
            case RouteType.PortToSouth:
                route.text = portTag + " - " + southTag;
                break;
            case RouteType.PortToDestiDirect:
                route.text = portTag + " - " + destiTag + " " + directTag;
                break;
            case RouteType.PortToDestiViaNorth:
                // For routes via a hub, the destination is wrapped in parentheses unless
                // IncludingLastMile is included. For example, portTag, northTag, then destiTag in
                // brackets.
                route.text = portTag + " - " + northTag + " - " + (provider.IsOptionIncluded(ContractOption.IncludingLastMile) ? destiTag : ("(" + destiTag + ")"));
                break;
            case RouteType.PortToDestiViaSouth:
                route.text = portTag + " - " + southTag + " - " + (provider.IsOptionIncluded(ContractOption.IncludingLastMile) ? destiTag : ("(" + destiTag + ")"));
                break;
            case RouteType.NorthToDesti:
                route.text = northTag + " - " + destiTag;
                break;
            case RouteType.SouthToDesti:
                route.text = southTag + " - " + destiTag;
                break;
            // Invalid routes show a fixed marker text. A value matched by no case leaves the
            // previous route text unchanged.
            case RouteType.Invalid:
                route.text = "#ROUTE INVALID";
                break;

        }
    }

    public void PickMe()
    {
        // PickCard only reacts if this card is in the wheel's list.
        if(SingletonBehaviour<CardWheel>.Get() != null)
        {
            SingletonBehaviour<CardWheel>.Get().PickCard(this);
        }
    }
}
