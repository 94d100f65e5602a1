/*
 * Drives the voice-control settings widget through scripted transcripts and checks the printed
 * view trees and the voice-control client's log. Every run is the widget app; a data dictionary
 * only swaps named data files in a folder built by Transcript.DataFolder before the run. The jobs
 * cover wake-up, the engine and language pickers, back handling and client teardown. The rules pin
 * down the language converter, which settings get written, and how the pages behave when the data
 * cannot be shown in full. An index into a transcript names the script step whose output is
 * checked.
 */
using SettingVoiceControl;

namespace FrontEnd.Tests;

/// <summary>SettingVoiceControl: the widget app started from Program.Main; the voice-control settings start
/// from stubs/data/voice-control.tsv (default engine, English with auto language on, wake-up off).</summary>
public class SettingVoiceControlJobs
{
    /// <summary>A run with the stand-in data files named by <paramref name="data"/> replaced.</summary>
    internal static Transcript Run(string script, Dictionary<string, string> data = null) =>
        Transcript.RunIn(Transcript.DataFolder(data), "SettingVoiceControl", "SettingVoiceControl", script);

    [Fact]
    public void ThePageShowsWakeUpTheEngineAndTheLanguage()
    {
        string start = Run("quit").Start;
        Assert.Contains("[voice-control] client initialized", start);
        Assert.Contains("AppBar \"Voice control\"", start);
        // Wake-up is the first row and carries its own Switch. The engine and language rows follow
        // as title and value pairs, and the language value shows the system suffix because auto
        // language starts on.
        Assert.Contains("DefaultLinearItem \"Voice wake-up\"\n          Switch [off]\n" +
            "        DefaultLinearItem \"Preferred engine\"\n        DefaultLinearItem \"Default voice engine\"\n" +
            "        DefaultLinearItem \"Default language\"\n        DefaultLinearItem \"English(Use system language)\"\n", start);
    }

    [Fact]
    public void TheSwitchOrTheRowTurnsWakeUpOnOrOff()
    {
        // Step 1 taps the switch and step 2 taps the row text, so both are checked to turn the
        // same setting. The value is logged as 1 or 0.
        var run = Run("tap Switch; tap \"Voice wake-up\"");
        Assert.Contains("[voice-control] wake-up set to 1\n", run[1]);
        Assert.Contains("Switch [on]", run[1]);
        // StartsWith shows that the log line is printed ahead of the redrawn tree in that step's
        // output.
        Assert.StartsWith("[voice-control] wake-up set to 0\n", run[2]);
        Assert.Contains("Switch [off]", run[2]);
    }

    [Fact]
    public void AnEngineChosenInThePickerIsSetAndShown()
    {
        var run = Run("tap \"Default voice engine\"; tap \"Lite voice engine\"; tap OK");
        Assert.Contains("PickerItem \"Default voice engine\" [on]", run[1]);
        Assert.Contains("[voice-control] engine set to org.tizen.vc-engine-lite\n", run[3]);
        Assert.Contains("DefaultLinearItem \"Lite voice engine\"", run[3]);
        // After OK the picker is gone, and the main page shows the new engine name.
        Assert.DoesNotContain("Picker", run[3]);
    }

    [Fact]
    public void ALanguageChosenInThePickerTurnsAutoOffAndTheSystemEntryTurnsItOn()
    {
        // The language picker lists the system entry first, switched on while auto language is on.
        // After Deutsch is confirmed, reopening the picker at step 4 shows Deutsch selected.
        var run = Run("tap \"English(Use system language)\"; tap Deutsch; tap OK; tap Deutsch; tap \"Use system language\"; tap OK");
        Assert.Contains("PickerItem \"Use system language\" [on]\n          PickerItem \"English\"", run[1]);
        Assert.Contains("[voice-control] auto language set to off\n[voice-control] language set to de_DE\n", run[3]);
        Assert.Contains("DefaultLinearItem \"Deutsch\"", run[3]);
        Assert.Contains("PickerItem \"Deutsch\" [on]", run[4]);
        Assert.Contains("[voice-control] auto language set to on\n", run[6]);
        Assert.Contains("DefaultLinearItem \"Use system language\"", run[6]);
    }

    [Fact]
    public void BackOnTheMainPageAsksTheHostToPopAndOnAPickerClosesIt()
    {
        // Back from the engine picker at step 2 only returns to the content page and sends the
        // host nothing. The second back, from the main page, asks the host to pop.
        var run = Run("tap \"Default voice engine\"; tap back.png; tap back.png");
        Assert.Contains("ContentPage", run[2]);
        Assert.DoesNotContain("[widget]", run[2]);
        Assert.Contains("[widget] content info WIDGET_ACTION=POP\n", run[3]);
    }

