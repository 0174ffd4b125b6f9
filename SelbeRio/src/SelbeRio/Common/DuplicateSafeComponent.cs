/*
 * Lets only the first active instance of each DuplicateSafeComponent<T> type run SafeStart; any
 * later instance logs an error and disables itself in Awake. The static flag is separate for each
 * closed generic type, so every T keeps its own flag, and only the instance that set it clears it
 * again.
 */
using UnityEngine;

namespace SelbeRio.Common
{
    /// <summary>
    /// シーン上で2回追加された時に2回目で実行されないようにするやつ
    /// </summary>
    public abstract class DuplicateSafeComponent<T> : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances with the same T, and cleared only in the master's OnDestroy, so
        /// a later instance can then start.
        /// </summary>
        private static bool masterInstanceFound;
        private bool      thisIsMaster;

        /// <summary>
        /// DuplicateSafeComponentの時のAwake
        /// </summary>
        protected abstract void SafeStart();

        public void Awake()
        {
            if (DuplicateSafeComponent<T>.masterInstanceFound)
            {
                Debug.LogError("A " + this.GetType().Name + " has more then 1 instance active.");
                base.enabled = false;
                return;
            }

            thisIsMaster = true;
            masterInstanceFound = true;

            SafeStart();
        }

        public void OnDestroy()
        {
            if (thisIsMaster)
            {
                Debug.Log("Clearing masterInstanceFound for: " + this.GetType().Name);
                DuplicateSafeComponent<T>.masterInstanceFound = false;
            }
        }
    }
}
