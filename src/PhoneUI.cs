/*
 * Drives the phone overlay: it opens and closes it with transitions, toggles its canvas groups and
 * chooses which of four screens is active. Once the phone is open, GoForward and GoBack store
 * nextScreen and start a "screen" transition. SwitchScreen, which isn't called inside this class,
 * later applies that screen and resets nextScreen. Contract windows that follow banner beacons are
 * shown for an inquiry and removed on every screen change and on close. The notification LED
 * follows the inbox's unread state whenever the phone opens or closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhoneUI : SingletonBehaviour<PhoneUI>
{
    /// <summary>
    /// Guards Open and Close so that repeated calls don't replay the transitions or log duplicate
    /// events.
    /// </summary>
    [ReadOnly] public bool isOpened = false;
    [Header("State")]
    public Screen currentScreen = Screen.None;
    /// <summary>
    /// Holds a pending target between GoForward/GoBack and SwitchScreen; it is None when nothing is
    /// pending.
    /// </summary>
    public Screen nextScreen = Screen.None;
    /// <summary>
    /// Follow windows created by ShowContractWindows; HideContractWindows empties the list.
    /// </summary>
    private List<Follow> activeWindows = new List<Follow>();

    [Header("References")]
    public ContractInquiryUI contractUI;
    public CallProviderUI callUI;
    public InboxUI inboxUI;
    public InboxMessageUI messageUI;
    public AlphaLooper notificationLED;
    public GameObject closeButton;
    public CanvasGroup[] canvasGroups;
    public GameObject phoneOnDesk;

    [Space(20)]
    public Transform contractWindowContainer;
    public Follow contractWindowPrefab;

    [Space(20)]
    public GameSimulation simulation;

    ContractState activeContract;

    public enum Screen
    {
        /// <summary>
        /// Passing None to SetScreen deactivates all four screen objects.
        /// </summary>
        Contract, Call, Inbox, Message, None
    }

    protected override void OnDestroying()
    {
    }

    protected override void OnEnabling()
    {
    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);

        Transition.PopStart(this, "phone");
        Transition.PopStart(closeButton, "");

        // The phone starts closed, so its groups neither react to input nor block clicks meant for
        // things behind it.
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        Clear();
    }

    public void HandleNotificationLED()
    {
        // Checked only on open and close here, so the LED can lag behind new inbox messages while
        // the phone stays open.
        if (SingletonBehaviour<InboxUI>.Get().HasUnreadMessage())
        {
            notificationLED.Play();
        }
        else
        {
            notificationLED.Stop();
        }
    }

    private void Clear()
    {
        activeContract = null;

        currentScreen = Screen.None;
        nextScreen = Screen.None;

        isOpened = false;
    }

    /// <summary>
    /// Only interactable changes here. blocksRaycasts stays on, so clicks are still absorbed but
    /// controls don't respond.
    /// </summary>
    public void DisableClosing()
    {
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
        }
    }

    public void EnableClosing()
    {
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
        }
    }

    public void Close()
    {
        if (isOpened == false) return;

        // Clear sets currentScreen to None without calling SetScreen, so the screen objects stay
        // active while the phone unpops.
        Clear();

        Transition.Unpop(this, "phone");
        Transition.Unpop(phoneOnDesk);
        Transition.Unpop(closeButton);

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        HideContractWindows();

        HandleNotificationLED();

        // The tutorial is notified of this step on every close, whatever step it is on.
        SingletonBehaviour<TutorialManager>.Get().HandleTutorialStep(TutorialStep.Step13_StartPractise);

        SingletonBehaviour<WatchesUI>.Get().Close();

        SingletonBehaviour<LoggedEvents>.Get().AddEvent(
            new PlayerAction_PhoneClosed()
        );
    }

    private void Open()
    {
        if (isOpened == true) return;
        isOpened = true;

        Transition.Pop(this, "phone");
        Transition.Pop(phoneOnDesk);
        Transition.Pop(closeButton);

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        HandleNotificationLED();

        // Opening the phone starts a watch workload with no product type; Close closes the watches
        // again.
        SingletonBehaviour<WatchesUI>.Get().StartWorkload(ProductType.None);

        SingletonBehaviour<LoggedEvents>.Get().AddEvent(
            new PlayerAction_PhoneOpened()
        );
    }

    public void OpenCall()
    {
        // When the phone is already open, the call screen comes through the animated transition.
        // Otherwise the phone opens and the screen is set at once.
        if (isOpened)
        {
            GoForward(Screen.Call);
        }
        else
        {
            Open();
            SetScreen(Screen.Call);
        }
    }

    public void OpenContractInquiry(ContractState contract)
    {
        // Open does nothing when the phone is already open. The contract screen is still set
        // directly, and a window is added for this single contract.
        Open();

        contractUI.Setup(contract);
        activeContract = contract;

        SetScreen(Screen.Contract);

        ShowContractWindows(new List<ContractState> { contract });
    }

    public void OpenInbox()
    {
        Open();

        SetScreen(Screen.Inbox);
    }

    public void OpenMessage(StatusUpdateState statusUpdate)
    {
        // OpenMessage doesn't open the phone, so it relies on the phone already being open. The
        // message view is filled now, but it only becomes visible once SwitchScreen applies
        // nextScreen.
        GoForward(Screen.Message);
        messageUI.Setup(statusUpdate);
    }

    public void OpenMessage(CEOMessageState ceoMessage)
    {
        GoForward(Screen.Message);
        messageUI.Setup(ceoMessage);
    }

    public void GoBack(Screen nextScreen)
    {
        this.nextScreen = nextScreen;

        // GoBack differs from GoForward only in playing the "screen" transition in reverse (Unpop
        // instead of Pop).
        Transition.Unpop(this, "screen");

        HideContractWindows();
    }

    public void GoForward(Screen nextScreen)
    {
        this.nextScreen = nextScreen;

        Transition.Pop(this, "screen");

        HideContractWindows();
    }

    private void SetScreen(Screen screen)
    {
        currentScreen = screen;

        // At most one of the four screens is active afterwards, and none for Screen.None.
        contractUI.gameObject.SetActive(screen == Screen.Contract);
        callUI.gameObject.SetActive(screen == Screen.Call);
        inboxUI.gameObject.SetActive(screen == Screen.Inbox);
        messageUI.gameObject.SetActive(screen == Screen.Message);
    }

    public void SwitchScreen()
    {
        SetScreen(nextScreen);
        nextScreen = Screen.None;
    }

    public void ShowContractWindows(IEnumerable<ContractState> contracts)
    {
        // A null sequence is logged and ignored instead of throwing in the loop.
        if (contracts == null)
        {
            Debug.Log(contracts);
            return;
        }

        foreach (ContractState contract in contracts)
        {
            // Only contracts that have a banner on the play field get a window, which follows that
            // banner's beacon.
            if (SingletonBehaviour<PlayFieldUI>.Get().GetContractBanner(contract) != null)
            {
                Follow follow = Pool.get(contractWindowContainer, contractWindowPrefab);
                follow.toFollow = SingletonBehaviour<PlayFieldUI>.Get().GetContractBanner(contract).beacon;
                activeWindows.Add(follow);
            }
        }
    }

    public void HideContractWindows()
    {
        foreach (Follow follow in activeWindows)
        {
            // Each window is unpopped with the "window" transition, and the list then drops all
            // references.
            Transition.Unpop(follow, "window");
        }
        activeWindows.Clear();
    }
}
