using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One Bob the Robber level: LevelState(false, planetIndex) when a guard raises the alert, LevelState(true,
/// planetIndex) when the player enters the exit trigger.
/// </summary>
public class MainManager : MonoBehaviour
{
    public GuardManager[] guards;
    public PlayerManager player;
    public GameObject exit;
    public int planetIndex;

    public event UnityAction<bool, int> LevelState;

    private void Start()
    {
        foreach (GuardManager guard in guards)
        {
            guard.AlertEvent += () => Raise(false);
        }
        exit.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += (target, other) =>
        {
            if (other.gameObject == player.gameObject) Raise(true);
        };
    }

    private void Raise(bool done)
    {
        if (LevelState != null) LevelState(done, planetIndex);
    }
}
