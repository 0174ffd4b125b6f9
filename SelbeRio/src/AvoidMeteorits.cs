/*
 * Spawns meteor objects on a repeating timer, flying each from a start point to a random spot
 * along a fixed height while it grows, and stops spawning once the ship is dead or has arrived.
 * Which meteor variant appears is biased by the HUD's fuel and life bars. A fade screen's events
 * clear leftover meteors and re-initialise the HUD when it turns visible, then re-enable the menu
 * and ship movement when it turns invisible.
 */
using EduUtils.GameUtil;
using System;
using UnityEngine;
using DG.Tweening;
using SelbeRio.Visual;
using SelbeRio.Interface.Navigation;
using SelbeRio.Visual.FadeScreen;
using UnityEngine.Events;
public class AvoidMeteorits : MonoBehaviour
{
    public ParticleSystemCleaner goodEffectPrefab;
    public ShipHUDManager shipHUD;
    public ObjectSequence meteorPrefab;
    public Transform shipHolder;
    public Transform meteorStartPosition;
    public Ship ship;
    public InGameMenu gameMenu;
    public float meteorPositionY = -2.34f;
    public float launchMeteorTimer = 2f;
	public float meteorMoveTimer = 3f;
	public float shipRotateSpeed = 0.3f;
	public float angleRotateWithKeyboard = 10f;
    private Randomizer rndMeteor;
    private Transform launchedObject;
    private FadeScreen FSCreen;
    void Start()
    {
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Minigame15");
        FSCreen.FadeEvent += FSCreen_FadeEvent;
		rndMeteor = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(0, 2, false);
        StartLaunchingMeteors();
		gameMenu.Restarted += RestartGame;

        GameTrackManager.getInstance().SaveToFile(null);
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if(state == FadeState.VISIBLE)
        {
			Meteorit[] meteorits = FindObjectsOfType<Meteorit>();
			if(meteorits.Length != 0)
			{
				Debug.Log("Found meteorit");
				foreach(Meteorit met in meteorits)
				{
					Destroy(met.gameObject);
				}
			}
		    shipHUD.init();
			
		}
        if(state == FadeState.INVISIBLE)
        {
			gameMenu.gameObject.SetActive(true);
			ship.canMove = true;
        }
    }

	private void RestartGame()
	{
		Navigator.getInstance().LoadLevel("Nivel6A");
    }
    void Update()
    {
        // Checked every frame, so CancelInvoke repeats harmlessly. Only the latest meteor is
        // destroyed here; earlier ones finish their tweens and destroy themselves in OnComplete.
        if (ship.Dead || ship.arrived)
        {
            if (launchedObject != null)
            {
                launchedObject.DOKill();
                Destroy(launchedObject.gameObject);
            }

            CancelInvoke("LaunchMeteor");
        }
    }

    void StartLaunchingMeteors()
    {
        // The first launch comes after 0.5 s. launchMeteorTimer is read only here, so later
        // changes to it don't alter the interval.
        InvokeRepeating("LaunchMeteor", 0.5f, launchMeteorTimer);
    }



    void LaunchMeteor()
    {
        float fuelPerc = shipHUD.GetFuelBarPrecentage();
        float lifePerc = shipHUD.GetLifeBarPrecentage();

        ObjectSequence objectToLaunch = null;

        float randomOne = UnityEngine.Random.value;
        float randomTwo = UnityEngine.Random.value;

        // The larger random value picks fuel or life. A biased child index is chosen only if that
        // value is at least 0.3 and the smaller one reaches the bar's fraction. Example: randomOne
        // 0.8, randomTwo 0.5, fuel 20, life 60 gives 0.5 ≥ 0.2, and since 60 < 20 is false, index
        // 3.
        if(randomOne >= randomTwo)
        {
            if(randomOne >= 0.3f && randomTwo >= fuelPerc / 100)
            {
                objectToLaunch = GameObject.Instantiate(meteorPrefab, meteorStartPosition.position, Quaternion.identity);
                objectToLaunch.setCurrentChildIndex(lifePerc < fuelPerc ? 4 : 3);
            }
            else
            {
                objectToLaunch = GameObject.Instantiate(meteorPrefab, meteorStartPosition.position, Quaternion.identity);
                objectToLaunch.setCurrentChildIndex(rndMeteor.getRandom());
            }
        }
        else
        {
            if(randomTwo >= 0.3f && randomOne >= lifePerc/100)
            {
                objectToLaunch = GameObject.Instantiate(meteorPrefab, meteorStartPosition.position, Quaternion.identity);
                objectToLaunch.setCurrentChildIndex(fuelPerc < lifePerc ? 3 : 4);
            }
            else
            {
                objectToLaunch = GameObject.Instantiate(meteorPrefab, meteorStartPosition.position, Quaternion.identity);
                objectToLaunch.setCurrentChildIndex(rndMeteor.getRandom());
            }
        }
        // Scale and move share the duration and ease, so growth and travel end together.
        objectToLaunch.transform.DOScale(Vector3.one, meteorMoveTimer).SetEase(Ease.InQuad);
        Vector3 newPos = new Vector3(UnityEngine.Random.Range(-9f, 9f), meteorPositionY, 0);
            objectToLaunch.transform.DOMove(newPos, meteorMoveTimer)
            .SetEase(Ease.InQuad)
                .OnComplete(() => { Destroy(objectToLaunch.gameObject); });
        // This is overwritten on each launch, so it tracks only the newest meteor.
        launchedObject = objectToLaunch.transform;
    }
}
