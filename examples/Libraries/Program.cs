extern alias Video003;

using System;
using SelbeRio.Common.ThreadTracker;
using SelbeRio.Data.IO;
using SelbeRio.Data.IO.Common;
using SelbeRio.Data.Registry;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;
using Video003::SelbeRio.Interface.Video;

// One short use of each library part (001-005), as a caller would use it.
public static class Program
{
    public static void Main()
    {
        // 001: the tracker records the thread that woke it.
        new GameObject("ThreadTracker").AddComponent<UnityThreadTracker>();
        Console.WriteLine("001 ThreadTracker: IsMainThread = " + UnityThreadTracker.IsMainThread());

        // 002: a registry value written and read back (through the advapi32 stand-in on Linux).
        var registry = new RegistryHelper();
        registry.WriteString(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting", "Hello");
        Console.WriteLine("002 Registry: read back = " + registry.ReadString(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting"));
        registry.DeleteValue(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting");
        Console.WriteLine("002 Registry: exists after delete = " + registry.ExistsWithNonEmptyValue(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting"));

        // 003: a movie's settings handed from one scene to the next, once.
        MovieConfig.Create("intro", "Interface");
        Console.WriteLine("003 MovieConfig: consumed = " + MovieConfig.Consume().targetMovie + ", exists afterwards = " + MovieConfig.Exists());

        // 004: a backend answers its listener.
        var backend = new ExampleBackend();
        backend.PurchaseStatusUpdated += (purchased, target) => Console.WriteLine("004 DRMBackend: purchased = " + purchased);
        backend.QueryPurchaseStatus();

        // 005: a save file's contents verified and its crypto round-tripped.
        var io = new VerifyingIO();
        Console.WriteLine("005 SaveFileIO: {\"a\":1} valid = " + io.Verify("{\"a\":1}") + ", garbage valid = " + io.Verify("not json"));
        Console.WriteLine("005 Crypto: round trip = " + io.RoundTrip("save data"));
    }

    private class ExampleBackend : DRMBackend
    {
        public override bool ShouldBeUsed => true;

        public override void Initialize(object param = null)
        {
        }

        protected override void InternalQueryPurchaseStatus()
        {
            DispatchPurchased();
        }

        protected override void InternalQuerySupport()
        {
            DispatchSupport();
        }

        public override void CleanUp()
        {
        }
    }

    private class VerifyingIO : AbstractSaveFileIO<Crypto>
    {
        public bool Verify(string contents) => TryVerify(contents);

        public string RoundTrip(string text) => crypto.Decrypt(crypto.Encrypt(text));
    }
}
