/*
 * Runs AskuserPopup through Transcript.Run with a launch built by Request and a script of taps,
 * keys and further app controls, then checks the printed tree and the log lines. The tests read
 * Start as the output before the first command, run[i] as the output after the i-th command, and
 * Commands as the number of commands that ran before the program ended. So a trailing key A that
 * is not counted shows the program had already exited.
 */
namespace FrontEnd.Tests;

/// <summary>AskuserPopup: consent requests sent to Program.Main as app controls, answered by taps.</summary>
public class AskuserPopupJobs
{
    const string Camera = "http://tizen.org/privacy/camera", Location = "http://tizen.org/privacy/location",
        Contact = "http://tizen.org/privacy/contact", UserHistory = "http://tizen.org/privacy/userhistory",
        Message = "http://tizen.org/privacy/message";

    /// <summary>
    /// The order is fixed because the validation test slices this array by index: the caller at 0
    /// and 1, popup_id at 2 and 3, launch_type at 4 and 5, and the comma-joined privacy list at 6
    /// and 7.
    /// </summary>
    internal static string[] Request(string caller, int popupId, params string[] privacies) =>
    [
        "--caller", caller, "--extra", $"popup_id={popupId}", "--extra", "launch_type=normal",
        "--extra-list", "privacy_list=" + string.Join(",", privacies),
    ];

    static Transcript Run(string script, params string[] launch) => Transcript.Run("AskuserPopup", "AskuserPopup", script, launch);

    [Fact]
    public void ARequestShapesTheWindowAndAsksForTheFirstPrivacy()
    {
        string start = Run("quit", Request("org.tizen.gallery", 5, Camera, Location)).Start;
        Assert.Contains("[window] AskuserPopup: resized to 640x270\n[window] AskuserPopup: moved to 640,405", start);
        Assert.Contains("AlertDialog \"Privacy request\"", start);
        // The doubled backslash matches a literal \n in the printed tree, and 1 / 2 counts the
        // first of the request's two privacies.
        Assert.Contains("TextLabel \"1 / 2\\nAllow Gallery access to Camera permission.\"", start);
        Assert.Contains("CheckBox \"Don't repeat\" [off]", start);
        Assert.Contains("Button \"Allow\"", start);
        Assert.Contains("Button \"Deny\"", start);
    }

    [Fact]
    public void EachAnswerLeadsToTheNextPrivacyAndTheLastSendsThemAllAndExits()
    {
        // Allow gives ALLOW_FOREVER, Deny with the box off gives DENY_ONCE, and Deny after ticking
        // Don't repeat gives DENY_FOREVER. The fourth command logs all three answers in request
        // order, so key A never runs.
        var run = Run("tap Allow; tap Deny; tap \"Don't repeat\"; tap Deny; key A", Request("org.tizen.gallery", 5, Camera, Location, Contact));
        Assert.Contains("2 / 3\\nAllow Gallery access to Location permission.", run[1]);
        Assert.Contains("3 / 3\\nAllow Gallery access to Contacts permission.", run[2]);
        Assert.Contains($"[privacy] popup 5 answered: {Camera}=ALLOW_FOREVER {Location}=DENY_ONCE {Contact}=DENY_FOREVER", run[4]);
        Assert.Equal(4, run.Commands);
    }

    [Fact]
    public void ARequestWithoutAValidCallerPopupIdLaunchTypeOrPrivacyListIsDropped()
    {
        string[] good = Request("org.tizen.gallery", 5, Camera);
        // Each case breaks one field of the good request: no caller, an unknown caller, a popup_id
        // that is not a number, no launch_type, or no privacy list.
        string[][] bad =
        [
            good[2..],
            ["--caller", "org.tizen.unknown", .. good[2..]],
            [.. good[..2], "--extra", "popup_id=five", .. good[4..]],
            [.. good[..4], .. good[6..]],
            good[..6],
        ];
        foreach (var launch in bad)
        {
            // The good request sent afterwards still opens a dialog, so a dropped request leaves
            // the program running and waiting for the next one.
            var run = Run("appcontrol " + string.Join(" ", good.Select(a => $"\"{a}\"")), launch);
            Assert.DoesNotContain("AlertDialog", run.Start);
            Assert.Contains("1 / 1", run[1]);
        }
    }

    [Fact]
    public void TheTesterPackageGetsItsPredefinedAnswersUpToTheFirstPrivacyWithout()
    {
        // The two predefined privacies are answered silently but still counted, so the dialog
        // opens at the third one.
        var run = Run("tap Allow", Request("org.tizen.askuser-tester", 7, UserHistory, Message, Camera, Location));
        Assert.Contains("3 / 4\\nAllow AskUser Tester access to Camera permission.", run.Start);
        Assert.Contains("4 / 4", run[1]);
    }

