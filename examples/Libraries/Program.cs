extern alias InterfaceVideo;

using System;
using SelbeRio.Common.ThreadTracker;
using SelbeRio.Data.IO;
using SelbeRio.Data.IO.Common;
using SelbeRio.Data.Registry;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;
using InterfaceVideo::SelbeRio.Interface.Video;

// One short use of each library part, as a caller would use it.
public static class Program
{
    public static void Main()
    {
        // The tracker records the thread that woke it.
        new GameObject("ThreadTracker").AddComponent<UnityThreadTracker>();
        Console.WriteLine("ThreadTracker: IsMainThread = " + UnityThreadTracker.IsMainThread());

        // A registry value written and read back (through the advapi32 stand-in on Linux).
        var registry = new RegistryHelper();
        registry.WriteString(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting", "Hello");
        Console.WriteLine("Registry: read back = " + registry.ReadString(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting"));
        registry.DeleteValue(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting");
        Console.WriteLine("Registry: exists after delete = " + registry.ExistsWithNonEmptyValue(RegistryHive.HKEY_CURRENT_USER, @"Software\SelbeRio\Example", "Greeting"));

        // A movie's settings handed from one scene to the next, once.
        MovieConfig.Create("intro", "Interface");
        Console.WriteLine("MovieConfig: consumed = " + MovieConfig.Consume().targetMovie + ", exists afterwards = " + MovieConfig.Exists());

        // A backend answers its listener.
        var backend = new ExampleBackend();
        backend.PurchaseStatusUpdated += (purchased, target) => Console.WriteLine("DRMBackend: purchased = " + purchased);
        backend.QueryPurchaseStatus();

        // A save file's contents verified and its crypto round-tripped.
        var io = new VerifyingIO();
        Console.WriteLine("SaveFileIO: {\"a\":1} valid = " + io.Verify("{\"a\":1}") + ", garbage valid = " + io.Verify("not json"));
        Console.WriteLine("Crypto: round trip = " + io.RoundTrip("save data"));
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
