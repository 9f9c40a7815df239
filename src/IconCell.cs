/*
 * Sets an icon cell's title and sprite with the same rules as HeaderCell: a missing title or
 * sprite hides its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconCell : BaseCell
{
    [Header("References")]
    public Text titleField;
    public Image iconField;
    public GameObject iconContainer;
    public AspectRatioFitter iconFitter;

    public void Setup(LocalizationTag title, Sprite icon = null)
    {
        titleField.gameObject.SetActive(title != LocalizationTag.NONE);
        // The tag is still localized into the field even when NONE has hidden it.
        titleField.LocalizeUppercase(title);
        iconContainer.SetActive(icon != null);
        iconField.sprite = icon;
        if (icon != null)
        {
            var size = icon.bounds.size;
            // The fitter follows the sprite's proportions, so bounds of 30 by 60 give 0.5.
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
        Setup(LocalizationTag.NONE, icon);
    }
}
