using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does, with saved values in a file of its own, and plays
/// it with the host's commands.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly RoundParams[] round0 = GameParams.round0;
    static readonly RoundParams[] round1 = GameParams.round1;
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Console.SetOut(output);
        Console.SetIn(new StringReader(""));
        UnityEngine.Random.InitState(7);
        Restart();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    /// <summary>A new start of the program: statics as at launch, the home level loaded.</summary>
    protected static void Restart()
    {
        GameParams.score = 0;
        GameParams.S = 0;
        GameParams.seconds = 100;
        GameParams.isGameOver = false;
        GameParams.finishStartSound = false;
        GameParams.sound = true;
        GameParams.bestScore = 0;
        GameParams.coin = 5;
        GameParams.fbList.Clear();
        GameParams.controlType = GameParams.TOUCH;
        GameParams.expire_at = DateTime.MinValue;
        GameParams.round0 = round0;
        GameParams.round1 = round1;
        CarParams.MAX_SPEED = 18;
        Time.timeScale = 1;
        Input.acceleration = Vector3.zero;
        Engine.quitRequested = false;
        FB.Logout();
        typeof(FB).GetProperty("IsInitialized").SetValue(null, false);
        Program.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
    protected static void WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; !condition(); t += 0.1f)
        {
            Assert.True(t < seconds, "still waiting after " + seconds + " s");
            Run("wait 0.1");
        }
    }

    /// <summary>The answers the user types into the Facebook dialogs, one a line.</summary>
    protected static void Answer(params string[] lines)
    {
        Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
    }

    protected string Printed { get { return output.ToString(); } }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static string Text(string name)
    {
        return Find(name).GetComponent<TextMesh>().text;
    }

    protected static Color Tint(string name)
    {
        return Find(name).GetComponent<SpriteRenderer>().color;
    }

    /// <summary>From the home level to the race, until the start sound has finished.</summary>
    protected static void StartRace()
    {
        Run("tap startBt", "wait 1");
        WaitFor(() => GameParams.finishStartSound, 4);
    }

    protected static GameController Game { get { return Find("game").GetComponent<GameController>(); } }

    /// <summary>A copy of traffic prefab i, where the level's code would place it.</summary>
    protected static GameObject Spawn(int i, float x, float y)
    {
        GameObject car = (GameObject)UnityEngine.Object.Instantiate(Game.enemys[i], new Vector3(x, y, -2), Quaternion.identity);
        car.GetComponent<EnemyController1>().Referrer(Game, Game.player);
        return car;
    }

    /// <summary>Runs the seconds and lists the objects made meanwhile, in order.</summary>
    protected static List<GameObject> SpawnedDuring(float seconds)
    {
        var seen = new HashSet<GameObject>(Engine.Objects);
        var made = new List<GameObject>();
        for (float t = 0; t < seconds; t += 1f / 30)
        {
            Run("wait 0.03");
            made.AddRange(Engine.Objects.Where(o => seen.Add(o)));
        }
        return made;
    }

    /// <summary>Ends the run by fuel: the game-over layer is shown.</summary>
    protected static void RunOutOfFuel()
    {
        GameParams.seconds = 1;
        WaitFor(() => GameParams.isGameOver, 2);
    }
}
