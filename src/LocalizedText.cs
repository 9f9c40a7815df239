/*
 * Fills a Text with a localized string converted to upper, lower or unchanged case. The Text
 * defaults to the one on the same GameObject, and the text is set only in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    [EnumSubmenus(2)]
    public LocalizationTag localizedText;
    public Casing casing;
    public Text textField;

    public enum Casing { Uppercase, Lowercase, Normalcase }

    private void Awake()
    {
        if (textField == null)
        {
            textField = GetComponent<Text>();
        }

        switch (casing)
        {
            case Casing.Uppercase:
                textField.LocalizeUppercase(localizedText);
                break;
            case Casing.Lowercase:
                textField.LocalizeLowercase(localizedText);
                break;
            case Casing.Normalcase:
                textField.Localize(localizedText);
                break;
        }
    }
}
