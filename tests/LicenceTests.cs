using System;
using UnityEngine;
using Xunit;

public class LicenceTests : IDisposable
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
        Host.Reset();
        manager = new GameObject("LicenceManager").AddComponent<LicenceManager>();
        LicenceManager.AddListener(listener);
    }

    public void Dispose()
    {
        LicenceManager.RemoveListener(listener);
        Host.Reset();
    }

    void CheckWithServer()
    {
        var licence = new LicenceCertificate();
        licence.SetNameKeyPair("test device", "some key");
        manager.CheckLicenceWithServer(licence);
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (manager.IsConnecting() && DateTime.UtcNow < deadline)
        {
            Host.Frame(0.02f);
        }
    }

    [Fact]
    public void RefusalOfTheServerIsAnInvalidKeyAndLoadsNoScenario()
    {
        using (LicenceServer.Start(port))
        {
            CheckWithServer();
        }

        Assert.Equal(LicenceActivationResponse.InvalidKey, listener.response);
        Assert.False(listener.connectionFailed);
        Assert.True(manager.IsOnline());
        Assert.False(ScenarioImporter.LoadScenario(0));
    }

    [Fact]
    public void NoAnswerIsAConnectionFailure()
    {
        CheckWithServer();

        Assert.Equal(LicenceActivationResponse.ConnectionFailed, manager.activationResponse);
        Assert.Equal(LicenceActivationResponse.ConnectionFailed, listener.response);
        Assert.True(listener.connectionFailed);
        Assert.False(LicenceManager.IsAccessGranted());
    }

    [Fact]
    public void AccessIsRefusedBeforeAnyCheckAndWhileConnecting()
    {
        Assert.False(LicenceManager.IsAccessGranted());

        manager.CheckLicenceWithServer(null);
        Assert.True(manager.IsConnecting());
        Assert.False(LicenceManager.IsAccessGranted());
    }
}
