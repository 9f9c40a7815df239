/*
 * Tests the English texts of Localization: labels filled by LocalizedText in three casings, unit
 * strings with values, a text for every tag, offsets that follow the game's enums, a check mode
 * that marks texts, and the rounding helpers for float and double.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : IDisposable
{
	public LocalizationTests()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
	}

	/// <summary>
	/// The object is kept inactive while the tag and casing are set and only then activated, so the
	/// label is filled with those settings in place.
	/// </summary>
	static Text LocalizedField(LocalizationTag tag, LocalizedText.Casing casing)
	{
		GameObject go = new GameObject("label");
		go.SetActive(false);
		Text text = go.AddComponent<Text>();
		LocalizedText localized = go.AddComponent<LocalizedText>();
		localized.localizedText = tag;
		localized.casing = casing;
		go.SetActive(true);
		return text;
	}

	[Fact]
	public void LabelsShowTheEnglishTextsAndUnitsAreFilled()
	{
		Assert.Equal("Wednesday", LocalizedField(LocalizationTag.DAY_2, LocalizedText.Casing.Normalcase).text);
		Assert.Equal("CONTRACT", LocalizedField(LocalizationTag.LABEL_CONTRACT, LocalizedText.Casing.Uppercase).text);
		Assert.Equal("inbox", LocalizedField(LocalizationTag.PHONE_INBOX_TITLE, LocalizedText.Casing.Lowercase).text);

		Text field = new GameObject("value").AddComponent<Text>();
		field.Localize(LocalizationUnit.COST_PER_TEU, "12");
		// The units follow fixed formats: a euro sign before and /TEU after, a W or Q prefix, and
		// a comma as decimal separator with two decimals.
		Assert.Equal("€ 12/TEU", field.text);
		field.LocalizeUppercase(LocalizationUnit.WEEK_SHORT, 3);
		Assert.Equal("W3", field.text);
		Assert.Equal("Q2", Localization.GetValue(LocalizationUnit.QUARTER, 2));
		Assert.Equal("1,50 kg/TEU", Localization.GetValue(LocalizationUnit.EMISSIONS_PER_TEU, 1.5f));
	}

	[Fact]
	public void EveryTagHasATextAndOffsetsFollowTheGameEnums()
	{
		foreach (LocalizationTag tag in Enum.GetValues(typeof(LocalizationTag)))
			Assert.NotEqual("#ERROR", Localization.GetText(tag));
		// An unknown tag value such as 5000 gives #ERROR.
		Assert.Equal("#ERROR", Localization.GetText((LocalizationTag)5000));

		// Each offset adds the enum's int value to the first tag of its group; DELIVER_DAYS_0 plus
		// 5 reads 5 days.
		Assert.Equal("Sun", Localization.GetTextOffsetted(LocalizationTag.DAY_SHORT_0, (int)Weekday.Sunday));
		Assert.Equal("Barge", Localization.GetTextOffsetted(LocalizationTag.MODALITY_0, (int)Modality.Barge));
		Assert.Equal("Low", Localization.GetTextOffsetted(LocalizationTag.PRODUCT_TYPE_0_PRIO_VALUE, (int)ProductType.LowPriority));
		Assert.Equal("5 days", Localization.GetTextOffsetted(LocalizationTag.DELIVER_DAYS_0, 5));
	}

	[Fact]
	public void CheckModeMarksTextsButKeepsErrors()
	{
		new GameObject("Localization").AddComponent<Localization>().localizationCheck = true;

		// In check mode texts and units come back as @, but an offset past the tags still gives
		// #ERROR.
		Assert.Equal("@", Localization.GetText(LocalizationTag.LOADING));
		Assert.Equal("@", Localization.GetValue(LocalizationUnit.TEU, 5));
		Assert.Equal("#ERROR", Localization.GetTextOffsetted(LocalizationTag.DAY_6, 5000));
	}

	[Fact]
	public void NumbersRoundDownUpAndToTheNearestWholeNumber()
	{
		Assert.Equal(-3, (-2.7f).floorInt());
		Assert.Equal(2, 2f.ceilInt());
		Assert.Equal(-2, (-2.5).ceilInt());
		Assert.Equal(-3, (-2.7).roundInt());
	}
}
