using System;
using EduUtils.Events;
using SelbeRio.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

// Unity's part for the menu scene "Interface": loads the scene, builds its buttons as the scene holds them
// (placeholder sprites), runs its frames and prints what it logs and the buttons' state.
public static class Program
{
    private static SpriteRenderer Button(string name, float x)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0f, 0f);
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Sprite.Create(new Texture2D(256, 256), new Rect(0f, 0f, 256f, 256f), new Vector2(0.5f, 0.5f));
        return renderer;
    }

    public static void Main()
    {
        SceneManager.LoadScene("Interface");
        Engine.Frame();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + ", full version: " + SettingsFactory.Settings.OwnsFullVersion);
        SpriteRenderer quiz = Button("TestGrilaButton", -2f);
        quiz.gameObject.AddComponent<TestGrilaButton>();
        SpriteRenderer forTerra = Button("ForTerraGameButton", 2f);
        forTerra.gameObject.AddComponent<ForTerraGameButton>().sRenderer = forTerra;
        Engine.Run(1f);
        foreach (SpriteRenderer button in new[] { quiz, forTerra })
        {
            string clickable = button.GetComponent<MouseEventSystem>() != null ? "clickable" : "not clickable";
            Console.WriteLine(button.name + ": " + (button.color.a < 1f ? "dimmed" : "lit") + ", " + clickable);
        }
    }
}
