/*
 * Runs VolumeApp from its entry point and checks its window calls, audio writes and view dumps as
 * keys, requests, sliding, touches and outside level changes reach it. The jobs can swap data
 * files, such as audio.json, per run. The rules class builds MainView in process and reaches the
 * slider and icon by their child positions to check icon bands and key limits. It also checks that
 * the echo of the app's own write is ignored. A two-second hide timer, restarted by input, lowers
 * the overlay.
 */
using Tizen.UI;
using Tizen.UI.Layouts;
using VolumeApp.Views;

namespace FrontEnd.Tests;

/// <summary>VolumeApp: the overlay started from Program.Main and driven by commands (the audio level starts at
/// 7 of 15 in stubs/data/audio.json).</summary>
public class VolumeAppJobs
{
    /// <summary>A run with the stand-in data files named by <paramref name="data"/> replaced.</summary>
    internal static Transcript Run(string script, Dictionary<string, string> data = null) =>
        Transcript.RunIn(Transcript.DataFolder(data), "VolumeApp", "VolumeApp", script);

    /// <summary>
    /// Prefix of every window call VolumeApp prints.
    /// </summary>
    const string WindowCall = "[window] VolumeApp: ";

    [Fact]
    public void StartMakesTheWindowTransparentGrabsTheKeysPlacesItAndHidesIt()
    {
        string start = Run("quit").Start;
        string[] expected =
        [
            "transparent", "key 200 grabbed shared", "key 201 grabbed shared", "moved to 1760,320",
            "resized to 80x440", "hidden",
        ];
        // Startup prints only window calls, in this order, and ends with the overlay hidden.
        Assert.Equal(expected.Select(line => WindowCall + line), start.Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void EndingTheAppUngrabsBothVolumeKeys()
    {
        // Index 1 is the output of "quit", the only command.
        Assert.Equal([WindowCall + "key 200 ungrabbed", WindowCall + "key 201 ungrabbed"], Run("quit")[1].Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void OnlyALaterAppControlShowsTheOverlayAndRestartsTheHideTimer()
    {
        // The launch request does not show the overlay; the one at step 1 does. The second at 1000
        // ms restarts the timer, so 2500 ms in (1500 after it) nothing is lowered. At 2100 ms
        // after the restart, step 5 lowers the overlay, where an unrestarted timer would have
        // fired in step 4.
        var run = Run("appcontrol; wait 1000; appcontrol; wait 1500; wait 600");
        Assert.DoesNotContain("shown", run.Start);
        Assert.Contains(WindowCall + "shown\n" + WindowCall + "raised", run[1]);
        Assert.Contains("Label \"7\"", run[1]);
        Assert.DoesNotContain("lowered", run[2] + run[3] + run[4]);
        Assert.Contains(WindowCall + "lowered", run[5]);
    }

    [Fact]
    public void VolumeKeysStepTheLevelAndShowTheOverlay()
    {
        // From 7, raise writes 8, then lower writes 7 and 6. Each write is printed before the
        // window is raised and shown.
        var run = Run("key XF86AudioRaiseVolume; key XF86AudioLowerVolume; key XF86AudioLowerVolume");
        Assert.Contains("[audio] media level set to 8\n" + WindowCall + "raised\n" + WindowCall + "shown", run[1]);
        Assert.Contains("Label \"8\"", run[1]);
        Assert.Contains("VolumeSlider [value 8]", run[1]);
        Assert.Contains("[audio] media level set to 6", run[3]);
        Assert.Contains("Label \"6\"", run[3]);
    }

    [Fact]
    public void AnOutsideVolumeChangeMovesTheSliderAndIsWrittenBackOnce()
    {
        var run = Run("appcontrol; audio media 2");
        Assert.Contains("VolumeSlider [value 2]", run[2]);
        Assert.Contains("Label \"2\"", run[2]);
        Assert.Contains("ImageView \"Volume_1-33.png\"", run[2]);
        // The slider, label and icon (2 is in the 1 to 33 band) follow the outside level. Exactly
        // one audio line means the change is written back once.
        Assert.Single(run[2].Split('\n'), line => line.StartsWith("[audio]"));
    }

    [Fact]
    public void SlidingSetsTheLevelAndHoldsTheOverlayUntilTheSlideEnds()
    {
        // The slide in step 3 holds the overlay open. Lowering happens only 2100 ms after the
        // slide, not at 1000, so the timer counts from the end of the slide.
        var run = Run("appcontrol; wait 1500; slide VolumeSlider 12; wait 1000; wait 1100");
        Assert.Contains("[audio] media level set to 12", run[3]);
        Assert.Contains("ImageView \"Volume_67-100.png\"", run[3]);
        Assert.DoesNotContain("lowered", run[4]);
        Assert.Contains(WindowCall + "lowered", run[5]);
    }

    [Fact]
    public void ATouchOnTheOverlayHoldsItOpenAndATouchOutsideLowersIt()
    {
        // Tapping the label at 1500 ms restarts the timer, so it is still open 1000 ms later. The
        // tap on the window outside lowers it at once.
        var run = Run("appcontrol; wait 1500; tap 7; wait 1000; tap VolumeApp");
        Assert.DoesNotContain("lowered", run[3] + run[4]);
        Assert.Contains(WindowCall + "lowered", run[5]);
    }

    [Fact]
    public void TwoSecondsWithoutInputLowerTheOverlay()
    {
        var run = Run("appcontrol; wait 1900; wait 200");
        Assert.DoesNotContain("lowered", run[2]);
        Assert.Contains(WindowCall + "lowered", run[3]);
        // The view dump marks the window itself as lowered.
        Assert.Contains("Window \"VolumeApp\" [lowered]", run[3]);
    }
}

/// <summary>VolumeApp: the rules the jobs rest on, through MainView in process.</summary>
public class VolumeAppRules
{
    readonly MainView view;
    readonly VolumeSlider slider;
    readonly ImageView icon;

    public VolumeAppRules()
    {
        _ = new VolumeApp.Program();
        view = new MainView();
        // The casts depend on the child order: the Grid is the view's second child, with the
        // slider and icon at positions 1 and 2 inside it.
        var content = (Grid)view.Children[1];
        slider = (VolumeSlider)content.Children[1];
        icon = (ImageView)content.Children[2];
    }

    [Fact]
    public void TheIconFollowsTheBandsOfTheMaximumLevel()
    {
        string IconAt(int level)
        {
            // Setting the value updates the icon at once. With a maximum of 15, the bands switch
            // between 4 and 5 and between 9 and 10, and 0 is mute.
            slider.Value = level;
            return Path.GetFileName(icon.ResourceUrl);
        }
        Assert.Equal("Mute_icon.png", IconAt(0));
        Assert.Equal("Volume_1-33.png", IconAt(1));
        Assert.Equal("Volume_1-33.png", IconAt(4));
        Assert.Equal("Volume_34-66.png", IconAt(5));
        Assert.Equal("Volume_34-66.png", IconAt(9));
        Assert.Equal("Volume_67-100.png", IconAt(10));
        Assert.Equal("Volume_67-100.png", IconAt(15));
    }

    [Fact]
    public void KeysStayWithinZeroAndTheMaximumLevelAndDoNothingWhileTheSliderIsDisabled()
    {
        // With a maximum of 20 in audio.json, raising from 15 writes 16, so the cap comes from the
        // data, not a fixed 15.
        var above15 = VolumeAppJobs.Run("key XF86AudioRaiseVolume", new() { ["audio.json"] = "{ \"Media\": { \"level\": 15, \"max\": 20 } }" });
        Assert.Contains("[audio] media level set to 16", above15[1]);
        slider.Value = 15;
        view.IncreaseSliderValue();
        Assert.Equal(15, slider.Value);
        slider.Value = 0;
        view.DecreaseSliderValue();
        Assert.Equal(0, slider.Value);
        // A disabled slider makes both key methods do nothing.
        slider.IsEnabled = false;
        view.IncreaseSliderValue();
        Assert.Equal(0, slider.Value);
    }

    [Fact]
    public void TheEchoOfTheAppsOwnWriteIsSkippedSoTheNextOutsideChangeIsFollowed()
    {
        // The raise key writes 8, and the echo of that write is skipped. The outside changes to 2
        // and then 4 are both followed, each written back once.
        var run = Transcript.Run("VolumeApp", "VolumeApp", "key XF86AudioRaiseVolume; audio media 2; audio media 4");
        Assert.Contains("VolumeSlider [value 2]", run[2]);
        Assert.Contains("VolumeSlider [value 4]", run[3]);
        Assert.Single(run[3].Split('\n'), line => line.StartsWith("[audio]"));
    }
}
