/*
 * Holds two public x-range fields; its fixed-step callback has no body.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public float min_x, max_x;

    void FixedUpdate()
    {
    }
}
