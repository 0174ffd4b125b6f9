using UnityEngine;

/// <summary>
/// Marks the objects AvoidMeteorits launches (meteors and refills).
/// </summary>
public class Meteorit : MonoBehaviour
{
}
