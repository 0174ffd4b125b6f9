/*
 * Runs one enemy wave along a DOTween path. StartSpawning starts a coroutine that waits, shows the
 * BubbleBar warning, and waits until the warning time passes or forceSpawn is set. It then creates
 * enemies at fixed intervals and raises BugSpawned for each one. The bar's ForceInitDelegate sets
 * forceSpawn, and the coroutine clears it once the wait ends.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class EnemySpawner : MonoBehaviour
{
    public DOTweenPath Path;
    public BubbleBar Bubble;
    public TowerDefenderEenemy EnemyPrefab;

    private IEnumerator spawnCoroutine;

    public bool canSpawn = true;
    public bool isComplete = true;
    public bool forceSpawn;

    public event UnityAction<TowerDefenderEenemy> BugSpawned;

    void Start()
    {
        Bubble.ForceInitDelegate += Bubble_ForceInitDelegate;
    }

    void Bubble_ForceInitDelegate()
    {
        forceSpawn = true;
    }

    public void StartSpawning(float initialDelay, float warningDuration, int enemyCount, float delayBetweenBugs, float enemyMoveDuration)
    {
        if (Path == null)
        {
            Path = GetComponent<DOTweenPath>();
        }

        spawnCoroutine = DoSpawn(initialDelay, warningDuration, enemyCount, delayBetweenBugs, enemyMoveDuration);
        StartCoroutine(spawnCoroutine);
        // Setting this after StartCoroutine still comes before any completion, because DoSpawn
        // first yields on its initial delay.
        isComplete = false;
    }

    IEnumerator DoSpawn(float initialDelay, float warningDuration, int enemyCount, float delayBetweenBugs, float enemyMoveDuration)
    {
        yield return new WaitForSeconds(initialDelay);

        Bubble.gameObject.SetActive(true);
        // If forceSpawn is still set, the bar gets a zero-length countdown.
        Bubble.Init(forceSpawn ? 0 : warningDuration);

        float targetStart = Time.time + warningDuration;
        bool waitFinished = false;
        while (!waitFinished)
        {
            if (forceSpawn)
            {
                waitFinished = true;
            }
            if (Time.time >= targetStart)
            {
                waitFinished = true;
            }
            if (!waitFinished)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        forceSpawn = false;
        Bubble.gameObject.SetActive(false);

        // The waypoints are sampled once and shared by every enemy in the wave.
        Vector3[] PathWayPoints = Path.GetTween().PathGetDrawPoints(10);
        for (int i = 0; i < enemyCount; i++)
        {
            if (canSpawn)
            {
                TowerDefenderEenemy spawnedEnemy = Instantiate(EnemyPrefab, Path.transform.localPosition, Quaternion.identity);
                spawnedEnemy.Init(PathWayPoints, Color.red, enemyMoveDuration);
                if (BugSpawned != null) BugSpawned(spawnedEnemy);
            }

            // The last enemy marks the wave complete with no trailing delay, so 3 enemies 2 s
            // apart spawn at 0, 2 and 4 s. With an enemyCount of zero or less the loop never runs,
            // and isComplete stays false.
            if (i == enemyCount - 1)
            {
                isComplete = true;
            }
            else
            {
                yield return new WaitForSeconds(delayBetweenBugs);
            }
        }
    }
}
