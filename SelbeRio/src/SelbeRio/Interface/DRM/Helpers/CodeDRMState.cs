/*
 * Plain record of one saved activation: auth type, activation key, server ID and auth code.
 */
namespace SelbeRio.Interface.DRM.Helpers
{
    public class CodeDRMState
    {
        public CodeAuthType authType;

        public string key;
        public string ID;
        public string authCode;
    }
}
