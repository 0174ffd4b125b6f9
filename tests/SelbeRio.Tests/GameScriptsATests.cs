/*
 * Tests game MonoBehaviours one per test: each builds minimal objects with the Scene helpers
 * Child, Prefab and Square, then sets the public fields the script reads. Simulated time is
 * advanced with Engine.Run and Engine.Frame, and input is sent with Engine.Click. Every test
 * starts with Engine.Reset so objects from earlier tests are gone. Asserting False on a component
 * uses Unity's bool conversion, which is false once the object has been destroyed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Button = AvatarMessageBox.MessageBoxButton;
using Object = UnityEngine.Object;
using static Scene;

public class GameScriptsATests
{
    /// <summary>
    /// Creates a "Sequence" child holding one child per name, in the given order, and only then
    /// adds the ObjectSequence component to it.
    /// </summary>
    private static ObjectSequence Sequence(GameObject parent, params string[] names)
    {
        GameObject holder = Child(parent, "Sequence");
        foreach (string name in names) Child(holder, name);
        return holder.AddComponent<ObjectSequence>();
    }


    [Fact]
    public void AcidSwabBubblesRiseSplatAndComeBackWhileGroupsShowAtRandom()
    {
        Engine.Reset();
        var pool = new GameObject("Pool").AddComponent<AcidSwabManager>();
        pool.BubblePrefab = Prefab("Bubble").transform;
        pool.SplattFX = Prefab("Splat").AddComponent<ParticleSystemCleaner>();
        // Four bubble animators; the final assertion expects exactly two of them active with
        // minBubbles 2 and maxBubbles 3.
        pool.Bubbles = Enumerable.Range(0, 4).Select(i => Child(pool.gameObject, "B" + i).AddComponent<Animator>()).ToArray();
        pool.minBubbles = 2;
        pool.maxBubbles = 3;
        pool.x = 1f;
        pool.y = 2f;
        pool.max_y = 3f;
        pool.flySpeed = 1f;
        pool.flyType = Ease.Linear;
        pool.newBubbleSpawnDelay = 0.5f;
        // After the 0.5 s spawn delay a bubble exists and is rising, with y between 0.9 and 1.5.
        Engine.Run(0.5f);
        GameObject bubble = GameObject.Find("Bubble");
        Assert.InRange(bubble.transform.position.y, 0.9f, 1.5f);
        // By 1.3 s the bubble is gone, hasBubble is false and a splat effect has been spawned.
        Engine.Run(0.8f);
        Assert.False(bubble || pool.hasBubble);
        Assert.NotNull(Object.FindObjectOfType<ParticleSystemCleaner>());
        // 0.3 s later a new bubble has replaced it.
        Engine.Run(0.3f);
        Assert.True(pool.hasBubble && GameObject.Find("Bubble"));
        Engine.Run(1.5f);
        Assert.Equal(2, pool.Bubbles.Count(b => b.gameObject.activeSelf));
    }

    [Fact]
    public void AnimatorManagerPlaysAfterTheDelayAndGoesBackToIdle()
    {
        Engine.Reset();
        var manager = new GameObject("Anim").AddComponent<AnimatorManager>();
        Animator anim = manager.targetAnim = manager.gameObject.AddComponent<Animator>();
        manager.animName = "Wave";
        manager.idle = "Idle";
        manager.waitTime = 1f;
        manager.delayBetweenLoops = 3f;
        // With waitTime 1 and delayBetweenLoops 3, Wave has not started by 2.9 s but is playing by
        // 3.4 s. By 4.4 s it is back to Idle, and by 7.4 s Wave plays again.
        Engine.Run(2.9f);
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        Engine.Run(0.5f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        Engine.Run(1f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Engine.Run(3f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
    }

    [Fact]
    public void AvatarMessageBoxShowsTheAskedButtonsAndAnswersWithTheRequestId()
    {
        Engine.Reset();
        var box = new GameObject("Box");
        var message = box.AddComponent<AvatarMessageBox>();
        // Button order is Yes, Ok, No, so asking for YES and NO turns on indexes 0 and 2.
        message.buttons = new[] { Child(box, "Yes"), Child(box, "Ok"), Child(box, "No") };
        EDUTextRenderer text = message.textRenderer = Child(box, "Text").AddComponent<EDUTextRenderer>();
        text.Sprites = new Sprite[0];
        text.punctation = new EDUTextRenderer.PunctuationDefinition[0];
        text.sentenceObjects = new List<GameObject>();
        // Starts hidden; Show makes it visible again, and answering hides it.
        box.SetActive(false);
        var answers = new List<string>();
        message.MessageBoxAnswered += (button, id) => answers.Add(button + ":" + id);
        // Show returns a request id that counts up, 0 here and 1 later; answers are reported as
        // button name plus that id, such as "NO:0".
        Assert.Equal(0, message.Show("", new[] { Button.YES, Button.NO }));
        Assert.Equal(new[] { true, false, true }, message.buttons.Select(b => b.activeSelf));
        // An empty button list is rejected with an exception.
        Assert.Throws<System.Exception>(() => message.Show("", new Button[0]));
        Engine.Frame();
        Engine.Click(message.buttons[2]);
        Assert.False(box.activeSelf);
        Assert.Equal(1, message.Show(TextKey.LEVEL1_ENEMY_TEXT, new[] { Button.OK }));
        // A TextKey is resolved through TextProvider, and the renderer receives the resolved
        // sentence.
        Assert.Equal(TextProvider.getInstance().allText[TextKey.LEVEL1_ENEMY_TEXT], text.sentence);
        Engine.Click(message.buttons[1]);
        Assert.Equal(new[] { "NO:0", "OK:1" }, answers);
    }

    [Fact]
    public void BarrelSmokesWithHitsExplodesOnceAndReEnables()
    {
        Engine.Reset();
        var barrel = new GameObject("Barrel").AddComponent<Barrel>();
        barrel.maxHP = 3;
        barrel.explosionFX = Prefab("Boom").AddComponent<ParticleSystemCleaner>();
        barrel.smokeFX = Child(barrel.gameObject, "Smoke").AddComponent<ParticleSystem>();
        Engine.Frame();
        Assert.False(barrel.smokeFX.gameObject.activeSelf);
        // maxHP 3 minus two hits leaves 1 HP; smoke turns on and its start size becomes 1.04.
        barrel.TakeHP();
        barrel.TakeHP();
        Assert.True(barrel.smokeFX.gameObject.activeSelf);
        Assert.Equal(1.04f, barrel.smokeFX.main.startSizeX.constant, 4);
        Assert.Equal(1f, barrel.currentHP());
        barrel.DestroyMe();
        // A second DestroyMe must not spawn a second explosion, so exactly one cleaner exists.
        barrel.DestroyMe();
        Assert.Single(Object.FindObjectsOfType<ParticleSystemCleaner>());
        Assert.False(barrel.gameObject.activeSelf);
        barrel.gameObject.SetActive(true);
        // Restores full HP, start size 1, and hidden smoke, and clears destroed.
        barrel.ReEnable();
        Assert.Equal(3f, barrel.currentHP());
        Assert.Equal(1f, barrel.smokeFX.main.startSizeX.constant);
        Assert.False(barrel.smokeFX.gameObject.activeSelf || barrel.destroed);
    }

    [Fact]
    public void BubbleBarCountsDownThenHidesAndForceInitFinishesAtOnce()
    {
        Engine.Reset();
        var bubble = new GameObject("BubbleBar").AddComponent<BubbleBar>();
        bubble.bar = Child(bubble.gameObject, "Bar").AddComponent<ScalingBar>();
        bubble.bar.fill = Child(bubble.bar.gameObject, "Fill").transform;
        int raised = 0;
        bubble.ForceInitDelegate += () => raised++;
        // Init(2) counts down over 2 seconds, so after 1 second the bar is at 50 percent.
        bubble.Init(2f);
        Engine.Run(1f);
        Assert.Equal(50f, bubble.bar.precentage, 1);
        Assert.True(bubble.inTransition);
        // At 2.1 s the countdown is over: the object hides and ForceInitDelegate has fired once.
        Engine.Run(1.1f);
        Assert.False(bubble.gameObject.activeSelf || bubble.inTransition);
        Assert.Equal(1, raised);
        bubble.gameObject.SetActive(true);
        bubble.Init(10f);
        // ForceInit ends a 10-second countdown at once: the bar drops to 0, the object hides and
        // the delegate fires a second time.
        bubble.ForceInit();
        Engine.Frame();
        Assert.Equal(0f, bubble.bar.precentage);
        Assert.False(bubble.gameObject.activeSelf);
        Assert.Equal(2, raised);
    }

    [Fact]
    public void BulletFliesTowardItsTargetAndIsGoneAfterDestroyTime()
    {
        Engine.Reset();
        var bullet = new GameObject("Bullet").AddComponent<Bullet>();
        bullet.rb = bullet.gameObject.AddComponent<Rigidbody2D>();
        // Kinematic, so gravity does not pull the bullet off its straight path.
        bullet.rb.bodyType = RigidbodyType2D.Kinematic;
        bullet.flySpeed = 4f;
        bullet.destroyTime = 1f;
        var target = new GameObject("Enemy").transform;
        target.position = new Vector3(0f, 10f, 0f);
        bullet.Init(target);
        Engine.Run(0.5f);
        // flySpeed 4 × 0.5 s gives 2 units; the range down to 1.8 allows for a frame of lag.
        Assert.InRange(bullet.transform.position.y, 1.8f, 2f);
        // transform.right is turned to point straight up at the target above.
        Assert.Equal(1f, bullet.transform.right.y, 3);
        Engine.Run(0.6f);
        // At 1.1 s the bullet is past its 1-second destroyTime and has been destroyed.
        Assert.False(bullet);
    }

    [Fact]
    public void CannonShootsEveryDelayTowardItsTargetWithBulletLifetime()
    {
        Engine.Reset();
        var cannon = new GameObject("Cannon").AddComponent<Cannon>();
        GameObject ball = Prefab("Ball");
        // Zero gravity keeps the fired ball's velocity at exactly (5, 0) for the assertion below.
        ball.AddComponent<Rigidbody2D>().gravityScale = 0f;
        cannon.BulletPrefab = ball.transform;
        cannon.LaunchPoint = Child(cannon.gameObject, "Mouth").transform;
        cannon.LaunchTarget = new GameObject("Target").transform;
        cannon.LaunchTarget.position = new Vector3(10f, 0f, 0f);
        cannon.shootVelocity = 5f;
        cannon.shootDelay = 1f;
        cannon.MaxBulletLifeTime = 1.5f;
        Engine.Run(0.9f);
        // shootDelay is 1 s, so no ball exists at 0.9 s and one exists at 1.1 s.
        Assert.Empty(Object.FindObjectsOfType<Rigidbody2D>());
        Engine.Run(0.2f);
        Rigidbody2D first = Object.FindObjectOfType<Rigidbody2D>();
        // shootVelocity 5 aimed at a target on the +x axis.
        Assert.Equal(new Vector2(5f, 0f), first.velocity);
        Assert.Equal(1.5f, first.GetComponent<BulletCleaner>().maxLifeTime);
        Engine.Run(1f);
        // By 2.1 s a second shot has been fired.
        Assert.Equal(2, Object.FindObjectsOfType<Rigidbody2D>().Length);
        Engine.Run(0.5f);
        // The first ball, fired near 1 s with MaxBulletLifeTime 1.5, is gone by 2.6 s.
        Assert.False(first);
    }

    [Fact]
    public void CellControllerPutBombMarksTheCellAndShowsTheEnemy()
    {
        Engine.Reset();
        var cell = new GameObject("Cell").AddComponent<CellController>();
        cell.cadruInsideSequence = Sequence(cell.gameObject, "empty", "bomb");
        cell.enemySequence = Sequence(cell.gameObject, "e0", "e1", "e2");
        // The cell becomes BOMB and shows "bomb" inside; the enemy sequence shows the child at
        // index 2.
        cell.PutBomb(2);
        Assert.Equal(CellController.CellType.BOMB, cell.cellType);
        Assert.Equal("bomb", cell.cadruInsideSequence.children.Single(c => c.activeSelf).name);
        Assert.Equal("e2", cell.enemySequence.children.Single(c => c.activeSelf).name);
    }

    [Fact]
    public void ColorPalletReportsTheClickedColourAndClosesOnce()
    {
        Engine.Reset();
        var pallet = new GameObject("Pallet").AddComponent<ColorPallet>();
        pallet.colors = new[] { Color.red, Color.yellow }.Select(c =>
        {
            var dye = Child(pallet.gameObject, "Dye").AddComponent<SpriteRenderer>();
            dye.color = c;
            return dye;
        }).ToArray();
        pallet.backButton = Child(pallet.gameObject, "Back");
        var picked = new List<Color>();
        int closed = 0;
        pallet.ColorSelected += picked.Add;
        pallet.ColorPickerClosed += () => closed++;
        Engine.Frame();
        // Clicking the yellow dye reports exactly that colour.
        Engine.Click(pallet.colors[1].gameObject);
        Assert.Equal(new[] { Color.yellow }, picked);
        Engine.Click(pallet.backButton);
        // A second click on Back must not raise ColorPickerClosed again.
        Engine.Click(pallet.backButton);
        Engine.Frame();
        Assert.Equal(1, closed);
        // The pallet is destroyed after closing, so after a frame it tests false.
        Assert.False(pallet);
    }

    [Fact]
    public void ContainerManagerGreysRightPlantsShakesWrongOnesAndReportsOnCheck()
    {
        Engine.Reset();
        var box = new GameObject("Container");
        box.transform.position = new Vector3(8f, 0f, 0f);
        // Kept inactive while slots and fields are set up; it is activated only once everything is
        // assigned.
        box.SetActive(false);
        var container = box.AddComponent<ContainerManager>();
        container.Slots = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject slot = Child(box, "Slot");
            // Each slot gets a sequence of four plant names; the test later finds the slot
            // currently showing "pin".
            Sequence(slot, "stejar", "artar", "tei", "pin");
            slot.AddComponent<SpriteRenderer>();
            return slot.transform;
        }).ToArray();
        container.TextSequence = Sequence(box, "g0", "g1", "g2", "g3");
        container.CheckButton = Child(box, "Check").transform;
        container.speed = 0.5f;
        box.SetActive(true);
        var reports = new List<string>();
        container.SlotSelected += (indexes, names, init) => reports.Add(names.Count + " " + init);
        container.SlotComplete += (good, all) => reports.Add(good + " " + all);
        // At speed 0.5 the box slides from x = 8 to the origin within 0.6 s.
        Engine.Run(0.6f);
        Assert.Equal(Vector3.zero, box.transform.position);
        container.SetCurrentGroupID(1);
        Transform pin = container.Slots.Single(s => s.GetComponentInChildren<ObjectSequence>().CurrentChild.name == "pin");
        // After every slot is clicked, the pin slot has been moved off the origin and the other
        // three are tinted away from white.
        foreach (Transform slot in container.Slots) Engine.Click(slot.gameObject);
        Engine.Frame();
        Assert.NotEqual(Vector3.zero, pin.position);
        Assert.Equal(3, container.Slots.Count(s => s.GetComponent<SpriteRenderer>().color != Color.white));
        Engine.Click(container.CheckButton.gameObject);
        Engine.Run(0.6f);
        Assert.False(box.activeSelf);
        // Expected order: two SlotSelected reports, each with three names (init true, then false),
        // then SlotComplete with good true and all false.
        Assert.Equal(new[] { "3 True", "3 False", "True False" }, reports);
    }

    [Fact]
    public void CreateSentencesLaysLettersOutWithSpacingAndWrapAndWarnsOfMissingOnes()
    {
        Engine.Reset();
        var text = new GameObject("Sentence").AddComponent<CreateSentences>();
        text.lettersPrefab = new[] { "A", "B" }.Select(n =>
        {
            GameObject letter = Prefab(n);
            letter.AddComponent<SpriteRenderer>().sprite = Square(n, 100f, 100f);
            return letter;
        }).ToArray();
        text.sentenceObjects = new List<GameObject>();
        text.sentence = "AB BA CA";
        text.maxCharLine = 5;
        text.lettersDis = 0.1f;
        text.spaceDis = 0.5f;
        text.betweenLineDis = 0.3f;
        text.reload = true;
        TextWriter console = System.Console.Out;
        var log = new StringWriter();
        // Console output is captured for one frame to catch the missing-prefab warning, then
        // restored at once.
        System.Console.SetOut(log);
        Engine.Frame();
        System.Console.SetOut(console);
        // There is no prefab for C, so it is skipped and logged. The result is the letters A, B,
        // B, A, A.
        Assert.Equal("ABBAA", string.Concat(text.sentenceObjects.Select(o => o.name)));
        // Each 100×100 letter is one unit wide. Each step adds the width plus lettersDis 0.1, and
        // a space adds spaceDis 0.5 more: 1.1 + 1 + 0.1 + 0.5 = 2.7.
        Assert.Equal(new[] { 0f, 1.1f, 2.7f, 3.8f, 0f }, text.sentenceObjects.Select(o => (float)System.Math.Round(o.transform.localPosition.x, 3)));
        // The last A wraps to a new line at x 0 and y −(1 + 0.3).
        Assert.Equal(-1.3f, text.sentenceObjects[4].transform.localPosition.y, 3);
        Assert.Contains("Don't exist Prefab with name : C", log.ToString());
    }

    [Fact]
    public void DamageIsRemovedDestroyDelayAfterCanDestroy()
    {
        Engine.Reset();
        var damage = new GameObject("Spikes").AddComponent<Damage>();
        // Nothing happens before canDestroy is set, however long time runs.
        Engine.Run(2f);
        damage.canDestroy = true;
        Engine.Run(0.9f);
        Assert.True(damage);
        Engine.Run(0.2f);
        // Removal happens between 0.9 and 1.1 s after canDestroy, using the default delay.
        Assert.False(damage);
    }
}
