/*
 * Loops an animation on a timer: after a delay it plays one clip for a set time, then returns to
 * idle and restarts both countdowns from the values captured at Start.
 */
using UnityEngine;

public class AnimatorManager : MonoBehaviour
{
    public Animator targetAnim;
    public string animName;
    public string idle;
    public float waitTime;
    public float delayBetweenLoops;
    public bool doAnim;

    private float constantTime;
    private float constantDelay;

    void Start()
    {
        constantTime = waitTime;
        constantDelay = delayBetweenLoops;
    }
    // Update is called once per frame
    void Update()
    {
        // The delay keeps counting below zero while the clip runs and is only reset at the end.
        // With a delay of 3 and a wait of 2, the clip starts after 3 s and idles at 5 s.
        if ((delayBetweenLoops -= Time.deltaTime) <= 0f)
            doAnim = true;

        if (doAnim)
        {
            targetAnim.Play(animName);
            if ((waitTime -= Time.deltaTime) <= 0f)
            {
                targetAnim.Play(idle);
                doAnim = false;
                targetAnim.StopPlayback();
                doAnim = false;
                delayBetweenLoops = constantDelay;
                waitTime = constantTime;
            }
        }
    }
}
