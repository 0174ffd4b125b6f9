using EduUtils.Events;
using SelbeRio.Visual;
using UnityEngine;

/// <summary>
/// The fleet battle's right panel: the radar and rocket stocks. Clicking an icon while nothing is held and its stock
/// lasts picks up a copy (Radar or Rocket) in its place and hides the icon until the copy is used.
/// </summary>
public class RightBehaviour : MonoBehaviour
{
    public ObjectSequenceNumberDisplay RocketNumber;
    public ObjectSequenceNumberDisplay RadarNumber;
    public GameObject RocketIcon;
    public GameObject RadarIcon;
    public Transform RocketPrefab;
    public Transform RadarPrefab;

    public Transform Rocket;
    public Transform Radar;

    public void Init(int radars, int rockets)
    {
        RadarNumber.setNumber(radars);
        RocketNumber.setNumber(rockets);
        RocketIcon.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnIconClick;
        RadarIcon.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnIconClick;
    }

    private void OnIconClick(GameObject icon, MouseEventType type)
    {
        if (type != MouseEventType.CLICK || Rocket != null || Radar != null) return;
        if (icon == RocketIcon && RocketNumber.currentNumber > 0) Rocket = PickUp(RocketPrefab, icon);
        if (icon == RadarIcon && RadarNumber.currentNumber > 0) Radar = PickUp(RadarPrefab, icon);
    }

    private Transform PickUp(Transform prefab, GameObject icon)
    {
        icon.SetActive(false);
        return Instantiate(prefab, icon.transform.position, Quaternion.identity, transform);
    }

    /// <summary>
    /// The held rocket is fired: one less in stock, and the icon is back.
    /// </summary>
    public void UpdateRocketNumber()
    {
        RocketNumber.setNumber(RocketNumber.currentNumber - 1);
        Destroy(Rocket.gameObject);
        Rocket = null;
        RocketIcon.SetActive(true);
    }

    public void UpdateRadarNumber()
    {
        RadarNumber.setNumber(RadarNumber.currentNumber - 1);
    }

    /// <summary>
    /// The held radar was placed: the icon is back.
    /// </summary>
    public void ResetRadar()
    {
        RadarIcon.SetActive(true);
    }
}
