/*
 * Implements ISettings over an encrypted save file that is read once when the manager is built;
 * each setter stores its key and writes the file at once.
 */
namespace SelbeRio.Data
{
    /// <summary>
    /// The player's settings, kept in the product's encrypted "settings" save file.
    /// </summary>
    public class SaveDataManager : ISettings
    {
        private readonly JSONSaveFile file = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "settings", true);

        public bool OwnsFullVersion
        {
            get { return file["OwnsFullVersion"].AsBool; }
            set
            {
                // Assigning through the returned node bypasses JSONSaveFile's setter, so only the
                // flush() below writes the file.
                file["OwnsFullVersion"].AsBool = value;
                file.flush();
            }
        }

        public bool UsedKeyToActivate
        {
            get { return file["UsedKeyToActivate"].AsBool; }
            set
            {
                file["UsedKeyToActivate"].AsBool = value;
                file.flush();
            }
        }
    }
}
