/*
 * Sets up the minigame: it registers four effect clips, creates one FleetBattleMap from Maps and
 * links that map's events to sounds and to the result. LoadMap destroys any earlier map and builds
 * a fresh one, either at mapIndex or at a random index from Randomizer. The fade screen calls
 * LoadMap again on UNDEFINED and shows the in-game menu on INVISIBLE. A restart from the menu
 * loads the level "Nivel4B". The first GameDone advances GameTrackManager, by a larger step when
 * the map reports every shape found.
 */
using UnityEngine;
using SelbeRio.Visual.FadeScreen;
using EduUtils.GameUtil;
using EduUtils.Sound;
using SelbeRio.Visual;
using UnityEngine.SceneManagement;
using SelbeRio.Data;
using SelbeRio.Interface.Navigation;
using UnityEngine.Events;

public class FleetBattleMain : MonoBehaviour
{
    public AudioClip bombFX;
    public AudioClip clickFX;
    public AudioClip radarFX;
    public AudioClip enemyDetectedFX;

    public FleetBattleMap[] Maps;
    public bool randomMap;
    public int mapIndex;

    Randomizer mapRandom;
    FleetBattleMap currentMap;

    public InGameMenu gameMenu;

    FadeScreen FSCreen;

    SoundManager sManager;

    SoundClip bombFXClip;
    SoundClip clickFXClip;
    SoundClip radarFXClip;
    SoundClip enemyDetectedFXClip;

    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bombFXClip = sManager.addSound(bombFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        radarFXClip = sManager.addSound(radarFX, "SFX");
        enemyDetectedFXClip = sManager.addSound(enemyDetectedFX, "SFX");

        // This must be built before LoadMap, which draws from it when randomMap is set.
        mapRandom = new Randomizer(Maps);
        LoadMap();
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE,"Minigame15");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        gameMenu.Restarted += RestartGame;

        GameTrackManager.getInstance().SaveToFile();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if (state == FadeState.UNDEFINED)
            LoadMap();
        if (state == FadeState.INVISIBLE)
            gameMenu.gameObject.SetActive(true);
    }

    void RestartGame()
    {
        Navigator.getInstance().LoadLevel("Nivel4B");
    }

    /// <summary>
    /// Only one map instance is alive at a time, and its event handlers are added again for each
    /// new copy.
    /// </summary>
    void LoadMap()
    {
        if (currentMap != null)
            Destroy(currentMap.gameObject);

        // When randomMap is false, mapIndex must be a valid index into Maps.
        int index = randomMap ? mapRandom.getRandom() : mapIndex;
        currentMap = Instantiate(
            Maps[index],
            Maps[index].transform.position,
            Quaternion.identity);

        // A copy of an inactive source object starts inactive, so it is switched on before Init.
        currentMap.gameObject.SetActive(true);

        currentMap.Init();

        currentMap.GameDone += CurrentMap_GameDone;
        currentMap.BombLaunched += CurrentMap_BombLaunched;
        currentMap.RadarPlaced += CurrentMap_RadarPlaced;

    }

    private void CurrentMap_EnemyDetected()
    {
        sManager.Play(enemyDetectedFXClip, sManager.DefaultGameObject, override_prop: true);
        
    }

    private void CurrentMap_RadarPlaced()
    {
        sManager.Play(radarFXClip, sManager.DefaultGameObject, override_prop: true);
    }

    private void CurrentMap_ClickDelegate()
    {
        sManager.Play(clickFXClip, sManager.DefaultGameObject, override_prop: true);
    }

    private void CurrentMap_BombLaunched()
    {
        sManager.Play(bombFXClip, sManager.DefaultGameObject, override_prop: true);
    }

    /// <summary>
    /// Nothing in this class resets this flag. Only the first GameDone after Start records a
    /// result, even across map reloads.
    /// </summary>
    bool resultRecorded = false;

    /// <summary>
    /// done is the map's IsComplete() result: true only when every part of every target shape is
    /// revealed.
    /// </summary>
    private void CurrentMap_GameDone(bool done)
    {
        if (resultRecorded) return;

        resultRecorded = true;
        gameMenu.gameObject.SetActive(false);

        Debug.Log(done ? "END GAME GOOD!" : "END GAME BAD!");

        if (done)
        {
            GameTrackManager.getInstance().Advance(2);
        }
        else
        {
            GameTrackManager.getInstance().Advance(1);
        }

    }
}
