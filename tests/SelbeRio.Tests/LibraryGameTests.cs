/*
 * Exercises library pieces through the Engine harness: MovieConfig handing its values over once,
 * only the first live DuplicateSafeComponent of a type starting, MathNumberTyper building a number
 * from clicks on a MathKeyboard, and the life of a FallbackMessageBox. Each scene test calls
 * Engine.Reset first, builds its objects by hand with Child, and moves time on with Engine.Frame
 * or Engine.Run. It then asserts on the state the components were left in.
 */
using System;
using System.Linq;
using SelbeRio.Common;
using SelbeRio.Interface.Video;
using SelbeRio.MathUtil;
using SelbeRio.Visual;
using SelbeRio.Visual.UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class LibraryGameTests
{
    /// <summary>
    /// Counts SafeStart calls, so the test can tell which instance the base class let start.
    /// </summary>
    private class Counter : DuplicateSafeComponent<Counter>
    {
        public int starts;

        protected override void SafeStart()
        {
            starts++;
        }
    }


    [Fact]
    public void GameMovieConfigIsHandedOverOnce()
    {
        // Create stores a pending config that can be taken once: the first Consume returns it and
        // clears it, and a second Consume returns null.
        MovieConfig.Create("intro", "Menu", type: MovieConfig.MovieType.STREAMING_ASSETS);
        Assert.True(MovieConfig.Exists());
        Assert.Equal(MovieConfig.MovieType.STREAMING_ASSETS, MovieConfig.Consume().type);
        Assert.False(MovieConfig.Exists());
        Assert.Null(MovieConfig.Consume());
    }

    [Fact]
    public void DuplicateSafeComponentRunsOnlyTheFirst()
    {
        Engine.Reset();
        Counter first = new GameObject("First").AddComponent<Counter>();
        // The second Counter is added while the first is still alive, so it is expected never to
        // start and to end up disabled.
        Counter second = new GameObject("Second").AddComponent<Counter>();
        Assert.Equal(1, first.starts);
        Assert.Equal(0, second.starts);
        Assert.False(second.enabled);
        // Once the first is destroyed, a new Counter is no longer a duplicate and starts again.
        UnityEngine.Object.DestroyImmediate(first.gameObject);
        Assert.Equal(1, new GameObject("Third").AddComponent<Counter>().starts);
    }

    [Fact]
    public void NumberTyperFillsDigitsFromClickedKeys()
    {
        Engine.Reset();
        MathKeyboard keyboard = new GameObject("Keyboard").AddComponent<MathKeyboard>();
        // Keys are indexed by digit, so numberKeys[4] below types a 4.
        keyboard.numberKeys = Enumerable.Range(0, 10).Select(i => Child(keyboard.gameObject, "Key" + i)).ToArray();
        keyboard.DeleteKey = Child(keyboard.gameObject, "Delete");
        MathNumberTyper typer = new GameObject("Typer").AddComponent<MathNumberTyper>();
        typer.keyboard = keyboard;
        typer.useBlinkers = true;
        typer.digits = new ObjectSequence[3];
        typer.carretBlinkers = new Blinker[3];
        for (int d = 0; d < 3; d++)
        {
            GameObject digit = Child(typer.gameObject, "Digit" + d);
            // Eleven children per slot: the ten digits plus one more index.
            for (int i = 0; i <= 10; i++) Child(digit, i.ToString());
            typer.digits[d] = digit.AddComponent<ObjectSequence>();
            typer.carretBlinkers[d] = Child(typer.gameObject, "Caret" + d).AddComponent<Blinker>();
        }
        typer.Clear();
        Engine.Frame();
        // Typing 4 then 2 fills slots 0 and 1 from left to right, giving 4 × 10 + 2 = 42, and slot
        // 1 shows the child named 2.
        Engine.Click(keyboard.numberKeys[4]);
        Engine.Click(keyboard.numberKeys[2]);
        Assert.Equal(42, typer.Value);
        Assert.Equal("2", typer.digits[1].CurrentChild.name);
        // Delete removes only the last digit: the value falls back to 4 and slot 1 returns to
        // NoValueIndex.
        Engine.Click(keyboard.DeleteKey);
        Assert.Equal(4, typer.Value);
        Assert.Equal(typer.NoValueIndex, typer.digits[1].CurrentChildIndex);

        // With one digit typed, the caret of the next slot (1) blinks and the caret of slot 0 does
        // not.
        Blinker caret = typer.carretBlinkers[1];
        Assert.True(caret.blink);
        Assert.False(typer.carretBlinkers[0].blink);
        Engine.Frame();
        Assert.Equal(caret.blinkColor, caret.blinkerRenderer.color);
        // One frame in, the renderer shows blinkColor; by 0.35 s it has switched to fullColor.
        Engine.Run(0.35f);
        Assert.Equal(caret.fullColor, caret.blinkerRenderer.color);
    }

    [Fact]
    public void MessageBoxClosesOnAButtonAndReportsTheToggle()
    {
        Engine.Reset();
        bool? reported = null;
        FallbackMessageBox box = FallbackMessageBox.Create();
        // The third argument adds a toggle with that label, and the button's callback receives the
        // toggle's state.
        box.Show("Saves are missing.", new FallbackMessageBox.ButtonOption("OK", on => reported = on), "Do not ask again");
        // A box that is already showing rejects a second Show.
        Assert.Throws<InvalidOperationException>(() => box.Show("Again", new FallbackMessageBox.ButtonOption("OK", null)));
        Assert.Equal("Saves are missing.", box.GetComponentsInChildren<Text>()[0].text);
        Engine.Frame();
        // Clicking the toggle and then the button reports true.
        Engine.Click(box.GetComponentInChildren<Toggle>().gameObject);
        Engine.Click(box.GetComponentInChildren<Button>().gameObject);
        Assert.True(reported);
        Engine.Frame();
        // A frame later the box has been destroyed, and Unity's overloaded == treats a destroyed
        // object as null.
        Assert.True(box == null);
        // Show with no button options throws.
        Assert.Throws<ArgumentException>(() => FallbackMessageBox.Create().Show("None", new FallbackMessageBox.ButtonOption[0]));
    }
}
