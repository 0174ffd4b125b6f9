/*
 * Hooks the player's trigger events at start; when the player enters a collider named
 * "RightBound", logs "Done!" and advances the game track manager by one step.
 */
using UnityEngine;
using EduUtils.Events;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class TutorialGame : MonoBehaviour
{
    public GameObject Player;
    public MMTouchAxis[] TouchAxis;
    public InputManager iManager;

    void Start()
    {
        Player.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += Player_TriggerEntered;
    }

    private void Player_TriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.name == "RightBound")
        {
            Debug.Log("Done!");
            GameTrackManager.getInstance().Advance(1);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
