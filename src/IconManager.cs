/*
 * Singleton holding the sprite lists the UI draws icons from, with static getters that each fetch
 * one sprite through Get(). Most getters index a list by the numeric value of an enum. Each list
 * must therefore follow its enum's order and have an entry for every value used, since an index
 * past the end throws ArgumentOutOfRangeException. A few getters use fixed indices instead, and
 * ceoIcon is a single sprite read by GetCEOLogo.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconManager : SingletonBehaviour<IconManager>
{
    [Header("Providers")]
    public List<Sprite> providerLogos = new List<Sprite>();

    [Header("Modality icons")]
    public List<Sprite> modalityIcons = new List<Sprite>();
    public List<Sprite> smallModalityIcons = new List<Sprite>();
    public List<Sprite> modalityContractIcons = new List<Sprite>();

    [Header("Route icons")]
    public List<Sprite> routeIcons = new List<Sprite>();
    public List<Sprite> routeOptionsIcons = new List<Sprite>();

    [Header("Contract options")]
    public List<Sprite> contractOptionIconsEnabled = new List<Sprite>();
    public List<Sprite> contractOptionIconsDisabled = new List<Sprite>();
    public List<Sprite> contractTrackTraceService = new List<Sprite>();

    [Header("Availability of options")]
    public List<Sprite> optionAvailabilityIcons = new List<Sprite>();

    [Header("Product Icons")]
    public List<Sprite> productIconsLetterBG = new List<Sprite>();
    public List<Sprite> productIconsLetter = new List<Sprite>();
    public List<Sprite> productIconsLarge = new List<Sprite>();
    public List<Sprite> productIconsSmall = new List<Sprite>();
    public List<Sprite> productIconsContract = new List<Sprite>();

    [Header("Banner Track and Trace")]
    public List<Sprite> bannerTrackAndTraceIcons = new List<Sprite>();

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {

    }

    public static Sprite GetProviderLogo(ProviderIcon icon)
    {
        return Get().providerLogos[(int)icon];
    }

    public static Sprite GetCEOLogo()
    {
        return Get().ceoIcon;
    }

    public static Sprite GetModalityIcon(Modality modality)
    {
        return Get().modalityIcons[(int)modality];
    }

    /// <summary>
    /// Reads fixed index 3, so modalityIcons needs at least four entries whatever the Modality
    /// values are.
    /// </summary>
    public static Sprite GetMultiModalityIcon()
    {
        return Get().modalityIcons[3];
    }

    public static Sprite GetSmallModalityIcon(Modality modality)
    {
        return Get().smallModalityIcons[(int)modality];
    }

    public static Sprite GetModalityContractIcon(Modality modality)
    {
        return Get().modalityContractIcons[(int)modality];
    }

    /// <summary>
    /// Uses the same fixed index 3, here in modalityContractIcons.
    /// </summary>
    public static Sprite GetMultiModalityContractIcon()
    {
        return Get().modalityContractIcons[3];
    }

    public static Sprite GetFullRouteIcon(RouteType route)
    {
        return Get().routeIcons[(int)route];
    }

    /// <summary>
    /// When last mile is available, the enum's zero value maps to index 9 and PortToSouth maps to
    /// index 10. Every other case uses the route's own value, so routeOptionsIcons needs entries up
    /// to index 10 for these two cases.
    /// </summary>
    public static Sprite GetRouteOptionsIcon(RouteType route, bool lastMileAvailable)
    {
        if (lastMileAvailable && route == 0)
        {
            return Get().routeOptionsIcons[9];
        }
        else if (lastMileAvailable && route == RouteType.PortToSouth)
        {
            return Get().routeOptionsIcons[10];
        }
        else
        {
            return Get().routeOptionsIcons[(int)route];
        }
    }

    public static Sprite GetAvailabilityIcon(OptionAvailability availabilityState)
    {
        return Get().optionAvailabilityIcons[(int)availabilityState];
    }

    /// <summary>
    /// The enabled and disabled lists are indexed the same way, so both must follow
    /// ContractOption's order.
    /// </summary>
    public static Sprite GetContractOptionIcon(ContractOption option, bool enabled)
    {
        if (enabled)
        {
            return Get().contractOptionIconsEnabled[(int)option];
        }
        else
        {
            return Get().contractOptionIconsDisabled[(int)option];
        }
    }

    public static Sprite GetContractTrackTraceIcon(bool enabled)
    {
        // Index 0 is the disabled sprite and index 1 the enabled one.
        return Get().contractTrackTraceService[enabled ? 1 : 0];
    }

    /// <summary>
    /// Each of the five product lists is indexed by ProductType, so all five must follow its order.
    /// </summary>
    public static Sprite GetProductIconLetterBG(ProductType product)
    {
        return Get().productIconsLetterBG[(int)product];
    }

    public static Sprite GetProductIconLetter(ProductType product)
    {
        return Get().productIconsLetter[(int)product];
    }

    public static Sprite GetProductIconLarge(ProductType product)
    {
        return Get().productIconsLarge[(int)product];
    }

    public static Sprite GetProductIconSmall(ProductType product)
    {
        return Get().productIconsSmall[(int)product];
    }

    public static Sprite GetProductIconContract(ProductType product)
    {
        return Get().productIconsContract[(int)product];
    }

    public static Sprite GetBannerTrackAndTraceIcon(BannerTrackTraceStatus status)
    {
        return Get().bannerTrackAndTraceIcons[(int)status];
    }

    /// <summary>
    /// Single sprite returned by GetCEOLogo.
    /// </summary>
    public Sprite ceoIcon;
}
