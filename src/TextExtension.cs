/*
 * Extension methods that write localized strings into a UI Text, in plain, uppercase and lowercase
 * forms. Tags are looked up with Localization.GetText. Unit overloads pass the value to
 * Localization.GetValue: ints are first formatted as strings, and floats are passed with the
 * argument 2. The case variants apply ToUpper or ToLower to the finished string, so units and
 * numbers are recased as well.
 */
using UnityEngine.UI;

public static class TextExtension
{
    public static void Localize(this Text text, LocalizationUnit unit, int value)
	{
		// "N0" formats with group separators and no decimals under the current culture, so 12345
		// becomes "12,345" in an English culture.
		text.text = Localization.GetValue(unit, value.ToString("N0"));
	}

	public static void Localize(this Text text, LocalizationUnit unit, float value)
	{
		text.text = Localization.GetValue(unit, value, 2);
	}

	public static void Localize(this Text text, LocalizationUnit unit, string value)
	{
		text.text = Localization.GetValue(unit, value);
	}

	public static void Localize(this Text text, LocalizationTag tag)
	{
		text.text = Localization.GetText(tag);
	}

	/// <summary>
	/// ToUpper and ToLower follow the current culture's casing rules.
	/// </summary>
	public static void LocalizeUppercase(this Text text, LocalizationTag tag)
	{
		text.text = Localization.GetText(tag).ToUpper();
	}

	public static void LocalizeUppercase(this Text text, LocalizationUnit unit, int value)
	{
		text.text = Localization.GetValue(unit, value.ToString("N0")).ToUpper();
	}

	public static void LocalizeUppercase(this Text text, LocalizationUnit unit, float value)
	{
		text.text = Localization.GetValue(unit, value, 2).ToUpper();
	}

	public static void LocalizeUppercase(this Text text, LocalizationUnit unit, string value)
	{
		text.text = Localization.GetValue(unit, value).ToUpper();
	}

	public static void LocalizeLowercase(this Text text, LocalizationTag tag)
	{
		text.text = Localization.GetText(tag).ToLower();
	}

	public static void LocalizeLowercase(this Text text, LocalizationUnit unit, int value)
	{
		text.text = Localization.GetValue(unit, value.ToString("N0")).ToLower();
	}

	public static void LocalizeLowercase(this Text text, LocalizationUnit unit, float value)
	{
		text.text = Localization.GetValue(unit, value, 2).ToLower();
	}

	public static void LocalizeLowercase(this Text text, LocalizationUnit unit, string value)
	{
		text.text = Localization.GetValue(unit, value).ToLower();
	}
}
