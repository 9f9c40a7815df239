/*
 * Tests LicenceManager against a stored certificate and a local licence server. The cases are a
 * refusal from the server, no server at all, and access while no answer has come yet. The
 * constructor writes the certificate into OPrefs before the manager is created. A Listener added
 * to the static listener list records the response and any connection failure. CheckWithServer
 * pumps Host frames until the request settles.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The licence check, begun with a certificate that a user wrote into PlayerPrefs by hand: valid
/// for years, on this device, offline forever, with a made-up signature.
/// </summary>
public class LicenceTests : ScratchDirectory
{
    // The communicator reads LICENCE_API_URL once per run: TestRun points it at this machine.
    static readonly int port = new Uri(Environment.GetEnvironmentVariable("LICENCE_API_URL")).Port;

    class Listener : LicenceManager.Listener
    {
        public LicenceActivationResponse response;
        public bool connectionFailed;

        public void OnLicenceLoaded(LicenceCertificate licence) { }
        public void DoBeforeLicenceSave(LicenceCertificate licence) { }
        public void OnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response) { this.response = response; }
        public void OnLicenceServerConnectionFailed() { connectionFailed = true; }
    }

    readonly Listener listener = new Listener();
    readonly LicenceManager manager;

    public LicenceTests()
    {
        string body = "{\"licenceStatus\":\"VALID\",\"validUntil\":\"2099-01-01T00:00:00Z\",\"offlineSeconds\":-1}";
        // The validation body is embedded as an escaped JSON string through JsonConvert.ToString;
        // validUntilTime is the largest DateTime tick count, offlineSeconds is -1, and the device
        // id comes from SystemInfo so it matches this device.
        OPrefs.SetString("licence_certificate", "{\"wasActivated\":true,\"deviceName\":\"test device\",\"hashedLicenceKey\":\"00ff\",\"deviceId\":\""
            + SystemInfo.deviceUniqueIdentifier + "\",\"licenceStatus\":\"VALID\",\"validUntilTime\":" + DateTime.MaxValue.Ticks
            + ",\"offlineSeconds\":-1,\"validation\":" + JsonConvert.ToString(body) + ",\"validationSignature\":\"MEQCIAECAwQ=\"}");
        // The certificate is already stored when the manager is created.
        manager = new GameObject("LicenceManager").AddComponent<LicenceManager>();
        LicenceManager.AddListener(listener);
    }

    public override void Dispose()
    {
        // The listener list is static, so this listener is taken off before the base Dispose runs.
        LicenceManager.RemoveListener(listener);
        base.Dispose();
    }

    void CheckWithServer()
    {
        manager.CheckLicenceWithServer(null);
        // Frames of 0.02 s are pumped until the manager stops connecting, with a 30 s wall-clock
        // limit so that a request that never settles cannot hang the test.
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (manager.IsConnecting() && DateTime.UtcNow < deadline)
        {
            Host.Frame(0.02f);
        }
    }

    [Fact]
    public void RefusalOfTheServerIsAnInvalidKeyThatIsSavedAndLoadsNoScenario()
    {
        // The server runs only for the check and is disposed before the assertions.
        using (LicenceServer.Start(port))
        {
            CheckWithServer();
        }

        Assert.Equal(LicenceActivationResponse.InvalidKey, listener.response);
        Assert.False(listener.connectionFailed);
        Assert.True(manager.IsOnline());
        Assert.False(ScenarioImporter.LoadScenario(0));
        // The refusal is written back into the stored certificate as INVALID.
        Assert.Contains("\"licenceStatus\":\"INVALID\"", OPrefs.GetString("licence_certificate"));

        // The manager of the menu, with what it learned, lives on in the office scene.
        SceneManager.LoadScene(1);
        Assert.Same(manager, LicenceManager.Get());
        Assert.True(manager.IsOnline());
    }

    [Fact]
    public void NoAnswerIsAConnectionFailure()
    {
        // No server is started on the port, so the request fails.
        CheckWithServer();

        Assert.Equal(LicenceActivationResponse.ConnectionFailed, manager.activationResponse);
        Assert.Equal(LicenceActivationResponse.ConnectionFailed, listener.response);
        Assert.True(listener.connectionFailed);
        Assert.False(LicenceManager.IsAccessGranted());
        // After the failure the loaded licence is also expected to be marked tampered.
        Assert.True(manager.licence.isTampered);
    }

    [Fact]
    public void AccessIsRefusedBeforeAnyCheckAndWhileConnecting()
    {
        Assert.False(LicenceManager.IsAccessGranted());

        // No frame runs after the call, so the manager is still connecting when access is asked
        // for.
        manager.CheckLicenceWithServer(null);
        Assert.True(manager.IsConnecting());
        Assert.False(LicenceManager.IsAccessGranted());
    }
}
