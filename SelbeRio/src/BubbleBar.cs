/*
 * Runs a warning bar that tweens down from 100 to 0 with DOTween, then hides its game object and
 * raises ForceInitDelegate. Init runs the timed countdown, and ForceInit kills that tween and ends
 * at once. inTransition is true only while the timed countdown runs.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using SelbeRio.Visual;

public class BubbleBar : MonoBehaviour
{
    public ScalingBar bar;
    public bool inTransition;

    public event UnityAction ForceInitDelegate;
    /// <summary>
    /// Kept so ForceInit can stop the timed countdown before that countdown's OnComplete fires.
    /// </summary>
    private Tween barTween;
    public void Init(float duration)
    {
        inTransition = true;
        bar.precentage = 100;
        // The drop is linear: a duration of 4 lowers the bar by 25 each second.
        barTween = DOTween.To(() => getBarPrecentage(), x => setBarPrecentage(x), 0, duration).SetEase(Ease.Linear).OnComplete(StartEnemy);
    }

    public void ForceInit()
    {
        if(barTween != null)
        {
            barTween.Kill();
        }

        inTransition = false;
        bar.precentage = .1f;
        DOTween.To(() => getBarPrecentage(), x => setBarPrecentage(x), 0, 0).SetEase(Ease.Linear).OnComplete(StartEnemy);
    }

    internal void StartEnemy()
    {
        inTransition = false;
        gameObject.SetActive(false);
        // This is raised after both the timed and the forced ending.
        if(ForceInitDelegate != null) ForceInitDelegate.Invoke();
    }

    internal float getBarPrecentage()
	{
		return bar.precentage;
	}
    internal void setBarPrecentage(float v)
    {
        bar.precentage = v;
    }
}
