/*
 * Drives the licence window as a LicenceManager listener, holding the current LicenceCertificate
 * and choosing one of four displays: closed, activation form, connecting, or licence card. Button
 * handlers start a server check or deactivation and redraw at once; results come back through
 * OnLicenceResponseRetrieved or OnLicenceServerConnectionFailed, which store the response and
 * redraw or hand control to the scenario selector. HandleDisplay compares the wanted state with
 * the isDisplaying flags, so each panel, button and the balloon pops or unpops only when its
 * visibility changes. The listener is added in OnInitialize and removed in OnDestroying.
 */
using UnityEngine;
using UnityEngine.UI;

public class LicenceCards : SingletonBehaviour<LicenceCards>, LicenceManager.Listener
{
    public enum LicenceDisplay { Closed, ActivationForm, Connecting, LicenceCard }
    private static int licenceCardsBootups = 0;
    /// <summary>
    /// Both keys are written in DoBeforeLicenceSave: the offline flag is 1 when the manager is not
    /// online and 0 when it is, and the play-time key gets the time since level load.
    /// </summary>
    private const string OFFLINE_PLAY_KEY = "__offline_play__";
    private const string PLAY_TIME_KEY = "__offline_play_start__";


    #region Inspector
    [Header("Core")]
    public GameObject activationBase;
    public GameObject licenceBase;
    public GameObject thinkBalloonBase;

    [Header("Activation References")]
    public GameObject activationCard;
    public InputField activationNameField;
    public InputField activationKeyField;
    public BalloonButton activationButton;

    [Header("Licence card References")]
    public GameObject licenceCard;
    public InformationField deviceNameField;
    public InformationField licensedToField;
    public InformationField validUntilField;
    public InformationField offlinePlayField;
    public GameObject invalidIndicator;
    public BalloonButton deactivateButton;
    public BalloonButton reactivateButton;
    public BalloonButton reconnectButton;
    public BalloonButton closeButton;

    [Header("Balloon References")]
    public Text thinkBalloonText;
    #endregion

    #region Display State
    [Header("Display State")]
    [ReadOnly] public LicenceDisplay currentDisplay = LicenceDisplay.Closed;
    [ReadOnly] public float thinkBalloonTimeRemaining = 0;
    /// <summary>
    /// These flags record what has been popped, so Pop and Unpop run only on a real change; they
    /// start false to match the PopStart calls in OnInitialize.
    /// </summary>
    [ReadOnly] public bool isDisplayingBalloon = false;
    [ReadOnly] public bool isDisplayingCloseButton = false;
    [ReadOnly] public bool isDisplayingReconnectButton = false;
    [ReadOnly] public bool isDisplayingActivateButton = false;
    [ReadOnly] public bool isDisplayingReactivateButton = false;
    [ReadOnly] public bool isDisplayingDeactivateButton = false;
    [ReadOnly] public bool isDisplayingActivationCard = false;
    [ReadOnly] public bool isDisplayingLicenceCard = false;
    #endregion

    #region Licence State
    [Header("Licence State")]
    public LicenceCertificate licence;
    /// <summary>
    /// Last response reported to this card; None means HandleDisplay shows no response balloon.
    /// </summary>
    public LicenceActivationResponse activationResponse = LicenceActivationResponse.None;
    #endregion

    #region Manager
    protected override void OnDestroying()
    {
        LicenceManager.RemoveListener(this);
    }

    protected override void OnEnabling() { }

    protected override void OnInitialize()
    {
        LicenceManager.AddListener(this);
        // Titles are set once; only field contents change on redraw.
        deviceNameField.SetTitle(Localization.GetText(LocalizationTag.LICENCE_DEVICE_NAME));
        licensedToField.SetTitle(Localization.GetText(LocalizationTag.LICENCE_LICENSED_TO));
        validUntilField.SetTitle(Localization.GetText(LocalizationTag.LICENCE_VALID_UNTIL));
        offlinePlayField.SetTitle(Localization.GetText(LocalizationTag.LICENCE_OFFLINE_TIME_REMAINING));

        // Transition
		Transition.Activate(activationBase);
		Transition.PopStart(activationCard);
		Transition.PopStart(activationButton);

		Transition.Activate(licenceBase);
		Transition.PopStart(licenceCard);
		Transition.PopStart(closeButton);
		Transition.PopStart(reconnectButton);
		Transition.PopStart(reactivateButton);
		Transition.PopStart(deactivateButton);
		
		Transition.PopStart(thinkBalloonBase);
        Transition.Deactivate(invalidIndicator);

        // Display state
        isDisplayingBalloon = false;
        isDisplayingCloseButton = false;
        isDisplayingReconnectButton = false;
        isDisplayingActivateButton = false;
        isDisplayingReactivateButton = false;
        isDisplayingDeactivateButton = false;
        isDisplayingActivationCard = false;
        isDisplayingLicenceCard = false;
    }

