/*
 * Drives NetPopup end to end. Each fact starts the program with one request given as launch
 * options: an operation or a _SYSPOPUP_TYPE_ extra, a caller, and KEY=VALUE extras. It then feeds
 * the program a script of taps, keys and waits, and matches the printed widget tree and the
 * bracketed log lines. As these asserts read it, Start is the output before the script, [n] is the
 * output after its nth command, and Commands is how many commands ran before the program ended. A
 * trailing key A that is never counted therefore shows the popup ended itself. NetPopupRules pins
 * down how a request's content picks the message shown.
 */
using NetPopup;

namespace FrontEnd.Tests;

/// <summary>NetPopup: one request a run, sent to Program.Main as launch options. With no message catalog, the
/// texts are their message ids.</summary>
public class NetPopupJobs
{
    /// <summary>
    /// Operation that marks a VPN request; Popup requests send none and name their type in an extra
    /// instead.
    /// </summary>
    internal const string Vpn = "http://tizen.org/appcontrol/operation/setting/vpn";

    internal static Transcript Run(string script, params string[] launch) => Transcript.Run("NetPopup", "NetPopup", script, launch);

    /// <summary>A request of a popup type, with extras given as KEY=VALUE.</summary>
    internal static Transcript Popup(string script, string type, params string[] extras) =>
        Run(script, ["--caller", "org.tizen.wifi", "--extra", "_SYSPOPUP_TYPE_=" + type, .. extras.SelectMany(e => new[] { "--extra", e })]);

    /// <summary>
    /// Each extra becomes its own --extra pair, so an empty extras array sends only the operation
    /// and the caller.
    /// </summary>
    internal static Transcript VpnRequest(string script, params string[] extras) =>
        Run(script, ["--operation", Vpn, "--caller", "org.tizen.setting-vpn", .. extras.SelectMany(e => new[] { "--extra", e })]);

    [Fact]
    public void AVpnRequestAsksThenRunsTheServiceAndRepliesWithItsResult()
    {
        // Tapping Connect brings tun0 up and replies to the caller. Key A is left over because the
        // program ends after the reply.
        var up = VpnRequest("tap IDS_ST_BUTTON_CONNECT_ABB6; key A", "http://tizen.org/appcontrol/data/type=up", "http://tizen.org/appcontrol/data/name=tun0");
        Assert.Contains("AlertDialog \"IDS_ST_HEADER_CONNECT_TO_VPN\"", up.Start);
        Assert.Contains("[vpn] tun0 up\n[reply] to org.tizen.setting-vpn: result 0 http://tizen.org/appcontrol/data/text=VPNSVC_ERROR_NONE\n", up[1]);
        Assert.Equal(1, up.Commands);
        var down = VpnRequest("tap IDS_COM_SK_CANCEL", "http://tizen.org/appcontrol/data/type=down", "http://tizen.org/appcontrol/data/name=tun0");
        Assert.Contains("Button \"IDS_ST_BUTTON_DISCONNECT_ABB5\"", down.Start);
        // Keeping only lines that start with a bracket shows that Cancel produced the reply with
        // result -2 and no [vpn] line at all.
        Assert.Equal("[reply] to org.tizen.setting-vpn: result -2 http://tizen.org/appcontrol/data/text=VPNSVC_ERROR_CANCELED\n",
            string.Concat(down[1].Split('\n').Where(l => l.StartsWith('[')).Select(l => l + "\n")));
        // A request missing its type, missing its name, or with an unknown type such as sideways
        // ends before any command runs and never replies.
        foreach (var bad in new[] { new[] { "http://tizen.org/appcontrol/data/name=tun0" }, ["http://tizen.org/appcontrol/data/type=up"],
            ["http://tizen.org/appcontrol/data/type=sideways", "http://tizen.org/appcontrol/data/name=tun0"] })
        {
            var run = VpnRequest("key A", bad);
            Assert.DoesNotContain("[reply]", run.All);
            Assert.Equal(0, run.Commands);
        }
    }

