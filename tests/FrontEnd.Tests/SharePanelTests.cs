/*
 * Runs SharePanel from its entry point with a command script and launch options, then checks the
 * transcript it prints. Each test reads startup output from Start and the output of the nth script
 * command from the index n. The first class covers the visible panel, the launch request a tap on
 * the Bluetooth target sends, and the four ways to close. The second covers a request with no file
 * and a device without the Bluetooth app.
 */
namespace FrontEnd.Tests;

/// <summary>SharePanel: the share sheet started from Program.Main with the files to share.</summary>
public class SharePanelJobs
{
    /// <summary>
    /// Extra-data key that carries the file paths, both in the options the panel is started with
    /// and in the multi_share launch it sends.
    /// </summary>
    const string PathKey = "http://tizen.org/appcontrol/data/path";

    /// <summary>
    /// The launch options become the request the panel is started with.
    /// </summary>
    internal static Transcript Run(string script, params string[] launch) => Transcript.Run("SharePanel", "SharePanel", script, launch);

    [Fact]
    public void ThePanelShowsItsTitleCloseButtonAndTheBluetoothTarget()
    {
        string start = Run("quit", "--uri", "/media/a.jpg").Start;
        Assert.Contains("[window] SharePanel: transparent", start);
        Assert.Contains("TextLabel \"Share\"", start);
        Assert.Contains("Button \"close.png\"", start);
        // The label sits on the next, deeper-indented line, so it is nested inside the target
        // button.
        Assert.Contains("Button \"ug-bluetooth-efl.png\"\n          TextLabel \"Bluetooth\"", start);
    }

    [Fact]
    public void TappingTheTargetSharesOneFileByUriAndExits()
    {
        var run = Run("tap ug-bluetooth-efl.png; key A", "--uri", "/media/a.jpg");
        Assert.Contains("[launch] ug-bluetooth-efl operation=http://tizen.org/appcontrol/operation/share uri=/media/a.jpg\n", run[1]);
        // A count of one means "key A" never ran, so the panel exited straight after sending the
        // launch.
        Assert.Equal(1, run.Commands);
    }

    [Fact]
    public void APathListOfOneFileIsSharedAsOneFileByItsUri()
    {
        var run = Run("tap ug-bluetooth-efl.png", "--extra-list", $"{PathKey}=/media/a.jpg");
        // A path list with one entry is sent in the single-file form, as a uri, not as a path
        // list.
        Assert.Contains("[launch] ug-bluetooth-efl operation=http://tizen.org/appcontrol/operation/share uri=/media/a.jpg\n", run[1]);
    }

    [Fact]
    public void TappingTheTargetSharesSeveralFilesByPathList()
    {
        var run = Run("tap ug-bluetooth-efl.png", "--extra-list", $"{PathKey}=/media/a.jpg,/media/b.jpg");
        Assert.Contains($"[launch] ug-bluetooth-efl operation=http://tizen.org/appcontrol/operation/multi_share {PathKey}=/media/a.jpg,/media/b.jpg\n", run[1]);
    }

    [Fact]
    public void TheCloseButtonATapOutsideTheBackKeyOrEscapeExit()
    {
        // "tap View" hits the panel's background rather than its buttons, which counts as a tap
        // outside.
        foreach (var exit in new[] { "tap close.png", "tap View", "key XF86Back", "key Escape" })
        {
            var run = Run(exit + "; key A", "--uri", "/media/a.jpg");
            Assert.DoesNotContain("[launch]", run.All);
            Assert.Equal(1, run.Commands);
        }
    }
}

/// <summary>SharePanel: the choice between share and multi_share.</summary>
public class SharePanelRules
{
    [Fact]
    public void WithNoFileTheRequestIsAShareWithAnEmptyPathList()
    {
        var run = SharePanelJobs.Run("tap ug-bluetooth-efl.png");
        // The path key is still sent, with an empty value after the equals sign.
        Assert.Contains("[launch] ug-bluetooth-efl operation=http://tizen.org/appcontrol/operation/share http://tizen.org/appcontrol/data/path=\n", run[1]);
    }

    [Fact]
    public void WithoutTheBluetoothAppThePanelShowsNoTargetAndStillCloses()
    {
        // Replaces apps.json with a list that lacks the Bluetooth app, so its target button is
        // never built.
        var run = Transcript.RunIn(Transcript.DataFolder(new() { ["apps.json"] = Transcript.AppsWithout("ug-bluetooth-efl") }),
            "SharePanel", "SharePanel", "tap close.png; key A", "--uri", "/media/a.jpg");
        Assert.Contains("TextLabel \"Share\"", run.Start);
        Assert.DoesNotContain("ug-bluetooth-efl.png", run.Start);
        Assert.Equal(1, run.Commands);
    }
}
