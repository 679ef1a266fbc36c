using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine. LoadGame starts the host's Game scene; Scene builds a
/// test's own objects as a scene after the menu.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
    }

    protected static Player LoadGame()
    {
        Scenes.Register();
        SceneManager.LoadScene(1);
        Engine.Frame(1 / 60f);
        return Player.Instance;
    }

    protected static void Scene(Action build)
    {
        Engine.AddScene("Menu", () => { });
        Engine.AddScene("Test", build);
        SceneManager.LoadScene(1);
    }

    /// <summary>The first live item that GamePrefabs spawned from the named prefab.</summary>
    protected static Transform Spawned(string prefab)
    {
        var container = System.Array.Find(GamePrefabs.Instance.items, i => i.name == prefab).container;
        return container.Childs().First(t => t.gameObject);
    }

    /// <summary>Puts the player just before the target, facing it, and lets the trigger see it.</summary>
    protected static void StepTo(Player player, Component target)
    {
        player.transform.position = target.transform.position - Vector3.forward;
        player.transform.rotation = Quaternion.identity;
        Engine.Run(0.05f);
    }

    /// <summary>What the action writes to the log.</summary>
    protected static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }
}
