/*
 * Runs BtSyspopup on its own bus through Transcript.RunOnBus and checks the printed tree, the log
 * lines and the calls and signals read from the bus, with Start, run[i] and Commands read as in
 * the AskuserPopup tests. A request is an event-type extra plus KEY=VALUE extras, and the wearable
 * class repeats requests with data that sets the wearable profile. The bus lines show three reply
 * paths: the pairing agent, the OBEX agent and a response signal. In the agents' replies, 0
 * follows an accept, 2 a reject and 4 an accept with the always box ticked.
 */
namespace FrontEnd.Tests;

/// <summary>BtSyspopup: one Bluetooth request a run, on a session bus of its own, answered by taps; the replies
/// and signals are read from the bus. With no message catalog, the texts are their message ids.</summary>
public class BtSyspopupJobs
{
    /// <summary>
    /// These are prefixes of the expected bus lines, and the method and its arguments follow them,
    /// as in ReplyPinCode(0, "1234").
    /// </summary>
    internal const string Agent = "call org.projectx.bt /org/bluez/agent org.bluez.Agent1.";
    internal const string Obex = "call org.bluez.frwk_agent /org/obex/ops_agent org.openobex.Agent.";
    internal const string Signal = "signal /org/projectx/bt_syspopup_res User.Bluetooth.syspopup.";
    internal const string Visibility = "http://tizen.org/appcontrol/operation/setting/bt_visibility";

    /// <summary>
    /// One tab-separated row that sets the profile feature to wearable, which switches the program
    /// to its wearable popups.
    /// </summary>
    internal static readonly Dictionary<string, string> Wearable = new() { ["system-info.tsv"] = "http://tizen.org/feature/profile\twearable\n" };

    /// <summary>A request with its event type and extras (KEY=VALUE), on the mobile or the wearable profile.</summary>
    internal static Transcript Event(string script, string type, params string[] extras) => Run(script, null, type, extras);

    /// <summary>
    /// A null type adds no event-type extra. An extra that starts with -- is split at its first
    /// space into option and value, and any other extra goes after --extra. For example, type
    /// pin-request with the extras device-name=Headset and --operation X gives --extra
    /// event-type=pin-request --extra device-name=Headset --operation X.
    /// </summary>
    internal static Transcript Run(string script, Dictionary<string, string> data, string type, params string[] extras) =>
        Transcript.RunOnBus("BtSyspopup", "BtSyspopup", script, data,
            [.. (type == null ? [] : new[] { "--extra", "event-type=" + type }), .. extras.SelectMany(e => e.StartsWith("--") ? e.Split(' ', 2) : ["--extra", e])]);

    /// <summary>
    /// The device name, and the agent path that the reply goes to; the wearable test without
    /// agent-path expects the request to be dropped at once.
    /// </summary>
    internal static readonly string[] Pairing = ["device-name=Headset", "agent-path=/org/bluez/agent"];

    [Fact]
    public void APinOrPasskeyRequestAsksForTheCodeAndRepliesWithIt()
    {
        // After typing, pin[1] shows one star for each digit. After the box is ticked, pin[2]
        // shows 1234. Pair then replies 0 with the code, and all three commands run.
        var pin = Event("type IDS_ST_BODY_PIN 1234; tap IDS_ST_MBODY_SHOW_PIN; tap IDS_BT_BUTTON_PAIR", "pin-request", Pairing);
        Assert.Contains("AlertDialog \"IDS_BT_HEADER_BLUETOOTH_PAIRING_REQUEST\"", pin.Start);
        Assert.Contains("TextField \"IDS_ST_BODY_PIN\"", pin.Start);
        Assert.Contains("CheckBox \"IDS_ST_MBODY_SHOW_PIN\" [off]", pin.Start);
        Assert.Contains("TextField \"****\"", pin[1]);
        Assert.Contains("TextField \"1234\"", pin[2]);
        Assert.Equal([Agent + "ReplyPinCode(0, \"1234\")"], pin.Bus);
        Assert.Equal(3, pin.Commands);
        // Cancelling a passkey request replies 2 with an empty passkey.
        var passkey = Event("tap IDS_BR_SK_CANCEL", "passkey-request", Pairing);
        Assert.Equal([Agent + "ReplyPasskey(2, \"\")"], passkey.Bus);
    }