    [Fact]
    public void ANotificationRequestPostsAStatusMessageAndExits()
    {
        // The content is mapped to a message id and the program exits at once: not even key A
        // runs.
        var run = Popup("key A", "notification", "_SYSPOPUP_CONTENT_=wrong password");
        Assert.Contains("[notification] status \"IDS_ST_POP_WRONG_PASSWORD\"\n", run.Start);
        Assert.Equal(0, run.Commands);
        // An unknown popup type here falls back to a status message that shows its content as
        // given.
        Assert.Contains("[notification] status \"just this\"\n", Popup("", "some_new_type", "_SYSPOPUP_CONTENT_=just this").Start);
    }

    [Fact]
    public void AToastShowsItsMessageWithoutButtonsAndClosesAfterTwoSeconds()
    {
        // After 1900 ms the dialog is still shown. After 200 ms more, 2100 ms in all, it is gone,
        // and its closing ends the run before key A.
        var run = Popup("wait 1900; wait 200; key A", "toast_popup", "_SYSPOPUP_CONTENT_=no ap found");
        Assert.Contains("AlertDialog\n    TextLabel \"IDS_WIFI_POP_NO_WI_FI_AP_FOUND\"\n", run.Start);
        Assert.DoesNotContain("Button", run.Start);
        Assert.Contains("AlertDialog", run[1]);
        Assert.Equal(2, run.Commands);
        Assert.DoesNotContain("AlertDialog", run[2]);
    }

    [Fact]
    public void AnAlertPopupShowsItsMessageAndOkClosesIt()
    {
        // OK closes the dialog and ends the program, so key A is not counted.
        var run = Popup("tap IDS_COM_SK_OK; key A", "popup", "_SYSPOPUP_CONTENT_=not support");
        Assert.Contains("TextLabel \"IDS_ST_POP_NOT_SUPPORTED\"\n    View\n      Button \"IDS_COM_SK_OK\"", run.Start);
        Assert.Equal(1, run.Commands);
        Assert.DoesNotContain("AlertDialog", run[1]);
    }

    [Fact]
    public void ADataUsageWarningPostsANotificationThatOpensSettings()
    {
        // The script is empty, so everything checked here is printed before any command.
        var run = Popup("", "warning_noti", "_APP_ID_=TOTAL_WIFI");
        Assert.Contains("[notification] posted type 1 layout 1: title \"IDS_COM_BODY_DATA_USAGE_WARNING\" content " +
            "\"IDS_SM_SBODY_TAP_HERE_TO_VIEW_YOUR_DATA_USAGE_ABB\" image /usr/share/icons/stc_noti_datausage.png display 0x0b launch org.tizen.setting\n", run.Start);
    }

    [Fact]
    public void ARestrictionDialogTurnsMobileDataOnOrSaysItIsOff()
    {
        // One request gets two answers. Turn on lifts the restriction for the app and interface
        // type and posts a limit-exceeded notification. OK leaves the restriction in place and
        // posts a turned-off notification that launches settings.
        string[] request = ["_APP_ID_=TOTAL_DATACALL", "_IF_TYPE_=1", "_RESTRICTION_LIMIT_=2GB"];
        var on = Popup("tap IDS_SM_BUTTON_TURN_ON_ABB3", "restriction_noti", request);
        Assert.Contains("AlertDialog \"IDS_SM_HEADER_MOBILE_DATA_TURNED_OFF_ABB2\"", on.Start);
        Assert.Contains("[stc] restriction lifted: app TOTAL_DATACALL, interface type 1\n" +
            "[notification] posted type 1 layout 1: title \"IDS_SM_TMBODY_MOBILE_DATA_LIMIT_EXCEEDED_ABB\" image", on[1]);
        var ok = Popup("tap IDS_COM_SK_OK", "restriction_noti", request);
        Assert.DoesNotContain("[stc]", ok[1]);
        Assert.Contains("title \"IDS_SM_HEADER_MOBILE_DATA_TURNED_OFF_ABB2\" content \"IDS_SM_SBODY_TAP_HERE_TO_TURN_IT_ON_AGAIN_ABB\"", ok[1]);
        Assert.Contains("launch org.tizen.setting\n", ok[1]);
    }

