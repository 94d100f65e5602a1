using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace FrontEnd.Tests;

/// <summary>
/// What a program printed on standard output when started from its part's build output with launch options and a
/// command script: Start is what it printed before the first command, this[i] what it printed after command i.
/// </summary>
public class Transcript
{
    readonly List<string> blocks = new() { "" };

    Transcript(string output, string log, List<string> bus)
    {
        Log = log;
        Bus = bus;
        foreach (var line in output.Split('\n'))
        {
            if (line.StartsWith("> "))
                blocks.Add("");
            else
                blocks[^1] += line + "\n";
        }
    }

    public string Start => blocks[0];
    public string this[int command] => blocks[command];
    public string All => string.Concat(blocks);

    /// <summary>What the program logged on standard error.</summary>
    public string Log { get; }

    /// <summary>How many commands the program read before it ended.</summary>
    public int Commands => blocks.Count - 1;

    /// <summary>The method calls and signals the program sent on the session bus, one a line, such as
    /// "call org.projectx.bt /org/bluez/agent org.bluez.Agent1.ReplyPinCode(0, "1234")".</summary>
    public List<string> Bus { get; }

    public static Transcript Run(string part, string program, string script, params string[] launch) =>
        Launch(part, program, script, launch, false, DataFolder());

    /// <summary>Runs the program on the device state in <paramref name="folder"/> (see DataFolder), which runs may
    /// share: what one changes, the next finds.</summary>
    public static Transcript RunIn(string folder, string part, string program, string script, params string[] launch) =>
        Launch(part, program, script, launch, false, folder);

    /// <summary>Runs a settings gadget under SettingsHost, opened at a menu path, with the stand-in data files named
    /// by <paramref name="data"/> replaced.</summary>
    public static Transcript RunGadget(string part, string gadget, string open, string script, Dictionary<string, string> data = null) =>
        Launch(Host, "SettingsHost", script, [Path.Combine(Output(part), gadget + ".dll"), "--open", open], false, DataFolder(data));

    /// <summary>Runs several settings gadgets, each given by its part and assembly name, under SettingsHost.</summary>
    public static Transcript RunGadgets(string open, string script, params (string Part, string Gadget)[] gadgets) =>
        Launch(Host, "SettingsHost", script,
            [.. gadgets.Select(g => Path.Combine(Output(g.Part), g.Gadget + ".dll")), "--open", open], false, DataFolder());

    /// <summary>Runs the program on a session bus of its own, with a bus monitor beside it, and with the stand-in data
    /// files named by <paramref name="data"/> replaced.</summary>
    public static Transcript RunOnBus(string part, string program, string script, Dictionary<string, string> data, params string[] launch) =>
        Launch(part, program, script, launch, true, DataFolder(data));

    const string Host = "stubs/SettingCore/SettingsHost";

    /// <summary>The device state that the build ships, which every program's stub-data/ copies.</summary>
    internal static string DeviceState => Path.Combine(Root, "stubs", "data");

    /// <summary>A new copy of the device state that the build ships, with the files named by <paramref name="data"/>
    /// replaced: each run starts from its own, unless runs are given one to share.</summary>
    public static string DataFolder(Dictionary<string, string> data = null)
    {
        string source = DeviceState, folder = Directory.CreateTempSubdirectory("stub-data").FullName;
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
            File.Copy(file, copy);
        }
        foreach (var (file, content) in data ?? new())
            File.WriteAllText(Path.Combine(folder, file), content);
        return folder;
    }

    static Transcript Launch(string part, string program, string script, string[] launch, bool onBus, string folder)
    {
        string output = Output(part);
        string monitor = Path.GetTempFileName();
        var info = new ProcessStartInfo(onBus ? "dbus-run-session" : "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Path.Combine(Root, part),
        };
        if (onBus)
        {
            // The monitor is up (it has printed its first line) before the program starts. Once the program has ended,
            // a marker signal is sent on the bus: when the monitor has logged it, it has logged all the program sent.
            string shell = "f=$1; shift; dbus-monitor --session > \"$f\" 2>/dev/null & m=$!; until [ -s \"$f\" ]; do sleep 0.05; done; " +
                $"dotnet \"$@\"; s=$?; dbus-send --session --type=signal / {Marker}.Done; i=0; " +
                $"until grep -q 'interface={Marker};' \"$f\" || [ $i -ge 100 ]; do sleep 0.05; i=$((i+1)); done; kill $m; exit $s";
            foreach (var arg in new[] { "--", "sh", "-c", shell, "sh", monitor })
                info.ArgumentList.Add(arg);
        }
        info.ArgumentList.Add(Path.Combine(output, program + ".dll"));
        foreach (var arg in launch)
            info.ArgumentList.Add(arg);
        info.Environment["TIZEN_STUB_DATA"] = folder;
        using var process = Process.Start(info)!;
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(script.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        string printed = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(60_000))
            process.Kill(true);
        Assert.True(process.ExitCode == 0, $"{program} exited with {process.ExitCode}:\n{error.Result}");
        var bus = onBus ? BusMessages(File.ReadAllText(monitor)) : new List<string>();
        File.Delete(monitor);
        return new Transcript(printed, error.Result, bus);
    }

    /// <summary>The interface of the signal that marks the end of a program's bus traffic.</summary>
    const string Marker = "org.frontend.Tests";

    /// <summary>The calls and signals in a dbus-monitor log, leaving out the bus's own and the marker.</summary>
    static List<string> BusMessages(string log)
    {
        var messages = new List<string>();
        foreach (Match message in Regex.Matches(log,
            @"^(method call|signal) .*?(?:destination=(\S+) )?serial=\d+ path=([^;]+); interface=([^;]+); member=(\S+)\n((?:   .*\n)*)", RegexOptions.Multiline))
        {
            if (message.Groups[4].Value is "org.freedesktop.DBus" or Marker)
                continue;
            var args = Regex.Matches(message.Groups[6].Value, @"^   \S+ (.*)$", RegexOptions.Multiline).Select(a => a.Groups[1].Value);
            string kind = message.Groups[1].Value == "signal" ? "signal" : "call " + message.Groups[2].Value;
            messages.Add($"{kind} {message.Groups[3].Value} {message.Groups[4].Value}.{message.Groups[5].Value}({string.Join(", ", args)})");
        }
        return messages;
    }

    /// <summary>The installed applications of the device state (apps.json) without the package of that id.</summary>
    public static string AppsWithout(string package)
    {
        var apps = JsonNode.Parse(File.ReadAllText(Path.Combine(DeviceState, "apps.json")));
        var packages = apps["packages"].AsArray();
        packages.Remove(packages.Single(p => (string)p["id"] == package));
        return apps.ToJsonString();
    }

    static string Output(string part) => Path.Combine(Root, part, "bin", Configuration, "net10.0");

    internal static string Root
    {
        get
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "FrontEnd.slnx")))
                folder = folder.Parent!;
            return folder.FullName;
        }
    }

    /// <summary>The build configuration the tests were built in, and with them the parts (bin/CONFIG/net10.0/).</summary>
    static string Configuration => new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
}
