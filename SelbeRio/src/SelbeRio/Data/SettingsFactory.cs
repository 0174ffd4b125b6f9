/*
 * Returns one shared ISettings, a SaveDataManager built on the first read of Settings and reused
 * afterwards.
 */
namespace SelbeRio.Data
{
    public static class SettingsFactory
    {
        private static ISettings settings;

        public static ISettings Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new SaveDataManager();
                }
                return settings;
            }
        }
    }
}
