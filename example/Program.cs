// The host's part: builds the scenes (Scenes.cs), loads the menu and runs frames on scripted input.
// Input comes from a file named on the command line, or from the lines given after "--" one per argument.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string[] lines = args.Length == 1 && File.Exists(args[0]) ? File.ReadAllLines(args[0]) : args;
        Scenes.Register();
        Host.LoadScene(Scenes.Menu);
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            Run(line);
            if (Host.QuitRequested)
                break;
        }
        return 0;
    }

    /// One input line: key NAME down|up, axis NAME VALUE, click OBJECT [N-th match from 0], use OBJECT, wait FRAMES, seconds S,
    /// focus on|off, screen.
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "key":
                Input.Hold(w[1], w[2] == "down");
                Host.Step();
                break;
            case "axis":
                Input.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), float.Parse(w[w.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                Button button = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == w[1] && b.isActiveAndEnabled)
                    .Skip(w.Length > 2 ? int.Parse(w[2]) : 0).FirstOrDefault();
                if (button == null || !button.Press())
                    Console.WriteLine("  (no active button " + w[1] + ")");
                Host.Step();
                break;
            case "use":
                GameObject target = GameObject.Find(w[1]);
                Vector3 p = target && Camera.main ? Camera.main.WorldToScreenPoint(target.transform.position) : Vector3.zero;
                GUI.Click(p.x, UnityEngine.Screen.height - p.y);
                Host.Step();
                break;
            case "wait":
                Host.Step(int.Parse(w[1]));
                break;
            case "seconds":
                Host.RunSeconds(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "focus":
                Host.Broadcast("OnApplicationPause", w[1] == "off");
                Host.Step();
                break;
            case "screen":
                Console.WriteLine(Shown());
                break;
            default:
                Console.WriteLine("  (unknown input: " + line + ")");
                break;
        }
    }

    /// What the screen shows: the active texts, images and buttons.
    public static string Shown()
    {
        var shown = UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => g.isActiveAndEnabled);
        var toggles = UnityEngine.Object.FindObjectsOfType<Toggle>().Where(t => t.isActiveAndEnabled)
            .Select(t => "  toggle " + t.name + ": " + (t.isOn ? "on" : "off"));
        return "  [scene " + Application.loadedLevelName + "]\n" + string.Join("\n", toggles.Concat(shown.Select(g =>
            g is Text t ? "  text " + g.name + ": " + t.text.Replace("\n", " / ")
            : g.GetComponent<Button>() ? "  button " + g.name
            : g is Image i && i.sprite ? "  image " + g.name + " (" + i.sprite.name + ")" : "  image " + g.name)));
    }
}
