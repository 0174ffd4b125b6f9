/*
 * Exercises the save layer against files in a temporary directory: the base class's JSON check and
 * crypto, SaveFileIO writing and reading plain or encrypted files, Crypto keys, and JSONSaveFile
 * persistence across instances. Later steps in each test read what earlier steps wrote, so their
 * order matters.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using SelbeRio.Data;
using SelbeRio.Data.IO;
using UnityEngine.StandIn;
using Xunit;

public class SaveFileTests
{
    public SaveFileTests()
    {
        // xUnit builds a new instance for each test, so every test gets its own empty data
        // directory and starts with no saves.
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("selberio").FullName;
    }

    /// <summary>
    /// This subclass only gives the test access to the base class's protected TryVerify and its
    /// crypto field.
    /// </summary>
    private class CommonSaveFileIO : SelbeRio.Data.IO.Common.AbstractSaveFileIO<Crypto>
    {
        public bool Verify(string contents) => TryVerify(contents);

        public string RoundTrip(string text) => crypto.Decrypt(crypto.Encrypt(text));
    }

    [Fact]
    public void CommonSaveFileIOVerifiesAndRoundTrips()
    {
        var io = new CommonSaveFileIO();
        Assert.True(io.Verify("{\"level\":3}"));
        // Text that is not valid JSON fails verification.
        Assert.False(io.Verify("not json {"));
        Assert.Equal("save", io.RoundTrip("save"));
    }

    [Fact]
    public void SaveFileIOVerifiesAndRoundTripsEncryptedFiles()
    {
        var io = new SaveFileIO();
        var writes = new List<bool>();
        io.FileWriteCompelte += success => writes.Add(success);
        io.WriteFile("Saves", "secret", "{\"level\":3}", true);
        io.WriteFile("Saves", "plain", "not json {", false);
        // The encrypted file on disk must not contain the plaintext.
        Assert.DoesNotContain("level", File.ReadAllText(Path.Combine(Engine.PersistentDataPath, "Saves", "secret")));
        Assert.Equal("{\"level\":3}", io.ReadFile("Saves", "secret", true));
        // Plain contents that fail JSON verification read back as null.
        Assert.Null(io.ReadFile("Saves", "plain", false));
        // Both writes report success, including the one with non-JSON contents.
        Assert.Equal(new[] { true, true }, writes);
    }

    [Fact]
    public void TextSealedWithAnotherKeyDoesNotOpen()
    {
        var crypto = new Crypto();
        Assert.Equal("{}", crypto.Decrypt(crypto.Encrypt("{}")));
        Assert.ThrowsAny<CryptographicException>(() => crypto.Decrypt(crypto.DRMEncrypt("{}")));
    }

    [Fact]
    public void JSONSaveFileKeepsItsValuesAcrossInstances()
    {
        var file = new JSONSaveFile("Saves", "progress", true);
        Assert.True(file.newSaveFile);
        file["planet"].AsInt = 2;
        file["name"] = "Rio";
        file.flush();
        var again = new JSONSaveFile("Saves", "progress", true);
        Assert.False(again.newSaveFile);
        Assert.Equal(2, again["planet"].AsInt);
        Assert.Equal("Rio", again["name"].Value);
        // No flush() is called here. With the fourth argument true, the assignment alone is
        // expected to reach disk.
        new JSONSaveFile("Saves", "auto", false, true)["seen"] = "yes";
        Assert.Equal("yes", new JSONSaveFile("Saves", "auto", false)["seen"].Value);
    }

    [Fact]
    public void CorruptSaveFileStartsNew()
    {
        Directory.CreateDirectory(Path.Combine(Engine.PersistentDataPath, "Saves"));
        File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "Saves", "user_info"), "garbage");
        var file = new JSONSaveFile("Saves", "user_info", true);
        Assert.True(file.newSaveFile);
        Assert.Equal(0, file["AuthType"].AsInt);
    }
}