    [Fact]
    public void ThePinPopupLaysItsContentSideBySideInLandscapeAndStacksItInPortrait()
    {
        // At 90 degrees the dialog's content is laid out in a horizontal row; both the start and
        // the return to 0 must stack it.
        var run = Event("window rotate 90; window rotate 0", "pin-request", Pairing);
        Assert.Contains("AlertDialog \"IDS_BT_HEADER_BLUETOOTH_PAIRING_REQUEST\"\n    View [horizontal]\n      TextLabel", run[1]);
        Assert.DoesNotContain("[horizontal]", run.Start + run[2]);
    }

    [Fact]
    public void APasskeyConfirmationRepliesOrCancelsASecondAfterARequestWithoutThePasskey()
    {
        // With a passkey the dialog asks to confirm it, and Confirm replies 0.
        var confirm = Event("tap IDS_ST_BUTTON_CONFIRM", "passkey-confirm-request", [.. Pairing, "passkey=123456"]);
        Assert.Contains("TextLabel \"IDS_BT_POP_CONFIRM_THE_PIN_HP1SS_TO_PAIR_WITH_P2SS\"", confirm.Start);
        Assert.Equal([Agent + "ReplyConfirmation(0)"], confirm.Bus);
        // Without the passkey no tap is needed: within the 1100 ms wait the program replies 2 and
        // ends, so key A never runs.
        var incomplete = Event("wait 1100; key A", "passkey-confirm-request", Pairing);
        Assert.Equal([Agent + "ReplyConfirmation(2)"], incomplete.Bus);
        Assert.Equal(1, incomplete.Commands);
    }

    [Fact]
    public void APasskeyToTypeOnTheOtherDeviceIsShownAndCancelStopsTheBonding()
    {
        foreach (var type in new[] { "passkey-display-request", "keyboard-passkey-request" })
        {
            // Both event types show the passkey to type on the other device, and Cancel logs the
            // bonding as cancelled.
            var run = Event("tap IDS_BR_SK_CANCEL", type, "device-name=Keyboard", "passkey=987654");
            Assert.Contains("TextLabel \"IDS_BT_POP_ENTER_P1SS_ON_P2SS_TO_PAIR_THEN_PRESS_ENTER\"", run.Start);
            Assert.Contains("[bluetooth] bonding cancelled\n", run[1]);
        }
    }

    [Fact]
    public void AnAuthorizationIsAcceptedAlwaysOnlyWhenTheBoxIsTicked()
    {
        // Accept replies 0, and with Don't ask again ticked it replies 4. Phonebook and message
        // requests keep the same rule under their own labels, and Cancel on an exchange request
        // replies 2.
        Assert.Equal([Agent + "ReplyAuthorize(0)"], Event("tap IDS_BT_BUTTON_ACCEPT", "authorize-request", Pairing).Bus);
        var ticked = Event("tap IDS_BT_BODY_DONT_ASK_AGAIN; tap IDS_BT_BUTTON_ACCEPT", "authorize-request", Pairing);
        Assert.Equal([Agent + "ReplyAuthorize(4)"], ticked.Bus);
        Assert.Equal([Agent + "ReplyAuthorize(0)"], Event("tap IDS_BR_OPT_ALLOW", "phonebook-request", Pairing).Bus);
        Assert.Equal([Agent + "ReplyAuthorize(4)"],
            Event("tap IDS_EMAIL_BODY_DO_NOT_SHOW_AGAIN_VZW; tap IDS_BR_OPT_ALLOW", "message-request", Pairing).Bus);
        Assert.Equal([Agent + "ReplyAuthorize(2)"], Event("tap IDS_BR_SK_CANCEL", "exchange-request", Pairing).Bus);
    }

    [Fact]
    public void AFileOfferIsAnsweredOnTheObexAgent()
    {
        // A file offer is answered on the OBEX agent, not on the pairing agent.
        var run = Event("tap IDS_BT_BUTTON_OK", "push-authorize-request", "file=photo.jpg", "device-name=Phone");
        Assert.Contains("AlertDialog \"IDS_BT_HEADER_RECEIVE_FILES_ABB\"\n    TextLabel \"IDS_BT_POP_RECEIVE_PS_FROM_PS_Q\"", run.Start);
        Assert.Equal([Obex + "ReplyAuthorize(0)"], run.Bus);
    }