    [Fact]
    public void TheWifiNotificationsArePostedAndDeleted()
    {
        // Each add request posts one notification, carrying the AP name or the MAC address as its
        // argument. The portal notification launches a view operation on a fixed address.
        Assert.Contains("title \"IDS_COM_BODY_WI_FI_NETWORKS_AVAILABLE\" content \"IDS_WIFI_SBODY_TAP_HERE_TO_CONNECT\" " +
            "image /usr/share/settings/noti_icon/noti_wifi_in_range.png display 0x09 launch net.wifi-qs\n", Popup("", "add_found_ap_noti").Start);
        Assert.Contains("[notification] posted type 0 layout 1: title \"IDS_WIFI_HEADER_SIGN_IN_TO_WI_FI_NETWORK_ABB\" " +
            "content \"IDS_WIFI_SBODY_SIGN_IN_TO_PS_NETWORK_ABB\" with \"Cafe\"", Popup("", "add_portal_noti", "_AP_NAME_=Cafe").Start);
        Assert.Contains("launch http://tizen.org/appcontrol/operation/view http://www.google.com\n", Popup("", "add_portal_noti", "_AP_NAME_=Cafe").Start);
        Assert.Contains("title \"IDS_IP_CONFLICT\" content \"\"aa:bb\"\" with \"aa:bb\"", Popup("", "add_ip_conflict_noti", "_MAC_ADDRESS_=aa:bb").Start);
        // Delete requests print how many notifications were removed. In a run with no earlier
        // post, the count is 0.
        Assert.Contains("[notification] deleted all of type 1 (0)\n", Popup("", "del_found_ap_noti").Start);
        Assert.Contains("[notification] deleted all of type 0 (0)\n", Popup("", "del_portal_noti").Start);
        Assert.Contains("[notification] deleted all of type 0 (0)\n", Popup("", "del_ip_conflict_noti").Start);
    }

    /// <summary>A request of a popup type on the device state in a folder that runs share.</summary>
    static Transcript PopupIn(string folder, string type) =>
        Transcript.RunIn(folder, "NetPopup", "NetPopup", "", "--caller", "org.tizen.wifi", "--extra", "_SYSPOPUP_TYPE_=" + type);

    [Fact]
    public void AFoundNetworksNotificationStaysPostedUntilALaterRunDeletesIt()
    {
        // Both runs share one data folder, so the notification posted by the first run is still
        // there for the second to delete, giving a count of 1.
        string folder = Transcript.DataFolder();
        Assert.Contains("[notification] posted type 1 ", PopupIn(folder, "add_found_ap_noti").Start);
        Assert.Contains("[notification] deleted all of type 1 (1)\n", PopupIn(folder, "del_found_ap_noti").Start);
    }

    [Fact]
    public void ASecondFoundNetworksRequestPostsNothingWhileOneIsPosted()
    {
        string folder = Transcript.DataFolder();
        // The first run's post is kept in the folder, and the second run prints no notification
        // line at all.
        PopupIn(folder, "add_found_ap_noti");
        Assert.DoesNotContain("[notification]", PopupIn(folder, "add_found_ap_noti").All);
    }

