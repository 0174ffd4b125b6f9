using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// Turns the transform about z so that its right axis points at target.
    /// </summary>
    public static void LookAt2D(this Transform transform, Transform target)
    {
        Vector3 direction = target.position - transform.position;
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
    }
}
