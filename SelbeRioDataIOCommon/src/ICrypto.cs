/*
 * Contract for string encryption and decryption, a separate DRM encryption, and hashing of IDs.
 */
namespace SelbeRio.Data.IO.Common
{
    public interface ICrypto
    {
        string Encrypt(string originalString);

        string Decrypt(string encryptedString);

        string DRMEncrypt(string originalString);

        string HashID(string id);
    }
}
