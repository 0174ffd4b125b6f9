/*
 * Runs the minigame level by cloning a level template, listening to its result and rebuilding it
 * behind a fade screen on failure. A success records progress, a failure fades in and out to
 * rebuild, and the restart menu reloads a whole scene.
 */
using UnityEngine;
using UnityEngine.Events;
using SelbeRio.Visual.FadeScreen;
using SelbeRio.Interface.Navigation;

public class BobTheRobberMain : MonoBehaviour
{

    public MainManager Level;
    internal FadeScreen FSCreen;
    internal MainManager spLevel;

    public InGameMenu gameMenu;

    void Start()
    {
        // The fade screen starts invisible, and its state changes drive both the level rebuild and
        // the menu display below.
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Minigame15");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        LoadLevel();

        gameMenu.Restarted += ReloadLevel;
        GameTrackManager.getInstance().SaveToFile(null);
    }

    void ReloadLevel()
    {
        Navigator.getInstance().LoadLevel("level1");
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {

        // Rebuilding at IN swaps the level while the screen is covered. Reaching INVISIBLE again
        // re-shows the menu.
        if (state == FadeState.IN)
        {
            LoadLevel();
        }
        else if (state == FadeState.INVISIBLE)
        {
            gameMenu.gameObject.SetActive(true);
        }


    }


    void LoadLevel()
    {
        // The previous clone is destroyed first, so only one level instance exists. Each new clone
        // gets its own LevelState subscription.
        if (spLevel != null)
        {
            Destroy(spLevel.gameObject);
        }
        spLevel = Instantiate(Level, Level.transform.position, Quaternion.identity);
        spLevel.gameObject.SetActive(true);

        spLevel.LevelState += SpLevel_LevelState;

    }

    private void SpLevel_LevelState(bool done, int planetIndex)
    {
        if (done)
        {

            Debug.Log("END GAME GOOD!");
            GameTrackManager.getInstance().SetData(planetIndex, 0, true);

        }
        else
        {
            // This schedules the fade whose IN state triggers LoadLevel.
            FSCreen.FadeInOut(0.7f, 0.5f);
        }
    }


}
