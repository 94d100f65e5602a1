using System.Diagnostics;

namespace FrontEnd.Tests;

/// <summary>
/// What a program printed on standard output when started from its part's build output with launch options and a
/// command script: Start is what it printed before the first command, this[i] what it printed after command i.
/// </summary>
public class Transcript
{
    readonly List<string> blocks = new() { "" };

    Transcript(string output, string log)
    {
        Log = log;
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

    public static Transcript Run(string part, string program, string script, params string[] launch)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Path.Combine(Root, part),
        };
        info.ArgumentList.Add(Path.Combine(Root, part, "bin", Configuration, "net10.0", program + ".dll"));
        foreach (var arg in launch)
            info.ArgumentList.Add(arg);
        using var process = Process.Start(info)!;
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(script.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(60_000))
            process.Kill();
        Assert.True(process.ExitCode == 0, $"{program} exited with {process.ExitCode}:\n{error.Result}");
        return new Transcript(output, error.Result);
    }

    static string Root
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
