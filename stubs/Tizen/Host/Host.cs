// Stand-in for the platform that starts a program and delivers its events: the host loop of DESIGN.md. It runs
// the application's lifecycle, reads one command a line from standard input, and after each command prints every
// shown window as a tree. Calls that leave the app are printed by the stand-ins themselves through Report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.Multimedia;

namespace Tizen.Stubs
{
    internal static class Host
    {
        /// <summary>The commands of the stand-in services, by their first word.</summary>
        static readonly Dictionary<string, Func<string[], Action>> services = new()
        {
            ["audio"] = AudioManager.ParseCommand,
            ["vconf"] = ParseVconf,
            ["window"] = ParseWindow,
            ["wifi"] = Network.WiFi.WiFiManager.ParseCommand,
            ["wifidirect"] = Network.WiFiDirect.WiFiDirectManager.ParseCommand,
        };

        /// <summary>Adds a command of a host program, such as SettingsHost's `back`.</summary>
        internal static void AddCommand(string word, Func<string[], Action> parse) => services[word] = parse;

        /// <summary>Prints a call that leaves the app for the platform, as "[service] what".</summary>
        internal static void Report(string service, string what) => Console.WriteLine($"[{service}] {what}");

        internal static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        internal static void Run(CoreApplication app, string[] args)
        {
            SynchronizationContext.SetSynchronizationContext(MainLoop.Instance);
            int window = Array.IndexOf(args, "--window");
            if (window >= 0 && window + 1 < args.Length)
            {
                var size = args[window + 1].Split('x').Select(int.Parse).ToArray();
                Screen.DefaultSize = (size[0], size[1]);
                args = args.Where((_, i) => i != window && i != window + 1).ToArray();
            }
            app.Create();
            app.ReceiveAppControl(ParseLaunch(args));
            app.Resume();
            MainLoop.Instance.RunPosted();
            Screen.Print();
            string line;
            while (!app.IsExiting && (line = Console.ReadLine()) != null)
            {
                var words = Split(line);
                if (words.Length == 0)
                    continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line.Trim());
                if (words[0] == "quit")
                    break;
                Execute(app, words);
                MainLoop.Instance.RunPosted();
                Screen.Print();
            }
            app.Terminate();
            MainLoop.Instance.RunPosted();
        }

        static void Execute(CoreApplication app, string[] words)
        {
            Action command;
            try
            {
                command = Parse(app, words);
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("host: " + e.Message);
                return;
            }
            command();
        }

        /// <summary>Reads a command's words, so that a mistyped command is refused before anything runs. A service's
        /// parser does the same with the words after its name.</summary>
        static Action Parse(CoreApplication app, string[] words)
        {
            string Arg(int i) => i < words.Length ? words[i] : throw new FormatException($"'{words[0]}' needs more words");
            float Float(int i) => float.Parse(Arg(i), CultureInfo.InvariantCulture);
            (IScreenWindow Window, IScreenView View) Target() =>
                Screen.Find(Arg(1)) ?? throw new FormatException($"no shown view is named '{words[1]}'");
            switch (words[0])
            {
                case "key":
                    string name = Arg(1);
                    return () => Screen.Key(name);
                case "tap":
                    // Each later name is looked for inside the view the one before it names.
                    var tapped = Target();
                    foreach (var inner in words.Skip(2))
                        tapped.View = Screen.FindIn(tapped.View, inner) ?? throw new FormatException($"no shown view in '{words[1]}' is named '{inner}'");
                    return () => Screen.Tap(tapped.Window, tapped.View);
                case "drag":
                    var dragged = Target();
                    float dx = Float(2), dy = Float(3);
                    return () => Screen.Drag(dragged.Window, dragged.View, dx, dy);
                case "slide":
                    var slid = Target();
                    if (slid.View is not IScreenSlider)
                        throw new FormatException($"'{words[1]}' is not a slider");
                    float value = Float(2);
                    return () => Screen.Slide(slid.Window, slid.View, value);
                case "type":
                    var field = Target().View as IScreenTextField ?? throw new FormatException($"'{words[1]}' is not a text field");
                    string typed = string.Join(" ", words.Skip(2));
                    return () => field.Type(typed);
                case "appcontrol":
                    var appControl = ParseLaunch(words.Skip(1).ToArray());
                    return () => app.ReceiveAppControl(appControl);
                case "wait":
                    int ms = int.Parse(Arg(1), CultureInfo.InvariantCulture);
                    return () => MainLoop.Instance.Wait(ms);
                default:
                    string[] rest = words.Skip(1).ToArray();
                    return services.TryGetValue(words[0], out var service)
                        ? service(rest)
                        : throw new FormatException($"unknown command '{words[0]}'");
            }
        }

        /// <summary>"vconf set KEY VALUE": a settings key changed outside the app; the key's callbacks run.</summary>
        static Action ParseVconf(string[] words) => words.Length == 3 && words[0] == "set"
            ? () => stub_vconf_change(words[1], words[2])
            : throw new FormatException("usage: vconf set KEY VALUE");

        [DllImport("libvconf.so.0")]
        static extern int stub_vconf_change(string key, string value);

        /// <summary>"window other-app": another application comes to the front and takes the focus; "window rotate
        /// ANGLE": the device turns, and the focused window with it, to 0, 90, 180 or 270 degrees.</summary>
        static Action ParseWindow(string[] words) => words switch
        {
            ["other-app"] => Screen.OtherApplicationInFront,
            ["rotate", var angle] when int.TryParse(angle, out int degrees) && degrees is 0 or 90 or 180 or 270 => () => Screen.Rotate(degrees),
            _ => throw new FormatException("usage: window other-app | window rotate 0|90|180|270"),
        };

        /// <summary>The launch options of DESIGN.md, as the app control they describe.</summary>
        internal static ReceivedAppControl ParseLaunch(string[] args)
        {
            var appControl = new ReceivedAppControl();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                string[] pair = value.Split('=', 2);
                switch (args[i])
                {
                    case "--operation": appControl.Operation = value; break;
                    case "--uri": appControl.Uri = value; break;
                    case "--mime": appControl.Mime = value; break;
                    case "--app-id": appControl.ApplicationId = value; break;
                    case "--caller": appControl.CallerApplicationId = value; break;
                    case "--extra": appControl.ExtraData.Add(pair[0], pair.Length > 1 ? pair[1] : ""); break;
                    case "--extra-list": appControl.ExtraData.Add(pair[0], pair.Length > 1 ? pair[1].Split(',') : Array.Empty<string>()); break;
                    default: throw new FormatException($"unknown launch option '{args[i]}'");
                }
            }
            return appControl;
        }

        /// <summary>Splits a command line into words; a word in double quotes may hold spaces.</summary>
        internal static string[] Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                        words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
                words.Add(word.ToString());
            return words.ToArray();
        }
    }
}
