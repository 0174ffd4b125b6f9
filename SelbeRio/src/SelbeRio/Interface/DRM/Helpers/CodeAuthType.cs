/*
 * Kinds of ID an IPlatformID reports; NONE is the zero default.
 */
namespace SelbeRio.Interface.DRM.Helpers
{
    public enum CodeAuthType
    {
        NONE = 0,
        A_ID,
        G_ID,
        HW_ID
    }
}
