/*
 * Debug panel hidden behind a numeric code. HandleState shows the container, the code entry and
 * the buttons from the opened and unlocked flags, and every change to those flags is followed by a
 * call to it. Close and OnInitialize reset both flags, so the code must be entered again after
 * each close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Log : SingletonBehaviour<Log>
{
#region Settings
	[Header("Settings")]
	public int unlockKey;
#endregion


#region References
	[Header("References")]
	public Text stateInfo;
	public GameObject container;
	public GameObject unlocker;
	public GameObject buttons;
	public InputField codeField;
	public AudioClip errorClip;
	public AudioClip unlockClip;
#endregion


#region Dynamic
	[Header("Dynamic")]
	public bool unlocked = false;
	public bool opened = false;
#endregion

	/// <summary>
	/// Closes the debug menu
	/// </summary>
	public void Close()
	{
		codeField.text = "";
		unlocked = false;
		opened = false;

		HandleState();
	}

	/// <summary>
	/// Opens the debug menu
	/// </summary>
	public void Open()
	{
		codeField.text = "";
		opened = true;
		HandleState();

		EventSystem.current.SetSelectedGameObject(codeField.gameObject, null);
		codeField.OnPointerClick(new PointerEventData(EventSystem.current));
		
		// Debug builds and the editor fill in the code and unlock at once.
		if(Debug.isDebugBuild || Application.isEditor)
		{
			codeField.text = unlockKey.ToString();
			UnlockAttempt();
		}
	}

	private void HandleState()
	{
		container.SetActive(opened);
		unlocker.SetActive(!unlocked);
		buttons.SetActive(unlocked);
	}

	private bool IsCodeFieldValid()
	{
		// Text that is not a number or is out of int range does not match.
		return codeField.text != null && codeField.text.Length > 0 && int.TryParse(codeField.text, out int code) && code == unlockKey; 
	}

	/// <summary>
	/// Clears the field on success and failure alike, playing unlockClip or errorClip.
	/// </summary>
	public void UnlockAttempt()
	{
		if(unlocked)
			return;

		if(codeField.text != null && codeField.text.Length > 0 && int.TryParse(codeField.text, out int code) && code == unlockKey)
		{
			unlocked = true;
			HandleState();

			SFXManager.Play(unlockClip, 1, 0, null);
			codeField.text = "";
		}
		else //failed to unlock
		{
            SFXManager.Play(errorClip, 1, 0, null);
			codeField.text = "";
		}
	}

	/// <summary>
	/// While open and locked, the field is checked every frame and unlocks as soon as it holds the
	/// code; a wrong code never reaches UnlockAttempt here, so errorClip does not repeat each
	/// frame.
	/// </summary>
	void Update()
	{
		if(opened && unlocked)
			stateInfo.text = "Time: " + Time.time;
		else if(opened && IsCodeFieldValid())
			UnlockAttempt();
	}


	#region BASE
	protected override void OnInitialize()
	{
		codeField.text = "";
		unlocked = false;
		opened = false;

		HandleState();
	}

	protected override void OnEnabling(){}
	protected override void OnDestroying(){}
	#endregion
}
