/*
 * Encrypts save text with AES-GCM under a key hashed from the package name, and DRM text under a
 * second key hashed from the package name and the save folder. Seal writes a 12-byte nonce, then a
 * 16-byte tag, then the ciphertext, all Base64-encoded, and Decrypt reads that same layout back
 * with the save key. HashID returns the lowercase hex SHA-256 of an id.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using SelbeRio.Data.IO.Common;

namespace SelbeRio.Data.IO
{
    /// <summary>
    /// AES-GCM with keys derived from the product's config; the random nonce and the tag travel with the text,
    /// so text sealed with another key fails to open.
    /// </summary>
    public class Crypto : ICrypto
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private readonly byte[] saveKey = SHA256.HashData(Encoding.UTF8.GetBytes(ProductConfig.getInstance().PACKAGE_NAME));
        private readonly byte[] drmKey = SHA256.HashData(Encoding.UTF8.GetBytes(ProductConfig.getInstance().PACKAGE_NAME + "/" + ProductConfig.getInstance().SAVEFILE_FOLDER_NAME));

        public string Encrypt(string originalString)
        {
            return Seal(originalString, saveKey);
        }

        public string Decrypt(string encryptedString)
        {
            byte[] sealedText = Convert.FromBase64String(encryptedString);
            // GCM ciphertext is as long as its plain text, so a 40-byte sealed text gives 12
            // bytes; fewer than 28 bytes give a negative length, and that throws.
            byte[] plain = new byte[sealedText.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(saveKey, TagSize))
            {
                // AesGcm throws when the tag does not match, and SaveFileIO turns that into a null
                // read.
                aes.Decrypt(sealedText.AsSpan(0, NonceSize), sealedText.AsSpan(NonceSize + TagSize), sealedText.AsSpan(NonceSize, TagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        public string DRMEncrypt(string originalString)
        {
            return Seal(originalString, drmKey);
        }

        public string HashID(string id)
        {
            return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(id)));
        }

        private static string Seal(string text, byte[] key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] sealedText = new byte[NonceSize + TagSize + plain.Length];
            // A new random nonce on each call, so the same text seals to different output every
            // time.
            RandomNumberGenerator.Fill(sealedText.AsSpan(0, NonceSize));
            using (var aes = new AesGcm(key, TagSize))
            {
                aes.Encrypt(sealedText.AsSpan(0, NonceSize), plain, sealedText.AsSpan(NonceSize + TagSize), sealedText.AsSpan(NonceSize, TagSize));
            }
            return Convert.ToBase64String(sealedText);
        }
    }
}
