/*
 * Platform ID source for the A_ID auth type; its ID is an empty string, so IDProvider's
 * highest-order lookups pass over it.
 */
using UnityEngine;
using SelbeRio.Interface.DRM.Helpers;
namespace SelbeRio.Interface.DRM.Android
{
    public class AndroidID : IPlatformID
    {
        public CodeAuthType getAuthType()
        {
            return CodeAuthType.A_ID;
        }

        public string getID()
        {
            return "";
        }
    }
}