    [Fact]
    public void TheTetheringDialogRepliesWhetherToTurnTetheringOff()
    {
        // OK answers that Wi-Fi tethering goes off; Cancel answers that tethering stays on. The
        // checkbox response is FALSE in both cases, since no tap touched the checkbox.
        var ok = Popup("tap IDS_COM_SK_OK", "popup_user_resp", "_SYSPOPUP_CONTENT_=TETHERING_TYPE_WIFI");
        Assert.Contains("AlertDialog \"IDS_WIFI_BODY_WI_FI\"", ok.Start);
        Assert.Contains("[reply] to org.tizen.wifi: result 0 _SYSPOPUP_RESP_=RESP_TETHERING_TYPE_WIFI_OFF _SYSPOPUP_CHECKBOX_RESP_=FALSE\n", ok[1]);
        var cancel = Popup("tap IDS_COM_SK_CANCEL", "popup_user_resp", "_SYSPOPUP_CONTENT_=TETHERING_TYPE_WIFI_AP");
        Assert.Contains("[reply] to org.tizen.wifi: result 0 _SYSPOPUP_RESP_=RESP_TETHERING_ON _SYSPOPUP_CHECKBOX_RESP_=FALSE\n", cancel[1]);
    }

    [Fact]
    public void EachNetworkErrorDialogHasItsButtons()
    {
        // Connect turns mobile data on; the do-not-show-again box starts off.
        var mobile = Popup("tap IDS_ST_BUTTON_CONNECT_ABB6", "network_error_popup", "_SYSPOPUP_CONTENT_=connect_to_mobile_network");
        Assert.Contains("CheckBox \"IDS_BR_OPT_DO_NOT_SHOW_AGAIN\" [off]", mobile.Start);
        Assert.Contains("[vconf] db/menu/data_3g_enable set to true\n", mobile[1]);
        // These three contents share a Wi-Fi button and a Settings button, which launch the
        // matching settings operations without naming an application.
        foreach (var content in new[] { "flight_mode", "mobile_data_is_turned_off", "roaming_with_settings" })
        {
            Assert.Contains("[launch] (any application) operation=http://tizen.org/appcontrol/operation/setting/wifi\n",
                Popup("tap IDS_WIFI_BODY_WI_FI", "network_error_popup", "_SYSPOPUP_CONTENT_=" + content)[1]);
            Assert.Contains("[launch] (any application) operation=http://tizen.org/appcontrol/operation/setting\n",
                Popup("tap IDS_ST_BODY_SETTINGS", "network_error_popup", "_SYSPOPUP_CONTENT_=" + content)[1]);
        }
        Assert.Contains("[vconf] db/menu/data_3g_enable set to true\n",
            Popup("tap IDS_COM_SK_RETRY_A", "network_error_popup", "_SYSPOPUP_CONTENT_=no_mobile_networks")[1]);
        // The data_roaming write is checked in the output of the second tap, OK.
        var roaming = Popup("tap IDS_IDLE_OPT_TURN_ON_DATA_ROAMING_ABB; tap IDS_COM_SK_OK", "network_error_popup", "_SYSPOPUP_CONTENT_=roaming_with_check");
        Assert.Contains("[vconf] db/menu/data_roaming set to true\n", roaming[2]);
        // Cancel writes, launches and replies nothing, and it ends the program before key A.
        var cancel = Popup("tap IDS_COM_SK_CANCEL; key A", "network_error_popup", "_SYSPOPUP_CONTENT_=flight_mode");
        Assert.DoesNotContain("[", cancel[1]);
        Assert.Equal(1, cancel.Commands);
    }

    [Fact]
    public void ThePhoneOrStopKeyEndsThePopup()
    {
        // Either key ends the popup at once, so key A is never counted.
        foreach (var key in new[] { "XF86Phone", "XF86Stop" })
            Assert.Equal(1, Popup($"key {key}; key A", "popup", "_SYSPOPUP_CONTENT_=x").Commands);
    }
}

