using SelbeRio.Data;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player's progress through the game, kept in the product's encrypted "GameTrack" save file: "step" counts the
/// steps advanced, "planet{i}_level" and "planet{i}_done" hold each planet's data. Changes are written by SaveToFile.
/// </summary>
public class GameTrackManager : MonoBehaviour
{
    private static GameTrackManager instance;
    private readonly JSONSaveFile file = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "GameTrack", true);

    public static GameTrackManager getInstance()
    {
        if (instance == null)
        {
            var go = new GameObject("GameTrackManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<GameTrackManager>();
        }
        return instance;
    }

    public void Advance(int steps)
    {
        file["step"].AsInt = file["step"].AsInt + steps;
    }

    public void SetData(int planetIndex, int level, bool done)
    {
        file["planet" + planetIndex + "_level"].AsInt = level;
        file["planet" + planetIndex + "_done"].AsBool = done;
    }

    public void SaveToFile(UnityAction done = null)
    {
        file.flush();
        if (done != null) done();
    }
}
