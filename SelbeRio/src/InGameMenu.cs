using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The menu shown during a mini-game; a click on its restart button raises Restarted.
/// </summary>
public class InGameMenu : MonoBehaviour
{
    public GameObject restartButton;

    public event UnityAction Restarted;

    private void Start()
    {
        restartButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnRestartClick;
    }

    private void OnRestartClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && Restarted != null) Restarted();
    }
}
