using SelbeRio.Common.Logging;
using System.Threading;
using UnityEngine;

namespace SelbeRio.Common.ThreadTracker
{
    public class UnityThreadTracker : MonoBehaviour
    {
        /// <summary>
        /// Shared by every tracker instance, so whichever tracker wakes first fixes the main thread
        /// for the whole process.
        /// </summary>
        private static Thread MainThread = null;
        private void Awake() {
            if (MainThread == null)
            {
                // The first Awake records its own thread; later ones only compare against it.
                MainThread = Thread.CurrentThread;
            }
            else if (MainThread != Thread.CurrentThread)
            {
                // The first recorded thread is kept, and this one is only reported.
                EDULogger.LogError("UnityThreadTracker: Awake called on a different thread than initially registered! This should never happen!");
            }
            else
            {
                EDULogger.Log("UnityThreadTracker added more than once! This is not a problem, but it is not needed!");
            }
        }

        public static bool IsMainThread()
        {
            if (MainThread == null)
            {
                EDULogger.LogWarning("UnityThreadTracker: MainThread is null, UnityThreadTracker must be added at least once to any valid gameObject! Defaulting to true!");
                // Until some tracker has woken, every caller is treated as the main thread.
                return true;
            }
            return Thread.CurrentThread == MainThread;
        }
    }
}
