/*
 * An empty MonoBehaviour component declaring no fields or methods.
 */
using UnityEngine;

namespace SelbeRio.Visual.Effects
{
    public class ShakeBehaviour : MonoBehaviour
    {
    }
}
