/*
 * Runs the SettingAccessibility gadget under SettingsHost, opened at a chosen page. It checks the
 * widget tree the gadget renders and the [vconf], [tts-setting] and [settings] log lines that
 * taps, slides and back presses produce. SettingAccessibilityJobs works from the stock stub data.
 * SettingAccessibilityRules replaces stub files with its own tts.json or vconf.tsv to show how a
 * page reads them.
 */
namespace FrontEnd.Tests;

/// <summary>SettingAccessibility under SettingsHost, opened at TalkBack; the switches start from
/// stubs/data/vconf.tsv and the voices from stubs/data/tts.json (default Female en_US, speeds 1..15, normal 8).</summary>
public class SettingAccessibilityJobs
{
    /// <summary>
    /// data, when given, supplies stub file contents by file name; open names the page the host
    /// shows first.
    /// </summary>
    internal static Transcript Run(string script, Dictionary<string, string> data = null, string open = "TalkBack") =>
        Transcript.RunGadget("SettingAccessibility", "SettingAccessibility", open, script, data);

    /// <summary>
    /// Prefix of every accessibility key write as the log prints it.
    /// </summary>
    const string Key = "[vconf] db/setting/accessibility/";

    [Fact]
    public void TheTalkBackPageShowsItsRowsInOrder()
    {
        // The script only quits, so Start holds the page as first drawn.
        string start = Run("quit").Start;
        Assert.Contains("[settings] opened TalkBack: \"TalkBack\", icon accessibility-icon.svg #205493", start);
        string[] rows =
        [
            "SwitchListItem \"Screen reader (TTS)\"\n          Switch [off]",
            "TextLabel \"While screen reader is enabled",
            "TextListItem \"Voice type and language\"\n          TextLabel \"Female, en_US\"",
            "TextListItem \"Voice volume\" [disabled]\n          TextLabel \"75%\"",
            "SpeechRateRow\n          TextLabel \"Speech rate\"\n          Slider [value 8]",
            "SwitchListItem \"Keyboard feedback\"\n          TextLabel \"Keyboard input aloud\"\n          Switch [on]",
            "SwitchListItem \"Read usage hints aloud\"\n          Switch [on]",
            "SwitchListItem \"Vibration feedback\"\n          Switch [off]",
            "SwitchListItem \"Sound feedback\"\n          Switch [on]",
            "TextListItem \"Status bar information\"",
        ];
        // The rows appear in this order exactly when their positions, once sorted, equal the
        // positions as listed.
        Assert.Equal(rows.Select(r => start.IndexOf(r)).Order(), rows.Select(r => start.IndexOf(r)));
        // A missing row gives -1, which could still pass the order check if it came first, so
        // absence is tested on its own.
        Assert.DoesNotContain(-1, rows.Select(r => start.IndexOf(r)));
    }

    [Fact]
    public void EachSwitchWritesItsKey()
    {
        // Each tap flips one switch, and run[n] holds the write made by the nth tap. With stock
        // data, tts and haptic go from off to on, and the others go from on to off.
        var run = Run("tap \"Screen reader (TTS)\"; tap \"Keyboard feedback\"; tap \"Read usage hints aloud\"; " +
            "tap \"Vibration feedback\"; tap \"Sound feedback\"");
        Assert.Contains(Key + "tts set to true\n", run[1]);
        Assert.Contains(Key + "screen_reader/keyboard_feedback set to false\n", run[2]);
        Assert.Contains(Key + "screen_reader/description set to false\n", run[3]);
        Assert.Contains(Key + "screen_reader/haptic set to true\n", run[4]);
        Assert.Contains(Key + "screen_reader/sound_feedback set to false\n", run[5]);
        Assert.Contains("SwitchListItem \"Vibration feedback\"\n          Switch [on]", run[5]);
    }

    [Fact]
    public void SlidingTheSpeechRateSetsTheDefaultSpeed()
    {
        // The slider's value goes to the TTS engine as the default speed, and the slider shows the
        // new value.
        var run = Run("slide Slider 11");
        Assert.Contains("[tts-setting] default speed set to 11\n", run[1]);
        Assert.Contains("Slider [value 11]", run[1]);
    }

    [Fact]
    public void TheVoicePageListsEveryVoiceWithTheDefaultSelected()
    {
        // Every voice row is disabled, so tapping Male leaves it unselected.
        var run = Run("tap \"Voice type and language\"; tap \"Male, en_US\"");
        Assert.Contains("[settings] opened TalkBack.Language: \"Voice type and language\"", run[1]);
        Assert.Contains("RadioButtonListItem \"Female, en_US\" [disabled]\n          RadioButton [on] [disabled]\n" +
            "        RadioButtonListItem \"Male, en_US\" [disabled]\n          RadioButton [off] [disabled]\n" +
            "        RadioButtonListItem \"Female, ko_KR\" [disabled]\n          RadioButton [off] [disabled]\n" +
            "        RadioButtonListItem \"Auto, de_DE\" [disabled]\n          RadioButton [off] [disabled]\n", run[1]);
        Assert.Contains("RadioButtonListItem \"Male, en_US\" [disabled]\n          RadioButton [off] [disabled]", run[2]);
    }

