/*
 * Drives the platformer pieces through Engine: a console door opened by a card, an enemy that
 * patrols and shoots, a barrel, the HUD's food, life, seed and card handling, and the tutorial's
 * bounds. Player builds a grounded Character on layer 8 with a bullet prefab. Thing places trigger
 * objects along the x axis, and MoveTo teleports the player and runs a frame so that the triggers
 * fire. Tests that read the saved track call Fresh to get a new data path; Step saves the
 * GameTrackManager state and returns its step.
 */
using System.IO;
using System.Linq;
using MoreMountains.CorgiEngine;
using SelbeRio.Data;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;
using static Scene;

public class PlatformerTests
{
    /// <summary>
    /// A trigger box at (x, 0); the tags card, checkpoint and seed pick how the tests' objects are
    /// treated.
    /// </summary>
    private static GameObject Thing(string name, float x, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, 0f, 0f);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Three children make the card faces; index picks the face, and the tests match key cards to
    /// consoles by that index.
    /// </summary>
    private static T Cards<T>(GameObject go, int index) where T : ObjectSequence
    {
        for (int i = 0; i < 3; i++) Child(go, "Card" + i);
        T cards = go.AddComponent<T>();
        cards.setCurrentChildIndex(index);
        return cards;
    }

    private static ConsoleManager Console(float x, int index)
    {
        var console = Cards<ConsoleManager>(Thing("Console", x), index);
        console.Door = new GameObject("Door").transform;
        console.Door.gameObject.AddComponent<BoxCollider2D>();
        // The test expects the open door to rise to a local y of exactly this value.
        console.openIndex = 3f;
        return console;
    }

    private static PlatformCharacterManager Player()
    {
        // Layer 8 is what an enemy's TargetLayerMask of 1 << 8 selects.
        var go = new GameObject("Player") { tag = "Player", layer = 8 };
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        var player = go.AddComponent<PlatformCharacterManager>();
        player.player = go.AddComponent<Character>();
        player.corgi = go.AddComponent<CorgiController>();
        // Grounded from the start; the landing test turns this off and back on to act out a fall.
        player.corgi.State.IsGrounded = true;
        player.Bullet = Prefab("Bullet").AddComponent<Bullet>();
        player.Bullet.rb = player.Bullet.gameObject.AddComponent<Rigidbody2D>();
        player.Bullet.maxDamage = 10f;
        player.shootDelay = 0.2f;
        return player;
    }

    /// <summary>
    /// One frame after the teleport lets triggers at the new spot act before the next assert.
    /// </summary>
    private static void MoveTo(Component player, float x)
    {
        player.transform.position = new Vector3(x, 0f, 0f);
        Engine.Frame();
    }

    private static ScalingBar Bar()
    {
        var bar = new GameObject("Bar").AddComponent<ScalingBar>();
        bar.fill = Child(bar.gameObject, "Fill").transform;
        return bar;
    }

