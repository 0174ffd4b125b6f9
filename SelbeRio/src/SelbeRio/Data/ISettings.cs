/*
 * Two boolean settings; SaveDataManager stores them in the settings save file.
 */
namespace SelbeRio.Data
{
    public interface ISettings
    {
        bool OwnsFullVersion { get; set; }
        bool UsedKeyToActivate { get; set; }
    }
}
