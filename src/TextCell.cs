/*
 * Sets a cell's text from a localization tag, or from a string with an alignment that defaults to
 * middle-left.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextCell : BaseCell
{
    [Header("References")]
    public Text textField;

    public void Setup(LocalizationTag value)
    {
        // This overload leaves the alignment as it was.
        textField.Localize(value);
    }

    public void Setup(string value, TextAnchor alignment = TextAnchor.MiddleLeft)
    {
        textField.text = value;
        textField.alignment = alignment;
    }
}