/// <summary>NetPopup: the rules the answers rest on.</summary>
public class NetPopupRules
{
    [Fact]
    public void VpnErrorsAreNamedByTheirCodes()
    {
        // Codes turn into their VPNSVC_ names, including a negative code and the named CANCELED
        // constant.
        Assert.Equal("VPNSVC_ERROR_NONE", VpnService.GetVpnErrorMessage(0));
        Assert.Equal("VPNSVC_ERROR_PERMISSION_DENIED", VpnService.GetVpnErrorMessage(-0x01100003));
        Assert.Equal("VPNSVC_ERROR_CANCELED", VpnService.GetVpnErrorMessage(VpnService.VPNSVC_ERROR_CANCELED));
    }

    [Fact]
    public void TheContentPicksTheMessageOfNotificationsToastsAndAlerts()
    {
        // Portal Login content shows a literal English text rather than a message id. Wifi
        // connected uses a message id, here with an AP name given.
        Assert.Contains("status \"Login required to access Internet\"", NetPopupJobs.Popup("", "notification", "_SYSPOPUP_CONTENT_=Portal Login").Start);
        Assert.Contains("status \"IDS_ST_BODY_CONNECTED_TO_WI_FI_NETWORK_PS\"",
            NetPopupJobs.Popup("", "notification", "_SYSPOPUP_CONTENT_=wifi connected", "_AP_NAME_=Home").Start);
        // For security restriction, the message depends on _RESTRICTED_TYPE_: bt tethering gets a
        // general policy message, and wifi gets its own.
        Assert.Contains("TextLabel \"IDS_COM_BODY_SECURITY_POLICY_RESTRICTS_USE_OF_PS\"",
            NetPopupJobs.Popup("quit", "toast_popup", "_SYSPOPUP_CONTENT_=security restriction", "_RESTRICTED_TYPE_=bt tethering").Start);
        Assert.Contains("TextLabel \"IDS_COM_POP_SECURITY_POLICY_RESTRICTS_USE_OF_WI_FI\"",
            NetPopupJobs.Popup("quit", "toast_popup", "_SYSPOPUP_CONTENT_=security restriction", "_RESTRICTED_TYPE_=wifi").Start);
        Assert.Contains("TextLabel \"IDS_QP_POP_YOU_WILL_BE_CONNECTED_TO_YOUR_MOBILE_NETWORK_THIS_MAY_RESULT_IN_ADDITIONAL_CHARGES\"",
            NetPopupJobs.Popup("quit", "popup", "_SYSPOPUP_CONTENT_=connected").Start);
        // Content with no mapping is shown as given.
        Assert.Contains("TextLabel \"something else\"", NetPopupJobs.Popup("quit", "popup", "_SYSPOPUP_CONTENT_=something else").Start);
    }

    [Fact]
    public void OnlyTheTotalDataUsageIdsWarnOrRestrict()
    {
        // Only the TOTAL_ ids tried here post a warning; an application id posts nothing.
        foreach (var id in new[] { "TOTAL_DATACALL", "TOTAL_BLUETOOTH" })
            Assert.Contains("[notification] posted", NetPopupJobs.Popup("", "warning_noti", "_APP_ID_=" + id).Start);
        var warning = NetPopupJobs.Popup("", "warning_noti", "_APP_ID_=org.tizen.browser");
        Assert.DoesNotContain("[notification]", warning.All);
        // An application id also skips the restriction dialog and ends the program before any
        // command.
        var restriction = NetPopupJobs.Popup("key A", "restriction_noti", "_APP_ID_=org.tizen.browser", "_IF_TYPE_=1", "_RESTRICTION_LIMIT_=2GB");
        Assert.DoesNotContain("AlertDialog", restriction.Start);
        Assert.Equal(0, restriction.Commands);
    }

    [Fact]
    public void ATetheringRequestOfAnotherKindEndsWithoutAReply()
    {
        // Bluetooth tethering ends at once, with no reply and no command run.
        var run = NetPopupJobs.Popup("key A", "popup_user_resp", "_SYSPOPUP_CONTENT_=TETHERING_TYPE_BT");
        Assert.DoesNotContain("[reply]", run.All);
        Assert.Equal(0, run.Commands);
    }
}
