/*
 * Tracks hits on a barrel, growing its smoke with each hit and exploding it on demand. Start
 * records the initial health and smoke size, then ReEnable restores both so the barrel can be
 * reused after DestroyMe has deactivated it. maxHP serves as the live health counter, and hp keeps
 * the starting value.
 */
using SelbeRio.Visual;
using UnityEngine;

public class Barrel : MonoBehaviour
{
    public int maxHP;
    public ParticleSystemCleaner explosionFX;
    public ParticleSystem smokeFX;
    private ParticleSystem.MainModule psMain;
    /// <summary>
    /// Stops DestroyMe from spawning a second explosion.
    /// </summary>
    public bool destroed = false;
    public float constantSize;
    protected float smokeSizeStep = 0.02f;
    protected float smokeSize = 1f;

    private int hp;
    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(true);
        // Overwrites any Inspector value of constantSize with the initial smoke size of 1.
        constantSize = smokeSize;
        psMain = smokeFX.main;
        hp = maxHP;
        ReEnable();
    }

    public void ReEnable()
    {
        destroed = false;
        // Restores the live counter from the value saved in Start.
        maxHP = hp;
        psMain.startSizeX = constantSize;
        smokeSize = constantSize;
        if (smokeFX.gameObject.activeSelf)
        {
            smokeFX.gameObject.SetActive(false);
        }
    }

    public void DestroyMe()
    {
        if (destroed)
        {
            return;
        }
        destroed = true;
        // The explosion is placed half a unit below the barrel's centre.
        Instantiate(explosionFX, new Vector3(transform.position.x, transform.position.y-0.5f), Quaternion.identity);
        gameObject.SetActive(false);
    }

    public void TakeHP()
    {
        if (!smokeFX.gameObject.activeSelf)
        {
            smokeFX.gameObject.SetActive(true);
        }
        // Each hit enlarges the smoke by 0.02; after 5 hits it is 1.1.
        smokeSize += smokeSizeStep;
        psMain.startSizeX = smokeSize;
        maxHP--;
    }

    /// <summary>
    /// Returns the live counter, which TakeHP decreases by one per hit.
    /// </summary>
    public float currentHP()
    {
        return maxHP;
    }
}