    /// <summary>
    /// Starts a server check and redraws only if the window is already open, so a background check
    /// from OnLicenceLoaded does not pop the window up.
    /// </summary>
    public void CheckLicence() {
        LicenceManager.Get().CheckLicenceWithServer(licence);
        SetRedeterminedDisplay(true);
    }

    /// <summary>
    /// Passes false, so the window is redrawn and opened even if it was closed.
    /// </summary>
    public void DeactivateLicence() {
        LicenceManager.Get().DeactivateLicence(licence);
        SetRedeterminedDisplay(false);
    }

    /// <summary>
    /// Denies access while a connection is running or before any has started; otherwise it
    /// refreshes the licence flags and picks the online or offline flag by current connectivity.
    /// </summary>
    public bool IsAccessGranted() {
        if(LicenceManager.Get().IsConnecting() || !LicenceManager.Get().WasAnyConnectionInitiated()) { 
            return false; 
        }
        licence.CheckLicence();
        return LicenceManager.Get().IsOnline() ? licence.isOnlineAccessGranted : licence.isOfflineAccessGranted;
    }

    public void Open() {
        SetRedeterminedDisplay();
    }

    /// <summary>
    /// Priority: a running connection beats an unactivated licence, which beats the licence card.
    /// </summary>
    LicenceDisplay GetDeterminedDisplay() {
        if(LicenceManager.Get().IsConnecting()) { return LicenceDisplay.Connecting; }
        if(!licence.wasActivated) { return LicenceDisplay.ActivationForm; }
        return LicenceDisplay.LicenceCard;
    }
    void SetRedeterminedDisplay(bool stayClosedIfClosed = false) {
        Debug.Log($"Redetermining display wtih stayClosedIfClosed = {stayClosedIfClosed}");
        if(stayClosedIfClosed == true && currentDisplay == LicenceDisplay.Closed) { return; }
        currentDisplay = GetDeterminedDisplay();
        HandleDisplay();
    }

