using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: registers a builder for each level, loads the home level and runs frames of 1/30 s
/// from commands typed one a line on standard input.
/// </summary>
public static class Program
{
    const float FRAME = 1f / 30;
    /// <summary>Where a held touch is, below the buttons of both levels.</summary>
    const float TOUCH_Y = -4.5f;

    const string USAGE = "commands: tap NAME, back, touch X, untouch, tilt X, wait S, show, quit";

    public static void Main()
    {
        Start();
        Console.WriteLine(USAGE);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null && Command(line))
        {
        }
    }

    /// <summary>Registers the builder of each level and starts the home level.</summary>
    public static void Start()
    {
        Engine.levels[GameParams.HOME_SCENE] = Scenes.BuildHome;
        Engine.levels[GameParams.GAME_SCENE] = Scenes.BuildGame;
        Application.LoadLevel(GameParams.HOME_SCENE);
        // The first frame loads the level, the second starts it.
        Engine.RunFrame(FRAME);
        Engine.RunFrame(FRAME);
    }

    /// <summary>Runs one typed command; false for quit.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "tap":
                GameObject target = GameObject.Find(arg);
                if (target == null)
                {
                    Console.WriteLine("no active object named " + arg);
                    break;
                }
                Input.Press(target.transform.position);
                Engine.RunFrame(FRAME);
                Input.Release();
                Engine.RunFrame(FRAME);
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                Engine.RunFrame(FRAME);
                break;
            case "touch":
                Input.Press(new Vector3(Number(arg), TOUCH_Y, 0));
                Engine.RunFrame(FRAME);
                break;
            case "untouch":
                Input.Release();
                Engine.RunFrame(FRAME);
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(arg), 0, 0);
                break;
            case "wait":
                for (int i = 0; i < Math.Round(Number(arg) / FRAME) && !Engine.quitRequested; i++)
                {
                    Engine.RunFrame(FRAME);
                }
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine(USAGE);
                break;
        }
        return true;
    }

    static float Number(string text)
    {
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        return value;
    }

    /// <summary>The level, then each active object: name, position, text, sprite and colour when not white.</summary>
    static void Show()
    {
        Console.WriteLine("level " + Application.loadedLevel);
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string line = o.name + " " + o.transform.position;
            TextMesh text = o.GetComponent<TextMesh>();
            if (text != null)
            {
                line += " \"" + text.text + "\"" + Tint(text.color);
            }
            SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                line += " sprite " + sprite.sprite?.name + Tint(sprite.color);
            }
            Console.WriteLine(line);
        }
    }

    static string Tint(Color c)
    {
        return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " colour " + c;
    }
}
