/*
 * Restores the certificate from OPrefs on wake and checks it locally, then runs requests to the
 * licence server as coroutines through the communicator. A server answer sets isOnline, saves the
 * certificate through SaveLicence after listeners have had a chance to change it, and goes to
 * Finish, which rechecks the certificate and tells every listener the outcome. A request that gets
 * no answer leaves the saved certificate untouched and marks the manager offline, so
 * IsAccessGranted falls back on the offline grant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the licence certificate, checks it with the licensing server and tells its listeners
/// what came of it. Access is granted only for a certificate the server validated.
/// </summary>
public class LicenceManager : SingletonBehaviour<LicenceManager>
{
    public interface Listener
    {
        void OnLicenceLoaded(LicenceCertificate licence);
        void DoBeforeLicenceSave(LicenceCertificate licence);
        void OnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response);
        void OnLicenceServerConnectionFailed();
    }

    /// <summary>
    /// OPrefs key under which SaveLicence writes the certificate as JSON and OnInitialize reads it
    /// back.
    /// </summary>
    private const string LICENCE_KEY = "licence_certificate";

    /// <summary>
    /// With no answer there are no response headers, so the communicator reports the missing
    /// Content-Type; every other error came from the server.
    /// </summary>
    private const string NO_ANSWER_ERROR_CODE = "missingContentType";

    /// <summary>
    /// Static, so listeners can sign up before the manager wakes and stay registered across scene
    /// loads; a listener added twice is called twice.
    /// </summary>
    private static List<Listener> listeners = new List<Listener>();

    public LicenceCertificate licence;
    /// <summary>
    /// The last outcome recorded by Finish, or by the connection-error path; it stays None until a
    /// request ends.
    /// </summary>
    public LicenceActivationResponse activationResponse = LicenceActivationResponse.None;

    private LicenceApiCommunicator communicator = new LicenceApiCommunicator();
    private bool isConnecting;
    /// <summary>
    /// Set by the first Connect and never cleared here, so IsAccessGranted refuses every check
    /// until some request has started.
    /// </summary>
    private bool anyConnectionInitiated;
    /// <summary>
    /// True once the server answered, even with an error; false only after a request got no answer.
    /// </summary>
    private bool isOnline;

    public static void AddListener(Listener listener)
    {
        listeners.Add(listener);
    }

    public static void RemoveListener(Listener listener)
    {
        listeners.Remove(listener);
    }

    /// <summary>
    /// Refused while connecting and before any check; afterwards the certificate decides, by its
    /// online grant when the server answered last, else by its offline grant.
    /// </summary>
    public static bool IsAccessGranted()
    {
        if (!Exists()) return false;

        var manager = Get();
        if (manager.IsConnecting() || !manager.WasAnyConnectionInitiated()) return false;

        // Rechecked on each call so the clock and the remaining offline time are current; this
        // also moves the certificate's last-seen time forward without saving it.
        manager.licence.CheckLicence();
        return manager.IsOnline() ? manager.licence.isOnlineAccessGranted : manager.licence.isOfflineAccessGranted;
    }

    public static void ShowAccessDeniedMessage()
    {
        Debug.LogWarning("Access denied: no valid licence.");
        if (PopupUI.Exists())
        {
            PopupUI.Get().ShowConfirm(LocalizationTag.SCENARIO_PICKER_NO_ACCESS_POPUP_MESSAGE, LocalizationTag.SCENARIO_PICKER_NO_ACCESS_POPUP_MAIN_MENU, LocalizationTag.SCENARIO_PICKER_NO_ACCESS_POPUP_CANCEL, () =>
            {
                StartEndUI.Get().GoToMainMenu();
            });
        }
    }

    /// <summary>
    /// The manager lives across scene loads, so a check made at the menu holds in the office.
    /// </summary>
    protected override void OnInitialize()
    {
        DontDestroyOnLoad(gameObject);
        // With no saved entry a fresh certificate is used; in either case the unsaved flags come
        // from the CheckLicence that follows.
        licence = OPrefs.HasKey(LICENCE_KEY) ? JsonUtility.FromJson<LicenceCertificate>(OPrefs.GetString(LICENCE_KEY)) : new LicenceCertificate();
        licence.CheckLicence();
    }

    protected override void OnEnabling()
    {

    }

    protected override void OnDestroying()
    {

    }

    /// <summary>
    /// Start comes after every Awake, so the listeners of the scene have signed up by then.
    /// </summary>
    private void Start()
    {
        foreach (var listener in listeners)
        {
            listener.OnLicenceLoaded(licence);
        }
    }

    public bool IsConnecting()
    {
        return isConnecting;
    }

    public bool WasAnyConnectionInitiated()
    {
        return anyConnectionInitiated;
    }

    public bool IsOnline()
    {
        return isOnline;
    }

    public void CheckLicenceWithServer(LicenceCertificate certificate)
    {
        if (certificate != null) licence = certificate;

        // Only the hashed key leaves the device, together with this device's id, name and model.
        var request = new LicenceApiCommunicator.LicenceValidationRequest
        {
            hashedLicenceKey = licence.hashedLicenceKey,
            deviceId = SystemInfo.deviceUniqueIdentifier,
            deviceName = licence.deviceName,
            deviceDescription = SystemInfo.deviceModel
        };
        Connect(communicator.ValidateLicence(request, OnLicenceValidated, OnConnectionError));
    }

    public void DeactivateLicence(LicenceCertificate certificate)
    {
        licence = certificate;
        Connect(communicator.RevokeLicence(licence.hashedLicenceKey, SystemInfo.deviceUniqueIdentifier, OnLicenceRevoked, OnConnectionError));
    }

    void Connect(IEnumerator request)
    {
        // Both flags are raised before the coroutine starts, so IsAccessGranted refuses from the
        // moment the request begins.
        isConnecting = true;
        anyConnectionInitiated = true;
        StartCoroutine(request);
    }

    void OnLicenceValidated(LicenceApiCommunicator.LicenceValidationResponse response, string body, string signature)
    {
        // A status name outside the enum makes Enum.Parse throw before anything is changed or
        // saved.
        var status = (LicenceApiCommunicator.LicenceValidationStatus)Enum.Parse(typeof(LicenceApiCommunicator.LicenceValidationStatus), response.licenceStatus);

        isOnline = true;
        // Saved whatever the status: SetValidation keeps a non-valid status, which removes access,
        // but keeps the signed answer from the last valid check.
        licence.SetValidation(response, body, signature);
        SaveLicence();

        switch (status)
        {
            case LicenceApiCommunicator.LicenceValidationStatus.VALID:
                Finish(LicenceActivationResponse.Activated);
                break;
            case LicenceApiCommunicator.LicenceValidationStatus.INVALID:
                Finish(LicenceActivationResponse.InvalidKey);
                break;
            case LicenceApiCommunicator.LicenceValidationStatus.EXPIRED:
                Finish(LicenceActivationResponse.LicenceExpired);
                break;
            case LicenceApiCommunicator.LicenceValidationStatus.TOO_MANY_ACTIVATIONS:
                Finish(LicenceActivationResponse.TooManyActivations);
                break;
        }
    }

    void OnLicenceRevoked(LicenceApiCommunicator.Empty response)
    {
        isOnline = true;
        // Reset clears the key, the device and the signed answer and rechecks, so no grant
        // survives the revoke.
        licence.Reset();
        SaveLicence();
        Finish(LicenceActivationResponse.Deactivated);
    }

    void OnConnectionError(Exception e)
    {
        var error = e as LicenceApiCommmunicatorException;
        // An exception that is not the communicator's own also counts as a server error, because
        // only the missing Content-Type code marks a request that got no answer.
        if (error == null || error.Code != NO_ANSWER_ERROR_CODE)
        {
            // The server answered with an error: whatever was granted before is taken away.
            isOnline = true;
            // With a null body and signature, SetValidation returns after storing the invalid
            // status, so the kept signed answer stays as it was.
            licence.SetValidation(new LicenceApiCommunicator.LicenceValidationResponse { licenceStatus = LicenceApiCommunicator.LicenceValidationStatus.INVALID.ToString() }, null, null);
            SaveLicence();
            Finish(LicenceActivationResponse.InvalidKey);
            return;
        }

        isOnline = false;
        isConnecting = false;
        activationResponse = LicenceActivationResponse.ConnectionFailed;
        foreach (var listener in listeners)
        {
            // Listeners hear of the failure here and again through OnLicenceResponseRetrieved with
            // ConnectionFailed.
            listener.OnLicenceServerConnectionFailed();
        }
        Finish(LicenceActivationResponse.ConnectionFailed);
    }

    void SaveLicence()
    {
        foreach (var listener in listeners)
        {
            // The JSON is taken only after every listener has run, so changes they make to the
            // certificate are saved.
            listener.DoBeforeLicenceSave(licence);
        }
        OPrefs.SetString(LICENCE_KEY, JsonUtility.ToJson(licence));
    }

    void Finish(LicenceActivationResponse response)
    {
        isConnecting = false;
        activationResponse = response;
        // Rechecked before listeners are told, so the flags they read reflect this answer and the
        // current clock.
        licence.CheckLicence();
        foreach (var listener in listeners)
        {
            listener.OnLicenceResponseRetrieved(licence, response);
        }
    }
}
