using SimpleJSON;
using UnityEngine;

namespace SelbeRio.Data.IO
{
    public abstract class AbstractSaveFileIO
    {
        protected Crypto crypto = new Crypto();

        protected bool TryVerify(string contents)
        {
#if UNITY_WEBGL
			return true;
#endif
            try
            {
                JSON.Parse(contents);
                return true;
            } catch
            {
                return false;
            }
        }
    }
}
