/*
 * Drives the game from text. Main builds and loads level 0 through Start, then passes each line of
 * standard input to Execute and prints any answer. Game time advances only when a command runs
 * engine frames, so between commands the game stands still. Commands aimed at an object first look
 * it up with OnScreen, which needs the object active with its position inside the screen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the game. Loads level 0, then runs one typed command a
/// line from standard input until its end.
/// </summary>
public static class Program
{
    /// <summary>
    /// Stops at the end of input, when ReadLine returns null; a blank line, or a command with
    /// nothing to report, prints nothing.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string answer = Execute(line);
            if (answer != null)
            {
                Console.WriteLine(answer);
            }
        }
    }

    /// <summary>Registers the levels and loads level 0, ready for its first frame.</summary>
    public static void Start()
    {
        // Registering must come first, because loading a level runs the builder stored under its
        // index.
        Levels.Register();
        Application.LoadLevel(0);
        Engine.Frame();
    }

    /// <summary>Runs one command; answers what it has to say, or null.</summary>
    public static string Execute(string line)
    {
        // Splits only on spaces and drops empty pieces, so "wait   2" is two words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        float number;
        switch (words[0])
        {
            case "wait":
                // The number is read in the invariant culture, so a decimal point always works;
                // "wait 0.5" runs 30 frames of 1/60 s.
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return "usage: wait SECONDS";
                }
                Engine.RunSeconds(number);
                return null;
            case "tap":
                // A tap is two frames at the screen centre, Began then Ended, with no movement.
                Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Engine.Frame(Touch(TouchPhase.Began, centre, new Vector2(0f, 0f)));
                Engine.Frame(Touch(TouchPhase.Ended, centre, new Vector2(0f, 0f)));
                return null;
            case "click":
                if (words.Length != 2)
                {
                    return "usage: click NAME";
                }
                GameObject button = OnScreen(words[1], out string why);
                if (button == null || button.GetComponent<Collider>() == null)
                {
                    // When the object exists but has no collider, why is still null, so the answer
                    // falls through to the collider message.
                    return why ?? words[1] + " has no collider";
                }
                // Calls OnMouseUpAsButton directly on the object's scripts, with no ray test, then
                // runs one frame.
                button.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                Engine.Frame();
                return null;
            case "drag":
                if (words.Length != 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return "usage: drag NAME PIXELS";
                }
                GameObject strip = OnScreen(words[1], out why);
                if (strip == null)
                {
                    return why;
                }
                Vector2 point = Camera.main.WorldToScreenPoint(strip.transform.position);
                // A drag is twelve frames: Began at the object's screen point, ten Moved frames
                // each PIXELS/10 to the right, then Ended; "drag X 100" makes ten steps of 10. It
                // moves only along screen x, whichever axis the strip uses.
                Vector2 step = new Vector2(number / 10f, 0f);
                Engine.Frame(Touch(TouchPhase.Began, point, new Vector2(0f, 0f)));
                for (int i = 0; i < 10; i++)
                {
                    point.x += step.x;
                    Engine.Frame(Touch(TouchPhase.Moved, point, step));
                }
                Engine.Frame(Touch(TouchPhase.Ended, point, new Vector2(0f, 0f)));
                return null;
            case "show":
                return Show();
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>The level, then each visible renderer's object: name, world position and text if any.</summary>
    static string Show()
    {
        StringBuilder text = new StringBuilder("level " + Application.loadedLevel);
        foreach (Renderer renderer in Engine.VisibleRenderers())
        {
            text.Append(Environment.NewLine + renderer.name + " " + renderer.transform.position);
            TextMesh mesh = renderer.GetComponent<TextMesh>();
            if (mesh != null)
            {
                text.Append(" \"" + mesh.text + "\"");
            }
        }
        return text.ToString();
    }

    static GameObject OnScreen(string name, out string why)
    {
        GameObject found = GameObject.Find(name);
        why = null;
        if (found == null)
        {
            why = "no active object named " + name;
            return null;
        }
        Vector3 point = Camera.main.WorldToScreenPoint(found.transform.position);
        // Only the object's position is tested, edges included, not its size.
        if (point.x < 0f || point.x > Screen.width || point.y < 0f || point.y > Screen.height)
        {
            why = name + " is off screen";
            return null;
        }
        return found;
    }

    static Touch Touch(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        return new Touch { phase = phase, position = position, deltaPosition = delta, deltaTime = 1f / 60f };
    }
}
