/*
 * Writes a localized number with its unit; when hideIfZero is set, a zero shows as blank text
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberCell : BaseCell
{
    [Header("References")]
    public Text numberField;

    public void Setup(LocalizationUnit unit, int value, bool hideIfZero = false)
    {
        if (value != 0 || !hideIfZero)
        {
            numberField.Localize(unit, value);
        }
        else
        {
            numberField.text = "";
        }
    }
}
