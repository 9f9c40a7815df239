using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The licence as this device keeps it: the name and hashed key the player entered and what the
/// server answered last. Times are kept as ticks (UTC), since JsonUtility does not save DateTime.
/// The flags are not saved; CheckLicence works them out from what was saved and the clock.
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
    [SerializeField]
    private string licenceStatus;
    [SerializeField]
    private long activationTime;
    [SerializeField]
    private long validUntilTime;
    /// <summary>
    /// Seconds of play allowed without reaching the server; -1 is forever.
    /// </summary>
    [SerializeField]
    private long offlineSeconds;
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

    public DateTime validUntil { get => new DateTime(validUntilTime, DateTimeKind.Utc); }

    public void Reset()
    {
        wasActivated = false;
        deviceName = "";
        licensedTo = "";
        hashedLicenceKey = "";
        deviceId = "";
        licenceStatus = "";
        activationTime = 0;
        validUntilTime = 0;
        offlineSeconds = 0;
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
    /// Takes a signed answer of the server. Every status is kept, so a licence the server no longer
    /// finds valid stops granting access; only a valid one updates the rest.
    /// </summary>
    public void SetValidation(LicenceApiCommunicator.LicenceValidationResponse response)
    {
        licenceStatus = response.licenceStatus;
        if (licenceStatus != LicenceApiCommunicator.LicenceValidationStatus.VALID.ToString()) return;

        wasActivated = true;
        deviceId = SystemInfo.deviceUniqueIdentifier;
        licensedTo = response.owner;
        activationTime = ParseTime(response.activationTime);
        validUntilTime = ParseTime(response.validUntil);
        offlineSeconds = response.offlineSeconds;
        lastOnlineTime = DateTime.UtcNow.Ticks;
        lastSeenTime = lastOnlineTime;
    }

    static long ParseTime(string isoTime)
    {
        return DateTimeOffset.Parse(isoTime, CultureInfo.InvariantCulture).UtcTicks;
    }

    public void CheckLicence()
    {
        long now = DateTime.UtcNow.Ticks;

        // A saved certificate whose parts don't fit together was changed outside the game.
        isTampered = wasActivated && (hashedLicenceKey.IsNullOrEmpty() || deviceId.IsNullOrEmpty() || activationTime > validUntilTime || lastSeenTime < lastOnlineTime);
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

        isOnlineAccessGranted = wasActivated && licenceStatus == LicenceApiCommunicator.LicenceValidationStatus.VALID.ToString()
            && !isTampered && isSameDevice && isTimeValid && !isExpired;
        isOfflineAccessGranted = isOnlineAccessGranted && !isConnectionRequired;
    }
}
