using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// Bob the Robber's player, a Corgi character: trigger zones tagged "shadow" hide it while it is inside, and a zone
/// tagged "room" makes its sibling index the current room.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public bool paused;
    public int currentRoomIndex;
    public bool insideShadow;

    public void Freeze()
    {
        paused = true;
        GetComponent<Character>().Freeze();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "shadow") insideShadow = true;
        if (other.tag == "room") currentRoomIndex = other.transform.GetSiblingIndex();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "shadow") insideShadow = false;
    }
}
