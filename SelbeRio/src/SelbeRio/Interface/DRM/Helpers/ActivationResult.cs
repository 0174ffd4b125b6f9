/*
 * Shape of the server's JSON reply, filled by JsonUtility through its public fields.
 */
namespace SelbeRio.Interface.DRM.Helpers
{
    public class ActivationResult
    {
        public bool error;
        public bool activated;
        public int id;
        public string metadata;
    }
}
