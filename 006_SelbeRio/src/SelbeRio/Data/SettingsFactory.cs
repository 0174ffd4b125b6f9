namespace SelbeRio.Data
{
    public static class SettingsFactory
    {
        private static ISettings settings;

        public static ISettings Settings => settings ??= new SaveDataManager();
    }
}
