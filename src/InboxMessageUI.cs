/*
 * Detail screen for one inbox message. Either Setup overload fills the header and body, clears the
 * other message kind and sets the date label. For status updates it also passes the affected
 * contracts, minus stopped ones, to PhoneUI.ShowContractWindows. Start subscribes to
 * onWeekStarted, so the date label keeps up with new weeks while the screen exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InboxMessageUI : MonoBehaviour {

	private StatusUpdateState statusUpdate;
	private CEOMessageState ceoMessage;

	[Header("References")]
	public Text topBarTitle;
	public Image providerLogo;
	public Text providerName;
	public Text messageDate;
	public Text messageTitle;
	public Text messageBody;

	private void Start() {
		SingletonBehaviour<GameEvents>.Get().onWeekStarted += onWeekStarted;
	}

	private void onWeekStarted(int week) {
		UpdateWeek();
	}

	/// <summary>
	/// Same relative-week labels as the inbox row: this week, previous week, or week number with
	/// the current real-world year. Before any Setup both messages are null and week 0 is compared.
	/// </summary>
	private void UpdateWeek() {
		GameClock gameClock = SingletonBehaviour<GameClock>.Get();
		int updateDisplayWeek = 0;
		int currentDisplayWeek = gameClock.GetCurrentDisplayWeek();
		if (statusUpdate != null) {
			updateDisplayWeek = gameClock.GetDisplayWeek(statusUpdate.GetRetrievalDate().week);
		} else if (ceoMessage != null) {
			updateDisplayWeek = gameClock.GetDisplayWeek(ceoMessage.RetrievalDate.week);
		}

		if (updateDisplayWeek == currentDisplayWeek) {
			messageDate.text = Localization.GetText(LocalizationTag.WEEK_THIS).ToUpper() + " ";
		} else if (updateDisplayWeek == currentDisplayWeek - 1) {
			messageDate.text = Localization.GetText(LocalizationTag.WEEK_PREVIOUS).ToUpper() + " ";
		} else {
			messageDate.text = Localization.GetValue(LocalizationUnit.WEEK, updateDisplayWeek).ToUpper() + " " + DateTime.Now.Year;
		}
	}


	public void Setup(StatusUpdateState statusUpdate) {
		this.statusUpdate = statusUpdate;
		this.ceoMessage = null;

		providerLogo.sprite = IconManager.GetProviderLogo(statusUpdate.StatusUpdate.Provider.iconIDEnum);
		topBarTitle.text = Localization.GetText(LocalizationTag.PHONE_MESSAGE_TITLE).ToUpper();

		providerName.text = statusUpdate.StatusUpdate.Provider.name;
		messageTitle.text = statusUpdate.GetUpdateTitle(true);
		messageBody.text = statusUpdate.GetUpdateBody(true);

		UpdateWeek();
		// Copies into a new list so RemoveAll filters out stopped contracts without touching the
		// status update's own collection.
		var contracts = new System.Collections.Generic.List<ContractState>(statusUpdate.AffectedContracts);
		contracts.RemoveAll((ContractState a) => { return a.Status == ContractStatus.Stopped; });
		SingletonBehaviour<PhoneUI>.Get().ShowContractWindows(contracts);
	}
	public void Setup(CEOMessageState ceoMessage) {
		this.ceoMessage = ceoMessage;
		this.statusUpdate = null;

		providerLogo.sprite = IconManager.GetCEOLogo();
		topBarTitle.text = Localization.GetText(LocalizationTag.PHONE_MESSAGE_TITLE).ToUpper();
		providerName.text = Localization.GetText(LocalizationTag.CEO_NAME);
		messageTitle.text = ceoMessage.GetMessageTitle();
		messageBody.text = ceoMessage.GetMessageBody();

		UpdateWeek();
	}

	/// <summary>
	/// Returns the phone to the inbox screen.
	/// </summary>
	public void Back() {
		SingletonBehaviour<PhoneUI>.Get().GoBack(PhoneUI.Screen.Inbox);
	}
}
