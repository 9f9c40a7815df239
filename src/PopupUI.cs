/*
 * Shows a modal popup that steps through a list of localization tags one at a time, ending with an
 * Accept button, plus Cancel for the confirm type. Each Show method resets the list and callbacks,
 * adds the first tag and opens. The list overloads pass NONE, which AddMessage drops, and then
 * append their tags. That works because openSequence waits one frame before it displays anything.
 * Next advances through nextSequence, and while it runs the nexting flag blocks Accept, Cancel and
 * Next. Accept and Cancel close before they invoke their callback, so the callback can open a new
 * popup. Tutorial windows are told about each shown tag and about each close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupUI : SingletonBehaviour<PopupUI>
{
    [Header("Settings")]
    public LocalizationTag defaultAcceptButtonText;
    public LocalizationTag defaultCancelButtonText;
    public LocalizationTag nextButtonText;

    /// <summary>
    /// Seconds between the old text unpopping and the next text appearing during Next.
    /// </summary>
    public float showNextTextDelay;
    /// <summary>
    /// Seconds after the first message is shown before any button appears.
    /// </summary>
    public float startupDelay;
    /// <summary>
    /// The watch is shown or closed only when this is set, WatchesUI exists and the game clock
    /// isn't paused.
    /// </summary>
    public bool showWatch;


    [Header("References")]
    public Text textField;
    public BalloonButton nextButton;
    public BalloonButton acceptButton;
    public BalloonButton cancelButton;
    public TutorialWindow[] tutorialWindows;
    public CanvasGroup[] canvasGroups;

    /// <summary>
    /// Tags to show in order; currentIndex points at the one shown, and the last one carries the
    /// final buttons.
    /// </summary>
    private List<LocalizationTag> messages = new List<LocalizationTag>();
    private PopupType currentPopupType;

    private int currentIndex;
    /// <summary>
    /// True while nextSequence runs. Accept, Cancel and Next return early then, so a click
    /// mid-transition can't close or skip.
    /// </summary>
    private bool nexting;

    private System.Action onAccept;
    private System.Action onCancel;

    private bool opened;

    private enum PopupType
    {
        Message,
        Confirm,
    }

    public List<AudioClip> positiveClips;
    public List<AudioClip> negativeClips;
    public List<AudioClip> shortClips;

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        Transition.PopStart(this);

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        // Next has no callback of its own; the button is set up once here with its label.
        nextButton.Setup(Localization.GetText(nextButtonText), null);

        // Whatever was assigned in the Inspector is replaced by the TutorialWindow components
        // found under this object.
        tutorialWindows = GetComponentsInChildren<TutorialWindow>();
    }

    protected override void OnEnabling()
    {
    }

    protected override void OnDestroying()
    {
    }

    /// <summary>
    /// Jumps to the last message, stops running sequences and accepts. Callbacks are cleared after
    /// the accept callback has run so a later forced close cannot fire them again, unless that
    /// callback opened a new popup, whose own callbacks stay.
    /// </summary>
    public void HackyForceAccept()
    {
        if (opened == false) return;

        // Jumping to the last index makes HandleButtonVisibility show the final buttons, as if
        // every message had been read.
        currentIndex = messages.Count - 1;

        StopAllCoroutines();

        // StopAllCoroutines can halt nextSequence before it clears nexting. Without this reset,
        // Accept would return early and the popup would stay open.
        nexting = false;
        HandleButtonVisibility();

        Accept();

        if (opened == false)
        {
            onAccept = null;
            onCancel = null;
        }
    }

    /// <summary>
    /// Same steps as HackyForceAccept, ending in Cancel; callbacks are cleared only if the cancel
    /// callback didn't open a new popup.
    /// </summary>
    public void HackyForceCancel()
    {
        if (opened == false) return;

        currentIndex = messages.Count - 1;

        StopAllCoroutines();

        nexting = false;
        HandleButtonVisibility();

        Cancel();

        if (opened == false)
        {
            onAccept = null;
            onCancel = null;
        }
    }

    void Update()
    {
        // With cheats enabled, releasing A or C while holding Left Control forces accept or
        // cancel; GetKeyUp fires once per release.
        if (CheatManager.cheatsEnabled)
        {
            if (Input.GetKey(KeyCode.LeftControl))
            {
                if (Input.GetKeyUp(KeyCode.A))
                {
                    HackyForceAccept();
                }
                else if (Input.GetKeyUp(KeyCode.C))
                {
                    HackyForceCancel();
                }
            }
        }

        // In debug builds or the editor, Left Shift with Q, W, E or R opens sample popups.
        // Listeners set right after the Show call still take effect, because callbacks are only
        // read when Accept or Cancel runs.
        if (Debug.isDebugBuild || Application.isEditor)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                if (Input.GetKeyUp(KeyCode.Q))
                {
                    ShowMessage(LocalizationTag.DAY_0);
                    AddMessage(LocalizationTag.DAY_1);
                    AddMessage(LocalizationTag.DAY_2);
                    AddMessage(LocalizationTag.DAY_3);
                    SetOnAcceptListener(() => { Debug.LogWarning("Series of messages accepted"); });
                }

                if (Input.GetKeyUp(KeyCode.W))
                {
                    ShowMessage(LocalizationTag.DELIVER_DAYS_0);
                    SetOnAcceptListener(() => { Debug.LogWarning("Single message accepted"); });
                }

                if (Input.GetKeyUp(KeyCode.E))
                {
                    ShowConfirm(LocalizationTag.DAY_0);
                    SetOnAcceptListener(() => { Debug.LogWarning("Single message confirm dialog accepted"); });
                    SetOnCancelListener(() => { Debug.LogWarning("Single message confirm dialog canceled"); });
                }

                if (Input.GetKeyUp(KeyCode.R))
                {
                    ShowConfirm(LocalizationTag.DAY_0);
                    AddMessage(LocalizationTag.DAY_1);
                    AddMessage(LocalizationTag.DAY_2);
                    AddMessage(LocalizationTag.DAY_3);
                    SetOnAcceptListener(() => { Debug.LogWarning("Series of messages confirm dialog accepted"); });
                    SetOnCancelListener(() => { Debug.LogWarning("Series of messages confirm dialog canceled"); });
                }
            }
        }
    }

    private void UpdateTutorialWindowsWithTag(LocalizationTag localizationTag)
    {
        foreach (TutorialWindow tutorialWindow in tutorialWindows)
        {
            tutorialWindow.OnPopupText(localizationTag);
        }
    }

    private void UpdateTutorialWindowsWithClose()
    {
        foreach (TutorialWindow tutorialWindow in tutorialWindows)
        {
            tutorialWindow.OnPopupClose();
        }
    }

    /// <summary>
    /// Open has no guard, so a Show call while a popup is open replaces its messages and callbacks
    /// and starts another openSequence.
    /// </summary>
    private void Open()
    {
        opened = true;
        Transition.Pop(this);

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        // Audio is low-passed at 0.3 while the popup is open; Close restores it to 1.
        SingletonBehaviour<AudioEffects>.Get().SetLowPass(0.3f);

        StartCoroutine(openSequence());

        if (SingletonBehaviour<WatchesUI>.Exists() == true)
        {
            if (SingletonBehaviour<GameClock>.Get().IsPaused == false)
            {
                if (showWatch)
                {
                    SingletonBehaviour<WatchesUI>.Get().ShowTime();
                }
            }
        }
    }

    private IEnumerator openSequence()
    {
        // All buttons start hidden; HandleButtonVisibility shows the right ones after
        // startupDelay.
        nextButton.gameObject.SetActive(false);
        acceptButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);

        // Waiting one frame lets AddMessage calls made right after a Show call fill the list
        // before the first text is displayed.
        yield return null;

        DisplayCurrentMessage();

        yield return new WaitForSeconds(startupDelay);
        HandleButtonVisibility();
    }

    private void Close()
    {
        // Guarding on opened keeps a second Close from replaying the unpop and the tutorial close
        // notification.
        if (opened == false) return;
        opened = false;

        Transition.Unpop(this);

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        SingletonBehaviour<AudioEffects>.Get().SetLowPass(1f);

        UpdateTutorialWindowsWithClose();

        if (SingletonBehaviour<WatchesUI>.Exists() == true)
        {
            if (SingletonBehaviour<GameClock>.Get().IsPaused == false)
            {
                if (showWatch)
                {
                    SingletonBehaviour<WatchesUI>.Get().Close();
                }
            }
        }
    }

    /// <summary>
    /// Closes without sounds or callbacks, unlike Accept and Cancel.
    /// </summary>
    public void Kill()
    {
        Close();
    }

    public void Accept()
    {
        if (nexting) return;

        SFXManager.PlayRandom(positiveClips, 0.45f, 1f, 0.5f);

        // Close runs before the callback. A callback that opens a new popup therefore isn't closed
        // straight away, and the forced-accept check on opened can see it.
        Close();
        if (onAccept != null)
        {
            onAccept.Invoke();
        }
    }

    public void Cancel()
    {
        if (nexting) return;

        SFXManager.PlayRandom(negativeClips, 0.45f, 1f, 0.5f);

        Close();
        if (onCancel != null)
        {
            onCancel.Invoke();
        }
    }

    public void Next()
    {
        if (nexting == false)
        {
            // Ignored while a transition is running, so a double click advances only one message.
            StartCoroutine(nextSequence());
        }
    }

    private IEnumerator nextSequence()
    {
        nexting = true;
        Transition.Unpop(this, "new text");
        {
            yield return new WaitForSeconds(showNextTextDelay);

            // Only the Next button advances the index, and that button is hidden on the last
            // message. A forced jump stops the index at the last item.
            currentIndex++;
            DisplayCurrentMessage();
            HandleButtonVisibility();
        }
        Transition.Pop(this, "new text");

        SFXManager.PlayRandom(shortClips, 0.2f, 1f, 0.25f);
        
        nexting = false;
    }

    private void DisplayCurrentMessage()
    {
        // With an empty list, or an index past the end, nothing is displayed and the previous text
        // stays.
        if (currentIndex < messages.Count)
        {
            UpdateTutorialWindowsWithTag(messages[currentIndex]);
            textField.Localize(messages[currentIndex]);
        }
    }

    /// <summary>
    /// Example with 4 messages: index 0 shows Next and resets Accept/Cancel hidden, indices 1–2
    /// change nothing, and index 3 unpops Next and pops Accept, plus Cancel for a confirm. A single
    /// message skips Next entirely. An empty list shows no button at all, because 0 &lt; 0 fails.
    /// </summary>
    private void HandleButtonVisibility()
    {
        if (currentIndex < messages.Count)
        {
            if (currentIndex < messages.Count - 1)
            {
                if (currentIndex == 0)
                {
                    nextButton.gameObject.SetActive(true);
                    Transition.Pop(nextButton);

                    Transition.PopStart(acceptButton);
                    acceptButton.gameObject.SetActive(false);

                    Transition.PopStart(cancelButton);
                    cancelButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (messages.Count > 1)
                {
                    Transition.Unpop(nextButton);

                    acceptButton.gameObject.SetActive(true);
                    Transition.Pop(acceptButton);

                    if (currentPopupType == PopupType.Confirm)
                    {
                        cancelButton.gameObject.SetActive(true);
                        Transition.Pop(cancelButton);
                    }
                }
                else
                {
                    nextButton.gameObject.SetActive(false);
                    Transition.PopStart(nextButton);

                    acceptButton.gameObject.SetActive(true);
                    Transition.Pop(acceptButton);

                    if (currentPopupType == PopupType.Confirm)
                    {
                        cancelButton.gameObject.SetActive(true);
                        Transition.Pop(cancelButton);
                    }
                    else
                    {
                        Transition.PopStart(cancelButton);
                        cancelButton.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public void SetOnAcceptListener(System.Action onAccept)
    {
        // Replaces any earlier listener instead of adding to it; the Show methods overwrite it
        // too.
        this.onAccept = onAccept;
    }

    public void SetOnCancelListener(System.Action onCancel)
    {
        this.onCancel = onCancel;
    }

    public void ShowConfirm(List<LocalizationTag> messages, LocalizationTag accept = LocalizationTag.NONE, LocalizationTag cancel = LocalizationTag.NONE, System.Action onAccept = null, System.Action onCancel = null)
    {
        // NONE is dropped by AddMessage, so the list begins empty and holds only the given tags.
        // Display waits for openSequence's first frame.
        ShowConfirm(LocalizationTag.NONE, accept, cancel, onAccept, onCancel);
        foreach (LocalizationTag message in messages)
        {
            AddMessage(message);
        }
    }

    public void ShowConfirm(LocalizationTag message, LocalizationTag accept = LocalizationTag.NONE, LocalizationTag cancel = LocalizationTag.NONE, System.Action onAccept = null, System.Action onCancel = null)
    {
        // LocalizationTag.NONE for a button falls back to the default accept or cancel label from
        // the settings.
        acceptButton.Setup(Localization.GetText(accept == LocalizationTag.NONE ? defaultAcceptButtonText : accept), null);
        cancelButton.Setup(Localization.GetText(cancel == LocalizationTag.NONE ? defaultCancelButtonText : cancel), null);

        this.onAccept = onAccept;
        this.onCancel = onCancel;

        currentPopupType = PopupType.Confirm;
        messages.Clear();
        currentIndex = 0;
        AddMessage(message);

        Open();
    }

    public void ShowMessages(List<LocalizationTag> messages, LocalizationTag button = LocalizationTag.NONE, System.Action onClose = null)
    {
        ShowMessage(LocalizationTag.NONE, button, onClose);
        foreach (LocalizationTag message in messages)
        {
            AddMessage(message);
        }
    }

    public void ShowMessage(LocalizationTag message, LocalizationTag button = LocalizationTag.NONE, System.Action onClose = null)
    {
        acceptButton.Setup(Localization.GetText(button == LocalizationTag.NONE ? defaultAcceptButtonText : button), null);

        // A plain message popup has only Accept, so closing runs onClose through the accept path;
        // onCancel is cleared so that no earlier confirm's cancel runs.
        onAccept = onClose;
        onCancel = null;

        // Cancel is hidden at once so it can't linger from an earlier confirm popup.
        cancelButton.gameObject.SetActive(false);

        currentPopupType = PopupType.Message;
        messages.Clear();
        currentIndex = 0;
        AddMessage(message);

        Open();
    }

    public void AddMessage(LocalizationTag text)
    {
        // NONE is never stored, so counts and indices cover only real messages.
        if (text == LocalizationTag.NONE) return;
        messages.Add(text);
    }
}