    [Fact]
    public void ASecondRequestWaitsUntilTheFirstIsAnswered()
    {
        // This request arrives while the first dialog is open, so it waits; only the Allow at
        // run[2] brings it up.
        string second = "appcontrol " + string.Join(" ", Request("org.tizen.gallery", 9, Location));
        var run = Run(second + "; tap Allow; tap Deny", Request("org.tizen.askuser-tester", 8, Contact));
        Assert.Contains("1 / 1\\nAllow AskUser Tester access to Contacts permission.", run[1]);
        Assert.Contains($"[privacy] popup 8 answered: {Contact}=ALLOW_FOREVER", run[2]);
        Assert.Contains("1 / 1\\nAllow Gallery access to Location permission.", run[2]);
        Assert.Contains($"[privacy] popup 9 answered: {Location}=DENY_ONCE", run[3]);
        Assert.DoesNotContain("AlertDialog", run[3]);
    }

    [Fact]
    public void BackOrEscapeExitsAtOnceWithoutAnswering()
    {
        foreach (var key in new[] { "XF86Back", "Escape" })
        {
            var run = Run($"key {key}; tap Allow", Request("org.tizen.gallery", 5, Camera));
            Assert.DoesNotContain("[privacy]", run.All);
            Assert.Equal(1, run.Commands);
        }
    }
}

/// <summary>AskuserPopup: the rules the answers rest on.</summary>
public class AskuserPopupRules
{
    const string Camera = "http://tizen.org/privacy/camera", Location = "http://tizen.org/privacy/location";

    [Fact]
    public void AFourteenthWaitingRequestIsDropped()
    {
        // Range(2, 13) gives popup ids 2 to 14, so fourteen requests arrive in all, counting the
        // launched id 1. Only ids 1 to 13 are answered, and Assert.Equal on the sequences also
        // checks that they are answered in order.
        var script = string.Concat(Enumerable.Range(2, 13).Select(id =>
            "appcontrol " + string.Join(" ", AskuserPopupJobs.Request("org.tizen.gallery", id, Camera)) + "; "));
        script += string.Join("; ", Enumerable.Repeat("tap Allow", 14));
        var run = Transcript.Run("AskuserPopup", "AskuserPopup", script, AskuserPopupJobs.Request("org.tizen.gallery", 1, Camera));
        var answered = run.All.Split('\n').Where(line => line.StartsWith("[privacy] popup")).ToList();
        Assert.Equal(Enumerable.Range(1, 13).Select(id => $"[privacy] popup {id} answered: {Camera}=ALLOW_FOREVER"), answered);
    }

    [Fact]
    public void ATickedDontRepeatStaysTickedForTheNextDialogAndMakesItsDenyForever()
    {
        // The box is still ticked after the Allow, so the second privacy's Deny becomes
        // DENY_FOREVER.
        var run = Transcript.Run("AskuserPopup", "AskuserPopup", "tap \"Don't repeat\"; tap Allow; tap Deny",
            AskuserPopupJobs.Request("org.tizen.gallery", 3, Camera, Location));
        Assert.Contains("CheckBox \"Don't repeat\" [on]", run[2]);
        Assert.Contains($"[privacy] popup 3 answered: {Camera}=ALLOW_FOREVER {Location}=DENY_FOREVER", run[3]);
    }

    [Fact]
    public void TheTesterPackageIsAnsweredWithoutADialogWhenEveryPrivacyIsPredefined()
    {
        // Both privacies have predefined answers, so the answers are logged before any command
        // runs, no dialog opens, and the program ends.
        var run = Transcript.Run("AskuserPopup", "AskuserPopup", "key A",
            AskuserPopupJobs.Request("org.tizen.askuser-tester", 4, "http://tizen.org/privacy/userhistory", "http://tizen.org/privacy/microphone"));
        Assert.Contains("[privacy] popup 4 answered: http://tizen.org/privacy/userhistory=ALLOW_FOREVER http://tizen.org/privacy/microphone=DENY_ONCE", run.Start);
        Assert.DoesNotContain("AlertDialog", run.Start);
        Assert.Equal(0, run.Commands);
        // A queued tester request is also answered without a dialog: once popup 5 is answered,
        // popup 6 is logged with no dialog, and the program ends before key A.
        var waiting = Transcript.Run("AskuserPopup", "AskuserPopup",
            "appcontrol " + string.Join(" ", AskuserPopupJobs.Request("org.tizen.askuser-tester", 6, "http://tizen.org/privacy/userhistory")) + "; tap Allow; key A",
            AskuserPopupJobs.Request("org.tizen.gallery", 5, Camera));
        Assert.Contains("[privacy] popup 6 answered: http://tizen.org/privacy/userhistory=ALLOW_FOREVER", waiting[2]);
        Assert.DoesNotContain("AlertDialog", waiting[2]);
        Assert.Equal(2, waiting.Commands);
    }
}
