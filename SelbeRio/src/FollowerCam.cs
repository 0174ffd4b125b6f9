using UnityEngine;

/// <summary>
/// The camera that follows the platformer's player (HUDManager only holds it).
/// </summary>
public class FollowerCam : MonoBehaviour
{
}
