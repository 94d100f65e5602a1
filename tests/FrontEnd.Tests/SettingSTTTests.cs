/*
 * Drives the speech-to-text settings through scripted transcripts, once as the widget app and once
 * as a gadget under the settings host, and checks the printed view trees and the settings log.
 * Each script is a semicolon-separated list of steps. Start holds the first print, and run[n] is
 * read as the output after the nth step, so an index names the step it checks. SettingSTTJobs.Run
 * is shared by all three classes, and passing any data dictionary, even an empty one, switches it
 * to the gadget route.
 */
using SettingSTT;

namespace FrontEnd.Tests;

/// <summary>SettingSTT and SettingSttGadget: the widget app started from Program.Main; the STT settings start from
/// stubs/data/stt.tsv (default engine with English, German and Korean; English with auto language on).</summary>
public class SettingSTTJobs
{
    /// <summary>
    /// A null dictionary runs the widget app alone. Any dictionary, including the empty one the
    /// gadget tests pass, runs SettingSttGadget inside the host opened at Language.STT with the
    /// named data files replaced. That is why those runs print TextListItem rows instead of
    /// DefaultLinearItem rows.
    /// </summary>
    internal static Transcript Run(string script, Dictionary<string, string> data = null) =>
        data == null ? Transcript.Run("SettingSTT", "SettingSTT", script)
        : Transcript.RunGadget("SettingSttGadget", "SettingSttGadget", "Language.STT", script, data);

    [Fact]
    public void ThePageShowsTheEngineAndTheLanguage()
    {
        // The quit script ends the run at once, so Start is the only output checked.
        string start = Run("quit").Start;
        Assert.Contains("[stt-setting] initialized", start);
        Assert.Contains("AppBar \"Speech-to-text\"", start);
        // The row texts are matched together with their indentation, which fixes the order of the
        // four rows: a title row, then the row holding its current value.
        Assert.Contains("DefaultLinearItem \"Preferred engine\"\n        DefaultLinearItem \"Default speech engine\"\n" +
            "        DefaultLinearItem \"Default language\"\n        DefaultLinearItem \"English(Use system language)\"\n", start);
    }

    [Fact]
    public void AnEngineChosenInThePickerIsSetAndShown()
    {
        // run[1] shows the picker opened on the current engine. run[3], after OK, holds both the
        // logged engine change and the relabelled row.
        var run = Run("tap \"Default speech engine\"; tap \"Cloud speech engine\"; tap OK");
        Assert.Contains("PickerItem \"Default speech engine\" [on]", run[1]);
        Assert.Contains("[stt-setting] engine set to org.tizen.stt-engine-cloud\n", run[3]);
        Assert.Contains("DefaultLinearItem \"Cloud speech engine\"", run[3]);
    }

    [Fact]
    public void ALanguageTurnsAutoLanguageOffAndTheSystemEntryTurnsItOn()
    {
        // Choosing Deutsch is confirmed at step 3. The same row, now labelled Deutsch, then
        // reopens the picker, and the system entry is confirmed at step 6. Auto language is logged
        // off before the language is set, and the row drops the "(Use system language)" suffix.
        var run = Run("tap \"English(Use system language)\"; tap Deutsch; tap OK; tap Deutsch; tap \"Use system language\"; tap OK");
        Assert.Contains("[stt-setting] auto language set to off\n[stt-setting] default language set to de_DE\n", run[3]);
        Assert.Contains("DefaultLinearItem \"Deutsch\"", run[3]);
        Assert.Contains("[stt-setting] auto language set to on\n", run[6]);
        Assert.Contains("DefaultLinearItem \"Use system language\"", run[6]);
    }

    [Fact]
    public void BackAsksTheHostToPopAndEndingFinalisesTheSettings()
    {
        // A single back tap both sends WIDGET_ACTION=POP to the host and finalises the settings in
        // the same step.
        var run = Run("tap back.png");
        Assert.Contains("[widget] content info WIDGET_ACTION=POP\n", run[1]);
        Assert.Contains("[stt-setting] finalized\n", run[1]);
    }
}

/// <summary>SettingSTT's gadget under SettingsHost, opened at Language.STT.</summary>
public class SettingSttGadgetJobs
{
    /// <summary>
    /// Passes an empty dictionary only to take the gadget route, leaving the data files as they
    /// are.
    /// </summary>
    static Transcript Run(string script) => SettingSTTJobs.Run(script, new());