    void HandleDisplay() {
        Debug.Log("Handling display");
        // All three bases are activated on every call, including Closed; what is visible is
        // controlled by the pops below.
        Transition.Activate(licenceBase);
        Transition.Activate(activationBase);
        Transition.Activate(thinkBalloonBase);

        // Closing clears the typed name and key so they are gone when the window reopens.
        if(currentDisplay == LicenceDisplay.Closed) {
            thinkBalloonTimeRemaining = 0;
            if(isDisplayingBalloon) {
                Transition.Unpop(thinkBalloonBase);
            }
            isDisplayingBalloon = false;
            activationKeyField.text = "";
            activationNameField.text = "";
        } else if(activationResponse != LicenceActivationResponse.None) {
            if(!isDisplayingBalloon) {
                Transition.Pop(thinkBalloonBase);
            }
            isDisplayingBalloon = true;
            switch(activationResponse) {
                case LicenceActivationResponse.ConnectionFailed:
                    thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_CANT_CONNECT);
                    break;
                case LicenceActivationResponse.Activated:
                    thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_ACTIVATED);
                    break;
                case LicenceActivationResponse.Deactivated:
                    thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_DEACTIVATED);
                    break;
                case LicenceActivationResponse.InvalidKey:
                    thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_INVALID_KEY);
                    break;
                case LicenceActivationResponse.TooManyActivations:
                    thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_TOO_MANY_ACTIVATIONS);
                    break;
                case LicenceActivationResponse.LicenceExpired:
                    thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_EXPIRED);
                    break;
            }
        }
        if(currentDisplay == LicenceDisplay.ActivationForm) {
            if(!isDisplayingActivateButton) {
                Transition.Pop(activationButton);
            }
            if(!isDisplayingActivationCard) {
                Transition.Pop(activationCard);
            }
            isDisplayingActivateButton = true;
            isDisplayingActivationCard = true;
        } else {
            if(isDisplayingActivateButton) {
                Transition.Unpop(activationButton);
            }
            if( isDisplayingActivationCard) {
                Transition.Unpop(activationCard);
            }
            isDisplayingActivateButton = false;
            isDisplayingActivationCard = false;
        }

        // Runs after the response block, so the connecting text replaces any response message.
        if(currentDisplay == LicenceDisplay.Connecting) {
            thinkBalloonTimeRemaining = 100000f;
            if(!isDisplayingBalloon) {
                Transition.Pop(thinkBalloonBase);
            }
            isDisplayingBalloon = true;
            thinkBalloonText.Localize(LocalizationTag.LICENCE_MESSAGE_CONNECTING);
        }

        if(currentDisplay == LicenceDisplay.LicenceCard) {
            if(!isDisplayingLicenceCard) {
                Transition.Pop(licenceCard);
            }
            if(!isDisplayingDeactivateButton) {
                Transition.Pop(deactivateButton);
            }
            isDisplayingLicenceCard = true;
            isDisplayingDeactivateButton = true;
            deviceNameField.SetContent(licence.deviceName);
            licensedToField.SetContent(licence.licensedTo);
            validUntilField.SetContent(licence.validUntil.ToShortDateString());

            // Time remaining on card
            if(licence.offlineRemaining == -1) {
                offlinePlayField.SetContent(Localization.GetText(LocalizationTag.LICENCE_OFFLINE_INFINITE));
            } else if(licence.offlineRemaining == 0) {
                offlinePlayField.SetContent(Localization.GetText(LocalizationTag.LICENCE_OFFLINE_NONE));
            } else if(licence.offlineRemaining > 1209600f) {
                offlinePlayField.SetContent(Localization.GetText(LocalizationTag.LICENCE_OFFLINE_LONG));
            } else {
                offlinePlayField.SetContent(Localization.GetValue(LocalizationUnit.MINUTES, PrimitiveExtenstion.ceil(licence.offlineRemaining / 60.0f), 0));
            }

            // Reconnect button
            if(!LicenceManager.Get().IsOnline()) {
                if(!isDisplayingReconnectButton) {
                    Transition.Pop(reconnectButton);
                }
                isDisplayingReconnectButton = true;
            } else {
                if(isDisplayingReconnectButton) {
                    Transition.Unpop(reconnectButton);
                }
                isDisplayingReconnectButton = false;
            }

            // Reactivate button
            if(!licence.isOnlineAccessGranted && !licence.isOfflineAccessGranted) {
                if(!isDisplayingReactivateButton) {
                    Transition.Pop(reactivateButton);
                }
                isDisplayingReactivateButton = true;
            } else {
                if(isDisplayingReactivateButton) {
                    Transition.Unpop(reactivateButton);
                }
                isDisplayingReactivateButton = false;
            }

                // These checks read the manager's own response, not this card's field, and
                // ShowBalloon overwrites any earlier balloon text.
                if(licence.isConnectionRequired && LicenceManager.Get().activationResponse == LicenceActivationResponse.ConnectionFailed) {
                    ShowBalloon(LocalizationTag.LICENCE_MESSAGE_CONNECTION_REQUIRED);
                }
                if(LicenceManager.Get().activationResponse == LicenceActivationResponse.None || LicenceManager.Get().activationResponse == LicenceActivationResponse.Activated) {
                    // Custom messages for licence tampering/revocation
                    if(licence.isTampered) {
                        ShowBalloon(LocalizationTag.LICENCE_MESSAGE_TAMPERED_LICENCE);
                    } else if(!licence.isSameDevice) {
                        ShowBalloon(LocalizationTag.LICENCE_MESSAGE_DIFFERENT_DEVICE);
                    } else if(!licence.isTimeValid) {
                        ShowBalloon(LocalizationTag.LICENCE_MESSAGE_INVALID_TIME);
                    } else if(licence.isExpired) {
                        ShowBalloon(LocalizationTag.LICENCE_MESSAGE_EXPIRED);
                    }
                }

            // Invalid licence if too much offline time has passed

            if(licence.isOfflineAccessGranted || (licence.isOnlineAccessGranted && LicenceManager.Get().IsOnline())) {
                Transition.Deactivate(invalidIndicator);
                // Show close button
                if(!isDisplayingCloseButton) {
                    Transition.Pop(closeButton);
                }
                isDisplayingCloseButton = true;
            } else {
                Transition.Activate(invalidIndicator);
            }
        } else {
            // Leaving the licence card unpops every card element that was showing and clears all
            // their flags.
            if(isDisplayingLicenceCard) {
                Transition.Unpop(licenceCard);
            }
            if(isDisplayingDeactivateButton) {
                Transition.Unpop(deactivateButton);
            }
            if(isDisplayingReactivateButton) {
                Transition.Unpop(reactivateButton);
            }
            if(isDisplayingReconnectButton) {
                Transition.Unpop(reconnectButton);
            }
            if(isDisplayingCloseButton) {
                Transition.Unpop(closeButton);
            }

            isDisplayingLicenceCard = false;
            isDisplayingReconnectButton = false;
            isDisplayingReactivateButton = false;
            isDisplayingDeactivateButton = false;
            isDisplayingCloseButton = false;
        }
    }
    /// <summary>
    /// Pops the balloon only if it is hidden, then replaces its text.
    /// </summary>
    void ShowBalloon(LocalizationTag text) {
        if(!isDisplayingBalloon) {
            Transition.Pop(thinkBalloonBase);
        }
        isDisplayingBalloon = true;
        thinkBalloonText.Localize(text);
    }

    /// <summary>
    /// Forces Closed regardless of licence state and redraws to hide everything that is showing.
    /// </summary>
    public void Close() {
        currentDisplay = LicenceDisplay.Closed;
        HandleDisplay();
    }
    #endregion

    #region Controller
    void Update() { }
    #endregion

    #region Licence Manager Listener
    // Work control
    public void OnLicenceLoaded(LicenceCertificate licence) {
        // The certificate is kept so later checks and redraws use this instance.
        this.licence = licence;
        // Upon opening, verify access. Closes card upon access being granted thereafter.
        if(licence.wasActivated) {
            CheckLicence();
        }
    }

    public void DoBeforeLicenceSave(LicenceCertificate licence) {
        // If online mode, remove offline play marker.
        OPrefs.SetInt(OFFLINE_PLAY_KEY, LicenceManager.Get().IsOnline() ? 0 : 1);
        OPrefs.SetFloat(PLAY_TIME_KEY, UnityEngine.Time.timeSinceLevelLoad);
    }

    public void OnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response) {
        activationResponse = response;
        // IsAccessGranted is false while connecting, so an activation reply during a running
        // connection redraws instead of handing off control.
        if(IsAccessGranted() && response == LicenceActivationResponse.Activated) {
            // Close activation card window.
            OnContinuePressed();
        } else {
            SetRedeterminedDisplay(true);
        }
    } 


    #endregion

    #region UI Events

    // Initial Activation
    public void OnActivatePressed() {
        // Clears old certificate state before the new name and key go in, so nothing from a
        // previous licence remains.
        licence.Reset();
        licence.SetNameKeyPair(activationNameField.text, activationKeyField.text);
        CheckLicence();
    }

    // Attempting to re-check licence if access was / is not granted.
    public void OnReactivatePressed() {
        CheckLicence();
    }

    // After connection has failed, attempting to reconnect.
    public void OnConnectPressed() {
        CheckLicence();
    }

    public void OnDeactivatePressed() {
        DeactivateLicence();
    }

    public void OnContinuePressed() {
        // Pass control to game
        if(ScenarioSelectorUI.Get().started) {
            SingletonBehaviour<ScenarioSelectorUI>.Get().CloseLicenceCards();
        }
    }

    public void OnLicenceServerConnectionFailed() {
        // Stored so the next redraw shows the cannot-connect balloon; as with other redraws, a
        // closed window stays closed.
        activationResponse = LicenceActivationResponse.ConnectionFailed;
        SetRedeterminedDisplay(true);
    }

    #endregion
}
