/*
 * Tests DRM activation and the purchase check against a local licence server process, which the
 * class fixture starts once for the whole test class. HTTP is routed to that server through the
 * http_proxy variable. Each test's constructor resets the engine, gives it a fresh temporary
 * persistent-data folder so stored DRM state cannot carry over, and creates a host component that
 * the DRM objects take. Server answers arrive asynchronously and are awaited with RunUntil, which
 * pumps engine frames.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using SelbeRio.Data;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.DRM.Helpers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using DrmActivator = SelbeRio.Interface.DRM.Activator;

// Starts the licence server's stand-in (it always refuses) and points HTTP requests at it through http_proxy.
public class LicenceServer : System.IDisposable
{
    private readonly Process server;

    public LicenceServer()
    {
        // Binding to port 0 lets the OS choose a free port; the listener is stopped at once so the
        // server process can bind the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = Process.Start(new ProcessStartInfo("dotnet", "PublisherServer.dll " + port) { WorkingDirectory = System.AppContext.BaseDirectory, RedirectStandardOutput = true });
        // Blocks until the server writes its first output line, so no test sends a request before
        // the process is up.
        server.StandardOutput.ReadLine();
        // This is a process-wide environment variable, so every HTTP request made later in the
        // test run goes through the local server.
        System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
    }

    public void Dispose()
    {
        // Kill only signals the process; WaitForExit keeps the fixture from returning while it is
        // still running.
        server.Kill();
        server.WaitForExit();
    }
}

public class DrmTests : IClassFixture<LicenceServer>
{
    /// <summary>
    /// Has no members; it only gives CodeDRM and the activator a MonoBehaviour host.
    /// </summary>
    private class Loader : MonoBehaviour
    {
    }

    private readonly Loader loader;

    public DrmTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("selberio").FullName;
        loader = new GameObject("Loader").AddComponent<Loader>();
    }

    /// <summary>
    /// Pumps Engine.Frame about every 5 ms until done() is true or 20 seconds pass. A timeout does
    /// not fail by itself; the assertion that follows does.
    /// </summary>
    private static void RunUntil(System.Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < 20)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void ActivationIsRefusedByTheLicenceServer()
    {
        // Clears IDProvider's private static instance through reflection, so getInstance builds a
        // new provider that has no IDers yet.
        typeof(IDProvider).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var activator = new DrmActivator(loader);
        var answers = new List<(DrmActivator.Status status, DrmActivator.ActivationRequest request)>();
        activator.ActivationStatusChanged += (status, target, request) => answers.Add((status, request));
        activator.Activate("TEST-KEY");
        // Without IDs the first Activate reports ERROR synchronously, so exactly one answer exists
        // before any frame runs.
        Assert.Equal(DrmActivator.Status.ERROR, Assert.Single(answers).status);

        // Once IDs exist the request reaches the server, which refuses it; the answer is DEMO,
        // with a HW_ID request carrying the highest-order ID.
        Assert.True(IDProvider.getInstance().createIDers());
        activator.Activate("TEST-KEY");
        RunUntil(() => answers.Count == 2);
        Assert.Equal(DrmActivator.Status.DEMO, answers[1].status);
        Assert.Equal(CodeAuthType.HW_ID, answers[1].request.authType);
        Assert.Equal(IDProvider.getInstance().getHighestOrderID(), answers[1].request.auth);
    }

    [Fact]
    public void PurchaseCheckIsFalseWhenNothingIsStoredOrTheServerRefuses()
    {
        var purchases = new List<bool>();
        bool? supported = null;
        var drm = new CodeDRM(loader);
        drm.SuportStatusUpdated += value => supported = value;
        drm.PurchaseStatusUpdated += purchases.Add;
        drm.Initialize();
        drm.QuerySupport();
        drm.QueryPurchaseStatus();
        Assert.True(supported);
        // With nothing stored, support (true) and purchase (false) are reported synchronously
        // during the queries.
        Assert.Equal(new[] { false }, purchases);

        // Stores state bound to a different auth code. After the server refuses, the stored
        // authCode is rewritten to this machine's ID and the full version stays unowned.
        new CodeDRMStorage().setState(new CodeDRMState { authType = CodeAuthType.HW_ID, key = "TEST-KEY", ID = "7", authCode = "another machine" });
        drm = new CodeDRM(loader);
        drm.PurchaseStatusUpdated += purchases.Add;
        drm.QueryPurchaseStatus();
        RunUntil(() => purchases.Count == 2);
        Assert.Equal(new[] { false, false }, purchases);
        Assert.Equal(IDProvider.getInstance().getHighestOrderID(), new CodeDRMStorage().getState().authCode);
        Assert.False(SettingsFactory.Settings.OwnsFullVersion);
    }

    [Fact]
    public void AndroidDrmReportsNoSupportAndNoPurchase()
    {
        bool? supported = null, purchased = null;
        // Takes no host and needs no server; both reports come back false straight away.
        var drm = new AndroidDRM();
        drm.SuportStatusUpdated += value => supported = value;
        drm.PurchaseStatusUpdated += value => purchased = value;
        drm.Initialize();
        drm.QuerySupport();
        drm.QueryPurchaseStatus();
        Assert.False(supported);
        Assert.False(purchased);
    }
}
