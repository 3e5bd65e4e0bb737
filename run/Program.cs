// The engine's part: loads the scene, runs the frames and takes typed touches and keys, one
// command a line (README lists them); `show` prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using StandIn;

/// <summary>
/// Drives the game from standard input: once the scene is built and one frame has run, it prints
/// ready, then reads one command per line, carries it out and prints any error from it as an error
/// line before going on. Find picks objects by the tail of their hierarchy path for the touch and
/// slider commands, Show renders the active objects' state as text, and Print reports and empties
/// the engine's sound and event logs.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Invariant culture on this thread and on threads started later, so float.Parse of
        // arguments and the number formats in Show use a period as the decimal separator.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The seed is the word after --seed; a trailing --seed with nothing after it is ignored,
        // and a non-integer seed throws here, outside the loop's error handling, ending the run.
        int seedAt = Array.IndexOf(args, "--seed");
        if (seedAt >= 0 && seedAt + 1 < args.Length)
        {
            UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
        }
        SceneBuilder.Build();
        Engine.Frame();
        Console.WriteLine("ready");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces do no harm and a blank line gives no
            // words and is skipped.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                continue;
            }
            try
            {
                // Any exception is printed and the next line is read, including the index error a
                // command raises when it lacks an argument, such as a bare tap.
                Execute(w);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // Input ran out without a quit request, so the same Application.Quit call the quit command
        // makes is issued here.
        if (!Engine.QuitRequested)
        {
            Application.Quit();
        }
        return 0;
    }

    //------------------------------------------------
    // One typed command
    //------------------------------------------------
    public static void Execute(string[] w)
    {
        // w[0] is the command and w[1], w[2] its arguments. The commands that act on the scene run
        // one frame straight after, while show, sounds and events only read state.
        switch (w[0])
        {
            case "tap": Engine.Tap(Find(w[1])); Engine.Frame(); break;
            case "swipe": Engine.Drag(Find(w[1]), float.Parse(w[2])); Engine.Frame(); break;
            case "key":
                if (w[1] != "escape") throw new ArgumentException("unknown key " + w[1]);
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "slider": Find(w[1]).GetComponent<Slider>().value = float.Parse(w[2]); Engine.Frame(); break;
            case "wait": Engine.Run(float.Parse(w[1])); break;
            case "show": Console.Write(Show()); break;
            case "sounds": Print("sounds", Engine.Sounds); break;
            case "events": Print("events", Engine.Events); break;
            case "quit": Application.Quit(); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    private static void Print(string title, List<string> list)
    {
        Console.WriteLine(title + ": " + (list.Count == 0 ? "(none)" : string.Join(", ", list)));
        // Clearing the engine's own list means each sounds or events command reports only what was
        // logged since the previous one.
        list.Clear();
    }

    //------------------------------------------------
    // The first active object whose name or path end fits
    //------------------------------------------------
    public static GameObject Find(string name)
    {
        foreach (GameObject go in Engine.Objects)
        {
            // A slash before both sides makes the name match whole path segments: Button does not
            // match a path ending /GI_PlayButton, and a name with slashes, such as
            // GI_ChapterTop/GI_TapForeDisabler, tells apart objects that share a last name. The
            // first active match in Engine.Objects order wins.
            if (go.activeInHierarchy && ("/" + PathOf(go)).EndsWith("/" + name))
            {
                return go;
            }
        }
        throw new ArgumentException("no active object " + name);
    }

    private static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    //------------------------------------------------
    // The screen: popups, texts, bit panel, balls
    //------------------------------------------------
    public static string Show()
    {
        List<string> lines = new List<string>();
        // One snapshot of active objects serves all three passes, so the output is grouped:
        // popups, sliders and the chapter panel first, then texts, then the bit panel and balls.
        List<GameObject> all = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (GameObject go in all)
        {
            // The popup canvas, the info canvas and the power-up canvas are each a popup manager
            PopupManager pm = go.GetComponent<PopupManager>();
            if (pm != null && pm.GL_PopupType != POPUP_TYPE.NONE) lines.Add("popup: " + pm.GL_PopupType);
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) lines.Add("slider " + go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
            SwipeController swipe = go.GetComponent<SwipeController>();
            if (swipe != null && swipe.GI_ScrollTop.childCount > 0)
            {
                // The chapter page the scroll rests on (pages are 920 pixels apart)
                int page = Mathf.Clamp((int)Math.Round(-swipe.GI_ScrollTop.localPosition.x / 920f), 0, swipe.GI_ScrollTop.childCount - 1);
                lines.Add("chapter panel: " + swipe.GI_ScrollTop.GetChild(page).name + " (" + (page + 1) + " of " + swipe.GI_ScrollTop.childCount + ")");
            }
        }
        foreach (GameObject go in all)
        {
            Text text = go.GetComponent<Text>();
            // Disabled Text components and empty strings are left out; line breaks become " / " so
            // each text stays on one output line.
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                lines.Add("text " + go.name + ": " + text.text.Replace("\n", " / "));
            }
        }
        foreach (GameObject go in all)
        {
            BitPanelController panel = go.GetComponent<BitPanelController>();
            if (panel != null)
            {
                lines.Add("bit panel: " + panel.GL_BitCount + " bits, sum " + panel.GL_Sum);
            }
            BitBallController ball = go.GetComponent<BitBallController>();
            if (ball != null)
            {
                Vector3 p = ball.transform.position;
                lines.Add(string.Format("ball {0}: number {1} at ({2:F1}, {3:F1}) visible {4} locked {5}", go.name, ball.GL_BallNumber, p.x, p.y, ball.GL_Visible, ball.GL_LockOn));
            }
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }
}
