using System;
using System.IO;
using UnityEngine;

namespace SelbeRio.Data.IO
{
    /// <summary>
    /// Save files under Application.persistentDataPath/folder, encrypted when asked. A file that cannot be
    /// decrypted or is no JSON reads as null.
    /// </summary>
    public class SaveFileIO : AbstractSaveFileIO, ISaveFileIO
    {
        public event ISaveFileIO.FileWriteHandler FileWriteCompelte;

        public string ReadFile(string folderName, string fileName, bool encrypted)
        {
            // Read errors, such as a missing file, happen outside the try and reach the caller.
            string contents = File.ReadAllText(FilePath(folderName, fileName));
            try
            {
                // A decryption failure returns null at once, without reaching TryVerify.
                if (encrypted) contents = crypto.Decrypt(contents);
            }
            catch (Exception)
            {
                return null;
            }
            // Decrypted or plain text is returned only when TryVerify accepts it.
            return TryVerify(contents) ? contents : null;
        }

        public void WriteFile(string folderName, string fileName, string data, bool encrypted)
        {
            bool success = true;
            try
            {
                // CreateDirectory does nothing when the folder already exists, so every write can
                // call it.
                Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, folderName));
                File.WriteAllText(FilePath(folderName, fileName), encrypted ? crypto.Encrypt(data) : data);
            }
            catch (Exception)
            {
                success = false;
            }
            // Fires on both paths, with false when creating the folder, encrypting or writing
            // threw.
            if (FileWriteCompelte != null) FileWriteCompelte(success);
        }

        public bool SaveFileExists(string folderName, string fileName)
        {
            return File.Exists(FilePath(folderName, fileName));
        }

        private static string FilePath(string folderName, string fileName)
        {
            return Path.Combine(Application.persistentDataPath, folderName, fileName);
        }
    }
}
