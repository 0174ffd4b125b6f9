/*
 * Runs a rising bubble and a flickering set of surface bubbles. Start builds a semi-random picker
 * over Bubbles, sets DoBubbleAnim repeating, and spawns the first flying bubble. Each DoBubbleAnim
 * hides every bubble and reactivates a random number of them. Only one flying bubble exists at a
 * time: hasBubble blocks the spawn countdown in Update until the bubble's tween finishes, splashes
 * and clears the flag.
 */
using System;
using DG.Tweening;
using EduUtils.GameUtil;
using UnityEngine;
using SelbeRio.Visual;

public class AcidSwabManager : MonoBehaviour
{
    public ParticleSystemCleaner SplattFX;
    public Transform BubblePrefab;
    public Animator[] Bubbles;
    public int maxBubbles;
    public int minBubbles;
    public float x;
    public float y;
    public float max_y;
    public float flySpeed;
    public Ease flyType;
    /// <summary>
    /// Picks indices into Bubbles for DoBubbleAnim.
    /// </summary>
    private Randomizer bubbleRandom;
    public bool hasBubble;

    /// <summary>
    /// Counts down in Update between bubbles; bubbleSpawnDelay keeps the original value to reset
    /// it.
    /// </summary>
    public float newBubbleSpawnDelay;
    private float bubbleSpawnDelay;
    private Transform bubble;

    // Start is called before the first frame update
    void Start()
    {
        bubbleRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(Bubbles, false);
        // First run after 3 seconds, then every 0.75 seconds.
        InvokeRepeating("DoBubbleAnim", 3, 0.75f);
        bubbleSpawnDelay = newBubbleSpawnDelay;
        MakeBubble();
    }

    // Update is called once per frame
    void Update()
    {
        if (hasBubble)
        {
            return;
        }
        // The countdown only runs while no bubble is flying.
        newBubbleSpawnDelay -= Time.deltaTime;
        if (newBubbleSpawnDelay <= 0)
        {
            newBubbleSpawnDelay = bubbleSpawnDelay;
            MakeBubble();
        }
    }

    protected void DoBubbleAnim()
    {
        for (int i = 0; i < Bubbles.Length; i++)
        {
            Bubbles[i].gameObject.SetActive(false);
        }

        // The integer overload excludes maxBubbles, so min 1 and max 4 make 1 to 3 activation
        // calls.
        int count = UnityEngine.Random.Range(minBubbles, maxBubbles);
        for (int i = 0; i < count; i++)
        {
            Bubbles[bubbleRandom.getRandom(false)].gameObject.SetActive(true);
        }
        
    }
    protected void MakeBubble()
    {
        // Removes any bubble still alive before spawning a new one.
        if (bubble != null)
        {
            Destroy(bubble.gameObject);
        }
        hasBubble = true;
        // The start x is random within plus or minus x of this object; y matches this object and z
        // is 0.
        Vector3 startPos = new Vector3(UnityEngine.Random.Range(transform.position.x - x,transform.position.x + x),transform.position.y);
        bubble = Instantiate(BubblePrefab, startPos, Quaternion.identity);
        // The target height is between y and max_y above this object; flySpeed is used as the
        // tween duration in seconds.
        float endPos = UnityEngine.Random.Range(transform.position.y + y, transform.position.y + max_y);
        bubble.transform.DOMoveY(endPos, flySpeed).SetEase(flyType).OnComplete(()=>
        {
            Instantiate(SplattFX, bubble.transform.position, Quaternion.identity); 
            Destroy(bubble.gameObject,0.1f);
            // Clearing the flag lets Update resume the spawn countdown.
            hasBubble = false;
        });
        

    }
}
