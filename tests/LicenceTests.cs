using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LicenceTests : IDisposable
{
    // The communicator reads LICENCE_API_URL once per run, so every test here uses one address on
    // this machine, with the server stand-in listening there or nothing.
    static readonly int port = ServerPort();

    static int ServerPort()
    {
        var url = Environment.GetEnvironmentVariable("LICENCE_API_URL");
        if (url == null)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/licensing/rest/v1/";
            free.Stop();
            Environment.SetEnvironmentVariable("LICENCE_API_URL", url);
        }
        return new Uri(url).Port;
    }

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
