using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The game and the stand-in keep global state (the Shared singletons, one world): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's player with its own save folder; Island() starts a new game and declines the tutorial.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string Saves = Path.Combine(Path.GetTempPath(), "island-tests-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    public readonly Player Player;

    public Game()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Saves);
        Player = new Player(output);
    }

    public static Game Island(bool tutorial = false)
    {
        var game = new Game();
        game.Run("button play", "wait 3");
        if (!tutorial)
            game.Run("button no");
        return game;
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands)
            Player.Execute(command);
    }

    public string Show()
    {
        output.GetStringBuilder().Clear();
        Player.Show();
        return output.ToString();
    }

    public void Build(string category, string icon, int x, int z)
    {
        Run("button build", "button " + category, "drag " + icon + " " + x + " " + z, "button confirm", "wait 1");
    }

    public static string Text(string label)
    {
        return UnityEngine.Object.FindObjectsOfType<TMP_Text>().First(text => text.name == label && global::Build.Visible(text.gameObject)).text;
    }

    public static int Stock(GoodsType goods)
    {
        return GoodsManager.CheckStockAmount(goods);
    }

    public static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    public T Structure<T>() where T : Component
    {
        return All<T>().Single(item => !item.GetComponent<Structure>().IsStaticStructure);
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most the given game time.
    /// </summary>
    public bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += Player.FrameTime)
        {
            if (condition())
                return true;
            Player.Frame();
        }
        return condition();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(Saves))
            Directory.Delete(Saves, true);
    }
}
