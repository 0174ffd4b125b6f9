/*
 * Tests further game scripts in the same way: build minimal objects, set public fields, then drive
 * them with Engine.Run, Engine.Frame and Engine.Click. Some tests also touch save files and
 * scenes. FreshFolder resets the engine and points persistent data at a new random path under the
 * temp folder; that folder is not created there, so a test that writes files creates it itself.
 * The MenuScene extern alias reaches that assembly's Program.Main, whose console output is
 * captured and checked.
 */
extern alias MenuScene;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using SelbeRio.Data;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class GameScriptsBTests
{
    /// <summary>
    /// Adds a "Digits" child with children named 0 to count−1 and puts an ObjectSequence on it, so
    /// CurrentChildIndex reads as the displayed digit.
    /// </summary>
    private static ObjectSequence Digits(GameObject parent, int count)
    {
        GameObject holder = Child(parent, "Digits");
        for (int i = 0; i < count; i++) Child(holder, i.ToString());
        return holder.AddComponent<ObjectSequence>();
    }


    private static string FreshFolder()
    {
        Engine.Reset();
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        return Engine.PersistentDataPath;
    }

    [Fact]
    public void DisapearPlatformVanishesUnderAFootAndReappears()
    {
        Engine.Reset();
        var go = new GameObject("Platform");
        var coll = go.AddComponent<BoxCollider2D>();
        var sprite = go.AddComponent<SpriteRenderer>();
        var platform = go.AddComponent<DisapearPlatform>();
        platform.platformAnim = go.AddComponent<Animator>();
        platform.canReappear = true;
        platform.reappearDelay = 2f;
        var foot = new GameObject("Foot") { tag = "foot" };
        // A trigger collider tagged "foot" placed over the platform, so the first frame sets it
        // off.
        foot.AddComponent<BoxCollider2D>().isTrigger = true;
        Engine.Frame();
        Assert.True(platform.triggered);
        Assert.True(platform.platformAnim.GetCurrentAnimatorStateInfo(0).IsName("platforma_care_dispare_dispare"));
        foot.SetActive(false);
        // With the foot removed, after 1.1 s the collider and sprite are off and triggered is
        // cleared.
        Engine.Run(1.1f);
        Assert.False(coll.enabled || sprite.enabled || platform.triggered);
        // reappearDelay 2 brings the platform back, playing its idle animation.
        Engine.Run(2f);
        Assert.True(coll.enabled && sprite.enabled);
        Assert.True(platform.platformAnim.GetCurrentAnimatorStateInfo(0).IsName("platforma_care_dispare_idle"));
    }

    [Fact]
    public void DoorControllerKeepsTheFirstDoorAndHidesTheRest()
    {
        Engine.Reset();
        var door = new GameObject("Door").AddComponent<DoorController>();
        door.Doors = new[] { Child(door.gameObject, "D0").transform, Child(door.gameObject, "D1").transform, Child(door.gameObject, "D2").transform };
        door.Coll = Child(door.gameObject, "Collider").transform;
        ((Activable)door).OpenDoorAction();
        Assert.Equal(new[] { true, false, false }, door.Doors.Select(d => d.gameObject.activeSelf));
        Assert.False(door.Coll.gameObject.activeSelf);
    }

    [Fact]
    public void EDUTextRendererLaysOutWrappedLettersAndStopsAtAMissingSprite()
    {
        Engine.Reset();
        var text = new GameObject("Text").AddComponent<EDUTextRenderer>();
        // Letters are 50×100 sprites; the dot is 20×20 and is drawn through the punctuation table.
        text.Sprites = new[] { Square("a", 50, 100), Square("b", 50, 100) };
        text.punctation = new[] { new EDUTextRenderer.PunctuationDefinition(".", Square("dot", 20, 20)) };
        text.sentenceObjects = new List<GameObject>();
        text.sentence = "ab ba. ab";
        text.maxCharLine = 6;
        text.lettersDis = 0.1f;
        text.spaceDis = 0.3f;
        text.betweenLineDis = 0.2f;
        text.reload = true;
        Engine.Frame();
        Assert.Equal("abba.ab", string.Concat(text.sentenceObjects.Select(o => o.name)));
        Vector3[] at = text.sentenceObjects.Select(o => o.transform.localPosition).ToArray();
        // Consecutive x steps: 0.6 between letters (0.5 width + 0.1), 0.9 across a space (+0.3),
        // and 0.45 to the dot (half of b + 0.1 + half of the dot).
        Assert.Equal(new[] { 0.15f, 0.75f, 1.65f, 2.25f, 2.7f, 0.15f, 0.75f }, at.Select(p => (float)System.Math.Round(p.x, 3)));
        // The second "ab" wraps, landing at y −(1 + 0.2).
        Assert.Equal(-1.2f, at[5].y, 3);
        text.sentence = "axb";
        text.reload = true;
        // x has no sprite, so layout stops after a. The earlier letters are removed as well,
        // leaving one child.
        Engine.Frame();
        Assert.Equal("a", string.Concat(text.sentenceObjects.Select(o => o.name)));
        Assert.Equal(1, text.transform.childCount);
    }

    private static Elevator MakeElevator(string name, int floor)
    {
        var elevator = new GameObject(name).AddComponent<Elevator>();
        elevator.floorIndex = floor;
        elevator.Doors = new[] { Child(elevator.gameObject, "Left").transform, Child(elevator.gameObject, "Right").transform };
        // opnIndex holds the open x positions for the left and right doors; clsIndex holds the
        // closed ones.
        elevator.opnIndex = new[] { -1f, 1f };
        elevator.clsIndex = new[] { -0.5f, 0.5f };
        Digits(elevator.gameObject, 6);
        return elevator;
    }

    [Fact]
    public void ElevatorOpensAndClosesItsDoorsAndSetsBothFloorNumbers()
    {
        Engine.Reset();
        Elevator first = MakeElevator("Ground", 1), second = MakeElevator("Top", 4);
        first.isFirst = true;
        first.AtachedElevator = second;
        second.AtachedElevator = first;
        // After the first frame both doors stand at their closed positions, and the attached
        // elevator shows floor 1.
        Engine.Frame();
        Assert.Equal(-0.5f, first.Doors[0].localPosition.x);
        Assert.Equal(1, second.ElevatorNumber.CurrentChildIndex);
        first.DoAction();
        // DoAction opens the doors by 0.7 s and unlocks the paired elevator; the doors have closed
        // again 1 s later.
        Engine.Run(0.7f);
        Assert.Equal(new[] { -1f, 1f }, first.Doors.Select(d => d.localPosition.x));
        Assert.True(second.unlocked);
        Engine.Run(1f);
        Assert.Equal(new[] { -0.5f, 0.5f }, first.Doors.Select(d => d.localPosition.x));
        // Acting from the top elevator sets both number displays to its floor, 4.
        second.DoAction();
        Engine.Frame();
        Assert.Equal(4, first.ElevatorNumber.CurrentChildIndex);
        Assert.Equal(4, second.ElevatorNumber.CurrentChildIndex);
    }

    [Fact]
    public void EnemySpawnerWarnsThenSpawnsAlongThePathDelayApart()
    {
        Engine.Reset();
        var spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
        spawner.Path = new GameObject("Path").AddComponent<DOTweenPath>();
        spawner.Path.wps.AddRange(new[] { new Vector3(4f, 0f, 0f), new Vector3(4f, 4f, 0f) });
        var bubble = new GameObject("Bubble");
        // Starts hidden; the spawner shows it while warning and hides it once spawning begins.
        bubble.SetActive(false);
        spawner.Bubble = bubble.AddComponent<BubbleBar>();
        spawner.Bubble.bar = bubble.AddComponent<ScalingBar>();
        spawner.Bubble.bar.fill = bubble.transform;
        var prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the enemy template from running its own scripts.
        prefabs.SetActive(false);
        GameObject bug = Child(prefabs, "Bug");
        bug.AddComponent<SpriteRenderer>();
        spawner.EnemyPrefab = bug.AddComponent<TowerDefenderEenemy>();
        var spawned = new List<TowerDefenderEenemy>();
        spawner.BugSpawned += spawned.Add;
        Engine.Frame();
        spawner.StartSpawning(1f, 2f, 3, 0.5f, 4f);
        // By 1.1 s the warning bubble is up and nothing has spawned yet.
        Engine.Run(1.1f);
        Assert.True(bubble.activeSelf);
        Assert.Empty(spawned);
        // By 3.2 s the bubble is hidden and the first enemy is out.
        Engine.Run(2.1f);
        Assert.False(bubble.activeSelf);
        Assert.Single(spawned);
        Engine.Run(1f);
        Assert.True(spawner.isComplete);
        Assert.Equal(3, spawned.Count);
        // The third enemy is tinted red.
        Assert.Equal(Color.red, spawned[2].GetComponent<SpriteRenderer>().color);
        // Each earlier enemy has moved one unit further along the path than the next one.
        Assert.Equal(1f, spawned[0].transform.position.x - spawned[1].transform.position.x, 1);
        Assert.Equal(1f, spawned[1].transform.position.x - spawned[2].transform.position.x, 1);
    }

    [Fact]
    public void FLTextSetsTheLabel()
    {
        Engine.Reset();
        var label = new GameObject("Label").AddComponent<FLText>();
        label.txt = label.gameObject.AddComponent<Text>();
        label.SetText("Nivelul 2");
        Assert.Equal("Nivelul 2", label.txt.text);
    }

    [Fact]
    public void ForTerraGameButtonIsDimmedWithoutTheFullVersionAndSavesTheDRMFile()
    {
        FreshFolder();
        // Set after FreshFolder, which resets the engine, so the reset cannot undo it.
        SettingsFactory.Settings.OwnsFullVersion = false;
        var button = new GameObject("ForTerra").AddComponent<ForTerraGameButton>();
        button.sRenderer = button.gameObject.AddComponent<SpriteRenderer>();
        // Without the full version the button fades to alpha 0.5 and gets no MouseEventSystem, so
        // it cannot be clicked.
        Engine.Run(0.5f);
        Assert.Equal(0.5f, button.sRenderer.color.a);
        Assert.Null(button.GetComponent<MouseEventSystem>());
        // The button must already have written the 4Terra DRM save: the file is not new,
        // parent_activated is false, and NONCE is between 1 and 999999.
        var file = new JSONSaveFile("4Terra", "DRM", true);
        Assert.False(file.newSaveFile || file["parent_activated"].AsBool);
        Assert.InRange(file["NONCE"].AsInt, 1, 999999);
    }

    [Fact]
    public void MenuStartShowsItsButtonsDimmedWithoutTheFullVersion()
    {
        FreshFolder();
        SettingsFactory.Settings.OwnsFullVersion = false;
        TextWriter console = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            MenuScene::Program.Main();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("Saved ForTerraSave: False", log.ToString());
        Assert.Contains("TestGrilaButton: dimmed, not clickable", log.ToString());
        Assert.Contains("ForTerraGameButton: dimmed, not clickable", log.ToString());
    }

    [Fact]
    public void MagicrenamerCopiesNumberedFilesWithTheNumberPlusThree()
    {
        string folder = FreshFolder();
        Directory.CreateDirectory(folder);
        // Only names containing a number are copied; readme.txt has none and is left as it is.
        foreach (string file in new[] { "level1.png", "bg12_b.png", "readme.txt" }) File.WriteAllText(Path.Combine(folder, file), file);
        new GameObject("Renamer").AddComponent<Magicrenamer>().Folder = folder;
        Engine.Frame();
        // Copies get the prefix NEW_ and their number plus three (1→4, 12→15), and the originals
        // stay. Ordinal sort puts the uppercase NEW_ names first.
        Assert.Equal(new[] { "NEW_bg15_b.png", "NEW_level4.png", "bg12_b.png", "level1.png", "readme.txt" },
            Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
        // The copy keeps the original file's contents.
        Assert.Equal("level1.png", File.ReadAllText(Path.Combine(folder, "NEW_level4.png")));
    }

    [Fact]
    public void SetColorWithChildrenColoursTheWholeTree()
    {
        Engine.Reset();
        var parent = new GameObject("Parent").AddComponent<SpriteRenderer>();
        GameObject child = Child(parent.gameObject, "Child");
        // An inactive child still passes the colour down to its own children.
        child.SetActive(false);
        var grandChild = Child(child, "GrandChild").AddComponent<SpriteRenderer>();
        parent.SetColorWithChildren(Color.red);
        Assert.Equal(Color.red, parent.color);
        Assert.Equal(Color.red, grandChild.color);
    }

    private static Text[] Texts(GameObject parent, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Child(parent, name + i).AddComponent<Text>()).ToArray();
    }

    [Fact]
    public void TestGrilaAsksNineQuestionsScoresAndRestarts()
    {
        Engine.Reset();
        var quiz = new GameObject("Quiz").AddComponent<TestGrila>();
        quiz.questionsJSON = Resources.Load<TextAsset>("test_grila");
        quiz.questionText = Child(quiz.gameObject, "Question").AddComponent<Text>();
        quiz.answers = Texts(quiz.gameObject, "Answer", 3);
        quiz.answerButton = quiz.answers.Select(a => a.gameObject.AddComponent<Button>()).ToArray();
        quiz.correctImages = quiz.answers.Select(a => Child(a.gameObject, "Good").AddComponent<Image>()).ToArray();
        quiz.wrongImages = quiz.answers.Select(a => Child(a.gameObject, "Bad").AddComponent<Image>()).ToArray();
        quiz.nextArrow = Child(quiz.gameObject, "Next");
        quiz.restartBtn = Child(quiz.gameObject, "Restart");
        quiz.okBtn = Child(quiz.gameObject, "Ok");
        quiz.finalFeedback = Child(quiz.gameObject, "Final");
        quiz.backBtn = Child(quiz.gameObject, "Back");
        quiz.correctAnswerDisplay = Digits(quiz.gameObject, 10);
        quiz.totalQuestionsDisplay = Digits(quiz.gameObject, 10);
        quiz.resultDisplay = Digits(quiz.gameObject, 4);
        quiz.goodClip = AudioClip.Create("good", 44100, 1, 44100, false);
        quiz.badClip = AudioClip.Create("bad", 44100, 1, 44100, false);
        Engine.Frame();
        var asked = new HashSet<string>();
        // Nine distinct questions are asked. raspuns1 is the correct answer, wherever it lands
        // after shuffling.
        for (int q = 0; q < 9; q++)
        {
            GrilaQuestion question = quiz.questions.Items.Single(i => i.text == quiz.questionText.text);
            Assert.True(asked.Add(question.text));
            Assert.Equal(new[] { question.raspuns1, question.raspuns2, question.raspuns3 }.OrderBy(a => a), quiz.answers.Select(a => a.text).OrderBy(a => a));
            int good = System.Array.FindIndex(quiz.answers, a => a.text == question.raspuns1);
            // The first seven picks are right and the last two take the next answer instead, so
            // the expected score is 7 of 9.
            int pick = q < 7 ? good : (good + 1) % 3;
            Engine.Click(quiz.answers[pick].gameObject);
            // Clicking the correct answer after the pick checks that the correct mark shows, while
            // the wrong mark shows only if the pick was wrong.
            Engine.Click(quiz.answers[good].gameObject);
            Assert.True(quiz.correctImages[good].gameObject.activeSelf);
            Assert.Equal(pick != good, quiz.wrongImages[pick].gameObject.activeSelf);
            Engine.Run(0.1f);
            Engine.Click(quiz.nextArrow);
        }
        Assert.True(quiz.finalFeedback.activeSelf);
        Assert.Equal(new[] { 7, 9, 2 }, new[] { quiz.correctAnswerDisplay, quiz.totalQuestionsDisplay, quiz.resultDisplay }.Select(d => d.CurrentChildIndex));
        // Restart hides the final feedback and starts again with a question from the same set.
        Engine.Click(quiz.restartBtn);
        Assert.False(quiz.finalFeedback.activeSelf);
        Assert.Contains(quiz.questionText.text, asked);
        Engine.Click(quiz.okBtn);
        // Ok loads the Interface scene after a frame.
        Engine.Frame();
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TestGrilaButtonIsDimmedAndNotClickableWithoutTheFullVersion()
    {
        FreshFolder();
        // Loading Interface first means a click that changed scenes would show up as a different
        // active scene name.
        SceneManager.LoadScene("Interface");
        Engine.Frame();
        SettingsFactory.Settings.OwnsFullVersion = false;
        var locked = new GameObject("Locked", typeof(SpriteRenderer), typeof(TestGrilaButton));
        Engine.Frame();
        Assert.Equal(0.5f, locked.GetComponent<SpriteRenderer>().color.a);
        Engine.Click(locked);
        Engine.Frame();
        // The dimmed button ignores the click, so the scene is still Interface.
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
    }
}
