/*
 * A Unity component with an empty constructor and no behaviour of its own.
 */
using UnityEngine;

namespace SelbeRio.Interface.Android
{
    public class VideoDownloader : MonoBehaviour
    {
        public VideoDownloader()
        {
        }
    }
}
