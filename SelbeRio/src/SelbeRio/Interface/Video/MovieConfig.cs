/*
 * Passes movie playback settings from the code that starts a movie to the code that plays it,
 * through one static slot. Create builds a new config and overwrites any pending one. Consume
 * returns it and empties the slot, so a second Consume returns null. Exists checks for a pending
 * config without taking it.
 */
namespace SelbeRio.Interface.Video
{

    public class MovieConfig
    {
        public enum MovieType
        {
            NORMAL,
            STREAMING_ASSETS,
            FORCED_TEMP_FILE
        }

        public string targetMovie = "";
        public string targetScene;
        public string prevScene;
        public bool skipable = true;
        public bool showRestartAndContinue;
        public bool useLoadingScreen;
        public bool useActionListForNavigation;
        public bool showControlUI;
        public MovieType type;

        /// <summary>
        /// 進行中の戻るボタンを消す
        /// </summary>
        public bool hideBackButton;

        /// <summary>
        /// Holds at most one pending config between Create and Consume.
        /// </summary>
        private static MovieConfig lastInstance;

        /// <summary>
        /// Private, so configs are only built through Create.
        /// </summary>
        private MovieConfig()
        {
        }

        /// <summary>
        /// 再生を開始するまえに使う
        /// </summary>
        /// <param name="targetMovie">動画ファイルのパス(OSによって違う Raw)</param>
        /// <param name="targetScene">動画終了後にロードするシーン名</param>
        /// <param name="prevScene">バックアクションで戻るシーン</param>
        /// <param name="skipable">AVProVideoController？のスキップを行うかどうか</param>
        public static void Create(string targetMovie, string targetScene = "", string prevScene = "",
            bool skipable = true, bool useLoadingScreen = false, bool showControlUI = false,
            bool showRestartAndContinue = false, bool useActionListForNavigation = false,
            MovieType type = MovieType.NORMAL, bool hideBackButton = false)
        {
            // A fresh object on each call, so a config a reader already consumed is not changed by
            // a later Create.
            lastInstance = new MovieConfig();
            lastInstance.targetMovie = targetMovie;
            lastInstance.targetScene = targetScene;
            lastInstance.prevScene = prevScene;
            lastInstance.useLoadingScreen = useLoadingScreen;
            lastInstance.skipable = skipable;
            lastInstance.showControlUI = showControlUI;
            lastInstance.showRestartAndContinue = showRestartAndContinue;
            lastInstance.useActionListForNavigation = useActionListForNavigation;
            lastInstance.type = type;
            lastInstance.hideBackButton = hideBackButton;
        }

        public static MovieConfig Consume()
        {
            var config = lastInstance;
            // Cleared so Exists reports false until the next Create.
            lastInstance = null;
            return config;
        }

        public static bool Exists()
        {
            return lastInstance != null;
        }
    }
}
