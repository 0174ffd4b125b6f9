/*
 * An empty MonoBehaviour component with no members of its own.
 */
using UnityEngine;

namespace SelbeRio.Interface
{
    public class InterfaceButton : MonoBehaviour
    {
    }
}
