using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The licence as this device keeps it: the name and hashed key the player entered and what the
/// server answered last, with the server's signature. Times are kept as ticks (UTC), since
/// JsonUtility does not save DateTime. The flags are not saved; CheckLicence works them out from
/// the signed answer, what was saved and the clock.
/// </summary>
[Serializable]
public class LicenceCertificate
{
    public bool wasActivated;
    public string deviceName;
    public string licensedTo;
    /// <summary>
    /// SHA-256 of the key, as hex. The key itself is never kept.
    /// </summary>
    public string hashedLicenceKey;

    [SerializeField]
    private string deviceId;
    /// <summary>
    /// The status of the server's last answer; an error answer makes it invalid.
    /// </summary>
    [SerializeField]
    private string licenceStatus;
    /// <summary>
    /// The last valid answer as the server sent and signed it (X-Signature, base64). Status,
    /// valid-until and offline seconds are read from it, so an edit of the saved file grants
    /// nothing.
    /// </summary>
    [SerializeField]
    private string validation;
    [SerializeField]
    private string validationSignature;
    /// <summary>
    /// The local clock when the server last answered, and the latest local clock seen since.
    /// </summary>
    [SerializeField]
    private long lastOnlineTime;
    [SerializeField]
    private long lastSeenTime;

    [NonSerialized] public bool isOnlineAccessGranted;
    [NonSerialized] public bool isOfflineAccessGranted;
    [NonSerialized] public bool isConnectionRequired;
    [NonSerialized] public bool isTampered;
    [NonSerialized] public bool isSameDevice;
    [NonSerialized] public bool isTimeValid;
    [NonSerialized] public bool isExpired;
    /// <summary>
    /// Seconds of offline play left; -1 is forever, 0 is none.
    /// </summary>
    [NonSerialized] public float offlineRemaining;

    [NonSerialized] private LicenceApiCommunicator.LicenceValidationResponse signed;

    public DateTime validUntil { get => new DateTime(signed != null ? ParseTime(signed.validUntil) : 0, DateTimeKind.Utc); }

    public void Reset()
    {
        wasActivated = false;
        deviceName = "";
        licensedTo = "";
        hashedLicenceKey = "";
        deviceId = "";
        licenceStatus = "";
        validation = "";
        validationSignature = "";
        lastOnlineTime = 0;
        lastSeenTime = 0;
        CheckLicence();
    }

    public void SetNameKeyPair(string deviceName, string key)
    {
        this.deviceName = deviceName;
        using (var sha = SHA256.Create())
        {
            hashedLicenceKey = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", "").ToLowerInvariant();
        }
    }

    /// <summary>
    /// Takes an answer of the server, with its raw body and signature. Every status is kept, so a
    /// licence the server no longer finds valid stops granting access; only a valid one updates the
    /// rest.
    /// </summary>
    public void SetValidation(LicenceApiCommunicator.LicenceValidationResponse response, string body, string signature)
    {
        licenceStatus = response.licenceStatus;
        if (licenceStatus != LicenceApiCommunicator.LicenceValidationStatus.VALID.ToString()) return;

        wasActivated = true;
        deviceId = SystemInfo.deviceUniqueIdentifier;
        licensedTo = response.owner;
        validation = body;
        validationSignature = signature;
        lastOnlineTime = DateTime.UtcNow.Ticks;
        lastSeenTime = lastOnlineTime;
    }

    static long ParseTime(string isoTime)
    {
        return DateTimeOffset.Parse(isoTime, CultureInfo.InvariantCulture).UtcTicks;
    }

    /// <summary>
    /// The kept answer, if its signature verifies against the server's public key.
    /// </summary>
    LicenceApiCommunicator.LicenceValidationResponse ReadSignedValidation()
    {
        try
        {
            if (LicenceApiCommunicator.VerifySignature(Encoding.UTF8.GetBytes(validation), Convert.FromBase64String(validationSignature),
                LicenceApiCommunicator.SIGNATURE_PUBLIC_KEY_X, LicenceApiCommunicator.SIGNATURE_PUBLIC_KEY_Y))
            {
                return JsonUtility.FromJson<LicenceApiCommunicator.LicenceValidationResponse>(validation);
            }
        }
        catch (Exception)
        {
            // Missing, not base64, or not a signature at all.
        }
        return null;
    }

    public void CheckLicence()
    {
        long now = DateTime.UtcNow.Ticks;
        signed = ReadSignedValidation();
        string signedStatus = signed != null ? signed.licenceStatus : "";
        long validUntilTime = validUntil.Ticks;
        // Seconds of play allowed without reaching the server; -1 is forever.
        long offlineSeconds = signed != null ? signed.offlineSeconds : 0;

        // A saved certificate that the server did not sign, or whose parts don't fit together, was
        // changed outside the game.
        isTampered = wasActivated && (signed == null || hashedLicenceKey.IsNullOrEmpty() || deviceId.IsNullOrEmpty() || lastSeenTime < lastOnlineTime);
        isSameDevice = deviceId == SystemInfo.deviceUniqueIdentifier;
        // A clock set back before the last time seen could otherwise win back offline time.
        isTimeValid = now >= lastSeenTime;
        isExpired = now > validUntilTime;
        if (isTimeValid) lastSeenTime = now;

        if (offlineSeconds < 0)
        {
            offlineRemaining = -1;
        }
        else
        {
            offlineRemaining = Mathf.Max(0, offlineSeconds - (float)TimeSpan.FromTicks(now - lastOnlineTime).TotalSeconds);
        }
        isConnectionRequired = offlineRemaining == 0;

        string valid = LicenceApiCommunicator.LicenceValidationStatus.VALID.ToString();
        isOnlineAccessGranted = wasActivated && licenceStatus == valid && signedStatus == valid
            && !isTampered && isSameDevice && isTimeValid && !isExpired;
        isOfflineAccessGranted = isOnlineAccessGranted && !isConnectionRequired;
    }
}
