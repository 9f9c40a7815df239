/*
 * Fills a paper-style order card. Awake writes the localized fixed labels and field titles once.
 * DisplayOrder then fills in the icon and field values for whichever Order it is given, so it can
 * be called again for each new order without touching the titles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrderPaper : MonoBehaviour
{
    [Header("References")]
    public Text orderLabel;
    public Text weeklyText;
    public Text periodText;
    public Image productType;

    public InformationField infoTEU;
    public InformationField infoPrio;
    public InformationField infoFromDay;
    public InformationField infoToDay;
    public InformationField infoFromWeek;
    public InformationField infoToWeek;

    [Header("Settings")]
    public List<Sprite> productTypeIcons = new List<Sprite>();

    void Awake()
    {
        orderLabel.text = Localization.GetText(LocalizationTag.LABEL_ORDER).ToUpper();
        infoTEU.SetTitle(Localization.GetText(LocalizationTag.LABEL_TEU));
        infoPrio.SetTitle(Localization.GetText(LocalizationTag.LABEL_PRIORITY));
        infoFromDay.SetTitle(Localization.GetText(LocalizationTag.LABEL_DELIVERY_FROM));
        infoToDay.SetTitle(Localization.GetText(LocalizationTag.LABEL_DELIVERY_EXPECTED));
        infoFromWeek.SetTitle(Localization.GetText(LocalizationTag.LABEL_DELIVERY_WEEK_START));
        infoToWeek.SetTitle(Localization.GetText(LocalizationTag.LABEL_DELIVERY_WEEK_END));

        weeklyText.text = Localization.GetText(LocalizationTag.LABEL_WEEKLY).ToUpper();
        periodText.text = Localization.GetText(LocalizationTag.LABEL_PERIOD).ToUpper();
    }

    public void DisplayOrder(Order toDisplay) {
        productType.sprite = productTypeIcons[(int)toDisplay.productTypeEnum];
        infoTEU.SetContent(toDisplay.weeklyTEU.ToString());
        // Priority text and day names are looked up by passing the enum's integer value as an
        // offset from the first tag of each series, PRODUCT_TYPE_0_PRIO_VALUE or DAY_0.
        infoPrio.SetContent(Localization.GetTextOffsetted(LocalizationTag.PRODUCT_TYPE_0_PRIO_VALUE, (int)toDisplay.productTypeEnum));
        infoFromDay.SetContent(Localization.GetTextOffsetted(LocalizationTag.DAY_0, (int)toDisplay.dayAvailableEnum));
        infoToDay.SetContent(Localization.GetTextOffsetted(LocalizationTag.DAY_0, (int)toDisplay.dayExpectedEnum));
        // Start and end weeks go through GameClock.GetDisplayWeek before being formatted as week
        // values.
        infoFromWeek.SetContent(Localization.GetValue(LocalizationUnit.WEEK, GameClock.Get().GetDisplayWeek(toDisplay.weekActivate)));
        infoToWeek.SetContent(Localization.GetValue(LocalizationUnit.WEEK, GameClock.Get().GetDisplayWeek(toDisplay.weekDeactivate)));
    }
}
