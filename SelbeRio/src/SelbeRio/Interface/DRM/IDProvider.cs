using UnityEngine;
using SelbeRio.Interface.DRM.Helpers;

namespace SelbeRio.Interface.DRM
{
    public class IDProvider
    {
        /// <summary>
        /// Creates an IID provider instance or returns an existing one
        /// </summary>
        /// <returns></returns>
        public static IDProvider getInstance()
        {
            if (instance == null)
            {
                return new IDProvider();
            }
            
            return instance;
        }
        private static IDProvider instance;

        private IPlatformID[] iders = new IPlatformID[0];
        //IID - Inalienable IDentifier

        private IDProvider()
        {
            instance = this;
        }

        public string getID(CodeAuthType authType)
        {
            foreach (var ider in iders)
            {
                if (ider.getAuthType() == authType) return ider.getID();
            }
            throw new System.Exception("Invalid ider?");
        }

        public string getHighestOrderID()
        {
            for (int i = iders.Length - 1; i >= 0; i--)
            {
                var id = iders[i].getID();
                if (!string.IsNullOrEmpty(id))
                {
                    return id;
                }
            }

            return "";
        }

        public CodeAuthType getHighestOrderType()
        {
            for (int i = iders.Length - 1; i >= 0; i--)
            {
                if (!string.IsNullOrEmpty(iders[i].getID()))
                {
                    return iders[i].getAuthType();
                }
            }
            
            return CodeAuthType.NONE;
        }

        public bool createIDers()
        {
#if UNITY_ANDROID
            iders = new IPlatformID[] { new Android.AndroidID(), new Android.GoogleID() };
#else
            iders = new IPlatformID[] { new Windows.HardwareID() };
#endif
            return !string.IsNullOrEmpty(getHighestOrderID());
        }
    }
}
