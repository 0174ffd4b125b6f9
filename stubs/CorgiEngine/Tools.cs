// Stand-in for Corgi Engine's MoreMountains.Tools: the ray helper, the state holder and the touch axis the game names.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMDebug
    {
        public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false)
        {
            return Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
        }
    }

    [System.Serializable]
    public class MMStateMachine<T>
    {
        public T CurrentState;
    }

    public class MMTouchAxis : MonoBehaviour
    {
    }
}
