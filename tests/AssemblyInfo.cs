using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps static state (singleton lists, the loaded scenarios), so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestRun
{
    /// <summary>
    /// Points the licence check at a free port on this machine before any test runs, so no test
    /// reaches the address written in the code. LicenceTests starts the server stand-in there.
    /// </summary>
    [ModuleInitializer]
    internal static void PointLicenceServerHere()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Environment.SetEnvironmentVariable("LICENCE_API_URL", $"http://127.0.0.1:{port}/licensing/rest/v1/");
    }
}