    [Fact]
    public void MessagePopupsAnswerWithTheResponseSignal()
    {
        // OK on a two-button popup signals 0. The one-button popup signals 1 by itself before the
        // 2100 ms wait ends, and it shows its title extra as text rather than as a message id.
        Assert.Equal([Signal + "Response(0)"], Event("tap IDS_BT_BUTTON_OK", "app-confirm-request", "title=Share?", "type=twobtn").Bus);
        var onebtn = Event("wait 2100", "app-confirm-request", "title=Done", "type=onebtn");
        Assert.Contains("TextLabel \"Done\"", onebtn.Start);
        Assert.Equal([Signal + "Response(1)"], onebtn.Bus);
        // Cancel on an overwrite question signals 1, and OK on an information popup signals 0.
        Assert.Equal([Signal + "Response(1)"], Event("tap IDS_BR_SK_CANCEL", "confirm-overwrite-request", "file=a.txt").Bus);
        Assert.Equal([Signal + "Response(0)"], Event("tap IDS_BT_BUTTON_OK", "bt-information", "title=Note", "type=onebtn").Bus);
    }

    [Fact]
    public void FailuresAndConnectionsAreReportedByStatusOrErrorPopup()
    {
        // Retry and auto-connect requests post a status notification. On mobile the connecting
        // text is a literal, while the wearable one is a message id.
        Assert.Contains("[notification] status \"IDS_NFC_TPOP_FAILED_TO_PAIR_WITH_PS\"", Event("quit", "pairing-retry-request", "device-name=Car").Start);
        Assert.Contains("[notification] status \"Connecting...\"", Event("quit", "music-auto-connect-request").Start);
        // OK on the failure popup ends the program, so Commands is 1.
        var failed = Event("tap IDS_BT_BUTTON_OK; key A", "remote-legacy-pair-failed", "device-name=Car");
        Assert.Contains("AlertDialog \"Bluetooth Error\"", failed.Start);
        Assert.Equal(1, failed.Commands);
    }

    [Fact]
    public void AVisibilityRequestTurnsTheAdapterOnAndMakesItVisible()
    {
        // The timeout extra appears in the question, and Confirm enables the adapter before it
        // sets visibility mode 1 for that many seconds.
        var run = Event("tap IDS_ST_BUTTON_CONFIRM", null, "--operation " + Visibility, "timeout=300");
        Assert.Contains("TextLabel \"Requesting permission to turn on Bluetooth and to set Visibility during 300 seconds. Do you want to do this?\"", run.Start);
        Assert.Contains("[bluetooth] adapter enabled\n[bluetooth] visibility mode 1 for 300 s\n", run[1]);
        // Cancel changes no adapter setting and ends the program.
        var cancel = Event("tap IDS_BR_SK_CANCEL; key A", null, "--operation " + Visibility);
        Assert.DoesNotContain("[bluetooth]", cancel.All);
        Assert.Equal(1, cancel.Commands);
    }

    [Fact]
    public void BackAnswersTheRequestNegativelyAndTerminateEndsAtOnce()
    {
        // Back on a confirmation replies 2, as a rejection does. A terminate event ends the
        // program before any command runs and puts nothing on the bus.
        Assert.Equal([Agent + "ReplyConfirmation(2)"], Event("key XF86Back", "passkey-confirm-request", [.. Pairing, "passkey=1"]).Bus);
        var terminate = Event("key A", "terminate");
        Assert.Empty(terminate.Bus);
        Assert.Equal(0, terminate.Commands);
    }

    [Fact]
    public void EachRequestAlertsWithTheRingtoneAndWakesTheDisplay()
    {
        // Each request plays the alert sound, then logs display state 0, and raises the window's
        // notification level and focus.
        var run = Event("quit", "authorize-request", Pairing);
        Assert.Contains("[player] playing /usr/share/settings/Alerts/Whistle.ogg as notification\n[display] state 0\n", run.Start);
        Assert.Contains("[window] BtSyspopup: notification level high\n[window] BtSyspopup: accepts focus", run.Start);
    }
}

/// <summary>BtSyspopup on the wearable profile (BtSyspopupW).</summary>
public class BtSyspopupWearableJobs
{
    /// <summary>
    /// Sends the same requests with the wearable data, so the program takes its wearable paths.
    /// </summary>
    static Transcript Event(string script, string type, params string[] extras) =>
        BtSyspopupJobs.Run(script, BtSyspopupJobs.Wearable, type, extras);

    [Fact]
    public void APinOrPasskeyIsTypedAndSentWithOk()
    {
        // The wearable PIN dialog has another title and no Cancel button, and OK sends the typed
        // code with 0.
        var pin = Event("type TextField 0000; tap OK", "pin-request", BtSyspopupJobs.Pairing);
        Assert.Contains("AlertDialog \"IDS_BT_BODY_PAIRING_REQUEST\"", pin.Start);
        Assert.DoesNotContain("IDS_BR_SK_CANCEL", pin.Start);
        Assert.Equal([BtSyspopupJobs.Agent + "ReplyPinCode(0, \"0000\")"], pin.Bus);
        Assert.Equal([BtSyspopupJobs.Agent + "ReplyPasskey(0, \"123456\")"],
            Event("type TextField 123456; tap OK", "passkey-request", BtSyspopupJobs.Pairing).Bus);
    }

