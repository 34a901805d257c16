using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in holds static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the host afresh (empty PlayerPrefs, MainMenu loaded) and drives it
/// with the host's own commands.</summary>
public abstract class GameTest
{
    protected readonly Host host = new Host();

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) host.Command(line);
    }

    /// <summary>An object found as the host finds it; "A/B" is the child B of A.</summary>
    protected static GameObject Obj(string path)
    {
        string[] names = path.Split('/');
        GameObject go = Host.Find(names[0]);
        foreach (string child in names.Skip(1))
            go = go.GetComponentsInChildren<Transform>().First(t => t.gameObject.name == child).gameObject;
        return go;
    }

    protected static T Get<T>(string path) where T : Component { return Obj(path).GetComponent<T>(); }

    protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }

    protected static GameManager Controller { get { return Get<GameManager>("GameController"); } }

    protected static int Count(string name) { return Engine.Objects.Count(go => go.activeInHierarchy && go.name == name); }

    protected static string Sprite(string name) { return tk2dSprite.names[Get<tk2dSprite>(name).spriteId]; }

    /// <summary>Loads a level, waits out its intro and launches with the gauge at half.</summary>
    protected void Play(int level)
    {
        PlayerPrefs.SetInt("LevelsUnlocked", level);
        Run("scene Rimini_LevelDesign_tmp " + level, "wait 3", "key Space 0.2");
    }

    /// <summary>Plays a level to its end and waits for the score to be counted.</summary>
    protected void Finish(int level)
    {
        Play(level);
        Run("wait 1", "enter Objective", "wait 8");
    }
}
