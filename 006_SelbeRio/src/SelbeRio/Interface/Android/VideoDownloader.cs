using UnityEngine;
using UnityEngine.Video;

namespace SelbeRio.Interface.Android
{
    public class VideoDownloader : MonoBehaviour
    {
        public VideoDownloader()
        {
        }
    }
}
