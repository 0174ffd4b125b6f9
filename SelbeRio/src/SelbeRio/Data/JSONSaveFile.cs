using SelbeRio.Data.IO;
using SimpleJSON;

namespace SelbeRio.Data
{
    /// <summary>
    /// A JSON document kept in a save file. A missing or unreadable file starts empty (newSaveFile);
    /// the file is written by flush(), and by every key assignment when autoFlush is set.
    /// </summary>
    public class JSONSaveFile
    {
        private readonly ISaveFileIO io = new SaveFileIO();
        private readonly string folder;
        private readonly string file;
        private readonly bool encrypted;
        private readonly bool autoFlush;
        private readonly JSONNode data;

        public readonly bool newSaveFile;

        public JSONSaveFile(string folder, string file, bool encrypted, bool autoFlush = false)
        {
            this.folder = folder;
            this.file = file;
            this.encrypted = encrypted;
            this.autoFlush = autoFlush;
            string contents = io.SaveFileExists(folder, file) ? io.ReadFile(folder, file, encrypted) : null;
            newSaveFile = contents == null;
            data = JSON.Parse(newSaveFile ? "{}" : contents);
        }

        public JSONNode this[string key]
        {
            get { return data[key]; }
            set
            {
                data[key] = value;
                if (autoFlush) flush();
            }
        }

        public void flush()
        {
            io.WriteFile(folder, file, data.ToString(), encrypted);
        }
    }
}
