/*
 * Shows one Bluetooth system popup per launch. An app-control launch is exported to a bundle, and
 * its event type is parsed into _eventType. LaunchHandler then runs a handler that draws a NUI
 * AlertDialog or posts a toast. Handlers that must answer a pairing agent create a D-Bus proxy on
 * the connection opened by Create. The button callbacks reply through that proxy, may emit
 * response signals, and end the app through WinDelete. For some request types LaunchHandler also
 * arms a one-shot timer that cancels the pending request and exits when no button is pressed in
 * time. Create must run before HandleAppControl, and Terminate releases what Create acquired.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using BtSyspopup.Interop;

namespace BtSyspopup;

internal class BtSyspopupW
{
    private const string BtCommonPkg = "bluetooth";
    private const string BtLocaleDir = "/usr/apps/org.tizen.bluetooth/shared/locale";
    private const string PopupImagePath = "/usr/apps/org.tizen.bt-syspopup/res/images";
    /// <summary>
    /// Both values are in seconds. LaunchHandler multiplies a handler's return value by 1000, so a
    /// value of 3 arms a 3000 ms timer that ends the popup.
    /// </summary>
    private const int BtToastNotificationTimeout = 3;
    private const int BtPairRetryTimeout = 5;

    /// <summary>
    /// Each member is a single bit except HandsfreeAutoConnectRequest. It combines bits 12, 10 and
    /// 9 (4096 + 1024 + 512 = 5632, hex 0x1600), so it equals no other member and gets its own
    /// switch case. ParseEvent stores 0 for an unknown name, which matches no member, so
    /// LaunchHandler falls to its default case.
    /// </summary>
    private enum BtPopupEventType
    {
        PinRequest = (1 << 0),
        PasskeyConfirmRequest = (1 << 1),
        PasskeyRequest = (1 << 2),
        PasskeyDisplayRequest = (1 << 3),
        AuthorizeRequest = (1 << 4),
        AppConfirmRequest = (1 << 5),
        PushAuthorizeRequest = (1 << 6),
        ConfirmOverwriteRequest = (1 << 7),
        FileReceived = (1 << 8),
        KeyboardPasskeyRequest = (1 << 9),
        Information = (1 << 10),
        Terminate = (1 << 11),
        ExchangeRequest = (1 << 12),
        PhonebookRequest = (1 << 13),
        MessageRequest = (1 << 14),
        UnableToPairing = (1 << 15),
        HandsfreeAutoConnectRequest = (1 << 12 | 1 << 10 | 1 << 9),
        SystemResetRequest = (1 << 16),
        PasskeyAutoAccepted = (1 << 17),
        EnableRequest = (1 << 18),
        VisibilityRequest = (1 << 19),
    }

    /// <summary>
    /// These values are cast to uint and sent as the agent reply code. By declaration order Accept
    /// is 0, Reject 1, Cancel 2, CoreAgentTimeout 3 and AcceptAlways 4.
    /// </summary>
    private enum BtAgentAcceptType
    {
        Accept,
        Reject,
        Cancel,
        CoreAgentTimeout,
        AcceptAlways,
    }

    // Localized string properties
    private static string T(string key)
    {
        // Without a translation dgettext returns the id it was given, so the id stays allocated
        // until the result is read.
        var id = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(key);
        var ptr = NativeMethods.dgettext(BtCommonPkg, id);
        // When the lookup returns a null pointer or the conversion yields null, the key itself is
        // used as the text.
        string raw = ptr != nint.Zero ? System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr) ?? key : key;
        System.Runtime.InteropServices.Marshal.FreeHGlobal(id);
        // Convert C printf-style tokens (%s, %d, %1$s, %2$d) to {N} placeholders matching arguments
        int index = 0;
        // Positional tokens are rewritten first. When any exist, the sequential pass below is
        // skipped, so a string that mixes both forms keeps its plain %s untouched. For example,
        // "%2$s to %1$s" becomes "{1} to {0}".
        var positionalHandled = new System.Collections.Generic.HashSet<int>();
        // Replace %N$s / %N$d with {N-1}
        raw = System.Text.RegularExpressions.Regex.Replace(raw, @"%(\d+)\$[sd]", m =>
        {
            // The printf positions start at 1 and string.Format indices start at 0, so %1$s maps
            // to {0}.
            var idx = int.Parse(m.Groups[1].Value) - 1;
            positionalHandled.Add(idx);
            return $"{{{idx}}}";
        });
        // Replace standalone %s / %d with sequential {N}
        if (positionalHandled.Count == 0)
        {
            // The lambda captures index and increments it on each match, so "%s and %d" becomes
            // "{0} and {1}".
            index = 0;
            raw = System.Text.RegularExpressions.Regex.Replace(raw, @"%[sd]", m => $"{{{index++}}}");
        }
        return raw;
    }

    /// <summary>
    /// Each property calls T on every read, so the text is looked up and converted again each time.
    /// The callbacks compare Button.Text with StrOk, which relies on the same translation coming
    /// back on each read.
    /// </summary>
    private static string StrAllowPsToConnectQ => T("IDS_BT_POP_ALLOW_PS_TO_CONNECT_Q");
    private static string StrEnterPsOnPsToPair => T("IDS_BT_BODY_ENTER_P1SS_ON_P2SS_TO_PAIR_THEN_TAP_RETURN_OR_ENTER");
    private static string StrPairingRequest => T("IDS_BT_BODY_PAIRING_REQUEST");
    private static string StrEnterPinToPair => T("IDS_BT_POP_ENTER_PIN_TO_PAIR_WITH_PS_HTRY_0000_OR_1234");
    private static string StrEnterPinToPairWithPs => T("IDS_BT_POP_ENTER_PIN_TO_PAIR_WITH_PS");
    private static string StrConfirmPasskeyIsPsToPairWithPs => T("IDS_BT_POP_CONFIRM_PASSKEY_IS_P2SS_TO_PAIR_WITH_P1SS");
    private static string StrAlwaysAllow => T("WDS_ST_OPT_ALWAYS_ALLOW");
    private static string StrUnableToConnect => T("IDS_BT_POP_UNABLE_TO_CONNECT");
    private static string StrOk => T("WDS_ST_BUTTON_OK_ABB");
    private static string StrCancel => T("WDS_ST_BUTTON_CANCEL");
    private static string StrConnected => T("WDS_ST_SBODY_CONNECTED_M_STATUS_ABB");
    private static string StrConnecting => T("IDS_BT_BODY_CONNECTING");
    private static string StrReset => T("WDS_ST_TPOP_PS_IS_ATTEMPTING_TO_CONNECT_TO_GEAR_TO_CONNECT_RESET_GEAR_AND_TRY_AGAIN");
    private static string StrGearWillConnectWithPs => T("WDS_STU_BODY_GEAR_WILL_CONNECT_WITH_PS");
    private static string StrPasskey => T("WDS_STU_BODY_PASSKEY_C");
    private static string StrEnterPin => T("WDS_ST_HEADER_ENTER_PIN_ABB");

    /// <summary>
    /// The owning app. WinDelete and the terminate event call its Exit to end the process.
    /// </summary>
    private readonly BtSyspopupApp _app;
    private Window? _window;
    /// <summary>
    /// The dialog currently on screen. It is set by ShowPopup and cleared by DismissPopup, which
    /// removes it from _window.
    /// </summary>
    private AlertDialog? _popup;
    /// <summary>
    /// The checkbox of the last auth or reset dialog. AuthorizationRequestCb and
    /// SendSignalResetConfirmResult read its state.
    /// </summary>
    private CheckBox? _popupCheck;
    private TextField? _entry;
    /// <summary>
    /// The one-shot request timer armed by LaunchHandler. RequestTimeoutCb stops it, disposes it
    /// and clears it.
    /// </summary>
    private Tizen.NUI.Timer? _timer;
    /// <summary>
    /// The proxy to the pairing agent for the current request. The handlers create it, the
    /// callbacks and RemoveAllEvent send replies through it, and Cleanup unrefs it.
    /// </summary>
    private nint _agentProxy;
    private nint _obexProxy;
    /// <summary>
    /// The shared bus connection from SessionInit. Signals are emitted on it and all proxies are
    /// created on it. Terminate flushes it and unrefs it.
    /// </summary>
    private nint _gdbusConn;
    /// <summary>
    /// Set by ParseEvent or HandleSubAppControl. LaunchHandler, PincodeBtnCb, the visibility
    /// callbacks and RemoveAllEvent read it to decide which reply to send.
    /// </summary>
    private BtPopupEventType _eventType;
    /// <summary>
    /// The raw "timeout" extra from the visibility app control. It is parsed with int.Parse only
    /// when the dialog is built or visibility is set.
    /// </summary>
    private string? _visibilityTimeout;
    private View? _overlayLayer;
    /// <summary>
    /// Mirrors the entry text on every change so that PincodeBtnCb can send it. It is cleared after
    /// a reply is sent.
    /// </summary>
    private string? _pincode;
    /// <summary>
    /// Holds the delegate passed to native code so the garbage collector keeps it reachable while
    /// the adapter may still invoke it.
    /// </summary>
    private NativeMethods.BtAdapterStateChangedCallback? _adapterStateChangedCb;

    public BtSyspopupW(BtSyspopupApp app) => _app = app;

    /// <summary>
    /// The text domain is bound before any T call, and SessionInit opens the connection that later
    /// handlers depend on. It returns true even when bt_initialize fails, because that failure is
    /// only logged.
    /// </summary>
    public bool Create(Window window)
    {
        Log.Info("Create() start.");
        _window = window;

        NativeMethods.bindtextdomain(BtCommonPkg, BtLocaleDir);
        SessionInit();

        var ret = NativeMethods.bt_initialize();
        if (ret != 0) Log.Err($"bt_initialize failed: {ret}");

        return true;
    }

    public void Terminate()
    {
        Log.Info("Terminate()");
        var ret = NativeMethods.bt_deinitialize();
        if (ret != 0) Log.Err($"bt_deinitialize failed: {ret}");
        // The connection and the obex proxy are released here, and Cleanup then releases the agent
        // proxy.
        if (_gdbusConn != nint.Zero)
        {
            // A reply sent just before the popup ends is still queued; it goes out before the process does.
            NativeMethods.g_dbus_connection_flush_sync(_gdbusConn, nint.Zero, out _);
            NativeMethods.g_object_unref(_gdbusConn);
            _gdbusConn = nint.Zero;
        }
        if (_obexProxy != nint.Zero)
        {
            NativeMethods.g_object_unref(_obexProxy);
            _obexProxy = nint.Zero;
        }
        // Because the fields are zeroed after release, a second Terminate or an earlier WinDelete
        // leaves nothing to release twice here.
        Cleanup();
    }

    public void HandleAppControl(nint appControl)
    {
        Log.Info("HandleAppControl()");

        // Wrap app_control → bundle
        nint bundle = nint.Zero;
        try
        {
            // The exported bundle belongs to this method, and the finally block frees it on every
            // path, including the early returns.
            var ret = NativeMethods.app_control_export_as_bundle(appControl, out bundle);
            if (ret != 0)
            {
                Log.Err($"app_control_export_as_bundle failed: {ret}");
                return;
            }

            // Extract event-type string from bundle
            var eventTypeStr = NativeMethods.BundleGetStr(bundle, "event-type");
            if (eventTypeStr == null)
            {
                // No direct event-type — try sub app control fallback
                HandleSubAppControl(appControl, bundle);
                return;
            }

            Log.Info("event_type: " + eventTypeStr);
            // ParseEvent has no entry for "terminate", so _eventType becomes 0 for it. The check
            // below ends the app before LaunchHandler can report the value as unknown.
            ParseEvent(eventTypeStr);

            if (eventTypeStr.Equals("terminate", StringComparison.OrdinalIgnoreCase))
            {
                Cleanup();
                _app.Exit();
                return;
            }

            // LaunchHandler returns nonzero for an unrecognised event type or a handler that could not
            // reach its agent. In that case any pending agent request is cancelled and the app exits.
            var result = LaunchHandler(bundle);
            if (result != 0)
                RemoveAllEvent();

            // Feedback pattern 0 is played only for these two types. It runs whatever
            // LaunchHandler returned, including after RemoveAllEvent.
            if (_eventType == BtPopupEventType.PasskeyConfirmRequest ||
                _eventType == BtPopupEventType.SystemResetRequest)
            {
                NotifyEvent(0);
            }
        }
        finally
        {
            if (bundle != nint.Zero)
                NativeMethods.bundle_free(bundle);
        }
    }

    private void HandleSubAppControl(nint appControl, nint bundle)
    {
        // Reached only when the bundle has no event-type. The operation alone then selects between
        // the visibility and enable requests.
        var ret = NativeMethods.app_control_get_operation(appControl, out var operation);
        if (ret < 0)
        {
            Log.Err("Get operation error");
            return;
        }

        if (operation != null)
            Log.Info("operation: " + operation);

        if (operation == NativeMethods.APP_CONTROL_OPERATION_SETTING_BT_VISIBILITY)
        {
            // Cleared first so that a timeout from an earlier launch is not reused when this
            // launch carries none.
            _visibilityTimeout = null;
            ret = NativeMethods.app_control_get_extra_data(appControl, "timeout", out var value);
            // The value is kept only when the call succeeds (non-negative) and actually returns a
            // string. Otherwise the default timeout is used later.
            if (ret >= 0 && value != null)
            {
                Log.Info("Get visibility timeout: " + value);
                _visibilityTimeout = value;
            }
            _eventType = BtPopupEventType.VisibilityRequest;
        }
        else if (operation == NativeMethods.APP_CONTROL_OPERATION_SETTING_BT_ENABLE)
        {
            _eventType = BtPopupEventType.EnableRequest;
        }
        else
        {
            Log.Err("Abnormal app control operation!");
            return;
        }

        // The same bundle is passed on, although the enable and visibility handlers read nothing
        // from it.
        var result = LaunchHandler(bundle);
        if (result != 0)
            RemoveAllEvent();
    }

    private void ParseEvent(string eventType)
    {
        // Names are compared case-insensitively. FileReceived, Terminate, EnableRequest and
        // VisibilityRequest are never produced here; the last two come only from
        // HandleSubAppControl.
        if (eventType.Equals("pin-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PinRequest;
        else if (eventType.Equals("passkey-confirm-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PasskeyConfirmRequest;
        else if (eventType.Equals("passkey-auto-accepted", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PasskeyAutoAccepted;
        else if (eventType.Equals("passkey-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PasskeyRequest;
        else if (eventType.Equals("passkey-display-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PasskeyDisplayRequest;
        else if (eventType.Equals("authorize-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.AuthorizeRequest;
        else if (eventType.Equals("app-confirm-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.AppConfirmRequest;
        else if (eventType.Equals("push-authorize-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PushAuthorizeRequest;
        else if (eventType.Equals("confirm-overwrite-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.ConfirmOverwriteRequest;
        else if (eventType.Equals("keyboard-passkey-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.KeyboardPasskeyRequest;
        else if (eventType.Equals("bt-information", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.Information;
        else if (eventType.Equals("exchange-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.ExchangeRequest;
        else if (eventType.Equals("phonebook-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PhonebookRequest;
        else if (eventType.Equals("message-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.MessageRequest;
        else if (eventType.Equals("unable-to-pairing", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.UnableToPairing;
        else if (eventType.Equals("music-auto-connect-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.HandsfreeAutoConnectRequest;
        else if (eventType.Equals("system-reset-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.SystemResetRequest;
        else
            _eventType = 0;
    }

    /// <summary>
    /// A handler's return value sets the outcome. A negative value makes this return -1, so the
    /// caller cancels the request. Zero means no timer. A positive value arms a timer for that many
    /// seconds. The void handlers leave ret at the value chosen in their case, which is 0 for
    /// system reset and visibility.
    /// </summary>
    private int LaunchHandler(nint bundle)
    {
        Log.Info($"LaunchHandler type=0x{(int)_eventType:X}");
        int ret = 0;

        switch (_eventType)
        {
            case BtPopupEventType.PinRequest:
                ret = HandlePinRequest(bundle);
                break;
            case BtPopupEventType.PasskeyConfirmRequest:
                ret = HandlePasskeyConfirmRequest(bundle);
                break;
            case BtPopupEventType.PasskeyAutoAccepted:
                // The dialog has no buttons, so it closes as a toast does.
                ret = BtToastNotificationTimeout;
                HandlePasskeyAutoAccepted(bundle);
                break;
            case BtPopupEventType.PasskeyRequest:
                ret = HandlePasskeyRequest(bundle);
                break;
            case BtPopupEventType.PasskeyDisplayRequest:
            case BtPopupEventType.KeyboardPasskeyRequest:
                ret = HandlePasskeyDisplayRequest(bundle);
                break;
            case BtPopupEventType.AuthorizeRequest:
                // The timer value is chosen before the handler runs, so the authorization timer
                // starts even when no agent proxy could be created.
                ret = Constants.BtAuthorizationTimeout;
                HandleAuthorizeRequest(bundle);
                break;
            case BtPopupEventType.UnableToPairing:
                ret = BtToastNotificationTimeout;
                DrawToastPopup(StrUnableToConnect);
                break;
            case BtPopupEventType.HandsfreeAutoConnectRequest:
                ret = BtToastNotificationTimeout;
                DrawToastPopup(StrConnecting);
                break;
            case BtPopupEventType.SystemResetRequest:
                HandleSystemResetRequest(bundle);
                break;
            case BtPopupEventType.EnableRequest:
                ret = HandleEnableRequest();
                break;
            case BtPopupEventType.VisibilityRequest:
                HandleVisibilityRequest();
                break;
            default:
                Log.Err($"Unknown event_type: 0x{(int)_eventType:X}");
                // The unknown type falls here, as do the FileReceived and Terminate members, which
                // have no case. Returning -1 makes the caller run RemoveAllEvent.
                return -1;
        }

        // A negative value means the handler could not reach the agent, so no timer is started.
        if (ret < 0)
            return -1;

        if (_eventType != BtPopupEventType.FileReceived && ret != 0)
        {
            // For example, a toast returns 3, which gives a 3000 ms interval.
            _timer = new Tizen.NUI.Timer((uint)(ret * 1000));
            _timer.Tick += (s, e) =>
            {
                RequestTimeoutCb();
                // Returning false stops the NUI timer after its first tick, so it fires only once.
                return false;
            };
            _timer.Start();
        }

        // It returns 0 whether or not a timer was armed, because only a failed handler counts as
        // an error.
        return 0;
    }

    // -----------------------------------------------------------------------
    // Event handlers (called from LaunchHandler)
    // -----------------------------------------------------------------------

    private int HandlePinRequest(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var agentPath = NativeMethods.BundleGetStr(bundle, "agent-path");
        // A missing agent-path gives a zero proxy and -1, which leads HandleAppControl to run
        // RemoveAllEvent and end the app.
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == nint.Zero) return -1;
        // A missing device-name is shown as an empty string. PincodeBtnCb later chooses
        // ReplyPinCode because _eventType is PinRequest.
        DrawInputView(StrPairingRequest, deviceName ?? "");
        return 0;
    }

    private int HandlePasskeyConfirmRequest(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var passkey = NativeMethods.BundleGetStr(bundle, "passkey");
        var agentPath = NativeMethods.BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == nint.Zero) return -1;
        if (deviceName != null && passkey != null)
        {
            // T has turned the translation's tokens into {0} and {1}, so deviceName fills {0} and
            // passkey fills {1}, wherever the translation places them.
            var msg = string.Format(StrConfirmPasskeyIsPsToPairWithPs, deviceName, passkey);
            DrawTextPopup(msg, PasskeyConfirmCb);
        }
        else
        {
            // Without a name or passkey no dialog is drawn. This value then passes through
            // LaunchHandler's rules, arming a timer if it is positive or failing if it is
            // negative.
            return Constants.BtErrorTimeout;
        }
        return 0;
    }

    /// <summary>
    /// The request is accepted right away: the result signal carries 1 and ReplyConfirmation
    /// carries Accept (0). The buttonless dialog only informs the user. When the toast timer fires,
    /// RemoveAllEvent has no case for this type and just calls WinDelete.
    /// </summary>
    private void HandlePasskeyAutoAccepted(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var passkey = NativeMethods.BundleGetStr(bundle, "passkey");
        var agentPath = NativeMethods.BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == nint.Zero) return;
        if (deviceName != null && passkey != null)
        {
            DrawTextPopupNoButton(deviceName, passkey);
            SendSignalPairingConfirmResult(1);
            NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyConfirmation", (uint)BtAgentAcceptType.Accept);
        }
    }

    private int HandlePasskeyRequest(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var agentPath = NativeMethods.BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == nint.Zero) return -1;
        DrawInputView(StrPairingRequest, deviceName ?? "");
        return 0;
    }

    /// <summary>
    /// No agent proxy is made here. Cancelling goes through bt_device_cancel_bonding in
    /// InputCancelCb or RemoveAllEvent instead.
    /// </summary>
    private int HandlePasskeyDisplayRequest(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var passkey = NativeMethods.BundleGetStr(bundle, "passkey");
        int ret = 0;
        if (deviceName != null && passkey != null)
        {
            // Here passkey fills {0} and deviceName fills {1}, the reverse of the confirm
            // request's argument order.
            var msg = string.Format(StrEnterPsOnPsToPair, passkey, deviceName);
            DrawPasskeyDisplayPopup(msg, InputCancelCb);
        }
        else
        {
            ret = Constants.BtErrorTimeout;
        }
        return ret;
    }

    private void HandleAuthorizeRequest(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var agentPath = NativeMethods.BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        // With no proxy the method returns without a dialog, but LaunchHandler still arms the
        // authorization timer.
        if (_agentProxy == nint.Zero) return;
        var msg = string.Format(StrAllowPsToConnectQ, deviceName ?? "");
        DrawAuthPopup(msg, AuthorizationRequestCb);
    }

    /// <summary>
    /// LaunchHandler arms no timer for this type, so the dialog stays until a button is pressed.
    /// </summary>
    private void HandleSystemResetRequest(nint bundle)
    {
        var deviceName = NativeMethods.BundleGetStr(bundle, "device-name");
        var agentPath = NativeMethods.BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == nint.Zero) return;
        if (deviceName != null)
        {
            // The device name is passed for both placeholders, so either {0} or {1} in the
            // translation shows it.
            var msg = string.Format(StrReset, deviceName, deviceName);
            DrawResetPopup(msg, ResetCb);
        }
    }

    /// <summary>
    /// The failure paths return 0, so HandleAppControl cancels nothing and no timer is armed.
    /// </summary>
    private int HandleEnableRequest()
    {
        Log.Info("Enable request popup");
        var ret = NativeMethods.bt_initialize();
        if (ret != 0)
        {
            Log.Err($"bt_initialize failed: {ret}");
            return 0;
        }
        ret = NativeMethods.bt_adapter_get_state(out var state);
        if (ret != 0)
        {
            Log.Err($"bt_adapter_get_state failed: {ret}");
            return 0;
        }
        // State 1 is treated as enabled here, so only a toast is shown and no dialog; it ends the
        // app after the toast's time.
        if (state == 1)
        {
            Log.Info("Already enabled!");
            DrawToastPopup("Bluetooth is already enabled");
            return BtToastNotificationTimeout;
        }
        else
        {
            var msg = "Requesting permission to turn on Bluetooth. Do you want to do this?";
            DrawTextPopup(msg, VisibilityConfirmCb);
        }
        return 0;
    }

    /// <summary>
    /// The shown value is bounded by the Constants limits. A value at or below
    /// BtVisibilityTimeoutMin shows the min string, one at or above BtVisibilityTimeoutMax shows
    /// the max string, and any value in between is shown exactly as received.
    /// </summary>
    private void HandleVisibilityRequest()
    {
        Log.Info("Visibility request popup");
        string timeoutStr;
        if (_visibilityTimeout != null)
        {
            var t = int.Parse(_visibilityTimeout);
            if (t <= Constants.BtVisibilityTimeoutMin) timeoutStr = Constants.BtVisibilityTimeoutMinStr;
            else if (t >= Constants.BtVisibilityTimeoutMax) timeoutStr = Constants.BtVisibilityTimeoutMaxStr;
            else timeoutStr = _visibilityTimeout;
        }
        else
        {
            timeoutStr = Constants.BtVisibilityTimeoutDefaultStr;
        }
        var msg = string.Format("Requesting permission to turn on Bluetooth and to set Visibility during {0} seconds. Do you want to do this?", timeoutStr);
        DrawTextPopup(msg, VisibilityConfirmCb);
    }

    // -----------------------------------------------------------------------
    // Callbacks
    // -----------------------------------------------------------------------

    private void PasskeyConfirmCb(object? sender, ClickedEventArgs e)
    {
        try
        {
            // Cancel and OK share this handler, which tells them apart only by comparing Text with
            // StrOk. Any other button text counts as a refusal.
            var btn = sender as Button;
            if (btn == null) return;
            bool accepted = btn.Text == StrOk;
            // The response signal is emitted before the D-Bus reply. Acceptance sends 1 and Accept
            // (0); refusal sends 0 and Cancel (2).
            SendSignalPairingConfirmResult(accepted ? 1 : 0);
            uint response = (uint)(accepted ? BtAgentAcceptType.Accept : BtAgentAcceptType.Cancel);
            NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyConfirmation", response);
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("PasskeyConfirmCb exception: " + ex.Message);
            // Even after an exception the app exits, so the popup cannot stay open without a
            // handler.
            WinDelete();
        }
    }

    private void InputCancelCb(object? sender, ClickedEventArgs e)
    {
        try
        {
            // This dialog has no agent proxy, so cancelling aborts the bonding directly.
            NativeMethods.bt_device_cancel_bonding();
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("InputCancelCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void AuthorizationRequestCb(object? sender, ClickedEventArgs e)
    {
        try
        {
            var btn = sender as Button;
            if (btn == null) return;
            // The OK button alone cannot produce AcceptAlways. That requires OK together with a
            // ticked checkbox, giving reply code 4; OK alone sends Accept (0) and Cancel sends 2.
            bool ok = btn.Text == StrOk || btn.Text == StrAlwaysAllow;
            bool alwaysAllow = _popupCheck?.IsSelected ?? false;
            uint response = (uint)(ok ? (alwaysAllow ? BtAgentAcceptType.AcceptAlways : BtAgentAcceptType.Accept) : BtAgentAcceptType.Cancel);
            NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyAuthorize", response);
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("AuthorizationRequestCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void ResetCb(object? sender, ClickedEventArgs e)
    {
        try
        {
            var btn = sender as Button;
            if (btn == null) return;
            // Both buttons first refuse the pending confirmation with signal 0 and Cancel. The
            // choice is then reported separately: 1 for OK, 0 otherwise, together with the
            // checkbox state.
            SendSignalPairingConfirmResult(0);
            NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyConfirmation", (uint)BtAgentAcceptType.Cancel);
            int acceptType = btn.Text == StrOk ? 1 : 0;
            SendSignalResetConfirmResult(acceptType);
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("ResetCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void PincodeBtnCb(object? sender, ClickedEventArgs e)
    {
        try
        {
            // An empty entry makes the click do nothing and leaves the dialog open.
            if (string.IsNullOrEmpty(_pincode)) return;
            if (_eventType == BtPopupEventType.PinRequest)
            {
                // The method name follows the request type. A PasskeyRequest dialog, which is
                // drawn the same way, replies through ReplyPasskey instead.
                NativeMethods.GDBusProxyCallUs(_agentProxy, "ReplyPinCode", (int)BtAgentAcceptType.Accept, _pincode);
            }
            else
            {
                NativeMethods.GDBusProxyCallUs(_agentProxy, "ReplyPasskey", (int)BtAgentAcceptType.Accept, _pincode);
            }
            // Cleared so that a stale code is never sent twice.
            _pincode = null;
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("PincodeBtnCb exception: " + ex.Message);
            WinDelete();
        }
    }

    /// <summary>
    /// The enable and visibility dialogs share this handler. Cancel skips the adapter work and just
    /// closes the dialog and exits. It has no try/catch, unlike the other button callbacks.
    /// </summary>
    private void VisibilityConfirmCb(object? sender, ClickedEventArgs e)
    {
        var btn = sender as Button;
        if (btn == null) return;
        bool ok = btn.Text == StrOk;
        if (ok)
        {
            var ret = NativeMethods.bt_initialize();
            // Each early return on failure leaves the dialog on screen and the app running.
            if (ret != 0) { Log.Err($"bt_initialize failed: {ret}"); return; }

            // The delegate is kept in a field before it is registered, so it cannot be collected
            // while the adapter may still call it.
            _adapterStateChangedCb = AdapterStateChangedCb;
            ret = NativeMethods.bt_adapter_set_state_changed_cb(_adapterStateChangedCb, nint.Zero);
            if (ret != 0) { Log.Err($"bt_adapter_set_state_changed_cb failed: {ret}"); return; }

            ret = NativeMethods.bt_adapter_get_state(out var state);
            if (ret != 0) { Log.Err($"bt_adapter_get_state failed: {ret}"); return; }

            // When the adapter is off, enabling completes asynchronously. The dialog stays until
            // AdapterStateChangedCb sees state 1 and finishes the work.
            if (state == 0)
            {
                NativeMethods.bt_adapter_enable();
                return;
            }
            // The adapter is already on, so an enable request has nothing more to do.
            if (_eventType != BtPopupEventType.VisibilityRequest)
            {
                DismissPopup();
                WinDelete();
                return;
            }
            // Math.Clamp gives the same bounds as HandleVisibilityRequest, so a value above
            // BtVisibilityTimeoutMax is sent as the maximum.
            var timeout = _visibilityTimeout != null ? Math.Clamp(int.Parse(_visibilityTimeout), Constants.BtVisibilityTimeoutMin, Constants.BtVisibilityTimeoutMax) : Constants.BtVisibilityTimeoutDefault;
            NativeMethods.bt_adapter_set_visibility(1, timeout);
        }
        DismissPopup();
        WinDelete();
    }

    private void AdapterStateChangedCb(int result, int state, nint userData)
    {
        Log.Info($"AdapterStateChangedCb: result={result}, state={state}");
        // Other states are ignored, which keeps the dialog and the registration in place until the
        // adapter reports 1.
        if (state == 1)
        {
            if (_eventType != BtPopupEventType.VisibilityRequest)
            {
                NativeMethods.bt_adapter_unset_state_changed_cb();
                DismissPopup();
                WinDelete();
            }
            else
            {
                int timeout;
                if (_visibilityTimeout != null)
                {
                    // This repeats the clamping done in VisibilityConfirmCb, so the timeout sent
                    // matches the one shown in the dialog.
                    timeout = int.Parse(_visibilityTimeout);
                    if (timeout <= Constants.BtVisibilityTimeoutMin) timeout = Constants.BtVisibilityTimeoutMin;
                    else if (timeout >= Constants.BtVisibilityTimeoutMax) timeout = Constants.BtVisibilityTimeoutMax;
                }
                else
                {
                    timeout = Constants.BtVisibilityTimeoutDefault;
                }
                var ret = NativeMethods.bt_adapter_set_visibility(1, timeout);
                Log.Info($"set visibility, returns: {ret}");
                // The callback is unregistered before the app exits, so the adapter does not call
                // back into a closing app.
                NativeMethods.bt_adapter_unset_state_changed_cb();
                DismissPopup();
                WinDelete();
            }
        }
    }

    private void RequestTimeoutCb()
    {
        Log.Info("Request time out, Canceling request");
        if (_timer != null)
        {
            // The timer is stopped and disposed before RemoveAllEvent, which ends the app.
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }
        RemoveAllEvent();
    }

    private void RemoveAllEvent()
    {
        // Each case sends the refusal that the pending request expects. Types without a case, such
        // as toasts, auto-accepted passkeys, enable, visibility or 0, only run WinDelete.
        Log.Info($"Remove event 0x{(int)_eventType:X}");
        switch (_eventType)
        {
            case BtPopupEventType.PinRequest:
                // Cancel (2) is sent together with an empty code.
                NativeMethods.GDBusProxyCallUs(_agentProxy, "ReplyPinCode", (int)BtAgentAcceptType.Cancel, "");
                break;
            case BtPopupEventType.PasskeyDisplayRequest:
            case BtPopupEventType.KeyboardPasskeyRequest:
                NativeMethods.bt_device_cancel_bonding();
                break;
            case BtPopupEventType.PasskeyConfirmRequest:
                NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyConfirmation", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.PasskeyRequest:
                NativeMethods.GDBusProxyCallUs(_agentProxy, "ReplyPasskey", (int)BtAgentAcceptType.Cancel, "");
                break;
            case BtPopupEventType.AuthorizeRequest:
            case BtPopupEventType.PushAuthorizeRequest:
            case BtPopupEventType.ExchangeRequest:
                NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyAuthorize", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.AppConfirmRequest:
            case BtPopupEventType.ConfirmOverwriteRequest:
                // These two types are answered by a response signal carrying 1 instead of an agent
                // reply.
                NativeMethods.GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, 1);
                break;
            case BtPopupEventType.SystemResetRequest:
                NativeMethods.GDBusProxyCallU(_agentProxy, "ReplyConfirmation", (uint)BtAgentAcceptType.Cancel);
                break;
        }
        WinDelete();
    }

    // -----------------------------------------------------------------------
    // Tizen.NUI popup drawing
    // -----------------------------------------------------------------------

    private void DrawTextPopup(string text, EventHandler<ClickedEventArgs> callback)
    {
        Log.Info("DrawTextPopup()");
        var dialog = new AlertDialog { Message = text };
        var actions = new List<View>();
        // Cancel is added before OK, and both buttons get the same callback. The callback relies
        // on the OK text equalling StrOk.
        var cancelBtn = new Button { Text = StrCancel };
        cancelBtn.Clicked += callback;
        actions.Add(cancelBtn);
        var okBtn = new Button { Text = StrOk };
        okBtn.Clicked += callback;
        actions.Add(okBtn);
        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    private void DrawPasskeyDisplayPopup(string text, EventHandler<ClickedEventArgs> callback)
    {
        Log.Info("DrawPasskeyDisplayPopup()");
        var dialog = new AlertDialog { Message = text };
        var actions = new List<View>();
        // Cancel is the only button, and through InputCancelCb it aborts the bonding.
        var cancelBtn = new Button { Text = StrCancel };
        cancelBtn.Clicked += callback;
        actions.Add(cancelBtn);
        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    private void DrawTextPopupNoButton(string deviceName, string passkey)
    {
        Log.Info("DrawTextPopupNoButton()");
        // The dialog has no actions, so it closes only when the LaunchHandler timer triggers
        // WinDelete.
        var msg1 = string.Format(StrGearWillConnectWithPs, deviceName);
        var msg2 = StrPasskey + " " + passkey;
        var dialog = new AlertDialog
        {
            Message = msg1 + "\n" + msg2,
        };
        ShowPopup(dialog);
    }

    private void DrawAuthPopup(string msg, EventHandler<ClickedEventArgs> callback)
    {
        Log.Info("DrawAuthPopup()");
        var dialog = new AlertDialog { Message = msg };
        var content = new View
        {
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) },
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
        };
        // The checkbox is stored in a field so that AuthorizationRequestCb can read its state when
        // a button is clicked.
        _popupCheck = new CheckBox
        {
            Text = StrAlwaysAllow,
            IsSelected = false,
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
        };
        content.Add(_popupCheck);
        dialog.Content = content;
        var actions = new List<View>();
        var cancelBtn = new Button { Text = StrCancel };
        cancelBtn.Clicked += callback;
        actions.Add(cancelBtn);
        var okBtn = new Button { Text = StrOk };
        okBtn.Clicked += callback;
        actions.Add(okBtn);
        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    private void DrawResetPopup(string msg, EventHandler<ClickedEventArgs> callback)
    {
        Log.Info("DrawResetPopup()");
        var dialog = new AlertDialog { Message = msg };
        var content = new View
        {
            Layout = new LinearLayout { LinearOrientation = Tizen.NUI.LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) },
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
        };
        // This reuses the same _popupCheck field. Its state is sent as the second value of the
        // reset response signal.
        _popupCheck = new CheckBox
        {
            Text = "Factory reset",
            IsSelected = false,
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
        };
        content.Add(_popupCheck);
        dialog.Content = content;
        var actions = new List<View>();
        var cancelBtn = new Button { Text = StrCancel };
        cancelBtn.Clicked += callback;
        actions.Add(cancelBtn);
        var okBtn = new Button { Text = StrOk };
        okBtn.Clicked += callback;
        actions.Add(okBtn);
        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    private void DrawInputView(string title, string devName)
    {
        Log.Info("DrawInputView()");
        var dialog = new AlertDialog
        {
            Title = title,
        };

        var content = new View
        {
            Layout = new LinearLayout { LinearOrientation = Tizen.NUI.LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) },
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
        };

        var label = new TextLabel
        {
            Text = StrEnterPin,
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
            PointSize = 14f,
            HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
        };
        content.Add(label);

        var subLabel = new TextLabel
        {
            Text = string.Format(StrEnterPinToPairWithPs, devName),
            MultiLine = true,
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
            PointSize = 12f,
            HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
        };
        content.Add(subLabel);

        // HiddenInputSettings masks the typed characters. _entry is a field so the TextChanged
        // lambda can read its text.
        _entry = new TextField
        {
            PlaceholderText = StrEnterPin,
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = LayoutParamPolicies.WrapContent,
            HiddenInputSettings = CreateHiddenInputSettings()
        };
        // Updating _pincode on each change means PincodeBtnCb always sees the latest text.
        _entry.TextChanged += (s, e) => { _pincode = _entry.Text; };
        content.Add(_entry);

        dialog.Content = content;

        var actions = new List<View>();
        // PincodeBtnCb does not compare button text, so the literal label here has no effect on
        // the reply.
        var okBtn = new Button { Text = "OK" };
        okBtn.Clicked += PincodeBtnCb;
        actions.Add(okBtn);
        dialog.Actions = actions;

        ShowPopup(dialog);
    }

    private void ShowPopup(AlertDialog dialog)
    {
        // Only one dialog is tracked at a time. A second ShowPopup call would overwrite _popup and
        // _overlayLayer.
        _popup = dialog;

        // Semi-transparent overlay
        _overlayLayer = new View
        {
            BackgroundColor = new Color(0f, 0f, 0f, 0.6f),
            WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
            HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
            PositionUsesPivotPoint = true,
            ParentOrigin = ParentOrigin.Center,
            PivotPoint = PivotPoint.Center,
        };

        // The overlay is added first so the dialog sits above it. _window is set in Create, so
        // drawing before Create would throw a NullReferenceException here.
        _window!.Add(_overlayLayer);
        _window.Add(_popup);
        _window.Show();
    }

    private void DrawToastPopup(string toastText)
    {
        Log.Info("DrawToastPopup()");
        // The toast is posted through the notification service rather than the window. The
        // LaunchHandler timer, using its return value, ends the app afterwards.
        var ret = NativeMethods.notification_status_message_post(toastText);
        if (ret != 0)
            Log.Err($"notification_status_message_post failed: {ret}");
    }

    // -----------------------------------------------------------------------
    // GDBus signal helpers
    // -----------------------------------------------------------------------

    private void SendSignalPairingConfirmResult(int response)
    {
        // This is the same response signal that RemoveAllEvent emits with 1 for the app confirm
        // and overwrite requests.
        NativeMethods.GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, response);
    }

    private void SendSignalResetConfirmResult(int response)
    {
        // The ?? operator binds tighter than ?:, so a ticked checkbox gives 1, and an unticked or
        // missing checkbox gives 0.
        int alwaysAllow = _popupCheck?.IsSelected ?? false ? 1 : 0;
        NativeMethods.GDBusEmitSignalTwoInts(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResetResponse, response, alwaysAllow);
    }

    // -----------------------------------------------------------------------
    // Notification / Cleanup
    // -----------------------------------------------------------------------

    private void NotifyEvent(int pattern)
    {
        try
        {
            // The feedback module is initialized and released on every call. The result of
            // feedback_play is not checked.
            var ret = NativeMethods.feedback_initialize();
            if (ret != 0)
            {
                Log.Err($"feedback_initialize error: {ret}");
                return;
            }
            NativeMethods.feedback_play(pattern);
            NativeMethods.feedback_deinitialize();
        }
        catch (Exception ex)
        {
            Log.Err("NotifyEvent exception: " + ex.Message);
        }
    }

    private void WinDelete()
    {
        // Cleanup runs before Exit. When Terminate later calls Cleanup again, it finds the popup
        // and proxy fields already cleared.
        Log.Info("WinDelete()");
        Cleanup();
        _app.Exit();
    }

    private void Cleanup()
    {
        // The popup is removed before the agent proxy is released.
        DismissPopup();
        if (_agentProxy != nint.Zero)
        {
            NativeMethods.g_object_unref(_agentProxy);
            _agentProxy = nint.Zero;
        }
    }

    private void DismissPopup()
    {
        // Each field is nulled after removal, which makes repeated calls harmless.
        if (_popup != null)
        {
            _window!.Remove(_popup);
            _popup = null;
        }
        if (_overlayLayer != null)
        {
            _window!.Remove(_overlayLayer);
            _overlayLayer = null;
        }
    }

    // -----------------------------------------------------------------------
    // GDBus session setup (uses NativeMethods)
    // -----------------------------------------------------------------------

    private void SessionInit()
    {
        Log.Info("SessionInit()");
        // On failure _gdbusConn stays zero and neither the obex proxy nor the name request is
        // attempted.
        var conn = NativeMethods.g_bus_get_sync(2, nint.Zero /* NULL GCancellable */, out var error);
        if (conn == nint.Zero)
        {
            Log.Err("Can't get on system bus");
            if (error != nint.Zero) NativeMethods.g_error_free(error);
        }
        else
        {
            _gdbusConn = conn;

            _obexProxy = NativeMethods.g_dbus_proxy_new_sync(
                conn,
                NativeMethods.G_DBUS_PROXY_FLAGS_NONE,
                nint.Zero, /* NULL GDBusInterfaceInfo */
                "org.bluez.frwk_agent",
                "/org/obex/ops_agent",
                "org.openobex.Agent",
                nint.Zero, /* NULL GCancellable */
                out error);
            // A missing obex proxy is only logged, and setup continues.
            if (_obexProxy == nint.Zero) Log.Err("Could not create obex dbus proxy");

            if (!InitAppSignal()) Log.Err("InitAppSignal failed");
        }
    }

    private bool InitAppSignal()
    {
        if (_gdbusConn == nint.Zero)
        {
            Log.Err("No GDBus connection available for signal emission");
            return false;
        }

        // The name is requested with flag 0 and no callbacks. A zero id means the request failed.
        var id = NativeMethods.g_bus_own_name_on_connection(
            _gdbusConn,
            "org.projectx",
            0,
            nint.Zero, nint.Zero, nint.Zero, nint.Zero, nint.Zero);
        if (id == 0)
        {
            Log.Err("g_bus_own_name_on_connection failed");
            return false;
        }
        Log.Info("GDBus signal emission initialized (name acquired)");
        return true;
    }

    private nint CreateAgentProxy(nint conn, string? path)
    {
        // A null path returns zero without any D-Bus call. Each caller checks for zero and stops.
        if (path == null) return nint.Zero;

        // The proxy is created synchronously on the given connection. A zero result reaches the
        // caller unchanged.
        var proxy = NativeMethods.g_dbus_proxy_new_sync(
            conn,
            NativeMethods.G_DBUS_PROXY_FLAGS_NONE,
            nint.Zero,
            "org.projectx.bt",
            path,
            "org.bluez.Agent1",
            nint.Zero,
            out var error);
        return proxy;
    }

    // -----------------------------------------------------------------------
    // Helpers
    // -----------------------------------------------------------------------

    private static PropertyMap CreateHiddenInputSettings()
    {
        // A new map is built for each call and used only by the entry in DrawInputView.
        var settings = new PropertyMap();
        settings.Add(HiddenInputProperty.Mode, new PropertyValue(1));
        return settings;
    }

    // -----------------------------------------------------------------------
    // Logging
    // -----------------------------------------------------------------------

    private static class Log
    {
        /// <summary>
        /// Every log message from this popup is written under this one tag, which makes them easy
        /// to filter.
        /// </summary>
        private const string Tag = "BLUETOOTH_SYSPOPUP";
        public static void Db(string msg) => Tizen.Log.Debug(Tag, msg);
        public static void Info(string msg) => Tizen.Log.Info(Tag, msg);
        public static void Err(string msg) => Tizen.Log.Error(Tag, msg);
    }
}
