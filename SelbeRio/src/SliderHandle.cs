using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A handle dragged along x between minX and maxX; reports its place as 0..1.
/// </summary>
public class SliderHandle : MonoBehaviour
{
    public float minX;
    public float maxX = 1f;

    public event UnityAction<float> ValueChanged;

    void OnMouseDrag()
    {
        float value = Mathf.Clamp01((Input.mousePosition.x - minX) / (maxX - minX));
        Vector3 position = transform.position;
        transform.position = new Vector3(minX + value * (maxX - minX), position.y, position.z);
        if (ValueChanged != null) ValueChanged(value);
    }
}
