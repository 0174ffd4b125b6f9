using System;
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Sound;
using SelbeRio.Visual.FadeScreen;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SharedLayerTests
{
    [Fact]
    public void RandomizerGivesEachNumberOnceUntilReset()
    {
        // Bounds are inclusive, so 0 to 4 gives five numbers, each drawn once.
        var random = new Randomizer(0, 4, false);
        var drawn = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            drawn.Add(random.getRandom(false));
            Assert.Equal(drawn[i], random.randomRule.getLastBlock());
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, drawn.OrderBy(n => n));
        Assert.Equal(0, random.randomRule.getNumbersLeft());
        // Once the pool is empty, a further draw throws.
        Assert.Throws<InvalidOperationException>(() => random.getRandom());
        random.randomRule.Reset();
        Assert.Equal(5, random.randomRule.getNumbersLeft());

        // A two-element array draws 0 or 1. A third draw succeeds, so this pool refills instead of
        // throwing.
        var refilling = new Randomizer(new int[2]);
        for (int i = 0; i < 3; i++) Assert.InRange(refilling.getRandom(), 0, 1);
    }

    [Fact]
    public void SemiRandomNeverRepeatsTheLastNumber()
    {
        // With only 0 and 1 available, never repeating the last number forces strict alternation.
        var random = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(0, 1, false);
        int previous = random.getRandom(false);
        for (int i = 0; i < 50; i++)
        {
            int next = random.getRandom(false);
            Assert.NotEqual(previous, next);
            previous = next;
        }
    }

    [Fact]
    public void NumberRangeIncludesBothEnds()
    {
        var range = new NumberRange(4, 5);
        Assert.Equal(new[] { false, true, true, false }, new[] { 3, 4, 5, 6 }.Select(n => range.verify(n, NumberRange.ComparisonMethod.EQ)));
    }

    [Fact]
    public void FadeScreenReportsItsStartThenFadesInOrder()
    {
        Engine.Reset();
        FadeScreen screen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Minigame15");
        var states = new List<FadeState>();
        screen.FadeEvent += (target, state) => states.Add(state);
        // One frame lets the screen report its starting INVISIBLE state before the fade begins.
        Engine.Frame();
        screen.FadeInOut(0.5f, 0.5f);
        Engine.Run(0.3f);
        Assert.Equal(new[] { FadeState.INVISIBLE }, states);
        Engine.Run(1.5f);
        Assert.Equal(new[] { FadeState.INVISIBLE, FadeState.IN, FadeState.VISIBLE, FadeState.INVISIBLE }, states);
    }

    [Fact]
    public void SoundManagerIsPlayingFollowsTheClipAndLoop()
    {
        Engine.Reset();
        SoundManager.reset();
        SoundManager manager = SoundManager.getInstance();
        // 44100 samples at 44100 Hz make a one-second clip, so running 1.2 s passes its end.
        SoundClip clip = manager.addSound(AudioClip.Create("beep", 44100, 1, 44100, false), "SFX");
        Assert.False(manager.IsPlaying(clip));
        AudibleSound sound = manager.Play(clip, manager.DefaultGameObject, false);
        Assert.True(manager.IsPlaying(clip));
        Engine.Run(1.2f);
        Assert.False(manager.IsPlaying(clip));
        sound = manager.Play(clip, manager.DefaultGameObject, false);
        sound.loop = true;
        Engine.Run(2f);
        Assert.True(manager.IsPlaying(clip));
        sound.loop = false;
        // The test expects that clearing loop after 2 s, which is past the one-second length, ends
        // playback at once.
        Assert.False(manager.IsPlaying(clip));
    }
}
