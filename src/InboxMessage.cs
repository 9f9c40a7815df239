/*
 * Draws one inbox row for either a status update or a CEO message. Setup picks the kind, clears
 * the other and shows the row as unread. All rows share a static unread count, which Setup and
 * MarkAsUnread raise and MarkAsRead lowers, and each change is followed by
 * PhoneUI.HandleNotificationLED. Rows subscribe once to GameEvents.onWeekStarted to relabel their
 * date relative to the current week, and unsubscribe when destroyed. OpenMessage logs the first
 * view, marks the row read and opens the detail screen through PhoneUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InboxMessage : MonoBehaviour{
	[Header("References")]

	[ReadOnly]
	public bool isRead = false;
	[ReadOnly]
	public bool isWeekListenerSet;

	/// <summary>
	/// Shared by every row. The isRead guards in MarkAsRead and MarkAsUnread stop a row from
	/// changing it twice in the same direction.
	/// </summary>
	public static int unreadCount { get; private set; }

	public int week {
		get;
		private set;
	}

	public StatusUpdateState statusUpdate {
		get;
		private set;
	}

	public CEOMessageState ceoMessage {
		get;
		private set;
	}

	public Image providerLogo;
	public Text providerAbbreviation;
	public Text title;
	public Text date;
	public Font dateFont;
	public Font readFont;
	public Font unreadFont;

	/// <summary>
	/// The flag stops a row reused through a second Setup from subscribing twice.
	/// </summary>
	private void SetWeekListener() {
		if (!isWeekListenerSet) {
			isWeekListenerSet = true;
			SingletonBehaviour<GameEvents>.Get().onWeekStarted += onWeekStarted;
		}
	}

	/// <summary>
	/// A destroyed row takes its week listener with it, unless GameEvents is already gone.
	/// </summary>
	private void OnDestroy() {
		if (isWeekListenerSet && SingletonBehaviour<GameEvents>.Exists()) {
			SingletonBehaviour<GameEvents>.Get().onWeekStarted -= onWeekStarted;
		}
	}

	private void onWeekStarted(int week) {
		UpdateWeek();
	}

	private void UpdateWeek() {
		// Unity's bool check on the Text reference skips rows whose date field is unassigned or
		// destroyed.
		if (!date) {
			return;
		}
		GameClock gameClock = SingletonBehaviour<GameClock>.Get();
		int updateDisplayWeek = 0;
		int currentDisplayWeek = gameClock.GetCurrentDisplayWeek();
		if (statusUpdate != null) {
			updateDisplayWeek = gameClock.GetDisplayWeek(statusUpdate.GetRetrievalDate().week);
		} else if (ceoMessage != null) {
			updateDisplayWeek = gameClock.GetDisplayWeek(ceoMessage.RetrievalDate.week);
		}

		// Example: with current display week 5, a message from week 5 reads "this week", week 4
		// reads "previous week", and week 3 reads the week label plus the real-world year. With
		// neither message set, updateDisplayWeek stays 0.
		if (updateDisplayWeek == currentDisplayWeek) {
			date.text = Localization.GetText(LocalizationTag.WEEK_THIS).ToUpper() + " ";
		} else if (updateDisplayWeek == currentDisplayWeek - 1) {
			date.text = Localization.GetText(LocalizationTag.WEEK_PREVIOUS).ToUpper() + " ";
		} else {
			date.text = Localization.GetValue(LocalizationUnit.WEEK, updateDisplayWeek).ToUpper() + " " + DateTime.Now.Year;
		}
	}

	public void MarkAsRead() {
		if (!isRead) {
			title.font = readFont;
			date.font = dateFont;
			isRead = true;
			unreadCount--;
			SingletonBehaviour<PhoneUI>.Get().HandleNotificationLED();
		}
	}

	public void MarkAsUnread() {
		if (isRead) {
			title.font = unreadFont;
			date.font = unreadFont;
			isRead = false;
			unreadCount++;
			SingletonBehaviour<PhoneUI>.Get().HandleNotificationLED();
		}
	}

	public void Setup(StatusUpdateState statusUpdate) {
		this.statusUpdate = statusUpdate;
		this.ceoMessage = null;
		SetWeekListener();

		providerLogo.sprite = IconManager.GetProviderLogo(statusUpdate.StatusUpdate.Provider.iconIDEnum);
		providerAbbreviation.text = statusUpdate.StatusUpdate.Provider.shortName;

		date.font = unreadFont;

		UpdateWeek();
		string updateTitle = statusUpdate.GetUpdateTitle(true);
		title.text = updateTitle;
		title.font = unreadFont;
		this.isRead = false;
		unreadCount++;
		SingletonBehaviour<PhoneUI>.Get().HandleNotificationLED();
	}
	public void Setup(CEOMessageState ceoMessage) {
		this.ceoMessage = ceoMessage;
		this.statusUpdate = null;
		SetWeekListener();

		providerLogo.sprite = IconManager.GetCEOLogo();
		providerAbbreviation.text = Localization.GetText(LocalizationTag.CEO_ABBREVIATION);

		date.font = unreadFont;

		UpdateWeek();

		string messageTitle = ceoMessage.GetMessageTitle();
		// CEO titles longer than 23 characters are cut to 20 plus "...", so a 30-character title
		// shows as 23 characters; status update titles are not shortened.
		title.text = (messageTitle.Length > 23) ? (messageTitle.Substring(0, 20) + "...") : messageTitle;
		title.font = unreadFont;
		this.isRead = false;
		unreadCount++;
		SingletonBehaviour<PhoneUI>.Get().HandleNotificationLED();
	}

	/// <summary>
	/// Fonts switch to read even for rows already read. isRead is checked before MarkAsRead flips
	/// it, so the view event is logged only on the first open.
	/// </summary>
	public void OpenMessage() {
		this.title.font = readFont;
		this.date.font = dateFont;

		if (!isRead) {
			if (statusUpdate != null) {
				SingletonBehaviour<LoggedEvents>.Get().AddEvent(new PlayerAction_StatusUpdateViewed(statusUpdate));
			} else if (ceoMessage != null) {
				SingletonBehaviour<LoggedEvents>.Get().AddEvent(new PlayerAction_CEOMessageViewed(ceoMessage));
			}

			MarkAsRead();
		}

		if (statusUpdate != null) {
			SingletonBehaviour<PhoneUI>.Get().OpenMessage(statusUpdate);
		} else if (ceoMessage != null) {
			SingletonBehaviour<PhoneUI>.Get().OpenMessage(ceoMessage);
		}
	}
}
