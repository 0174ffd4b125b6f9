/*
 * Provides one Navigator, created on the first getInstance() call on a GameObject kept across
 * scene loads, that starts asynchronous scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelbeRio.Interface.Navigation
{
    /// <summary>
    /// Loads scenes; one instance that outlives scene loads.
    /// </summary>
    public class Navigator : MonoBehaviour
    {
        private static Navigator instance;
        private AsyncOperation loading;

        public bool isLoading => loading != null && !loading.isDone;

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                var go = new GameObject("Navigator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Navigator>();
            }
            return instance;
        }

        public void LoadLevel(string scene)
        {
            // Replaces the tracked operation, so isLoading reflects only the newest load and turns
            // false once that load is done.
            loading = SceneManager.LoadSceneAsync(scene);
        }
    }
}
