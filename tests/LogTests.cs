/*
 * Tests the hidden log panel: opening it by holding a LogButton, unlocking it with a numeric code
 * or in the editor, relocking on close, and a tag's on or off choice kept across a Host.Reset.
 * BuildPanel wires the panel's parts while its object is inactive, so they are set before it
 * starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LogTests : ScratchDirectory
{
	public LogTests()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
	}

	static Log BuildPanel()
	{
		GameObject panel = new GameObject("Log");
		panel.SetActive(false);
		Log log = panel.AddComponent<Log>();
		// unlockKey is the code that the right entry below must match.
		log.unlockKey = 4321;
		log.stateInfo = panel.AddComponent<Text>();
		log.container = new GameObject("container");
		log.unlocker = new GameObject("unlocker");
		log.buttons = new GameObject("buttons");
		log.codeField = log.unlocker.AddComponent<InputField>();
		panel.SetActive(true);
		return log;
	}

	[Fact]
	public void HoldingTheButtonOpensThePanelLockedAndTheRightCodeUnlocksIt()
	{
		Log log = BuildPanel();
		LogButton button = new GameObject("LogButton").AddComponent<LogButton>();
		button.onActivate.AddListener(log.Open);

		button.ButtonDown();
		// After one 2 s frame the panel is still closed; it opens during the second, once the
		// button has been held for 4 s.
		Host.Frame(2f);
		Assert.False(log.container.activeSelf);
		Host.Frame(2f);
		Assert.True(log.container.activeSelf);
		Assert.True(log.unlocker.activeSelf);
		Assert.False(log.buttons.activeSelf);

		// A wrong code leaves the panel locked and clears the field.
		log.codeField.text = "1234";
		log.UnlockAttempt();
		Assert.False(log.unlocked);
		Assert.Equal("", log.codeField.text);

		// The right code is only typed, with no UnlockAttempt, and one frame later the panel is
		// unlocked, with the code field hidden and the buttons shown.
		log.codeField.text = "4321";
		Host.Frame(0.1f);
		Assert.True(log.unlocked);
		Assert.False(log.unlocker.activeSelf);
		Assert.True(log.buttons.activeSelf);
		Host.Frame(0.1f);
		Assert.StartsWith("Time: ", log.stateInfo.text);

		log.Close();
		Assert.False(log.container.activeSelf);
		Assert.False(log.unlocked);
	}

	[Fact]
	public void EditorUnlocksOnOpening()
	{
		// With Application.isEditor set, Open skips the code.
		Application.isEditor = true;
		Log log = BuildPanel();
		log.Open();
		Assert.True(log.unlocked);
	}

	[Fact]
	public void TagChoiceIsKeptAcrossARestart()
	{
		LogTag tag = NewTag();
		tag.Setup("Network");
		Assert.True(tag.active);
		// A click turns the tag off and dims its group to 0.55 alpha.
		tag.OnClick();
		Assert.Equal(0.55f, tag.group.alpha);

		// After Host.Reset a new tag with the same name starts off and dimmed, so the choice
		// outlives the reset.
		Host.Reset();
		tag = NewTag();
		tag.Setup("Network");
		Assert.False(tag.active);
		Assert.Equal(0.55f, tag.group.alpha);
		Assert.Equal("Network", tag.tagField.text);
	}

	static LogTag NewTag()
	{
		LogTag tag = new GameObject("tag").AddComponent<LogTag>();
		tag.tagField = tag.gameObject.AddComponent<Text>();
		tag.group = tag.gameObject.AddComponent<CanvasGroup>();
		return tag;
	}
}
