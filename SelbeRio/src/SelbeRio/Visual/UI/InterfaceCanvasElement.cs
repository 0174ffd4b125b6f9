/*
 * An empty MonoBehaviour: no fields, methods or Unity messages.
 */
using UnityEngine;

namespace SelbeRio.Visual.UI
{
    public class InterfaceCanvasElement : MonoBehaviour
    {
    }
}
