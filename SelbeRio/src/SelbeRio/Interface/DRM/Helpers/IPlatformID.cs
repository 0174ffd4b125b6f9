/*
 * A platform ID source reporting its CodeAuthType and ID string.
 */
namespace SelbeRio.Interface.DRM.Helpers
{
    public interface IPlatformID
    {
        CodeAuthType getAuthType();
        string getID();
    }
}
