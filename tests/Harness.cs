using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine stand-in and fresh script singletons, builds the example's
/// scenes, and drives them with the example's typed commands; no script may throw.
/// </summary>
public abstract class Harness : IDisposable
{
    protected readonly List<string> Reports = new List<string>();

    protected Harness()
    {
        Engine.Reset();
        foreach (Type type in typeof(Game).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.Name.StartsWith("s_") || f.Name == "settingMenuDisplayed")
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Engine.BuildScene = Scenes.Build;
        Engine.Report = Reports.Add;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    protected static void Do(string command)
    {
        Assert.Null(Program.Run(command.Split(' ')));
    }

    /// <summary>The main menu, then the named scene, each with its first frame run.</summary>
    protected static void Open(string scene)
    {
        Engine.Load("Main");
        Engine.Frame();
        if (scene == "Main") return;
        Engine.Load(scene);
        Engine.Frame();
    }

    /// <summary>A game in the given mode with characters 3 and 4, the tutorial already seen.</summary>
    protected static Game StartGame(GameMode mode)
    {
        PlayerPrefs.SetInt("tutorial", 1);
        Engine.Load("Main");
        Engine.Frame();
        Store store = Store.GetInstance();
        Match.Instance(store.FindCharacterTicket(3), mode == GameMode.Practice ? null : store.FindCharacterTicket(4), mode);
        Engine.Load("Game");
        Engine.Frame();
        return Game.GetInstance();
    }

    /// <summary>The player on turn shoots; the shot touches nothing unless the test says so.</summary>
    protected static void Shoot()
    {
        Game.GetInstance().HitBall(-8000);
        Engine.Frame();
    }

    protected static GameObject Live(string name)
    {
        return Engine.Live().FirstOrDefault(g => g.name == name);
    }

    protected static string Text(string name)
    {
        return Live(name).GetComponent<GUIText>().text;
    }

    protected static GameObject Ball(int number)
    {
        return Engine.Live().First(g => g.name == number.ToString() && g.layer == 9);
    }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