    private static void Fresh()
    {
        Engine.Reset();
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    private static int Step()
    {
        GameTrackManager.getInstance().SaveToFile();
        return new JSONSaveFile("SelbeRio", "GameTrack", true)["step"].AsInt;
    }

    private static HUDManager Hud(PlatformCharacterManager player)
    {
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        // Every public AudioClip field gets a one-second clip (44100 mono samples at 44100 Hz), so
        // none is left null.
        foreach (var field in typeof(HUDManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(hud, AudioClip.Create(field.Name, 44100, 1, 44100, false));
        hud.CheckPoints = new[] { new GameObject("Start").transform };
        hud.LightFX = Prefab("Light").AddComponent<ParticleSystemCleaner>();
        hud.lifeBar = Bar();
        hud.SeedsBar = Bar();
        hud.foodBar = Bar();
        // Two card slots, both starting at index 0.
        hud.Cards = new[] { Cards<ObjectSequence>(new GameObject("Slot0"), 0), Cards<ObjectSequence>(new GameObject("Slot1"), 0) };
        hud.CollectNumber = new GameObject("Count").AddComponent<ObjectSequenceNumberDisplay>();
        // No digits, so the test reads currentNumber directly.
        hud.CollectNumber.digits = new ObjectSequence[0];
        hud.decreaseLifeIndex = 1f;
        hud.Player = player;
        return hud;
    }

    /// <summary>
    /// Indices of the active card slots, in slot order.
    /// </summary>
    private static int[] Shown(HUDManager hud)
    {
        return hud.Cards.Where(c => c.gameObject.activeSelf).Select(c => c.CurrentChildIndex).ToArray();
    }

    private static bool Playing(AudioClip clip)
    {
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == clip && s.isPlaying);
    }

    [Fact]
    public void ConsoleManagerOpensItsDoorForAMatchingCardAndResetDoorCloses()
    {
        Engine.Reset();
        PlatformCharacterManager player = Player();
        ConsoleManager console = Console(10f, 2);
        var wall = console.Door.GetComponent<BoxCollider2D>();
        Cards<ObjectSequence>(Thing("Key", 5f, "card"), 2);
        // Reaching the console without a card leaves it shut.
        MoveTo(player, 10f);
        Assert.False(console.isOpen);
        // After picking up card 2 at x = 5 the console opens; 0.5 s later the door's collider is
        // still on.
        MoveTo(player, 5f);
        MoveTo(player, 10f);
        Engine.Run(0.5f);
        Assert.True(console.isOpen && wall.enabled);
        // 0.6 s later the door has risen to openIndex and its collider is off.
        Engine.Run(0.6f);
        Assert.Equal(3f, console.Door.localPosition.y);
        Assert.False(wall.enabled);
        // ResetDoor reverses this at once: collider on, closed, y back to 0.
        console.ResetDoor();
        Assert.True(wall.enabled && !console.isOpen && console.Door.localPosition.y == 0f);
    }

    [Fact]
    public void EnemyPatrolsShootsAtThePlayerTurnsWhenHitAndDiesThenTheBarrelIsShot()
    {
        Engine.Reset();
        PlatformCharacterManager player = Player();
        // The player starts at x = 30, far from the 0..4 patrol.
        player.transform.position = new Vector3(30f, 0f, 0f);
        var enemy = new GameObject("Bug").AddComponent<EnemyController>();
        enemy.Point_A = new GameObject("A").transform;
        enemy.Point_B = new GameObject("B").transform;
        enemy.Point_B.localPosition = new Vector3(4f, 0f, 0f);
        enemy.moveDuration = 2f;
        enemy.maxHP = 30f;
        enemy.TargetLayerMask = 1 << 8;
        enemy.EnemyAnim = enemy.gameObject.AddComponent<Animator>();
        enemy.Projectile = Prefab("Spit");
        enemy.Projectile.AddComponent<Rigidbody2D>().gravityScale = 0f;
        enemy.SpawnPosition = enemy.transform;
        enemy.GoPosition = Child(enemy.gameObject, "Aim").transform;
        enemy.GoPosition.localPosition = new Vector3(1f, 0f, 0f);
        enemy.FireRate = 0.5f;
        enemy.maxVelocity = 5f;
        enemy.KillFX = Prefab("Splash").AddComponent<ParticleSystemCleaner>();
        var barrel = new GameObject("Barrel").AddComponent<Barrel>();
        barrel.transform.position = new Vector3(50f, 0f, 0f);
        barrel.maxHP = 2;
        barrel.explosionFX = enemy.KillFX;
        barrel.smokeFX = Child(barrel.gameObject, "Smoke").AddComponent<ParticleSystem>();
        bool poof = false;
        player.BarrelDestroyed += () => poof = true;
        // Moving 4 units in 2 s, the enemy covers 4 × 1.1 / 2 = 2.2 units in 1.1 s, hence the
        // 1.8..2.2 range; a scale x of 0.5 is its initial facing.
        Engine.Run(1.1f);
        float x = enemy.transform.position.x;
        Assert.InRange(x, 1.8f, 2.2f);
        Assert.Equal(0.5f, enemy.transform.localScale.x);

        // With the player 2 units ahead, the enemy stops and exactly one Spit flies toward the
        // player (+x).
        MoveTo(player, x + 2f);
        x = enemy.transform.position.x;
        Engine.Run(1f);
        Assert.Equal(x, enemy.transform.position.x);
        Assert.Single(Object.FindObjectsOfType<Rigidbody2D>(), b => b.name == "Spit" && b.velocity.x > 0f);

        // With the player moved behind and firing, the enemy turns (scale -0.5) and its maxHP
        // falls from 30 to 10 within 0.3 s.
        player.transform.position = new Vector3(x - 2f, 0f, 0f);
        Engine.SetButton("Fire1", true);
        Engine.Run(0.3f);
        Assert.True(player.isShooting);
        Assert.Equal(-0.5f, enemy.transform.localScale.x);
        Assert.Equal(10f, enemy.maxHP);
        // Another 0.3 s kills it and leaves the KillFX cleaner in the scene.
        Engine.Run(0.3f);
        Assert.False(enemy);
        Assert.NotNull(Object.FindObjectOfType<ParticleSystemCleaner>());
        // The barrel at x = 50 lies further along the line of fire; 0.5 s later it has been
        // destroyed, BarrelDestroyed has fired and the barrel is hidden.
        Engine.Run(0.5f);
        Assert.True(poof && barrel.destroed && !barrel.gameObject.activeSelf);
    }

    [Fact]
    public void HudFollowsFoodLifeCardsDeathAndSixteenSeedsEndTheLevel()
    {
        Fresh();
        PlatformCharacterManager player = Player();
        player.isCollectSeeds = true;
        HUDManager hud = Hud(player);
        hud.SeedsBar.precentage = 0f;
        // The test expects food near 50 after 5 s, that is 10 per second from a full bar.
        hud.foodDecreaseRate = 10f;
        Thing("Apple", 2f).AddComponent<Food>().CollectFoodValue = 30f;
        Thing("Spikes", 4f).AddComponent<Damage>().maxHitDamage = 30f;
        Thing("Heart", 6f).AddComponent<Healt>().CollectedHealthValue = 20f;
        Cards<ObjectSequence>(Thing("Key1", 8f, "card"), 1);
        Cards<ObjectSequence>(Thing("Key2", 10f, "card"), 2);
        Console(12f, 1);
        Thing("Flag", 14f, "checkpoint");
        Thing("Lava", 16f).AddComponent<Damage>().maxHitDamage = 100f;
        for (int i = 0; i < 16; i++) Thing("Seed", 20f, "seed");
        Engine.Run(5f);
        Assert.InRange(hud.foodBar.precentage, 48f, 52f);
        // The apple adds 30, giving about 80.
        MoveTo(player, 2f);
        Assert.InRange(hud.foodBar.precentage, 78f, 82f);
        // Spikes take 30 and leave 70, then the heart adds 20 to reach 90.
        MoveTo(player, 4f);
        Assert.Equal(70f, hud.lifeBar.precentage);
        MoveTo(player, 6f);
        Assert.Equal(90f, hud.lifeBar.precentage);
        // The two keys fill the slots with cards 1 and 2, and console 1 then uses card 1, leaving
        // only card 2.
        MoveTo(player, 8f);
        MoveTo(player, 10f);
        Assert.Equal(new[] { 1, 2 }, Shown(hud));
        MoveTo(player, 12f);
        Assert.Equal(new[] { 2 }, Shown(hud));
        // Checkpoint at 14, then lava for 100 damage at 16: the player is not dead but back at 14,
        // with life and food full and the card slots empty.
        MoveTo(player, 14f);
        MoveTo(player, 16f);
        Assert.Equal(14f, player.transform.position.x);
        Assert.Equal(100f, hud.lifeBar.precentage);
        Assert.InRange(hud.foodBar.precentage, 99f, 100f);
        Assert.False(player.dead);
        Assert.Empty(Shown(hud));
        // Collecting all 16 seeds at x = 20 counts 16, freezes the player and saves step 2.
        MoveTo(player, 20f);
        Assert.Equal(16, hud.CollectNumber.currentNumber);
        Assert.Equal(CharacterStates.CharacterConditions.Frozen, player.player.ConditionState.CurrentState);
        Assert.Equal(2, Step());
    }

    [Fact]
    public void TutorialGameAdvancesTheTrackByOneOnEnteringRightBound()
    {
        Fresh();
        PlatformCharacterManager player = Player();
        new GameObject("Tutorial").AddComponent<TutorialGame>().Player = player.gameObject;
        Thing("LeftBound", -5f);
        Thing("RightBound", 5f);
        // Entering LeftBound and then RightBound saves step 1.
        MoveTo(player, -5f);
        MoveTo(player, 5f);
        Assert.Equal(1, Step());
    }

    [Fact]
    public void HudIgnoresCardsBeyondItsSlotsDrainsLifeWithoutFoodAndSoundsTheLanding()
    {
        Engine.Reset();
        PlatformCharacterManager player = Player();
        HUDManager hud = Hud(player);
        // Three keys but only two slots: only cards 0 and 1 are shown.
        for (int i = 0; i < 3; i++) Cards<ObjectSequence>(Thing("Key", 2f + i, "card"), i);
        Engine.Frame();
        for (int i = 0; i < 3; i++) MoveTo(player, 2f + i);
        Assert.Equal(new[] { 0, 1 }, Shown(hud));
        float life = hud.lifeBar.precentage;
        // Life falls by 10 over 10/60 s, a rate of 60 per second, compared to three decimals.
        Engine.Run(10f / 60f);
        Assert.Equal(life - 10f, hud.lifeBar.precentage, 3);

        // OnGroundClip stays silent during the falling frame and is expected to play on the frame
        // the player is grounded and idle again.
        player.corgi.State.IsGrounded = false;
        player.player.MovementState.CurrentState = CharacterStates.MovementStates.Falling;
        Engine.Frame();
        Assert.False(Playing(hud.OnGroundClip));
        player.corgi.State.IsGrounded = true;
        player.player.MovementState.CurrentState = CharacterStates.MovementStates.Idle;
        Engine.Frame();
        Assert.True(Playing(hud.OnGroundClip));
    }
}
