/*
 * Drives the game from typed lines on standard input: each command becomes one or more
 * Engine.Frame calls carrying made-up touches or a released key, or direct Engine.Contact calls
 * between a ball and a ball or pocket, and "screen" prints what is visible. Main hooks up Engine's
 * report and scene builder before loading the first scene, because Load builds that scene and
 * reports it at once. Tap targets and screen output both go through Centre, so a position printed
 * by "screen" can be typed back into "tap".
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the host's part for the scripts: builds the scenes, runs the engine stand-in's frames,
/// turns typed lines into touches, keys and ball contacts, and prints what the engine would show.
/// </summary>
public static class Program
{
    /// <summary>
    /// Shown at start, and returned for empty lines and unknown commands.
    /// </summary>
    const string Help = "commands: tap X Y | tap NAME | drag X1 Y1 X2 Y2 | key escape | wait SECONDS | pot N | hit A B | screen | quit";

    public static void Main(string[] args)
    {
        Engine.Report = text => Console.WriteLine("* " + text);
        Engine.BuildScene = Scenes.Build;
        // The prefs file is the first argument, or a hidden file in the user's home folder;
        // OpenPrefs reads it if it exists and makes later PlayerPrefs.Save calls write there.
        Engine.OpenPrefs(args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pool-playerprefs"));
        Engine.Load(Scenes.First);
        Console.WriteLine(Help);
        string line;
        // Stops at end of input (ReadLine returns null), once Engine.QuitRequested is set, or on a
        // bare "quit".
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1 && words[0] == "quit") break;
            string problem = Run(words);
            if (problem != null) Console.WriteLine(problem);
        }
        // Unity writes PlayerPrefs when the application quits.
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one typed command; returns what is wrong with it, or null.</summary>
    public static string Run(string[] words)
    {
        if (words.Length == 0) return Help;
        // Every argument is parsed, and any non-number becomes NaN, so numbers is true only when
        // all of them parse: "tap 120 80" gives {120, 80} and true, while "tap Experience Bar"
        // gives two NaNs and false.
        float[] n = words.Skip(1).Select(Number).ToArray();
        bool numbers = n.All(v => !float.IsNaN(v));
        switch (words[0])
        {
            case "tap":
                // Exactly two numeric arguments mean a screen point; anything else is joined back
                // together as an object name, so "tap 3" looks for an object named "3".
                Vector2? at = words.Length == 3 && numbers ? new Vector2(n[0], n[1]) : Find(string.Join(" ", words.Skip(1)));
                if (at == null) return "no visible GUITexture or GUIText '" + string.Join(" ", words.Skip(1)) + "'";
                Engine.Frame(new[] { new Touch(at.Value, TouchPhase.Began) });
                Engine.Frame(new[] { new Touch(at.Value, TouchPhase.Ended) });
                // Press and release come in separate frames; the trailing empty frame lets
                // anything created by the release get its Awake and Start before the next command.
                Engine.Frame();
                return null;
            case "drag":
                if (words.Length != 5 || !numbers) return "drag takes X1 Y1 X2 Y2";
                Engine.Frame(new[] { new Touch(new Vector2(n[0], n[1]), TouchPhase.Began) });
                for (int i = 1; i <= 10; i++)
                    Engine.Frame(new[] { new Touch(new Vector2(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10), TouchPhase.Moved) });
                Engine.Frame(new[] { new Touch(new Vector2(n[2], n[3]), TouchPhase.Ended) });
                Engine.Frame();
                return null;
            case "key":
                if (words.Length != 2 || words[1] != "escape") return "the one key is: key escape";
                Engine.Frame(null, KeyCode.Escape);
                Engine.Frame();
                return null;
            case "wait":
                if (words.Length != 2 || !numbers || n[0] < 0) return "wait takes SECONDS";
                // The frame count is seconds divided by Engine.Step, rounded; at 1/60 s, "wait
                // 0.5" runs 30 frames, or fewer if a quit is requested along the way.
                for (int i = 0; i < Math.Round(n[0] / Engine.Step) && !Engine.QuitRequested; i++) Engine.Frame();
                return null;
            case "pot":
            case "hit":
                if (words.Length != (words[0] == "pot" ? 2 : 3)) return words[0] == "pot" ? "pot takes N" : "hit takes A B";
                GameObject a = Ball(words[1]);
                GameObject b = words[0] == "pot" ? GameObject.FindGameObjectWithTag("Rack Bottom") : Ball(words[2]);
                if (a == null || b == null) return "no such ball or pocket on the table";
                // For pot, the ball first touches the Rack that shares a Pocket parent with the
                // Rack Bottom, then the Rack Bottom itself; b is whichever Rack Bottom the tag
                // lookup returns.
                if (words[0] == "pot") Engine.Contact(a, b.transform.parent.FindChild("Rack").gameObject);
                Engine.Contact(a, b);
                Engine.Frame();
                return null;
            case "screen":
                if (words.Length != 1) return "screen takes nothing";
                Show();
                return null;
        }
        return Help;
    }

    /// <summary>
    /// InvariantCulture keeps "0.5" valid whatever the locale; NaN marks a word that is not a
    /// number.
    /// </summary>
    static float Number(string word)
    {
        float value;
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : float.NaN;
    }

    static GameObject Ball(string name)
    {
        // The potted-ball icons are also named "1" to "15", so the layer test keeps this lookup to
        // real balls.
        return Engine.Live().FirstOrDefault(g => g.name == name && g.layer == LayerMask.NameToLayer("Balls"));
    }

    static Vector2? Find(string name)
    {
        // Only live objects are searched, and the first one with that name whose GUIElement is
        // enabled wins.
        GUIElement element = Engine.Live().Where(g => g.name == name)
            .Select(g => g.GetComponent<GUIElement>()).FirstOrDefault(e => e != null && e.enabled);
        return element == null ? (Vector2?)null : Centre(element);
    }

    static Vector2 Centre(GUIElement element)
    {
        Rect r = element.ScreenRect;
        // The centre of the element's screen rectangle, rounded to whole pixels: x 100 and width
        // 261 give 230.5, which Math.Round's round-half-to-even turns into 230.
        return new Vector2((float)Math.Round(r.x + r.width / 2), (float)Math.Round(r.y + r.height / 2));
    }

    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (GameObject go in Engine.Live())
        {
            GUIText text = go.GetComponent<GUIText>();
            if (text != null && text.enabled) Console.WriteLine("  text    " + go.name + ": " + text.text);
        }
        foreach (string label in Engine.Labels) Console.WriteLine("  label   " + label);
        foreach (GameObject go in Engine.Live())
        {
            GUITexture texture = go.GetComponent<GUITexture>();
            if (texture == null || !texture.enabled) continue;
            Vector2 at = Centre(texture);
            Console.WriteLine("  texture " + go.name + " at " + at.x + "," + at.y
                + (texture.Tinted ? " tint " + texture.color : ""));
        }
        foreach (GameObject go in Engine.Live().Where(g => g.layer == LayerMask.NameToLayer("Balls")))
            Console.WriteLine("  ball    " + go.name + " at " + go.transform.position);
    }
}
