// The start: builds the scene, runs the frame loop at real speed and takes the host's part of a phone
// (taps, typing, the NFC reader, going to the background and back) from lines typed on standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using DigitsNFCToolkit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// State shared by Main's loop, Run and Step; only the reader thread touches lines from outside the
/// main thread.
/// </summary>
public static class Program
{
    /// <summary>
    /// 30 frames a second, so Step sleeps until about 0.0333 s have passed since the last frame.
    /// </summary>
    const double FrameTime = 1.0 / 30;

    /// <summary>
    /// Filled by the reader thread and drained by the main loop; BlockingCollection lets both sides
    /// use it at once.
    /// </summary>
    static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Wall time of the last Step, from which the next frame's delta is measured.
    /// </summary>
    static double lastFrame;
    /// <summary>
    /// Step keeps advancing lastFrame while this is set, so the first frame after resume gets a
    /// delta of about one frame, not the whole pause.
    /// </summary>
    static bool paused;
    /// <summary>
    /// Set by the quit command, by Application.QuitRequested, and by the "quit" the reader queues
    /// when input ends.
    /// </summary>
    static bool quitting;

    public static void Main(string[] args)
    {
        string server = null;
        // i + 1 < args.Length ignores a trailing "--server" with no value; if the flag repeats,
        // the last one wins.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server")
            {
                server = args[i + 1];
            }
        }
        Scene.Build(server);
        Application.QuitRequested += () => quitting = true;

        // Console.ReadLine blocks, so it runs on its own thread and frames keep running while no
        // line arrives.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        });
        // A background thread still blocked in ReadLine does not keep the process alive once the
        // loop ends.
        reader.IsBackground = true;
        reader.Start();