    [Fact]
    public void EndingTheWidgetDeinitialisesTheClient()
    {
        // run[1] is the output of quit, the only step.
        Assert.Contains("[voice-control] client deinitialized", Run("quit")[1]);
    }
}

/// <summary>SettingVoiceControl: the rules the pages rest on.</summary>
public class SettingVoiceControlRules
{
    [Fact]
    public void LanguageIdsAndNamesConvertBothWaysAndNoneIsTheSystemEntry()
    {
        var converter = new VoiceSettingLanguageConverter();
        // Each id must map to a name that maps back to the same id and never equals the system
        // entry's text, so the picker's first entry cannot be mistaken for a language.
        foreach (var id in new[] { "en_US", "ko_KR", "de_DE", "fr_FR", "es_ES", "en_GB", "zh_TW" })
        {
            string name = converter.VoiceSettingLanguageConvertIdToLang(id);
            Assert.NotNull(name);
            Assert.Equal(id, converter.VoiceSettingLanguageConvertLangToId(name));
            Assert.NotEqual(SettingVoiceControl.Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE, name);
        }
        // Lookups match the id's case exactly, so en_us does not find en_US.
        Assert.Null(converter.VoiceSettingLanguageConvertIdToLang("en_us"));
        Assert.Equal("Use system language", SettingVoiceControl.Resource.Resources.IDS_ST_BODY_USE_SYSTEM_LANGUAGE);
    }

    [Fact]
    public void ALanguageIsSetWithoutTouchingAutoLanguageWhenItIsAlreadyOff()
    {
        // Steps 1 to 3 turn auto language off and set de_DE. Steps 4 to 6 pick Français from the
        // row now labelled Deutsch. With auto language already off, the OK at step 6 writes only
        // the language.
        var run = SettingVoiceControlJobs.Run("tap \"English(Use system language)\"; tap Deutsch; tap OK; tap Deutsch; tap Français; tap OK; quit");
        // Rebuilds the bracketed log lines of step 6, each with its newline, and compares them
        // with a single expected line.
        Assert.Equal("[voice-control] language set to fr_FR\n", string.Concat(run[6].Split('\n').Where(l => l.StartsWith('[')).Select(l => l + "\n")));
    }

    [Fact]
    public void APickerThatCouldNotBeFilledChangesNothingAndItsOkStillClosesThePage()
    {
        // Both engines carry the same display name, "Voice engine". Tapping the engine row by that
        // name opens a page with no Picker, and its OK writes nothing yet still closes the engine
        // view.
        var run = SettingVoiceControlJobs.Run("tap \"Voice engine\"; tap OK; quit", new()
        {
            ["voice-control.tsv"] = "engine\torg.tizen.vc-engine-default\tVoice engine\nengine\torg.tizen.vc-engine-lite\tVoice engine\n" +
                "language\ten_US\nsetting\tengine\torg.tizen.vc-engine-default\nsetting\tlanguage\ten_US\nsetting\tauto-language\t1\n",
        });
        Assert.DoesNotContain("Picker", run[1]);
        Assert.DoesNotContain("[voice-control]", run[2]);
        Assert.DoesNotContain("VoiceSettingEngineView", run[2]);
    }

    [Fact]
    public void ALanguageTheConverterDoesNotKnowIsLeftOutAndNothingIsChosenForIt()
    {
        // xx_XX is both the stored language and a listed one, but the converter has no name for
        // it. The row is tapped by its place because its label cannot be named. The picker then
        // holds only the system entry and English at value 0, and OK writes nothing.
        var run = SettingVoiceControlJobs.Run("tap DefaultLinearItem#5; tap OK; quit", new()
        {
            ["voice-control.tsv"] = "engine\torg.tizen.vc-engine-default\tDefault voice engine\nlanguage\ten_US\nlanguage\txx_XX\n" +
                "setting\tengine\torg.tizen.vc-engine-default\nsetting\tlanguage\txx_XX\nsetting\tauto-language\t0\n",
        });
        Assert.Contains("Picker [value 0]\n          PickerItem \"Use system language\"\n          PickerItem \"English\"\n        Button", run[1]);
        Assert.DoesNotContain("[voice-control]", run[2]);
    }
}
