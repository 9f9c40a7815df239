/*
 * Fills a header cell with a title and an optional icon. The title shows only for a tag other than
 * NONE or for a non-empty string, and the icon container shows only when a sprite is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderCell : BaseCell
{
    [Header("References")]
    public Text titleField;
    public Image iconField;
    public GameObject iconContainer;
    public AspectRatioFitter iconFitter;

    public void Setup(LocalizationTag title, Sprite icon = null)
    {
        titleField.gameObject.SetActive(title != LocalizationTag.NONE);
        titleField.LocalizeUppercase(title);
        iconContainer.SetActive(icon != null);
        iconField.sprite = icon;
        if (icon != null)
        {
            var size = icon.bounds.size;
            // The aspect ratio is the width over the height of the sprite bounds, so 64 by 32
            // gives 2.
            iconFitter.aspectRatio = size.x / size.y;
        }
    }

    public void Setup(string title, Sprite icon = null)
    {
        titleField.gameObject.SetActive(title != null && title.Length > 0);
        titleField.text = title;
        iconContainer.SetActive(icon != null);
        iconField.sprite = icon;
        if (icon != null)
        {
            var size = icon.bounds.size;
            iconFitter.aspectRatio = size.x / size.y;
        }
    }

    public void Setup(Sprite icon)
    {
        // Icon only: passing NONE hides the title.
        Setup(LocalizationTag.NONE, icon);
    }
}