    [Fact]
    public void TheSttPageShowsTheEngineAndTheLanguage()
    {
        string start = Run("quit").Start;
        Assert.Contains("[settings] opened Language.STT: \"Speech-to-text\"", start);
        Assert.Contains("TextListItem \"Preferred engine\"\n          TextLabel \"Default speech engine\"\n" +
            "        TextListItem \"Default language\"\n          TextLabel \"English(Use system language)\"\n", start);
    }

    [Fact]
    public void ChoosingAnEngineSetsItAndTheSttPageShowsItOnReturn()
    {
        // run[1] is the engine page with the current engine's radio on. The change is logged as
        // soon as the entry is tapped at step 2, before back returns to the refreshed STT page at
        // step 3.
        var run = Run("tap \"Preferred engine\"; tap \"Cloud speech engine\"; back");
        Assert.Contains("[settings] opened Language.STT.ChooseEngine.ChooseEngine", run[1]);
        Assert.Contains("RadioButtonListItem \"Default speech engine\"\n          RadioButton [on]", run[1]);
        Assert.Contains("[stt-setting] engine set to org.tizen.stt-engine-cloud\n", run[2]);
        Assert.Contains("TextListItem \"Preferred engine\"\n          TextLabel \"Cloud speech engine\"", run[3]);
    }

    [Fact]
    public void ChoosingALanguageOrTheSystemEntrySetsItAndTheSttPageFollows()
    {
        // While auto language is on, the system entry is the checked one and is listed before
        // English. Turning it back on at step 5 keeps ko_KR as the language, so the row reads 한국어
        // with the system suffix.
        var run = Run("tap \"Default language\"; tap 한국어; back; tap \"Default language\"; tap \"Use system language\"; back");
        Assert.Contains("RadioButtonListItem \"Use system language\"\n          RadioButton [on]\n        RadioButtonListItem \"English\"", run[1]);
        Assert.Contains("[stt-setting] auto language set to off\n[stt-setting] default language set to ko_KR\n", run[2]);
        Assert.Contains("TextListItem \"Default language\"\n          TextLabel \"한국어\"", run[3]);
        Assert.Contains("[stt-setting] auto language set to on\n", run[5]);
        Assert.Contains("TextLabel \"한국어(Use system language)\"", run[6]);
    }
}

/// <summary>SettingSTT: the rules the pages rest on.</summary>
public class SettingSTTRules
{
    [Fact]
    public void TheManagerWritesOnlyWhatChangesAndTurnsAutoOffBeforeALanguage()
    {
        // English is already the language, so confirming it at step 3 only turns auto language off
        // and logs no language change. Reopening the engine picker and confirming the same engine
        // at step 5 logs nothing.
        var run = SettingSTTJobs.Run("tap \"English(Use system language)\"; tap English; tap OK; tap \"Default speech engine\"; tap OK; quit");
        // Keeps only the lines that open with a bracket, which are the log lines, and requires
        // exactly one of them.
        Assert.Equal(["[stt-setting] auto language set to off"], run[3].Split('\n').Where(l => l.StartsWith('[')));
        Assert.DoesNotContain("[stt-setting]", run[5]);
    }

    [Fact]
    public void AnEngineThatIsNotListedShowsTheEngineLabel()
    {
        // The setting names org.example.b, which no engine line lists, so the row falls back to
        // the generic "Engine" label rather than the listed engine's name. Passing data also makes
        // this a gadget run.
        var run = SettingSTTJobs.Run("quit", new() { ["stt.tsv"] = "engine\torg.example.a\tA engine\t/a\nsetting\tengine\torg.example.b\n" });
        Assert.Contains("TextListItem \"Preferred engine\"\n          TextLabel \"Engine\"", run.Start);
    }

    [Fact]
    public void LanguageIdsAndNamesConvertBothWays()
    {
        var converter = new SttSettingLanguageConverter();
        // Each id must survive the trip to a display name and back. A name the converter does not
        // know gives null.
        foreach (var id in new[] { "en_US", "ko_KR", "fr_FR", "es_MX", "zh_HK" })
            Assert.Equal(id, converter.SttSettingLanguageConvertLangToId(converter.SttSettingLanguageConvertIdToLang(id)));
        Assert.Equal("Français", converter.SttSettingLanguageConvertIdToLang("fr_FR"));
        Assert.Null(converter.SttSettingLanguageConvertLangToId("Klingon"));
    }
}
