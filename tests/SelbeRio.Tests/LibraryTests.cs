/*
 * Tests UnityThreadTracker's main-thread check, the one-shot hand-over of the video MovieConfig,
 * and a DRMBackend that refuses to query before listeners are attached. RegistryTests writes,
 * reads, checks and deletes values under a test key after setting SELBERIO_REGISTRY_DIR to a temp
 * folder. The extern alias takes MovieConfig from the assembly aliased InterfaceVideo and renames
 * it VideoConfig, so it cannot clash with any other MovieConfig type in scope.
 */
extern alias InterfaceVideo;

using System;
using System.Threading;
using SelbeRio.Common.ThreadTracker;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using VideoConfig = InterfaceVideo::SelbeRio.Interface.Video.MovieConfig;

public class LibraryTests
{
    [Fact]
    public void ThreadTrackerKnowsTheMainThread()
    {
        Engine.Reset();
        // The tracker is added on the test thread; IsMainThread is expected to be true here and
        // false on a separate thread.
        new GameObject("Tracker").AddComponent<UnityThreadTracker>();
        // It starts as true, so the assertion passes only if the worker thread really wrote false.
        bool onOtherThread = true;
        var thread = new Thread(() => onOtherThread = UnityThreadTracker.IsMainThread());
        thread.Start();
        // Join waits for the worker, so its write is visible before the assert.
        thread.Join();
        Assert.True(UnityThreadTracker.IsMainThread());
        Assert.False(onOtherThread);
    }

    [Fact]
    public void MovieConfigIsHandedOverOnce()
    {
        // skipable is checked after Consume to show that the named argument reaches the config.
        VideoConfig.Create("intro", "Menu", skipable: false);
        Assert.True(VideoConfig.Exists());
        VideoConfig config = VideoConfig.Consume();
        Assert.Equal("intro", config.targetMovie);
        Assert.Equal("Menu", config.targetScene);
        Assert.False(config.skipable);
        Assert.False(VideoConfig.Exists());
        Assert.Null(VideoConfig.Consume());
    }

    /// <summary>
    /// Each internal query sets its flag and dispatches at once, so the test can assert as soon as
    /// the public query returns.
    /// </summary>
    private class Backend : DRMBackend
    {
        public override bool ShouldBeUsed => true;

        public override void Initialize(object param = null)
        {
        }

        protected override void InternalQueryPurchaseStatus()
        {
            Purchased = true;
            DispatchPurchased();
        }

        protected override void InternalQuerySupport()
        {
            Supported = true;
            DispatchSupport();
        }

        public override void CleanUp()
        {
        }
    }

    [Fact]
    public void DRMBackendNeedsAListenerBeforeAQuery()
    {
        var backend = new Backend();
        // With no handlers subscribed, both queries must throw; Assert.Throws accepts only the
        // exact Exception type, not a subclass.
        Assert.Throws<Exception>(() => backend.QueryPurchaseStatus());
        Assert.Throws<Exception>(() => backend.QuerySupport());
        // The nullables stay null unless a handler runs, so a value of true proves that both
        // events were raised.
        bool? purchased = null, supported = null;
        backend.PurchaseStatusUpdated += (response, target) => purchased = response;
        backend.SuportStatusUpdated += (response, target) => supported = response;
        backend.QueryPurchaseStatus();
        backend.QuerySupport();
        Assert.True(purchased);
        Assert.True(supported);
    }
}

public class RegistryTests
{
    private const string Key = @"Software\SelbeRio\Tests";

    [Fact]
    public void RegistryWritesReadsChecksAndDeletes()
    {
        // The variable is set before RegistryHelper is constructed.
        Environment.SetEnvironmentVariable("SELBERIO_REGISTRY_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "selberio-registry-tests"));
        var registry = new SelbeRio.Data.Registry.RegistryHelper();
        var hive = SelbeRio.Data.Registry.RegistryHive.HKEY_CURRENT_USER;
        Assert.True(registry.WriteString(hive, Key, "Name", "Rio"));
        Assert.Equal("Rio", registry.ReadString(hive, Key, "Name"));
        Assert.True(registry.ExistsWithNonEmptyValue(hive, Key, "Name"));
        // A value made only of spaces counts as empty for ExistsWithNonEmptyValue.
        registry.WriteString(hive, Key, "Blank", "  ");
        Assert.False(registry.ExistsWithNonEmptyValue(hive, Key, "Blank"));
        Assert.True(registry.DeleteValue(hive, Key, "Name"));
        Assert.False(registry.ExistsWithNonEmptyValue(hive, Key, "Name"));
        // Reading a deleted value, or any value under a missing key, throws; the Exists check just
        // returns false.
        Assert.Throws<InvalidOperationException>(() => registry.ReadString(hive, Key, "Name"));
        Assert.Throws<InvalidOperationException>(() => registry.ReadString(hive, Key + @"\Missing", "Name"));
        Assert.False(registry.ExistsWithNonEmptyValue(hive, Key + @"\Missing", "Name"));
    }
}
