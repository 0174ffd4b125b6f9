/*
 * Platform ID source for the G_ID auth type whose getID returns an empty string. A private helper
 * reads the names of the device's Google accounts through JNI.
 */
using UnityEngine;
using System.Security.Cryptography;
using SelbeRio.Interface.DRM.Helpers;

namespace SelbeRio.Interface.DRM.Android
{
    public class GoogleID : IPlatformID
    {
        public CodeAuthType getAuthType()
        {
            return CodeAuthType.G_ID;
        }

        public string getID()
        {
            return "";
        }

        /// <summary>
        /// Gets the current Unity activity, asks Android's AccountManager for accounts of type
        /// com.google, and copies each account's name into an array of the same length; with no
        /// such accounts the array is empty.
        /// </summary>
        private string[] getAndroidEmailAccounts()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject accounts_java = new AndroidJavaClass("android.accounts.AccountManager").CallStatic<AndroidJavaObject>("get", activity);
            var googleAccounts =
                accounts_java.Call<AndroidJavaObject>("getAccountsByType", "com.google");
            // Converts the raw JNI array into managed wrappers so that its length and elements can
            // be read.
            AndroidJavaObject[] accounts = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(googleAccounts.GetRawObject());

            string[] account_names = new string[accounts.Length];
            for (int i = 0; i < account_names.Length; i++)
            {
                account_names[i] = accounts[i].Get<string>("name");

            }
            return account_names;
        }
    }
}
