/*
 * Keeps the phone inbox's list of message entries, built from game events for status updates and
 * CEO messages. Each new entry is placed at one fixed sibling index, so newer entries sit above
 * older ones. A status update that is already listed is marked unread again instead of being added
 * twice. Entries whose contents equal a new update are merged into it and removed before the new
 * entry is added. Other code reads the list to check for unread entries and to find the latest
 * update for a contract.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InboxUI : SingletonBehaviour<InboxUI>
{
    [Header("References")]
    public Text topBarTitle;
    public Text emptyInbox;
    public InboxMessage inboxMessagePrefab;

    [Header("Settings")]
    public int topSiblingIndex = 2;

    /// <summary>
    /// Kept in insertion order, not display order; the backward loops below rely on the newest
    /// entries being at the end.
    /// </summary>
    private List<InboxMessage> inboxMessages = new List<InboxMessage>();

    protected override void OnEnabling()
    {
    }

    protected override void OnDestroying()
    {
    }

    protected override void OnInitialize()
    {
        GameEvents.Get().onStatusUpdateAvailable += OnStatusUpdateAvailable;
        GameEvents.Get().onCEOMessageAvailable += OnCEOMessageAvailable;

        topBarTitle.text = Localization.GetText(LocalizationTag.PHONE_INBOX_TITLE).ToUpper();
        emptyInbox.text = Localization.GetText(LocalizationTag.PHONE_INBOX_EMPTY);
    }

    public InboxMessage GetLatestInboxMessage(ContractState contract)
    {
        // The week starts at -1 so the first matching update of any week from 0 up wins; the
        // strict > keeps the earliest-added entry on ties (weeks 3, 5, 5 give the first week-5
        // entry). With no match the result is null.
        InboxMessage inboxMessage = null;
        int week = -1;
        foreach (var message in inboxMessages)
        {
            // CEO entries have no status update and are skipped.
            if (message.statusUpdate != null && message.statusUpdate.AffectedContracts.Contains(contract))
            {
                if (message.statusUpdate.GetRetrievalDate().week > week)
                {
                    inboxMessage = message;
                    week = message.statusUpdate.GetRetrievalDate().week;
                }
            }
        }

        return inboxMessage;
    }

    public bool HasUnreadMessage()
    {
        foreach (var inboxMessage in inboxMessages)
        {
            if (!inboxMessage.isRead)
            {
                return true;
            }
        }
        return false;
    }

    private void OnCEOMessageAvailable(CEOMessageState ceoMessage)
    {
        // An entry is created when either the title or the body has text; it is skipped only when
        // both are empty.
        if (ceoMessage.CEOMessage.title.Length == 0 && ceoMessage.CEOMessage.message.Length == 0) return;

        InboxMessage inboxMessage = Pool.get(this, inboxMessagePrefab);
        inboxMessage.Setup(ceoMessage);
        inboxMessage.transform.SetSiblingIndex(topSiblingIndex);
        inboxMessages.Add(inboxMessage);

        emptyInbox.gameObject.SetActive(false);
    }

    private void OnStatusUpdateAvailable(StatusUpdateState updateState)
    {
        if (updateState.GetUpdateTitle(false).Length == 0 && updateState.GetUpdateBody(false).Length == 0) return;
        // If this exact update object is already listed, it is only marked unread again: no event
        // is logged and no second entry is made.
        if (TryMarkAsUnread(updateState)) return;

        SingletonBehaviour<LoggedEvents>.Get().AddEvent(new SimEvent_StatusUpdateReceived(updateState));

        // Content-equal entries are removed first, so the inbox keeps one entry per distinct
        // content.
        RemoveOlderMessage(updateState);

        InboxMessage inboxMessage = Pool.get(this, inboxMessagePrefab);
        inboxMessage.Setup(updateState);
        inboxMessage.transform.SetSiblingIndex(topSiblingIndex);
        inboxMessages.Add(inboxMessage);

        // The empty-inbox label is hidden here, and this class never shows it again, even when
        // entries are removed.
        emptyInbox.gameObject.SetActive(false);
    }

    private bool TryMarkAsUnread(StatusUpdateState updateState)
    {
        for (int i = inboxMessages.Count - 1; i >= 0; i--)
        {
            InboxMessage message = inboxMessages[i];
            if (message.statusUpdate == updateState)
            {
                message.MarkAsUnread();
                return true;
            }
        }
        return false;
    }

    private void RemoveOlderMessage(StatusUpdateState updateState)
    {
        // The loop runs backwards so RemoveAt(i) doesn't shift entries that are still unvisited;
        // several matches can be removed in one pass.
        for (int i = inboxMessages.Count - 1; i >= 0; i--)
        {
            InboxMessage message = inboxMessages[i];
            if (message.statusUpdate != null && message.statusUpdate.ContentsEqual(updateState))
            {
                // Each removed update's state is merged into the incoming update before its entry
                // is destroyed, so the new entry carries what the old ones held.
                updateState.MergeFrom(message.statusUpdate);
                if (!message.isRead) message.MarkAsRead();
                Destroy(message.gameObject);
                inboxMessages.RemoveAt(i);
            }
        }
    }
}
