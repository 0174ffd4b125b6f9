using DG.Tweening;
using UnityEngine;

/// <summary>
/// A tower-defence enemy: tinted, it walks its path at constant speed.
/// </summary>
public class TowerDefenderEenemy : MonoBehaviour
{
    public void Init(Vector3[] path, Color color, float duration)
    {
        GetComponentInChildren<SpriteRenderer>().color = color;
        transform.DOPath(path, duration).SetEase(Ease.Linear);
    }
}