        // Zero lets the first command be read at once; only a valid wait moves it later.
        double waitUntil = 0;
        while (!quitting)
        {
            // TryTake does not block and takes at most one command, so a Step runs between two
            // queued commands. Example: "wait 2" at 5 s sets waitUntil to 7, and about 60 frames
            // run before the next command is read.
            if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out string line))
            {
                waitUntil = Run(line.Trim());
            }
            Step();
        }
        EngineLoop.SendApplicationMessage("OnApplicationQuit");
    }

    // One frame, paced to the wall clock; no frame runs while the game is in the background.
    static void Step()
    {
        // Example: lastFrame 1.000 and now 1.010 give a wait of about 0.0233 s.
        double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
        if (wait > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        double now = clock.Elapsed.TotalSeconds;
        if (!paused)
        {
            // The delta is the real time elapsed and can exceed FrameTime when a command took
            // long.
            EngineLoop.Frame((float)(now - lastFrame));
        }
        lastFrame = now;
    }

    // Runs one command; returns the time before which the next command is not read.
    static double Run(string line)
    {
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is taken from the line, not from words, so inner spaces of a path or a typed text
        // survive; Main has already trimmed both ends.
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "":
                break;
            case "screen":
                Screen();
                break;
            case "click":
                if (!EventSystem.Click(rest))
                {
                    Console.WriteLine("nothing to click at " + rest);
                }
                break;
            case "tap":
                Tap(rest);
                break;
            case "type":
                // The first word of rest is the path, so a typed path cannot contain a space; the
                // text after it may be empty.
                int space = rest.IndexOf(' ');
                string path = space < 0 ? rest : rest.Substring(0, space);
                if (!EventSystem.Type(path, space < 0 ? "" : rest.Substring(space + 1)))
                {
                    Console.WriteLine("no input field at " + path);
                }
                break;
            // The last two words are the point and the words between are rejoined with single
            // spaces as the path, so a path may contain spaces; at least four words are needed.
            case "drag":
                if (words.Length < 4 || !float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    Console.WriteLine("usage: drag PATH X Y");
                }
                else if (!EventSystem.Drag(string.Join(" ", words, 1, words.Length - 3), new Vector2(x, y)))
                {
                    // No UI drag handler took the path, so the drag is played as a finger on the
                    // object.
                    FingerDrag(string.Join(" ", words, 1, words.Length - 3), new Vector3(x, y, 0f));
                }
                break;
            case "wait":
                if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                {
                    return clock.Elapsed.TotalSeconds + seconds;
                }
                Console.WriteLine("usage: wait SECONDS");
                break;
            case "nfc":
                NativeNFCManager.HoldTag(rest);
                break;
            case "pause":
                EngineLoop.SendApplicationMessage("OnApplicationFocus", false);
                EngineLoop.SendApplicationMessage("OnApplicationPause", true);
                paused = true;
                break;
            case "resume":
                paused = false;
                EngineLoop.SendApplicationMessage("OnApplicationPause", false);
                EngineLoop.SendApplicationMessage("OnApplicationFocus", true);
                break;
            case "quit":
                quitting = true;
                break;
            default:
                Console.WriteLine("commands: screen, click PATH, tap PATH, type PATH TEXT, drag PATH X Y, wait SECONDS, nfc TEXT, pause, resume, quit");
                break;
        }
        // Zero is never later than the clock, so the next command can be read at once.
        return 0;
    }

    // A finger on a world object: down for a frame, then up, at the object's point on the screen.
    static void Tap(string path)
    {
        GameObject go = EventSystem.FindPath(path);
        // Only an active object with a Collider can be tapped; the click command covers the UI.
        Collider collider = go == null || !go.activeInHierarchy ? null : go.GetComponent<Collider>();
        if (collider == null)
        {
            Console.WriteLine("nothing to tap at " + path);
            return;
        }
        Vector3 point = WorldPoint(go, collider);
        // The press lasts one frame; the release is seen in the main loop's next Step.
        Input.SetPointer(point, true);
        Step();
        Input.SetPointer(point, false);
    }

    static Vector3 WorldPoint(GameObject go, Collider collider)
    {
        // A box collider's center is added unrotated and unscaled to the position, then projected
        // through the game camera.
        Vector3 world = go.transform.position + (collider is BoxCollider box ? box.center : Vector3.zero);
        return GameRenderManager.Instance._gameCamera.WorldToScreenPoint(world);
    }

    // A finger pressed on an object that no UI drag handler takes (the apartment, a piece of furniture, a
    // mini-game's field), moved to the point over a second of frames, then lifted: a swipe, or a hold where the
    // point is the object's own.
    static void FingerDrag(string path, Vector3 to)
    {
        GameObject go = EventSystem.FindPath(path);
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine("nothing to drag at " + path);
            return;
        }
        Collider collider = go.GetComponent<Collider>();
        Transform root = go.transform;
        // The top root tells whether the object sits on one of the canvases, which the UI camera
        // shows.
        while (root.parent != null)
        {
            root = root.parent;
        }
        Vector3 from = collider != null ? WorldPoint(go, collider)
            : (Array.IndexOf(Scene.Canvases, root.name) >= 0 ? GameObject.Find("/UICamera").GetComponent<Camera>() : GameRenderManager.Instance._gameCamera)
                .WorldToScreenPoint(go.transform.position);
        const int frames = 30;
        // i runs 0..30, so 31 frames hold the finger down, the first at from and the last at to,
        // about one second in all.
        for (int i = 0; i <= frames; i++)
        {
            Input.SetPointer(Vector3.Lerp(from, to, (float)i / frames), true);
            Step();
        }
        Input.SetPointer(to, false);
    }

    // The name a path uses for a child: "Name#2" for the second of siblings with the same name.
    static string PathName(Transform child)
    {
        // Counts earlier siblings with the same name. Example: children A, B, A give the third the
        // name "A#2"; the first keeps "A".
        int n = 1;
        for (int i = 0; i < child.GetSiblingIndex(); i++)
        {
            n += child.parent.GetChild(i).name == child.name ? 1 : 0;
        }
        return n > 1 ? child.name + "#" + n : child.name;
    }

    // What a player sees: the panels on each canvas, the shown area and what can be tapped in it, money and clock.
    static void Screen()
    {
        foreach (string canvas in Scene.Canvases)
        {
            Console.WriteLine(canvas + ":");
            Transform root = GameObject.Find("/" + canvas).transform;
            for (int i = 0; i < root.childCount; i++)
            {
                var sb = new System.Text.StringBuilder();
                Transform panel = root.GetChild(i);
                // An inactive panel is not described; its inner objects are left out too.
                if (panel.gameObject.activeSelf)
                {
                    Describe(panel, canvas + "/" + panel.name, sb);
                }
                // An active panel with a UIBase is named even when it holds no control or text.
                if (sb.Length > 0 || (panel.gameObject.activeSelf && panel.GetComponent<UIBase>() != null))
                {
                    Console.WriteLine("  [" + panel.name + "]");
                    Console.Write(sb);
                }
            }
        }
        Apartment apartment = GameRenderManager.Instance._apartment;
        Console.WriteLine("area: " + (apartment.CurrentArea == null ? "none" : apartment.CurrentAreaType.ToString()));
        foreach (string root in new[] { "Apartment", "PoolManager" })
        {
            Tappable(GameObject.Find("/" + root).transform, root);
        }
        GameData game = GameManager.Instance.game;
        Console.WriteLine(game == null ? "no game loaded" : "money: " + game.Money + "  time: " + game._time.TimeString);
    }

    static void Describe(Transform t, string path, System.Text.StringBuilder sb)
    {
        // One object may give a control line and a text line; an input field wins over a button,
        // and a button over a drag.
        Text text = t.GetComponent<Text>();
        InputField input = t.GetComponent<InputField>();
        Selectable control = t.GetComponent<Selectable>();
        Vector3 p = GameObject.Find("/UICamera").GetComponent<Camera>().WorldToScreenPoint(t.position);
        // The screen point, where the views place it (most are laid out at the origin, and then it is left out).
        string at = Math.Round(p.x) == 0 && Math.Round(p.y) == 0 ? "" : " @" + Math.Round(p.x) + "," + Math.Round(p.y);
        if (input != null)
        {
            sb.AppendLine("    input  " + path + at + " = \"" + input.text + "\"" + (input.interactable ? "" : " (off)"));
        }
        else if (control is Button || control is Toggle || t.GetComponent<IPointerClickHandler>() != null)
        {
            // A click handler without a Selectable never shows "(off)".
            sb.AppendLine("    button " + path + at + (control == null || control.interactable ? "" : " (off)"));
        }
        else if (t.GetComponent<IBeginDragHandler>() != null)
        {
            sb.AppendLine("    drag   " + path + at);
        }
        if (text != null && text.text != "")
        {
            // Newlines are escaped so each entry stays on one output line.
            sb.AppendLine("    text   " + path + at + ": " + text.text.Replace("\n", "\\n"));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Describe(child, path + "/" + PathName(child), sb);
            }
        }
    }

    static void Tappable(Transform t, string path)
    {
        // An object inactive in the hierarchy hides its whole subtree.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        // Only objects with both a Collider, which Tap needs, and a GameRender, which reacts to
        // the tap, are listed.
        if (t.GetComponent<Collider>() != null && t.GetComponent<GameRender>() != null)
        {
            Vector3 p = WorldPoint(t.gameObject, t.GetComponent<Collider>());
            Console.WriteLine("  tap " + path + " @" + Math.Round(p.x) + "," + Math.Round(p.y));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Tappable(t.GetChild(i), path + "/" + PathName(t.GetChild(i)));
        }
    }
}
