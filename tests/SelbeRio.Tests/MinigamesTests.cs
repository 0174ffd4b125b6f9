/*
 * Plays the minigames through Engine: Fleet Battle, Avoid Meteorits, and the guard and Bob the
 * Robber stealth levels. xUnit runs the constructor before every test, so each test starts from a
 * reset engine and a new random persistent data path, and saved GameTrack files are never shared
 * between tests. Fleet, Meteors and Level build their scenes from named children, box colliders
 * and prefabs. The tests then click, set axes and advance time. They check cell markers, bars,
 * dialogs, the active scene, and keys that Track saves and reads back from the GameTrack file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoreMountains.CorgiEngine;
using SelbeRio.Data;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;
using static Scene;

public class MinigamesTests
{
    private static void Place(Component c, float x, float y)
    {
        c.transform.position = new Vector3(x, y, 0f);
    }


    public MinigamesTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    /// <summary>
    /// Saves first, so the file on disk matches the in-memory track, then opens it and returns one
    /// key.
    /// </summary>
    private static JSONNode Track(string key)
    {
        GameTrackManager.getInstance().SaveToFile();
        return new JSONSaveFile("SelbeRio", "GameTrack", true)[key];
    }

    /// <summary>
    /// Restart is a plain child; tests click it and then check which scene became active.
    /// </summary>
    private static InGameMenu Menu()
    {
        var menu = new GameObject("Menu").AddComponent<InGameMenu>();
        menu.restartButton = Child(menu.gameObject, "Restart");
        return menu;
    }

    /// <summary>
    /// A trigger box only reports overlaps, while a non-trigger box collides solidly.
    /// </summary>
    private static void Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    /// <summary>
    /// A one-digit display: the digit object has ten children named 0 to 9 and is its own only
    /// ObjectSequence.
    /// </summary>
    private static ObjectSequenceNumberDisplay Number(GameObject parent)
    {
        GameObject digit = Child(parent, "Digit");
        for (int i = 0; i < 10; i++) Child(digit, i.ToString());
        var display = digit.AddComponent<ObjectSequenceNumberDisplay>();
        display.digits = new[] { digit.AddComponent<ObjectSequence>() };
        return display;
    }

    // Two rows of three cells over a wall; the ship (third shape) on the top row's first two.
    private static FleetBattleMap Fleet(int rockets)
    {
        // battle sits on a prefab object; after FleetBattleMain has run one frame, the map the
        // tests use is looked up in the scene, not taken from battle.
        GameObject map = Prefab("Map");
        var battle = map.AddComponent<FleetBattleMap>();
        battle.availableRadars = 2;
        battle.availableRockets = rockets;
        battle.dist = 20f;
        battle.point = Child(map, "Point").transform;
        battle.StarsFX = battle.ExplosionFX = Prefab("Stars").AddComponent<ParticleSystemCleaner>();
        GameObject ship = Child(map, "Ship");
        // Both ship parts start hidden; the test expects part y to become active once cell (0, y)
        // is hit.
        Child(ship, "Part0", false);
        Child(ship, "Part1", false);
        battle.RightShapes = new[] { Child(map, "Shape4").transform, Child(map, "Shape3").transform, ship.transform };
        battle.Grid = new FleetBattleGrid { rows = new FleetBattleGrid.Row[2] };
        // x is the row and y the column: cell (x, y) sits at world (y, -x), so row 0 lies at
        // height 0 and row 1 one unit lower.
        for (int x = 0; x < 2; x++)
        {
            battle.Grid.rows[x] = new FleetBattleGrid.Row { elements = new FleetBattleCell[3] };
            for (int y = 0; y < 3; y++)
            {
                GameObject go = Child(map, "Cell" + x + y);
                Place(go.transform, y, -x);
                // Child 0 is the highlight and child 1 the hit marker, which the test reads with
                // GetChild(1).
                Child(go, "Highlight", false);
                Child(go, "Hit", false);
                // The cells are 0.9 wide on a one-unit spacing, leaving a gap between neighbours.
                Box(go, 0.9f, 0.9f, false);
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                FleetBattleCell cell = battle.Grid.rows[x].elements[y] = go.AddComponent<FleetBattleCell>();
                cell.ShapeRenderer = Child(go, "Cover").AddComponent<SpriteRenderer>();
                cell.index = y;
                // Only cells (0,0) and (0,1) carry the two-cell ship.
                if (x == 0 && y < 2) cell.currentShapeType = FleetBattleCell.ShapeType.BIDIRECTIONAL_2;
            }
        }
        var panel = battle.r_manager = Child(map, "Panel").AddComponent<RightBehaviour>();
        panel.RadarNumber = Number(panel.gameObject);
        panel.RocketNumber = Number(panel.gameObject);
        panel.RadarIcon = Child(panel.gameObject, "RadarIcon");
        panel.RocketIcon = Child(panel.gameObject, "RocketIcon");
        battle.RocketPrefab = panel.RocketPrefab = Prefab("Rocket").transform;
        GameObject radar = Prefab("Radar");
        // Three radar children, and only the first is active.
        for (int i = 0; i < 3; i++) Child(radar, "Radar" + i, i == 0);
        panel.RadarPrefab = radar.transform;
        // A trigger wall 20 wide at y = -6, below both rows.
        var wall = new GameObject("Wall") { tag = "wall" };
        Place(wall.transform, 0f, -6f);
        Box(wall, 20f, 1f, true);
        var main = new GameObject("Main").AddComponent<FleetBattleMain>();
        main.Maps = new[] { battle };
        main.gameMenu = Menu();
        Engine.Frame();
        return Object.FindObjectOfType<FleetBattleMap>();
    }

    private static void Strike(FleetBattleMap map, FleetBattleCell radarAt, FleetBattleCell target)
    {
        // Places a radar on radarAt and waits 1.6 s; the radar must mark both radarAt and target
        // for destruction.
        Engine.Click(map.r_manager.RadarIcon);
        Engine.Click(radarAt.gameObject);
        Engine.Run(1.6f);
        Assert.True(radarAt.toDestroy && target.toDestroy);
        // Picks the rocket through the panel and cell (0,2), which must leave r_manager.Rocket
        // set, then fires at target and waits 1.1 s.
        Engine.Click(map.r_manager.RocketIcon);
        Engine.Click(map.Grid[0][2].gameObject);
        Assert.True(map.r_manager.Rocket);
        Engine.Click(target.gameObject);
        Engine.Run(1.1f);
    }

    [Theory]
    [InlineData(3, 2, 2)]
    [InlineData(1, 1, 1)]
    public void FleetBattleSunkFleetAdvancesByTwoOutOfRocketsByOne(int rockets, int strikes, int step)
    {
        FleetBattleMap map = Fleet(rockets);
        FleetBattleGrid grid = map.Grid;
        for (int y = 0; y < strikes; y++)
        {
            Strike(map, grid[1][y], grid[0][y]);
            Assert.True(grid[0][y].transform.GetChild(1).gameObject.activeSelf && map.RightShapes[2].GetChild(y).gameObject.activeSelf);
        }
        // After 8.5 s the map must be destroyed (Unity's bool conversion gives false) before the
        // saved step is read.
        Engine.Run(8.5f);
        Assert.False(map);
        Assert.Equal(step, Track("step").AsInt);
    }

    [Fact]
    public void FleetBattleGridNeighboursStayInside()
    {
        var grid = new FleetBattleGrid { rows = Enumerable.Range(0, 3).Select(_ => new FleetBattleGrid.Row { elements = new FleetBattleCell[3] }).ToArray() };
        // Corners of a 3×3 grid have two neighbours, and the neighbour that differs in the first
        // coordinate comes first: (0,0) gives (1,0) then (0,1).
        Assert.Equal(new[] { new GridPoint(1, 0), new GridPoint(0, 1) }, grid.getNeighbors(new GridPoint(0, 0)));
        Assert.Equal(new[] { new GridPoint(1, 2), new GridPoint(2, 1) }, grid.getNeighbors(new GridPoint(2, 2)));
    }

    private static ScalingBar Bar(GameObject parent)
    {
        var bar = Child(parent, "Bar").AddComponent<ScalingBar>();
        bar.fill = Child(bar.gameObject, "Fill").transform;
        return bar;
    }

    private static AvoidMeteorits Meteors(float fuelPerSecond)
    {
        var game = new GameObject("Game").AddComponent<AvoidMeteorits>();
        game.gameMenu = Menu();
        ShipHUDManager hud = game.shipHUD = new GameObject("HUD").AddComponent<ShipHUDManager>();
        hud.fuelBar = Bar(hud.gameObject);
        hud.lifeBar = Bar(hud.gameObject);
        hud.fuelPerSecond = fuelPerSecond;
        Ship ship = game.ship = new GameObject("Ship").AddComponent<Ship>();
        ship.hud = hud;
        // The ship sits at meteorPositionY with a solid box 20 wide, so it still overlaps the
        // meteors' path after moving about 2 units right.
        Place(ship, 0f, game.meteorPositionY);
        Box(ship.gameObject, 20f, 1f, false);
        GameObject meteor = Prefab("Meteor");
        // Five kind children; Launched reads which kind each meteor took, and the refill tests
        // treat 3 and 4 as the refill kinds.
        for (int i = 0; i < 5; i++) Child(meteor, "Kind" + i);
        meteor.AddComponent<Meteorit>();
        Box(meteor, 1f, 1f, true);
        game.meteorPrefab = meteor.AddComponent<ObjectSequence>();
        game.meteorStartPosition = new GameObject("Sky").transform;
        Place(game.meteorStartPosition, 0f, 5f);
        return game;
    }

    private static IEnumerable<int> Launched()
    {
        return Object.FindObjectsOfType<Meteorit>().Select(m => m.GetComponent<ObjectSequence>().CurrentChildIndex);
    }

    [Fact]
    public void AvoidMeteoritsHitsChangeBarsUntilTheShipDies()
    {
        // A fixed seed makes the random meteor kinds repeat from run to run.
        Random.InitState(5);
        AvoidMeteorits game = Meteors(2f);
        game.ship.damage = 50f;
        Engine.SetAxis("Horizontal", 1f);
        Engine.Run(0.5f);
        Assert.True(game.ship.transform.position.x > 2f);
        Engine.SetAxis("Horizontal", 0f);
        Engine.Run(3.2f);
        // With damage 50, one hit within 3.2 s leaves life at 50.
        Assert.Equal(50f, game.shipHUD.GetLifeBarPrecentage());
        // The frame count is capped at 1800, so the test ends even if the ship never dies.
        for (int i = 0; i < 1800 && !game.ship.Dead; i++) Engine.Frame();
        Assert.True(game.ship.Dead);
        // 3.1 s after the death, no meteors are left.
        Engine.Run(3.1f);
        Assert.Empty(Launched());
        Engine.Click(game.gameMenu.restartButton);
        Engine.Frame();
        // Restart is expected to load the scene named Nivel6A.
        Assert.Equal("Nivel6A", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(100f, 10f, 4)]
    [InlineData(10f, 100f, 3)]
    public void AvoidMeteoritsRefillsOnlyTheLowerBar(float fuel, float life, int refill)
    {
        List<int> launched = Launches(fuel, life);
        Assert.Contains(refill, launched);
        Assert.DoesNotContain(7 - refill, launched);
    }

    [Fact]
    public void AvoidMeteoritsRefillsRarelyWhileLifeIsHigh()
    {
        Random.InitState(3);
        // Even with life at 90, the life refill may still appear, but at most three times over the
        // run under seed 3.
        Assert.InRange(Launches(100f, 90f).Count(i => i == 4), 0, 3);
    }

    // About a hundred launches, with the ship out of their way.
    private static List<int> Launches(float fuel, float life)
    {
        AvoidMeteorits game = Meteors(0f);
        Place(game.ship, 100f, 0f);
        // One launch every 0.05 s over the 5 s run gives 5 / 0.05 = 100 launches.
        game.launchMeteorTimer = 0.05f;
        game.meteorMoveTimer = 10f;
        // The bars are set after one frame has passed and keep these values for the rest of the
        // run.
        Engine.Frame();
        game.shipHUD.fuelBar.precentage = fuel;
        game.shipHUD.lifeBar.precentage = life;
        Engine.Run(5f);
        return Launched().ToList();
    }

    /// <summary>
    /// A trigger zone 4 high and width wide, centred at x and tagged room, shadow or Untagged (the
    /// exit).
    /// </summary>
    private static GameObject Zone(GameObject parent, string tag, float x, float width)
    {
        GameObject zone = Child(parent, tag);
        zone.tag = tag;
        Place(zone.transform, x, 0f);
        Box(zone, width, 4f, true);
        return zone;
    }

    // Guard at 0 facing right; room 0: -5..5, shadow 2.5..3.5; room 1: 5..15, exit at 14; player at 7 in sight.
    private static MainManager Level()
    {
        GameObject level = Prefab("Level");
        var main = level.AddComponent<MainManager>();
        // Planet 3 matches the planet3_done key that the Bob test reads back.
        main.planetIndex = 3;
        PlayerManager player = main.player = Child(level, "Player").AddComponent<PlayerManager>();
        player.gameObject.AddComponent<Character>();
        Box(player.gameObject, 1f, 1f, false);
        // The player is on layer 8, which the guard's TargetLayerMask of 1 << 8 selects.
        player.gameObject.layer = 8;
        Place(player, 7f, 0.5f);
        GameObject rooms = Child(level, "Rooms");
        Zone(rooms, "room", 0f, 10f);
        Zone(rooms, "room", 10f, 10f);
        Zone(level, "shadow", 3f, 1f);
        main.exit = Zone(level, "Untagged", 14f, 1f);
        var guard = Child(level, "Guard").AddComponent<GuardManager>();
        guard.player = player;
        guard.TargetLayerMask = 1 << 8;
        guard.DialogPosition = guard.transform;
        GameObject dialog = Prefab("Dialog");
        var text = Child(dialog, "Text").AddComponent<EDUTextRenderer>();
        text.Sprites = new Sprite[0];
        text.punctation = new EDUTextRenderer.PunctuationDefinition[0];
        text.sentenceObjects = new List<GameObject>();
        // Dialog children in order: Text (0), Frame (1), Next (2); the tests click child 2 to
        // dismiss it.
        Child(dialog, "Frame");
        Child(dialog, "Next");
        guard.DialogPrefab = dialog.transform;
        main.guards = new[] { guard };
        return main;
    }

    private static Transform Caught(MainManager level)
    {
        // x = 1 lies in the guard's room and outside the shadow; 0.6 s later a Dialog is expected
        // under the level.
        Place(level.player, 1f, 0.5f);
        Engine.Run(0.6f);
        return level.transform.Find("Dialog");
    }

    [Fact]
    public void GuardCatchesThePlayerInItsRoomOutOfShadowOnly()
    {
        MainManager level = Object.Instantiate(Level());
        int alerts = 0;
        level.guards[0].AlertEvent += () => alerts++;
        // At x = 7 the player is in room 1, not the guard's room.
        Engine.Run(0.1f);
        Assert.Equal(1, level.player.currentRoomIndex);
        // At x = 3 the player is in the guard's room but inside the shadow, so it is not caught
        // and stays unpaused.
        Place(level.player, 3f, 0.5f);
        Engine.Run(0.6f);
        Assert.True(level.player.insideShadow && !level.player.paused);
        Transform dialog = Caught(level);
        Assert.True(level.player.paused);
        // Being caught freezes the Corgi character as well as pausing the player.
        Assert.Equal(CharacterStates.CharacterConditions.Frozen, level.player.GetComponent<Character>().ConditionState.CurrentState);
        Assert.Equal(TextProvider.getInstance().allText[TextKey.LEVEL1_ENEMY_TEXT], dialog.GetChild(0).GetComponent<EDUTextRenderer>().sentence);
        // Clicking Next and waiting a frame raises AlertEvent once and removes the dialog.
        Engine.Click(dialog.GetChild(2).gameObject);
        Engine.Frame();
        Assert.Equal(1, alerts);
        Assert.False(dialog);
    }

    [Fact]
    public void BobTheRobberRebuildsOnLossRecordsTheWin()
    {
        // BobTheRobberMain creates the live level from the Level prefab, and the first copy is
        // then found in the scene.
        var game = new GameObject("Bob").AddComponent<BobTheRobberMain>();
        game.Level = Level();
        game.gameMenu = Menu();
        Engine.Frame();
        var first = Object.FindObjectOfType<MainManager>();
        // Dismissing the caught dialog must replace this copy; the loop waits up to 100 frames for
        // it to go.
        Engine.Click(Caught(first).GetChild(2).gameObject);
        var cover = Object.FindObjectOfType<FadeScreen>().GetComponent<SpriteRenderer>();
        for (int i = 0; first && i < 100; i++) Engine.Frame();
        var second = Object.FindObjectOfType<MainManager>();
        Assert.True(second && !first);
        // The fade cover is fully opaque at the moment the new copy exists.
        Assert.Equal(1f, cover.color.a);
        // x = 14 is the exit zone; entering it records planet3_done in the saved track.
        Place(second.player, 14f, 0.5f);
        Engine.Frame();
        Assert.True(Track("planet3_done").AsBool);
        Engine.Click(game.gameMenu.restartButton);
        Engine.Frame();
        // Restart is expected to load level1.
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
    }
}
