// The start: builds the game's one scene (Scene.cs), runs its frames and plays the player's actions
// typed on standard input, one a line, until input ends. Usage: GameHost [Classic|ENDLESS|PvP] [SEED]
// (a seed makes the game's random choices repeat from run to run).
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Printed for any command word it doesn't know and for a known word with the wrong number of
    /// words after it.
    /// </summary>
    const string HELP = "commands: click NAME | wait SECONDS | move X Y | pause | resume | menu OBJECT ITEM | show";

    static int Main(string[] args)
    {
        ModeGame mode;
        int seed = 0;
        // No arguments means Classic. The mode is matched ignoring case, so "endless" works.
        // IsDefined rejects numeric text such as "7", which TryParse would accept as any integer.
        // A third argument or a seed that isn't an integer also gives the usage message and exit
        // code 2.
        if (args.Length > 2 || !Enum.TryParse(args.Length == 0 ? "Classic" : args[0], true, out mode) || !Enum.IsDefined(mode)
            || args.Length == 2 && !int.TryParse(args[1], out seed))
        {
            Console.Error.WriteLine("usage: GameHost [Classic|ENDLESS|PvP] [SEED]");
            return 2;
        }
        if (args.Length == 2)
        {
            // Seeded before the scene is built, so every random draw during loading and the first
            // frame already follows the seed.
            UnityEngine.Random.InitState(seed);
        }
        Scene scene = Scene.Build(mode);
        // Commands are echoed only when input comes from a file or pipe, so a transcript shows
        // each command above its output.
        bool echo = Console.IsInputRedirected;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped before echoing, so they never
            // appear in the output.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (echo)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                Execute(scene, line);
            }
            catch (Exception e)
            {
                // Any exception from one command, such as unparsable numbers or a path that finds
                // nothing, is printed and the loop goes on with the next line.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
        return 0;
    }

    static void Execute(Scene scene, string line)
    {
        // rest keeps everything after the first word with its inner spaces, so "click
        // PanelPause/BtnHome" passes "PanelPause/BtnHome" whole.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = w.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : string.Empty;
        // Each case is guarded by its word count; for example, a bare "wait" falls through to the
        // help line.
        switch (w[0])
        {
            case "click" when w.Length > 1:
                scene.Click(rest);
                break;
            case "wait" when w.Length == 2:
                // Invariant culture makes "0.5" parse with a dot whatever the machine's locale is.
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "move" when w.Length == 3:
                scene.Move(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
                break;
            case "pause" when w.Length == 1:
                scene.Pause(true);
                break;
            case "resume" when w.Length == 1:
                scene.Pause(false);
                break;
            case "menu" when w.Length > 2:
                // The word after "menu" is the object path and the rest is the item, which may
                // hold spaces: "menu Home Reset All" gives path "Home", item "Reset All".
                scene.Menu(w[1], rest.Substring(w[1].Length).Trim());
                break;
            case "show" when w.Length == 1:
                Console.Write(scene.Show());
                break;
            default:
                Console.WriteLine(HELP);
                break;
        }
    }
}