    [Fact]
    public void TheStatusBarPageReadsAndWritesItsSixKeys()
    {
        // Each tap flips one status bar switch. The key names, signal_strenght included, are
        // matched as the log writes them.
        var run = Run("tap \"Status bar information\"; tap Time; tap Date; tap Battery; tap Signal; tap Bluetooth; tap Events");
        Assert.Contains("SwitchListItem \"Time\"\n          Switch [on]\n        SwitchListItem \"Date\"\n          Switch [off]\n" +
            "        SwitchListItem \"Battery\"\n          Switch [on]\n        SwitchListItem \"Signal\"\n          Switch [off]\n" +
            "        SwitchListItem \"Bluetooth\"\n          Switch [off]\n        SwitchListItem \"Events\"\n          Switch [off]\n", run[1]);
        string[] writes = ["time set to false", "date set to true", "battery set to false", "signal_strenght set to true",
            "bluetooth set to true", "missed_events set to true"];
        // The index is offset by 2 because run[1] is the tap that opened the page, so the first
        // switch tap is run[2].
        for (int i = 0; i < writes.Length; i++)
            Assert.Contains(Key + "tts/indicator/" + writes[i] + "\n", run[i + 2]);
    }

    [Fact]
    public void BackClosesASubPageThenTheTalkBackPageAndTheHost()
    {
        // The first back closes the status bar page and shows TalkBack again. The second closes
        // TalkBack and ends the host, so key A never runs.
        var run = Run("tap \"Status bar information\"; back; back; key A");
        Assert.Contains("[settings] closed TalkBack.StatusBar\n", run[2]);
        Assert.Contains("SwitchListItem \"Screen reader (TTS)\"", run[2]);
        Assert.Contains("[settings] closed TalkBack\n", run[3]);
        Assert.Equal(3, run.Commands);
    }

    [Fact]
    public void TheTalkBackPageStartsTheTtsSettingsWhenItOpensAndEndsThemWhenItCloses()
    {
        var run = Run("back");
        // TTS settings start before the page opens and end before it is closed.
        Assert.Contains("[tts-setting] initialized\n[settings] opened TalkBack:", run.Start);
        Assert.Contains("[tts-setting] finalized\n[settings] closed TalkBack\n", run[1]);
    }
}

/// <summary>SettingAccessibility: the rules the pages rest on.</summary>
public class SettingAccessibilityRules
{
    /// <summary>
    /// Builds a tts.json with one voice, which is also the default, and the given speed object.
    /// </summary>
    static string Tts(string defaultVoice, string speed) =>
        "{\"voices\": [" + defaultVoice + "], \"default\": " + defaultVoice + ", \"speed\": " + speed + "}";

    [Fact]
    public void TheDefaultVoiceShowsItsTypeByName()
    {
        foreach (var type in new[] { "Auto", "Male", "Child" })
        {
            // Each type appears by name beside the language.
            var run = SettingAccessibilityJobs.Run("quit", new()
            {
                ["tts.json"] = Tts($"{{\"language\": \"ko_KR\", \"voiceType\": \"{type}\"}}", "{\"min\": 1, \"normal\": 8, \"max\": 15}"),
            });
            Assert.Contains($"TextListItem \"Voice type and language\"\n          TextLabel \"{type}, ko_KR\"", run.Start);
        }
    }

    [Fact]
    public void TheSliderSpansTheEngineSpeedRangeAndStartsAtItsNormalSpeed()
    {
        // With a range of 5 to 20 and a normal speed of 10, the slider starts at 10. A slide to 20
        // is kept, 99 is written as 20, and 0 is written as 5, so values past the ends go to the
        // nearest end.
        var run = SettingAccessibilityJobs.Run("slide Slider 20; slide Slider 99; slide Slider 0", new()
        {
            ["tts.json"] = Tts("{\"language\": \"en_US\", \"voiceType\": \"Female\"}", "{\"min\": 5, \"normal\": 10, \"max\": 20}"),
        });
        Assert.Contains("Slider [value 10]", run.Start);
        Assert.Contains("[tts-setting] default speed set to 20\n", run[1]);
        Assert.Contains("[tts-setting] default speed set to 20\n", run[2]);
        Assert.Contains("[tts-setting] default speed set to 5\n", run[3]);
    }

    [Fact]
    public void EachRowReadsItsOwnKeyAndAKeyNeverSetReadsOff()
    {
        // Values alternate by index: tts 0, keyboard_feedback 1, description 0, haptic 1.
        // Sound_feedback and every indicator key but date are absent, and an absent key shows off.
        string[] keys = ["tts", "screen_reader/keyboard_feedback", "screen_reader/description", "screen_reader/haptic"];
        var run = SettingAccessibilityJobs.Run("tap \"Status bar information\"", new()
        {
            ["vconf.tsv"] = string.Concat(keys.Select((k, i) => $"db/setting/accessibility/{k}\t{i % 2}\n")) +
                "db/setting/accessibility/tts/indicator/date\t1\n",
        });
        Assert.Contains("SwitchListItem \"Screen reader (TTS)\"\n          Switch [off]", run.Start);
        Assert.Contains("SwitchListItem \"Keyboard feedback\"\n          TextLabel \"Keyboard input aloud\"\n          Switch [on]", run.Start);
        Assert.Contains("SwitchListItem \"Read usage hints aloud\"\n          Switch [off]", run.Start);
        Assert.Contains("SwitchListItem \"Vibration feedback\"\n          Switch [on]", run.Start);
        Assert.Contains("SwitchListItem \"Sound feedback\"\n          Switch [off]", run.Start);
        Assert.Contains("SwitchListItem \"Time\"\n          Switch [off]\n        SwitchListItem \"Date\"\n          Switch [on]", run[1]);
    }
}
