/*
 * Makes a platform vanish after a foot steps on it and optionally bring it back. A trigger on a
 * collider tagged "foot" starts the vanish animation. Update waits until detectDelay has elapsed
 * and the animation's first pass is done, then hides the sprite and disables the collider. While
 * disabled, and if canReappear is set, a second countdown restores the idle animation, sprite and
 * collider.
 */
using DG.Tweening;
using DG.Tweening.Core;
using EduUtils.Events;
using UnityEngine;
using EduUtils;
using UnityEngine.UI;

public class DisapearPlatform : MonoBehaviour
{
    public Animator platformAnim;
    public float detectDelay = 1f;
    public bool triggered = false;
    public bool Animate = true;

    private Collider2D coll;
    public bool canReappear;
    public float reappearDelay;

    private float constantDetectDelay;
    private float constantReappearDelay;

    // Start is called before the first frame update
    void Start()
    {
        // Saved so both countdowns can be reset after use.
        constantDetectDelay = detectDelay;
        constantReappearDelay = reappearDelay;
        coll = GetComponent<Collider2D>();
        // Adds the event component if missing so the trigger callback can be received.
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += OnPLayerEnter;
    }

    private void OnPLayerEnter(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.tag == "foot")
        {
            platformAnim.Play("platforma_care_dispare_dispare");
            triggered = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (triggered)
        {
            if (gameObject.activeSelf)
            {
                // Normalized time below 1 means the first pass of the layer 0 state has not
                // finished.
                Animate = this.platformAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
                detectDelay -= Time.deltaTime;
                // Both conditions are needed: a short delay still waits for the animation, and a
                // short animation still waits for the delay.
                if (detectDelay <= 0 && !Animate)
                {
                    detectDelay = constantDetectDelay;
                    coll.enabled = false;
                    triggered = false;
                   GetComponent<SpriteRenderer>().enabled = false;
                }
            }

        }

        // The disabled collider marks the hidden state, so this countdown only runs after the
        // platform has vanished.
        if (!coll.enabled && canReappear)
        {
            reappearDelay -= Time.deltaTime;
            if (reappearDelay <= 0)
            {
                platformAnim.Play("platforma_care_dispare_idle");
                reappearDelay = constantReappearDelay;
                this.GetComponent<SpriteRenderer>().enabled = true;
                coll.enabled = true;
            }
        }
    }
}