    [Fact]
    public void APasskeyConfirmationSignalsAndReplies()
    {
        // On wearable, a confirmation plays feedback pattern 0, and OK sends the response signal
        // before the agent reply; Assert.Equal checks that order.
        var run = Event("tap WDS_ST_BUTTON_OK_ABB", "passkey-confirm-request", [.. BtSyspopupJobs.Pairing, "passkey=123456"]);
        Assert.Contains("[feedback] pattern 0 played", run.Start);
        Assert.Equal([BtSyspopupJobs.Signal + "Response(1)", BtSyspopupJobs.Agent + "ReplyConfirmation(0)"], run.Bus);
        // An auto-accepted passkey needs no tap: within the 3100 ms wait the same two lines are
        // sent and the program ends.
        var auto = Event("wait 3100; key A", "passkey-auto-accepted", [.. BtSyspopupJobs.Pairing, "passkey=123456"]);
        Assert.Contains("TextLabel \"WDS_STU_BODY_GEAR_WILL_CONNECT_WITH_PS", auto.Start);
        Assert.Equal([BtSyspopupJobs.Signal + "Response(1)", BtSyspopupJobs.Agent + "ReplyConfirmation(0)"], auto.Bus);
        Assert.Equal(1, auto.Commands);
    }

    [Fact]
    public void APasskeyDisplayCancelsTheBonding()
    {
        var run = Event("tap WDS_ST_BUTTON_CANCEL", "passkey-display-request", "device-name=Keyboard", "passkey=987654");
        Assert.Contains("[bluetooth] bonding cancelled\n", run[1]);
    }

    [Fact]
    public void AnAuthorizationWithAlwaysAllowTickedIsAcceptedAlways()
    {
        // With Always allow ticked, OK replies 4.
        var run = Event("tap WDS_ST_OPT_ALWAYS_ALLOW; tap WDS_ST_BUTTON_OK_ABB", "authorize-request", BtSyspopupJobs.Pairing);
        Assert.Equal([BtSyspopupJobs.Agent + "ReplyAuthorize(4)"], run.Bus);
    }

    [Fact]
    public void ToastsPostTheirMessageAndEndAfterThreeSeconds()
    {
        // After 2900 ms the toast is still up, so the second wait runs. By 3100 ms the toast has
        // ended, so Commands is 2 and key A never runs.
        var run = Event("wait 2900; wait 200; key A", "unable-to-pairing");
        Assert.Contains("[notification] status \"IDS_BT_POP_UNABLE_TO_CONNECT\"", run.Start);
        Assert.Equal(2, run.Commands);
        Assert.Contains("[notification] status \"IDS_BT_BODY_CONNECTING\"", Event("quit", "music-auto-connect-request").Start);
    }

    [Fact]
    public void AResetRequestSignalsTheAnswerAndTheFactoryResetChoice()
    {
        // Ticking Factory reset before OK gives three bus lines in this order: the response
        // signal, a confirmation reply of 2, and a reset response.
        var run = Event("tap \"Factory reset\"; tap WDS_ST_BUTTON_OK_ABB", "system-reset-request", BtSyspopupJobs.Pairing);
        Assert.Contains("[feedback] pattern 0 played", run.Start);
        Assert.Equal([BtSyspopupJobs.Signal + "Response(0)", BtSyspopupJobs.Agent + "ReplyConfirmation(2)",
            BtSyspopupJobs.Signal + "ResetResponse(1, 1)"], run.Bus);
    }

    [Fact]
    public void TheEnableAndVisibilityOperationsTurnTheAdapterOn()
    {
        var enable = Event("tap WDS_ST_BUTTON_OK_ABB; key A", null, "--operation http://tizen.org/appcontrol/operation/setting/bt_enable");
        Assert.Contains("[bluetooth] adapter enabled\n", enable[1]);
        Assert.Equal(1, enable.Commands);
        var visible = Event("tap WDS_ST_BUTTON_OK_ABB", null, "--operation " + BtSyspopupJobs.Visibility, "timeout=60");
        Assert.Contains("[bluetooth] adapter enabled\n[bluetooth] visibility mode 1 for 60 s\n", visible[1]);
        // new(...) copies the shared Wearable dictionary before adding the adapter-state row, so
        // the static dictionary that other tests use stays unchanged. With the adapter already on,
        // the program posts a status and ends within 3100 ms.
        var on = BtSyspopupJobs.Run("wait 3100; key A", new(BtSyspopupJobs.Wearable) { ["bluetooth.tsv"] = "adapter-state\t1\n" },
            null, "--operation http://tizen.org/appcontrol/operation/setting/bt_enable");
        Assert.Contains("[notification] status \"Bluetooth is already enabled\"", on.Start);
        Assert.Equal(1, on.Commands);
    }

    [Fact]
    public void ARequestWithoutItsAgentIsCancelledAtOnce()
    {
        // Without agent-path the request is dropped before any dialog opens and before any command
        // runs.
        var run = Event("key A", "pin-request", "device-name=Headset");
        Assert.DoesNotContain("AlertDialog", run.Start);
        Assert.Equal(0, run.Commands);
    }
}

/// <summary>BtSyspopup: the rules the answers rest on.</summary>
public class BtSyspopupRules
{
    [Fact]
    public void EventTypesAreMatchedWithoutCaseAndAnUnknownOneEndsTheApp()
    {
        // A type in mixed case still opens the PIN dialog. An unknown type shows nothing, sends
        // nothing and ends before any command runs.
        Assert.Contains("AlertDialog \"IDS_BT_HEADER_BLUETOOTH_PAIRING_REQUEST\"", BtSyspopupJobs.Event("quit", "PIN-Request", BtSyspopupJobs.Pairing).Start);
        var unknown = BtSyspopupJobs.Event("key A", "sing-request", BtSyspopupJobs.Pairing);
        Assert.DoesNotContain("AlertDialog", unknown.Start);
        Assert.Empty(unknown.Bus);
        Assert.Equal(0, unknown.Commands);
    }

    [Fact]
    public void TheVisibilityTimeIsKeptWithinOneToSixHundredSecondsAndIs120WithoutOne()
    {
        // Runs a visibility request, taps Confirm and returns the one visibility line from run[1];
        // Single fails the test if there is no such line or more than one.
        string Set(params string[] extras) => BtSyspopupJobs.Event("tap IDS_ST_BUTTON_CONFIRM", null, ["--operation " + BtSyspopupJobs.Visibility, .. extras])
            [1].Split('\n').Single(line => line.StartsWith("[bluetooth] visibility"));
        // The timeout is clamped: 900 drops to 600, 0 rises to 1, and no timeout extra gives 120.
        Assert.Equal("[bluetooth] visibility mode 1 for 600 s", Set("timeout=900"));
        Assert.Equal("[bluetooth] visibility mode 1 for 1 s", Set("timeout=0"));
        Assert.Equal("[bluetooth] visibility mode 1 for 120 s", Set());
    }

    [Fact]
    public void BackSendsEachRequestItsNegativeAnswer()
    {
        string[] pairing = BtSyspopupJobs.Pairing;
        // Back rejects each kind of request through its own path: the bonding is cancelled for a
        // PIN, the agents reply 2, and the response signal carries 1.
        Assert.Contains("[bluetooth] bonding cancelled", BtSyspopupJobs.Event("key XF86Back", "pin-request", pairing)[1]);
        Assert.Equal([BtSyspopupJobs.Agent + "ReplyAuthorize(2)"], BtSyspopupJobs.Event("key XF86Back", "authorize-request", pairing).Bus);
        Assert.Equal([BtSyspopupJobs.Obex + "ReplyAuthorize(2)"],
            BtSyspopupJobs.Event("key XF86Back", "push-authorize-request", "file=a.jpg", "device-name=Phone").Bus);
        Assert.Equal([BtSyspopupJobs.Signal + "Response(1)"], BtSyspopupJobs.Event("key XF86Back", "app-confirm-request", "title=Share?", "type=twobtn").Bus);
    }

    [Fact]
    public void WithoutARingtoneARequestAlertsByFeedback()
    {
        // An empty vconf table leaves no ringtone, so the request alerts with feedback pattern 0
        // before the display line and plays no sound.
        var run = BtSyspopupJobs.Run("quit", new() { ["vconf.tsv"] = "" }, "authorize-request", BtSyspopupJobs.Pairing);
        Assert.Contains("[feedback] pattern 0 played\n[display] state 0\n", run.Start);
        Assert.DoesNotContain("[player]", run.Start);
    }
}
