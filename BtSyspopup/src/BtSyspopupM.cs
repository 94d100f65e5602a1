/*
 * Shows Bluetooth pairing, authorization, file-transfer and visibility popups for requests that
 * arrive by app control, and sends the user's answer back over D-Bus or the Bluetooth API. Create
 * binds the text domain, reads the device profile, and opens the bus connection, OBEX proxy and
 * bus name. It then hooks window events. HandleAppControl reads each request, ParseEvent stores
 * its type, and LaunchHandler draws a dialog and arms a one-shot timer from the handler's timeout.
 * A button callback, the Back key or RequestTimeoutCb sends the reply chosen by _eventType, then
 * WinDelete releases the agent proxy and exits the app.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using TextField = Tizen.NUI.BaseComponents.TextField;
using static BtSyspopup.Interop.NativeMethods;

namespace BtSyspopup;

/// <summary>
/// Holds one request at a time: a new app control dismisses the current dialog and timer before the
/// next one is drawn.
/// </summary>
internal class BtSyspopupM
{
    /// <summary>
    /// Gettext text domain for every lookup made by T; Create binds it to BtLocaleDir before any
    /// string is read.
    /// </summary>
    private const string BtCommonPkg = "ug-setting-bluetooth-efl";
    private const string BtLocaleDir = "/usr/ug/res/locale";

    /// <summary>
    /// Used as the input field's MaxLength for PIN requests, so at most 16 characters can be typed.
    /// </summary>
    private const int BtPinMlen = 16; // BT_PIN_CODE_MAX_LENGTH
    /// <summary>
    /// MaxLength for the other input dialogs, such as passkey requests: six characters.
    /// </summary>
    private const int BtPkMlen = 6;    // BT_PASSKEY_MAX_LENGTH
    private const int BtTitleStrMaxLen = 768;

    // Translated strings via gettext
    private static string T(string key)
    {
        // If the package has no translation, the key comes back as the text. Every caller then
        // passes the result to string.Format, so any literal brace in a translation makes that
        // Format call throw.
        // Without a translation dgettext returns the id it was given, so the id stays allocated
        // until the result is read.
        IntPtr id = Marshal.StringToHGlobalAnsi(key);
        IntPtr ptr = dgettext(BtCommonPkg, id);
        // The returned pointer belongs to gettext and is only copied here; the id buffer is the
        // one native allocation this method frees.
        string result = ptr != IntPtr.Zero ? Marshal.PtrToStringAnsi(ptr) : key;
        Marshal.FreeHGlobal(id);

        // dgettext() may return positional format specifiers (%1$s, %2$s, %3$d, etc.)
        // Convert them to .NET {0}, {1}, etc. for string.Format.
        // First pass: convert positional %N$s/%N$d to {N-1}
        int index = 0;
        // Records which argument slots the positional pass produced; only its count is read, to
        // decide whether the plain pass runs.
        var positionalHandled = new System.Collections.Generic.HashSet<int>();
        // Example: "%2$s pairs with %1$s" becomes "{1} pairs with {0}", so string.Format places
        // each argument by its position.
        result = System.Text.RegularExpressions.Regex.Replace(result, @"%(\d+)\$[sd]", m =>
        {
            int argPos = int.Parse(m.Groups[1].Value) - 1;
            positionalHandled.Add(argPos);
            return "{" + argPos + "}";
        });
        // Second pass: convert plain %s/%d sequentially (only if no positional specifiers were converted)
        if (positionalHandled.Count == 0)
        {
            index = 0;
            // Plain specifiers are numbered left to right, so "Allow %s to use %s?" becomes "Allow
            // {0} to use {1}?". A string mixing both kinds keeps its plain %s, because this pass
            // is skipped.
            result = System.Text.RegularExpressions.Regex.Replace(result, @"%[sd]", m => "{" + (index++) + "}");
        }
        return result;
    }

    /// <summary>
    /// Each of these properties calls T on every read, so every read runs a fresh gettext lookup
    /// and conversion. Button texts compared in callbacks are recomputed the same way, which keeps
    /// both sides of each comparison equal.
    /// </summary>
    private static string StrBluetoothPairingRequest => T("IDS_BT_HEADER_BLUETOOTH_PAIRING_REQUEST");
    private static string StrEnterThePinToPair => T("IDS_BT_POP_ENTER_THE_PIN_TO_PAIR_WITH_PS_HTRY_0000_OR_1234");
    private static string StrShowPassword => T("IDS_BT_BODY_SHOW_PASSWORD");
    private static string StrShowPin => T("IDS_ST_MBODY_SHOW_PIN");
    private static string StrConfirmPasskeyToPair => T("IDS_BT_POP_CONFIRM_THE_PIN_HP1SS_TO_PAIR_WITH_P2SS");
    private static string StrAllowPsToConnectQ => T("IDS_BT_POP_ALLOW_PS_TO_CONNECT_Q");
    private static string StrReceiveFile => T("IDS_BT_HEADER_RECEIVE_FILES_ABB");
    private static string StrReceivePsFromPsQ => T("IDS_BT_POP_RECEIVE_PS_FROM_PS_Q");
    private static string StrWantsToSendYouAFile => T("IDS_BT_POP_PS_WANTS_TO_SEND_YOU_A_FILE");
    private static string StrOverwriteFileQ => T("IDS_BT_POP_PS_ALREADY_EXISTS_OVERWRITE_Q");
    private static string StrEnterPsOnPsToPair => T("IDS_BT_POP_ENTER_P1SS_ON_P2SS_TO_PAIR_THEN_PRESS_ENTER");
    private static string StrDontAskAgain => T("IDS_BT_BODY_DONT_ASK_AGAIN");
    private static string StrDoNotShowAgain => T("IDS_EMAIL_BODY_DO_NOT_SHOW_AGAIN_VZW");
    private static string StrAllowAppPermission => T("IDS_BT_HEADER_ALLOW_APPLICATION_PERMISSION");
    private static string StrPsContactRequest => T("IDS_BT_POP_PS_IS_REQUESTING_PERMISSION_TO_ACCESS_YOUR_CONTACTS");
    private static string StrPsMessageRequest => T("IDS_BT_POP_PS_IS_REQUESTING_PERMISSION_TO_ACCESS_YOUR_MESSAGES");
    private static string StrUnableToPair => T("IDS_NFC_TPOP_FAILED_TO_PAIR_WITH_PS");
    private static string StrPin => T("IDS_ST_BODY_PIN");
    private static string StrOk => T("IDS_BT_BUTTON_OK");
    private static string StrPair => T("IDS_BT_BUTTON_PAIR");
    private static string StrConfirm => T("IDS_ST_BUTTON_CONFIRM");
    private static string StrCancel => T("IDS_BR_SK_CANCEL");
    private static string StrAllow => T("IDS_BR_OPT_ALLOW");
    private static string StrAccept => T("IDS_BT_BUTTON_ACCEPT");

    /// <summary>
    /// Response codes sent as the integer argument of the agent's Reply calls; the callbacks use
    /// Accept, Cancel and AcceptAlways.
    /// </summary>
    private enum BtAgentAcceptType
    {
        Accept = 0,
        Reject = 1,
        Cancel = 2,
        CoreAgentTimeout = 3,
        AcceptAlways = 4,
    }

    /// <summary>
    /// Owner app, used here only to exit once a request is finished.
    /// </summary>
    private readonly BtSyspopupApp _app;
    /// <summary>
    /// Window given to Create; dialogs and the overlay are added to it, and key and orientation
    /// events come from it.
    /// </summary>
    private Window _window;
    /// <summary>
    /// Dimming layer behind the dialog; set by ShowPopup and cleared by DismissPopup together with
    /// _popup.
    /// </summary>
    private View _overlayLayer;
    private AlertDialog _popup;
    /// <summary>
    /// Input field of the PIN or passkey dialog, read by InputRequestCb when Pair is clicked.
    /// </summary>
    private TextField _entry;
    /// <summary>
    /// Pair button of the input dialog; its IsEnabled follows whether the field holds text.
    /// </summary>
    private Button _editFieldSaveBtn;
    /// <summary>
    /// One-shot auto-cancel timer armed by LaunchHandler; stopped and disposed when a new request
    /// arrives or when it fires.
    /// </summary>
    private Timer _timer;
    /// <summary>
    /// Proxy to the requesting agent, made per request from the bundle's agent-path and released by
    /// Cleanup.
    /// </summary>
    private IntPtr _agentProxy;
    /// <summary>
    /// Proxy to the OBEX agent, made once in SessionInit and kept until Terminate; push
    /// authorization replies go through it.
    /// </summary>
    private IntPtr _obexProxy;
    /// <summary>
    /// Bus connection from SessionInit, shared by the proxies and the response signal; zero if the
    /// bus could not be reached.
    /// </summary>
    private IntPtr _gdbusConn;
    /// <summary>
    /// Set from the don't-ask-again or do-not-show-again checkbox; when true, an accepted
    /// authorization is sent as AcceptAlways.
    /// </summary>
    private bool _makeTrusted;
    /// <summary>
    /// Kind of the current request, set by ParseEvent; it picks the reply sent on cancel, timeout
    /// or Back.
    /// </summary>
    private BtPopupEventType _eventType;
    /// <summary>
    /// Raw "timeout" extra from the last app control, or null; HandleVisibilityRequest and the
    /// visibility callbacks parse it.
    /// </summary>
    private string _visibilityTimeout;
    /// <summary>
    /// Last window orientation seen, as an int; it starts at 0, so a first event reporting 0 is
    /// ignored.
    /// </summary>
    private int _rotation;
    /// <summary>
    /// True when the device model contains "fhub"; it raises the window's notification level to
    /// Top.
    /// </summary>
    private bool _isProfileFHub;

    /// <summary>
    /// Values are single bits except MusicAutoConnectRequest, whose 0x1100 is ExchangeRequest plus
    /// FileReceived. The class only compares these by equality and switch cases, so each value
    /// works as a plain tag.
    /// </summary>
    [Flags]
    private enum BtPopupEventType
    {
        PinRequest = 0x1,
        PasskeyConfirmRequest = 0x2,
        PasskeyRequest = 0x4,
        PasskeyDisplayRequest = 0x8,
        AuthorizeRequest = 0x10,
        AppConfirmRequest = 0x20,
        PushAuthorizeRequest = 0x40,
        ConfirmOverwriteRequest = 0x80,
        FileReceived = 0x100,
        KeyboardPasskeyRequest = 0x200,
        Information = 0x400,
        Terminate = 0x800,
        ExchangeRequest = 0x1000,
        PhonebookRequest = 0x2000,
        MessageRequest = 0x4000,
        RetryPairRequest = 0x8000,
        MusicAutoConnectRequest = 0x1100,
        LegacyPairFailedFromRemote = 0x10000,
    }

    /// <summary>
    /// Wraps Tizen.Log with one fixed tag so every message from this class can be filtered
    /// together.
    /// </summary>
    private static class Log
    {
        private const string Tag = "BLUETOOTH_SYSPOPUP";
        public static void Db(string msg) => Tizen.Log.Debug(Tag, msg);
        public static void Info(string msg) => Tizen.Log.Info(Tag, msg);
        public static void Err(string msg) => Tizen.Log.Error(Tag, msg);
    }

    /// <summary>
    /// Only stores the app; no native setup happens until Create.
    /// </summary>
    public BtSyspopupM(BtSyspopupApp app)
    {
        _app = app;
    }

    /// <summary>
    /// Runs once with the app's window before any request. The text domain must be bound before T
    /// is used, and DetectDeviceProfile must run before SetWindowNotificationLevel reads
    /// _isProfileFHub. Failures are only logged, and the result is always true.
    /// </summary>
    public bool Create(Window window)
    {
        Log.Info("Create() start.");
        _window = window;

        // Setup locale
        bindtextdomain(BtCommonPkg, BtLocaleDir);

        // Detect device profile (FHub detection)
        DetectDeviceProfile();

        // Init DBUS session
        SessionInit();

        // Init bt
        int ret = bt_initialize();
        // A bt_initialize failure is only logged; VisibilityConfirmCb calls bt_initialize again
        // before it uses the adapter.
        if (ret != 0)
            Log.Err($"bt_initialize failed: {ret}");

        // Register orientation changed callback
        _window.OrientationChanged += OnWindowOrientationChanged;

        // Set window notification level
        SetWindowNotificationLevel();

        // Register key event callback
        _window.KeyEvent += OnWindowKeyEvent;

        return true;
    }

    public void Terminate()
    {
        Log.Info("Terminate()");
        // Bluetooth is torn down before the bus connection and the obex proxy are released. Cleanup
        // then frees the agent proxy.
        int ret = bt_deinitialize();
        if (ret != 0)
            Log.Err($"bt_deinitialize failed: {ret}");
        if (_gdbusConn != IntPtr.Zero)
        {
            // A reply sent just before the popup ends is still queued; it goes out before the process does.
            g_dbus_connection_flush_sync(_gdbusConn, IntPtr.Zero, out _);
            g_object_unref(_gdbusConn);
            _gdbusConn = IntPtr.Zero;
        }
        if (_obexProxy != IntPtr.Zero)
        {
            g_object_unref(_obexProxy);
            _obexProxy = IntPtr.Zero;
        }
        // Cleanup dismisses any dialog still shown and frees the agent proxy, the one native
        // object not released above.
        Cleanup();
    }

    /// <summary>
    /// Entry point for each request. The current dialog and pending timer are cleared first, so
    /// only one dialog and one timer exist at a time.
    /// </summary>
    public void HandleAppControl(IntPtr appControl)
    {
        Log.Info("HandleAppControl()");
        DismissPopup();
        if (_timer != null)
        {
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }

        // The exported bundle holds the request's string fields; the finally block frees it on
        // every path, including the early returns.
        IntPtr bundle = IntPtr.Zero;
        try
        {
            int ret = app_control_export_as_bundle(appControl, out bundle);
            if (ret != 0)
            {
                Log.Err($"app_control_export_as_bundle failed: {ret}");
                return;
            }

            // Reset per request so a timeout from an earlier app control does not carry over.
            _visibilityTimeout = null;
            ret = app_control_get_extra_data(appControl, "timeout", out var timeoutStr);
            if (ret >= 0 && timeoutStr != null)
            {
                Log.Info("visibility timeout: " + timeoutStr);
                _visibilityTimeout = timeoutStr;
            }

            // event-type selects the request; when it is absent, the app-control operation may
            // still name a visibility request.
            string eventType = BundleGetStr(bundle, "event-type");
            ret = app_control_get_operation(appControl, out var operationData);
            if (ret < 0)
                Log.Err("Get operation error");
            if (operationData != null)
                Log.Info("operation: " + operationData);

            if (eventType != null)
            {
                // A terminate request closes any dialog, frees the agent proxy and exits without
                // drawing anything or notifying.
                if (eventType.Equals("terminate", StringComparison.OrdinalIgnoreCase))
                {
                    Cleanup();
                    _app.Exit();
                    return;
                }

                ParseEvent(eventType);
                // A nonzero result means the handler failed or the name is unknown; RemoveAllEvent
                // then sends the cancel answer for _eventType and exits.
                ret = LaunchHandler(bundle, eventType);
                if (ret != 0)
                    RemoveAllEvent();
                // Sound and display wake-up run after the handler, whatever its result.
                NotifyEvent();
                WakeDisplay();
            }
            else if (operationData == APP_CONTROL_OPERATION_SETTING_BT_VISIBILITY)
            {
                // ParseEvent has no mapping for this name, so _eventType becomes 0 and no cancel
                // reply is tied to the visibility request.
                ParseEvent("visibility-request");
                ret = LaunchHandler(bundle, "visibility-request");
                if (ret != 0)
                    RemoveAllEvent();
                NotifyEvent();
                WakeDisplay();
            }
            else
            {
                Log.Err("event type is NULL");
            }
        }
        finally
        {
            if (bundle != IntPtr.Zero)
                bundle_free(bundle);
        }
    }

    /// <summary>
    /// Maps the event-type text, ignoring case, to _eventType. Names without a mapping, such as
    /// passkey-display-request or an unknown name, give 0, which matches no case in RemoveAllEvent
    /// or the Back-key handler.
    /// </summary>
    private void ParseEvent(string eventType)
    {
        if (eventType.Equals("pin-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PinRequest;
        else if (eventType.Equals("passkey-confirm-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PasskeyConfirmRequest;
        else if (eventType.Equals("passkey-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.PasskeyRequest;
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
        else if (eventType.Equals("pairing-retry-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.RetryPairRequest;
        else if (eventType.Equals("music-auto-connect-request", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.MusicAutoConnectRequest;
        else if (eventType.Equals("remote-legacy-pair-failed", StringComparison.OrdinalIgnoreCase))
            _eventType = BtPopupEventType.LegacyPairFailedFromRemote;
        else
            _eventType = (BtPopupEventType)0;
    }

    /// <summary>
    /// Runs the handler for the event name and turns its result into a timer. A handler returns the
    /// auto-cancel time in seconds, 0 for none, or a negative value on failure. The void handlers
    /// leave it at 0, and unknown names return -1.
    /// </summary>
    private int LaunchHandler(IntPtr bundle, string eventType)
    {
        Log.Info($"LaunchHandler event={eventType} type=0x{(int)_eventType:X}");
        int timeout = 0;

        if (eventType.Equals("pin-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePinRequest(bundle);
        else if (eventType.Equals("passkey-confirm-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePasskeyConfirmRequest(bundle);
        else if (eventType.Equals("visibility-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandleVisibilityRequest(bundle);
        else if (eventType.Equals("passkey-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePasskeyRequest(bundle);
        else if (eventType.Equals("passkey-display-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePasskeyEventRequests(bundle, StrShowPassword);
        else if (eventType.Equals("authorize-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandleAuthorizeRequest(bundle);
        else if (eventType.Equals("app-confirm-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandleAppConfirmRequest(bundle);
        else if (eventType.Equals("push-authorize-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePushAuthorizeRequest(bundle);
        else if (eventType.Equals("confirm-overwrite-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandleConfirmOverwriteRequest(bundle);
        else if (eventType.Equals("keyboard-passkey-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePasskeyEventRequests(bundle, StrBluetoothPairingRequest);
        else if (eventType.Equals("bt-information", StringComparison.OrdinalIgnoreCase))
            timeout = HandleBtInformation(bundle);
        else if (eventType.Equals("exchange-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandleExchangeRequest(bundle);
        else if (eventType.Equals("phonebook-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePbAndMsgRequest(bundle, StrPsContactRequest);
        else if (eventType.Equals("message-request", StringComparison.OrdinalIgnoreCase))
            timeout = HandlePbAndMsgRequest(bundle, StrPsMessageRequest);
        else if (eventType.Equals("pairing-retry-request", StringComparison.OrdinalIgnoreCase))
            HandlePairingRetryRequest(bundle);
        else if (eventType.Equals("remote-legacy-pair-failed", StringComparison.OrdinalIgnoreCase))
            HandleRemoteLegacyPairFailed(bundle);
        else if (eventType.Equals("music-auto-connect-request", StringComparison.OrdinalIgnoreCase))
            DrawToastPopup("Connecting...");
        else
            return -1;

        // A negative handler result fails the launch, so HandleAppControl cancels the request.
        if (timeout < 0)
            return -1;

        // Timer takes milliseconds, so a 30 second timeout becomes 30000. No timer is armed for 0.
        if (_eventType != BtPopupEventType.FileReceived && timeout != 0)
        {
            _timer = new Timer((uint)(timeout * 1000));
            // Returning false from Tick stops the timer, so it fires once and RequestTimeoutCb
            // sends the cancel reply.
            _timer.Tick += (s, e) => { RequestTimeoutCb(); return false; };
            _timer.Start();
        }

        return 0;
    }

    // --- Event handlers ---

    private int HandlePinRequest(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string agentPath = BundleGetStr(bundle, "agent-path");
        // The agent proxy receives the ReplyPinCode answer; without an agent-path no proxy is made
        // and the request fails with -1.
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == IntPtr.Zero)
            return -1;

        string titleStr = StrBluetoothPairingRequest;
        string textStr = string.Format(StrEnterThePinToPair, deviceName ?? "");
        DrawInputView(titleStr, textStr, InputRequestCb);
        // Returns 0, so PIN entry has no auto-cancel timer.
        return 0;
    }

    private int HandlePasskeyConfirmRequest(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string passkey = BundleGetStr(bundle, "passkey");
        string agentPath = BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == IntPtr.Zero)
            return -1;

        // Both values are needed: the translated text takes the passkey as argument 0 and the
        // device name as argument 1.
        if (deviceName != null && passkey != null)
        {
            string textStr = string.Format(StrConfirmPasskeyToPair, passkey, deviceName);
            DrawPopup(StrBluetoothPairingRequest, textStr, StrCancel, StrConfirm, PasskeyConfirmCb);
        }
        else
        {
            // Missing data returns Constants.BtErrorTimeout, which LaunchHandler treats like any
            // other timeout value.
            return Constants.BtErrorTimeout;
        }
        return 0;
    }

    private int HandleVisibilityRequest(IntPtr bundle)
    {
        int intTimeout = 0;
        string timeout;
        if (_visibilityTimeout != null)
        {
            // A non-numeric extra makes int.Parse throw out of this handler.
            intTimeout = int.Parse(_visibilityTimeout);
            // Only the displayed text is clamped: a value at or below the minimum shows
            // BtVisibilityTimeoutMinStr, and one at or above the maximum shows
            // BtVisibilityTimeoutMaxStr.
            if (intTimeout <= Constants.BtVisibilityTimeoutMin)
                timeout = Constants.BtVisibilityTimeoutMinStr;
            else if (intTimeout >= Constants.BtVisibilityTimeoutMax)
                timeout = Constants.BtVisibilityTimeoutMaxStr;
            else
                timeout = _visibilityTimeout;
        }
        else
        {
            timeout = Constants.BtVisibilityTimeoutDefaultStr;
        }

        string textStr = $"Requesting permission to turn on Bluetooth and to set Visibility during {timeout} seconds. Do you want to do this?";
        DrawPopup("Bluetooth permission request", textStr, StrCancel, StrConfirm, VisibilityConfirmCb);
        // The parsed, unclamped value becomes the dialog's auto-cancel time; with no extra it is 0
        // and no timer runs.
        return intTimeout;
    }

    private int HandlePasskeyRequest(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string agentPath = BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == IntPtr.Zero)
            return -1;

        string titleStr = StrBluetoothPairingRequest;
        string textStr = string.Format(StrEnterThePinToPair, deviceName ?? "");
        // Same dialog as a PIN request, but _eventType is PasskeyRequest, so the field is limited
        // to BtPkMlen and Pair sends ReplyPasskey.
        DrawInputView(titleStr, textStr, InputRequestCb);
        return 0;
    }

    /// <summary>
    /// Shows a passkey to enter on the remote device, with a Cancel button only. No agent proxy is
    /// made, since cancelling goes through bt_device_cancel_bonding in InputCancelCb.
    /// </summary>
    private int HandlePasskeyEventRequests(IntPtr bundle, string title)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string passkey = BundleGetStr(bundle, "passkey");
        int timeout = 0;

        if (deviceName != null && passkey != null)
        {
            string textStr = string.Format(StrEnterPsOnPsToPair, passkey, deviceName);
            DrawPopup(title, textStr, StrCancel, null, InputCancelCb);
        }
        else
        {
            timeout = Constants.BtErrorTimeout;
        }
        // 0 on success, so the dialog has no timer; missing data returns BtErrorTimeout.
        return timeout;
    }

    private int HandleAuthorizeRequest(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string agentPath = BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == IntPtr.Zero)
            return -1;

        string textStr = string.Format(StrAllowPsToConnectQ, deviceName ?? "");
        // The formatted question is passed as DrawAuthPopup's first argument, which is shown as
        // the body text under a fixed title.
        DrawAuthPopup(textStr, StrCancel, StrAccept, AuthorizationRequestCb);
        return Constants.BtAuthorizationTimeout;
    }

    /// <summary>
    /// The bundle's title is shown as the message body. twobtn offers Cancel and OK with the
    /// authorization timeout, while onebtn and none use the notification timeout. Any other type
    /// draws nothing but still returns a timeout, so the timer later answers with the cancel
    /// signal.
    /// </summary>
    private int HandleAppConfirmRequest(IntPtr bundle)
    {
        int timeout = Constants.BtAuthorizationTimeout;
        string title = BundleGetStr(bundle, "title");
        string type = BundleGetStr(bundle, "type");
        if (title == null)
            return -1;

        if (type != null && type.Equals("twobtn", StringComparison.OrdinalIgnoreCase))
            DrawPopup(null, title, StrCancel, StrOk, AppConfirmCb);
        else if (type != null && type.Equals("onebtn", StringComparison.OrdinalIgnoreCase))
        {
            timeout = Constants.BtNotificationTimeout;
            DrawPopup(null, title, StrOk, null, AppConfirmCb);
        }
        else if (type != null && type.Equals("none", StringComparison.OrdinalIgnoreCase))
        {
            timeout = Constants.BtNotificationTimeout;
            DrawPopup(null, title, null, null, AppConfirmCb);
        }
        return timeout;
    }

    private int HandlePushAuthorizeRequest(IntPtr bundle)
    {
        string fileName = BundleGetStr(bundle, "file");
        string deviceName = BundleGetStr(bundle, "device-name");
        string textStr = "";

        // Without a device name the message stays empty, but the dialog is still shown; the answer
        // goes to the OBEX proxy, not an agent proxy.
        if (deviceName != null)
            textStr = string.Format(StrReceivePsFromPsQ, fileName ?? "", deviceName);

        DrawPopup(StrReceiveFile, textStr, StrCancel, StrOk, PushAuthorizationRequestCb);
        return Constants.BtAuthorizationTimeout;
    }

    private int HandleConfirmOverwriteRequest(IntPtr bundle)
    {
        string fileName = BundleGetStr(bundle, "file");
        string textStr = string.Format(StrOverwriteFileQ, fileName ?? "");
        // Answered by the response signal through AppConfirmCb: OK sends 0, Cancel sends 1.
        DrawPopup(StrReceiveFile, textStr, StrCancel, StrOk, AppConfirmCb);
        return Constants.BtAuthorizationTimeout;
    }

    private int HandleBtInformation(IntPtr bundle)
    {
        string title = BundleGetStr(bundle, "title");
        string type = BundleGetStr(bundle, "type");

        if (title == null)
            return -1;
        // Titles longer than 255 characters are refused with -1. On expiry, RemoveAllEvent has no
        // case for Information and only closes; an unknown type draws nothing.
        if (title.Length > 255)
            return -1;

        if (type != null && type.Equals("onebtn", StringComparison.OrdinalIgnoreCase))
            DrawPopup(null, title, StrOk, null, AppConfirmCb);
        else if (type != null && type.Equals("none", StringComparison.OrdinalIgnoreCase))
            DrawPopup(null, title, null, null, AppConfirmCb);

        return Constants.BtNotificationTimeout;
    }

    private int HandleExchangeRequest(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string agentPath = BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == IntPtr.Zero)
            return -1;

        string textStr = "";
        if (deviceName != null)
            textStr = string.Format(StrWantsToSendYouAFile, deviceName);

        // Shares AuthorizationRequestCb, so Accept sends Accept through ReplyAuthorize and Cancel
        // sends Cancel; this dialog has no checkbox to set _makeTrusted.
        DrawPopup(StrReceiveFile, textStr, StrCancel, StrAccept, AuthorizationRequestCb);
        return Constants.BtAuthorizationTimeout;
    }

    private int HandlePbAndMsgRequest(IntPtr bundle, string stmsStr)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string agentPath = BundleGetStr(bundle, "agent-path");
        _agentProxy = CreateAgentProxy(_gdbusConn, agentPath);
        if (_agentProxy == IntPtr.Zero)
            return -1;

        // stmsStr is the translated contacts or messages question; it takes the device name as its
        // one argument.
        string textStr = string.Format(stmsStr, deviceName ?? "");
        DrawAccessRequestPopup(StrAllowAppPermission, textStr, StrCancel, StrAllow, AuthorizationRequestCb);
        return Constants.BtAuthorizationTimeout;
    }

    private void HandlePairingRetryRequest(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string textStr = string.Format(StrUnableToPair, deviceName ?? "");
        // Posts a status message only: no dialog, no agent proxy and no timer.
        int ret = notification_status_message_post(textStr);
        if (ret != 0)
            Log.Err($"notification_status_message_post failed: {ret}");
    }

    private void HandleRemoteLegacyPairFailed(IntPtr bundle)
    {
        string deviceName = BundleGetStr(bundle, "device-name");
        string textStr = string.Format(StrUnableToPair, deviceName ?? "");
        // Shows the failure with a single OK that closes the app through InformationCb; no reply
        // is sent.
        DrawInformationPopup("Bluetooth Error", textStr, StrOk, InformationCb);
    }

    // --- Callbacks ---

    private void InputRequestCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        try
        {
            Button button = sender as Button;
            if (button == null) return;
            // Cancel and Pair share this handler and are told apart by comparing the button text
            // with the translated Pair label.
            bool isPairClicked = button.Text == StrPair;
            int resp = isPairClicked ? (int)BtAgentAcceptType.Accept : (int)BtAgentAcceptType.Cancel;

            if (!isPairClicked)
            {
                Log.Info($"Cancel clicked, event[{_eventType}]");
                // Cancel answers the agent with the Cancel code and an empty string, on the method
                // that matches the request type.
                GDBusProxyCallUs(_agentProxy, _eventType == BtPopupEventType.PinRequest ? "ReplyPinCode" : "ReplyPasskey", resp, "");
                DismissPopup();
                WinDelete();
                return;
            }

            // Pair clicked: validate PIN/Passkey before sending
            string textStr = _entry?.Text ?? "";
            // An empty field leaves the dialog open and sends nothing.
            if (string.IsNullOrEmpty(textStr))
                return;

            Log.Info($"PIN/Passkey entered, event[{_eventType}] response[{resp}]");
            if (_eventType == BtPopupEventType.PinRequest)
            {
                GDBusProxyCallUs(_agentProxy, "ReplyPinCode", resp, textStr);
            }
            else
            {
                GDBusProxyCallUs(_agentProxy, "ReplyPasskey", resp, textStr);
            }
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            // Any exception closes the popup and exits; no reply goes out if the exception came
            // before the call.
            Log.Err("InputRequestCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void InputCancelCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        try
        {
            // Cancels the ongoing bonding through the Bluetooth API instead of replying to an
            // agent.
            bt_device_cancel_bonding();
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("InputCancelCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void PasskeyConfirmCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        try
        {
            Button button = sender as Button;
            if (button == null) return;
            Log.Info("PasskeyConfirmCb: btn.Text=" + button.Text);
            // Confirm sends 0, the Accept code; any other button sends 2, Cancel.
            uint resp = button.Text == StrConfirm ? (uint)BtAgentAcceptType.Accept : (uint)BtAgentAcceptType.Cancel;
            GDBusProxyCallU(_agentProxy, "ReplyConfirmation", resp);
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("PasskeyConfirmCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void AuthorizationRequestCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        try
        {
            Button button = sender as Button;
            if (button == null) return;
            Log.Info("AuthorizationRequestCb: btn.Text=" + button.Text);

            uint resp;
            // OK, Accept and Allow all count as consent, because the authorize, exchange and
            // contacts or messages dialogs share this handler. With the checkbox ticked the answer
            // is AcceptAlways, 4.
            if (button.Text == StrOk || button.Text == StrAccept || button.Text == StrAllow)
                resp = (uint)(_makeTrusted ? BtAgentAcceptType.AcceptAlways : BtAgentAcceptType.Accept);
            else
                resp = (uint)BtAgentAcceptType.Cancel;

            GDBusProxyCallU(_agentProxy, "ReplyAuthorize", resp);
            // Cleared after the reply, so a later request starts without the trust choice.
            _makeTrusted = false;
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("AuthorizationRequestCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void AppConfirmCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        try
        {
            Button button = sender as Button;
            if (button == null) return;
            Log.Info("AppConfirmCb: btn.Text=" + button.Text);
            // OK sends 0 on the response signal; Cancel or any other button sends 1.
            int resp = button.Text == StrOk ? 0 : 1;
            GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, resp);
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("AppConfirmCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void PushAuthorizationRequestCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        try
        {
            Button button = sender as Button;
            if (button == null) return;
            Log.Info("PushAuthorizationRequestCb: btn.Text=" + button.Text);
            uint resp = button.Text == StrOk ? (uint)BtAgentAcceptType.Accept : (uint)BtAgentAcceptType.Cancel;
            // Uses the OBEX proxy, since this request carries no agent-path.
            GDBusProxyCallU(_obexProxy, "ReplyAuthorize", resp);
            DismissPopup();
            WinDelete();
        }
        catch (Exception ex)
        {
            Log.Err("PushAuthorizationRequestCb exception: " + ex.Message);
            WinDelete();
        }
    }

    private void InformationCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        Log.Info("InformationCb clicked");
        DismissPopup();
        WinDelete();
    }

    private void VisibilityConfirmCb(object sender, Tizen.NUI.Components.ClickedEventArgs e)
    {
        Button button = sender as Button;
        if (button == null) return;
        Log.Info("VisibilityConfirmCb: btn.Text=" + button.Text);

        // Only Confirm turns Bluetooth on; any other button goes straight to closing and exiting.
        if (button.Text == StrConfirm)
        {
            int ret = bt_initialize();
            if (ret != 0)
            {
                Log.Err($"bt_initialize failed: {ret}");
                return;
            }

            _adapterStateChangedCb = AdapterStateChangedCb;
            // Registered before the state is read, so an enable started below reports back to
            // AdapterStateChangedCb.
            ret = bt_adapter_set_state_changed_cb(_adapterStateChangedCb, IntPtr.Zero);
            // Any failure in this sequence returns with the dialog still shown; the auto-cancel
            // timer, if armed, or Back then closes it.
            if (ret != 0)
            {
                Log.Err($"bt_adapter_set_state_changed_cb failed: {ret}");
                return;
            }

            ret = bt_adapter_get_state(out int adapterState);
            if (ret != 0)
            {
                Log.Err($"bt_adapter_get_state failed: {ret}");
                return;
            }

            // State 0 is the disabled adapter. Enabling is asynchronous, so the dialog stays open
            // until AdapterStateChangedCb sees it enabled.
            if (adapterState == 0)
            {
                bt_adapter_enable();
                return;
            }

            // Clamped to 1..600 seconds, as AdapterStateChangedCb and the popup's text do.
            // int.Parse throws on non-numeric text.
            int timeout = _visibilityTimeout != null ? Math.Clamp(int.Parse(_visibilityTimeout), Constants.BtVisibilityTimeoutMin, Constants.BtVisibilityTimeoutMax) : Constants.BtVisibilityTimeoutDefault;
            bt_adapter_set_visibility(1, timeout);
        }

        DismissPopup();
        WinDelete();
    }

    /// <summary>
    /// Kept in a field so the delegate stays reachable while native code holds its pointer; a local
    /// could be reclaimed by the garbage collector.
    /// </summary>
    private BtAdapterStateChangedCallback _adapterStateChangedCb;

    private void AdapterStateChangedCb(int result, int state, IntPtr userData)
    {
        Log.Info($"AdapterStateChangedCb: result={result}, state={state}");
        // Other states are ignored, so the handler keeps waiting until the adapter reports
        // enabled.
        if (state == 1) // BT_ADAPTER_ENABLED
        {
            int timeout;
            if (_visibilityTimeout != null)
            {
                // Clamped to the same bounds as the dialog text: a request of 0 becomes
                // BtVisibilityTimeoutMin, and one beyond the maximum becomes
                // BtVisibilityTimeoutMax.
                timeout = int.Parse(_visibilityTimeout);
                if (timeout <= Constants.BtVisibilityTimeoutMin)
                    timeout = Constants.BtVisibilityTimeoutMin;
                else if (timeout >= Constants.BtVisibilityTimeoutMax)
                    timeout = Constants.BtVisibilityTimeoutMax;
            }
            else
            {
                timeout = Constants.BtVisibilityTimeoutDefault;
            }

            int ret = bt_adapter_set_visibility(1, timeout);
            Log.Info($"set visibility, returns: {ret}");
            // Unregistered once visibility is set, so later adapter changes do not run this again.
            bt_adapter_unset_state_changed_cb();
            DismissPopup();
            WinDelete();
        }
    }

    /// <summary>
    /// Fired once by the timer armed in LaunchHandler; it drops the timer, then answers the pending
    /// request as cancelled.
    /// </summary>
    private void RequestTimeoutCb()
    {
        Log.Info("Request time out, Canceling request");
        if (_timer != null)
        {
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }
        RemoveAllEvent();
    }

    /// <summary>
    /// Sends the negative answer for the current request type, then exits through WinDelete. Types
    /// without a case, such as 0 or Information, only close.
    /// </summary>
    private void RemoveAllEvent()
    {
        Log.Info($"Remove event 0x{(int)_eventType:X}");
        switch (_eventType)
        {
            case BtPopupEventType.PinRequest:
                GDBusProxyCallUs(_agentProxy, "ReplyPinCode", (int)BtAgentAcceptType.Cancel, "");
                break;
            case BtPopupEventType.KeyboardPasskeyRequest:
                bt_device_cancel_bonding();
                break;
            case BtPopupEventType.PasskeyConfirmRequest:
                GDBusProxyCallU(_agentProxy, "ReplyConfirmation", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.PasskeyRequest:
                GDBusProxyCallUs(_agentProxy, "ReplyPasskey", (int)BtAgentAcceptType.Cancel, "");
                break;
            case BtPopupEventType.PasskeyDisplayRequest:
                break;
            case BtPopupEventType.AuthorizeRequest:
                GDBusProxyCallU(_agentProxy, "ReplyAuthorize", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.AppConfirmRequest:
                // 1 on the response signal is the refusal; AppConfirmCb sends 0 only for OK.
                GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, 1);
                break;
            case BtPopupEventType.PushAuthorizeRequest:
                // The file offer is answered on the OBEX proxy, as its OK and Cancel are.
                GDBusProxyCallU(_obexProxy, "ReplyAuthorize", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.ExchangeRequest:
            case BtPopupEventType.PhonebookRequest:
            case BtPopupEventType.MessageRequest:
                GDBusProxyCallU(_agentProxy, "ReplyAuthorize", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.ConfirmOverwriteRequest:
                GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, 1);
                break;
            case BtPopupEventType.RetryPairRequest:
                GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, 1);
                break;
        }
        WinDelete();
    }

    // --- UI ---

    private void DrawPopup(string title, string text, string btn1Text, string btn2Text, EventHandler<Tizen.NUI.Components.ClickedEventArgs> callback)
    {
        Log.Info("DrawPopup()");

        // Builds a plain message dialog. Both buttons run the same callback, which tells them
        // apart by text. A null label omits that button, and with both null the dialog has no
        // buttons and closes only by timer or Back.
        var dialog = new AlertDialog();
        if (title != null)
            dialog.Title = title;
        if (text != null)
            dialog.Message = text;

        var actions = new List<View>();
        if (btn1Text != null)
        {
            // Button order follows the arguments: the first label, usually Cancel, comes before
            // the second.
            var btn = new Button { Text = btn1Text };
            btn.Clicked += callback;
            actions.Add(btn);
        }
        if (btn2Text != null)
        {
            var btn = new Button { Text = btn2Text };
            btn.Clicked += callback;
            actions.Add(btn);
        }
        dialog.Actions = actions;

        ShowPopup(dialog);
    }

    /// <summary>
    /// Draws the authorize dialog under a fixed permission title; the title argument becomes the
    /// body label, and the checkbox below it feeds the AcceptAlways choice in
    /// AuthorizationRequestCb.
    /// </summary>
    private void DrawAuthPopup(string title, string btn1Text, string btn2Text, EventHandler<Tizen.NUI.Components.ClickedEventArgs> callback)
    {
        Log.Info("DrawAuthPopup()");
        // The trust flag starts clear, as the checkbox does, and follows the checkbox whenever it
        // is toggled.
        _makeTrusted = false;
        var dialog = new AlertDialog();
        dialog.Title = StrAllowAppPermission;

        // Vertical box with 10 units between the label and the checkbox; its height wraps the
        // content.
        var box = new View { Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) }, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent };

        var label = new TextLabel { Text = title ?? "", MultiLine = true, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent, PointSize = 14f };
        box.Add(label);

        var checkButton = new CheckBox { Text = StrDontAskAgain, IsSelected = false, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent };
        checkButton.SelectedChanged += (s, e) => { _makeTrusted = e.IsSelected; };
        box.Add(checkButton);

        dialog.Content = box;

        var actions = new List<View>();
        if (btn1Text != null)
        {
            var btn = new Button { Text = btn1Text };
            btn.Clicked += callback;
            actions.Add(btn);
        }
        if (btn2Text != null)
        {
            var btn = new Button { Text = btn2Text };
            btn.Clicked += callback;
            actions.Add(btn);
        }
        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    /// <summary>
    /// Like DrawAuthPopup, but with a caller-given title and a do-not-show-again checkbox; clearing
    /// _makeTrusted first keeps a previous dialog's choice from carrying over.
    /// </summary>
    private void DrawAccessRequestPopup(string title, string text, string btn1Text, string btn2Text, EventHandler<Tizen.NUI.Components.ClickedEventArgs> callback)
    {
        Log.Info("DrawAccessRequestPopup()");
        _makeTrusted = false;
        var dialog = new AlertDialog();
        if (title != null)
            dialog.Title = title;

        var box = new View { Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) }, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent };

        var label = new TextLabel { Text = text ?? "", MultiLine = true, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent, PointSize = 14f };
        box.Add(label);

        var checkButton = new CheckBox { Text = StrDoNotShowAgain, IsSelected = false, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent };
        checkButton.SelectedChanged += (s, e) => { _makeTrusted = e.IsSelected; };
        box.Add(checkButton);

        dialog.Content = box;

        var actions = new List<View>();
        if (btn1Text != null)
        {
            var btn = new Button { Text = btn1Text };
            btn.Clicked += callback;
            actions.Add(btn);
        }
        if (btn2Text != null)
        {
            var btn = new Button { Text = btn2Text };
            btn.Clicked += callback;
            actions.Add(btn);
        }
        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    /// <summary>
    /// Draws the PIN or passkey dialog: message, masked input field, show-PIN checkbox, then Cancel
    /// and Pair, both routed to the callback. _entry and _editFieldSaveBtn are kept for
    /// InputRequestCb and the text listener.
    /// </summary>
    private void DrawInputView(string title, string text, EventHandler<Tizen.NUI.Components.ClickedEventArgs> callback)
    {
        Log.Info("DrawInputView()");

        var dialog = new AlertDialog();
        if (title != null)
            dialog.Title = title;

        var box = new View { Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) }, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent };

        var label = new TextLabel { Text = text ?? "", MultiLine = true, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent, PointSize = 14f };
        box.Add(label);

        // MaxLength depends on _eventType, so ParseEvent must run first: 16 for PIN requests, 6
        // otherwise.
        _entry = new TextField { PlaceholderText = StrPin, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent, HiddenInputSettings = CreateHiddenInputSettings(), MaxLength = _eventType == BtPopupEventType.PinRequest ? BtPinMlen : BtPkMlen };
        // Pair is enabled only while the field holds text, updated on each change.
        _entry.TextChanged += (s, e) =>
        {
            if (_editFieldSaveBtn != null)
                _editFieldSaveBtn.IsEnabled = !string.IsNullOrEmpty(_entry.Text);
        };
        box.Add(_entry);

        var checkButton = new CheckBox { Text = StrShowPin, IsSelected = false, WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.WrapContent };
        checkButton.SelectedChanged += (s, e) =>
        {
            if (_entry != null)
            {
                var map = new PropertyMap();
                // Checking the box shows the characters with mode 0; unchecking restores mode 1,
                // the hidden setting from CreateHiddenInputSettings.
                map.Add(HiddenInputProperty.Mode, new PropertyValue(e.IsSelected ? 0 : 1));
                _entry.HiddenInputSettings = map;
            }
        };
        box.Add(checkButton);

        dialog.Content = box;

        var actions = new List<View>();
        var cancelBtn = new Button { Text = StrCancel };
        cancelBtn.Clicked += callback;
        actions.Add(cancelBtn);

        var pairBtn = new Button { Text = StrPair };
        pairBtn.Clicked += callback;
        _editFieldSaveBtn = pairBtn;
        actions.Add(pairBtn);

        dialog.Actions = actions;
        ShowPopup(dialog);
    }

    /// <summary>
    /// Single-button dialog; with a null label it has no buttons at all.
    /// </summary>
    private void DrawInformationPopup(string title, string text, string btn1Text, EventHandler<Tizen.NUI.Components.ClickedEventArgs> callback)
    {
        Log.Info("DrawInformationPopup()");
        var dialog = new AlertDialog();
        if (title != null)
            dialog.Title = title;
        if (text != null)
            dialog.Message = text;

        if (btn1Text != null)
        {
            var actions = new List<View>();
            var btn = new Button { Text = btn1Text };
            btn.Clicked += callback;
            actions.Add(btn);
            dialog.Actions = actions;
        }

        ShowPopup(dialog);
    }

    /// <summary>
    /// Posts a transient status message instead of a dialog, so nothing is added to the window.
    /// </summary>
    private void DrawToastPopup(string toastText)
    {
        Log.Info("DrawToastPopup()");
        int ret = notification_status_message_post(toastText);
        if (ret != 0)
            Log.Err($"notification_status_message_post failed: {ret}");
    }

    /// <summary>
    /// Ends the popup: releases the dialog and the agent proxy, then exits. The OBEX proxy and the
    /// connection are left for Terminate.
    /// </summary>
    private void WinDelete()
    {
        Log.Info("WinDelete()");
        Cleanup();
        _app.Exit();
    }

    /// <summary>
    /// Repeated calls do no further work, since each resource is cleared after release.
    /// </summary>
    private void Cleanup()
    {
        DismissPopup();

        if (_agentProxy != IntPtr.Zero)
        {
            g_object_unref(_agentProxy);
            _agentProxy = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Removes the dialog and the overlay from the window and clears both fields; does nothing when
    /// none is shown.
    /// </summary>
    private void DismissPopup()
    {
        if (_popup != null)
        {
            _window.Remove(_popup);
            _popup = null;
        }
        if (_overlayLayer != null)
        {
            _window.Remove(_overlayLayer);
            _overlayLayer = null;
        }
    }

    /// <summary>
    /// Does not remove an earlier dialog; HandleAppControl dismisses before any handler draws.
    /// </summary>
    private void ShowPopup(AlertDialog dialog)
    {
        _popup = dialog;

        // Semi-transparent full-screen overlay for modal behavior
        _overlayLayer = new View
        {
            BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.6f),
            WidthResizePolicy = ResizePolicyType.FillToParent,
            HeightResizePolicy = ResizePolicyType.FillToParent,
            PositionUsesPivotPoint = true,
            ParentOrigin = ParentOrigin.Center,
            PivotPoint = PivotPoint.Center,
        };

        // The overlay is added before the dialog, so the dialog is stacked above the dimmed layer.
        _window.Add(_overlayLayer);
        _window.Add(_popup);
        _window.Show();
    }

    /// <summary>
    /// Opens the bus connection, the OBEX proxy and the bus name claim, in that order; both later
    /// steps need _gdbusConn.
    /// </summary>
    private void SessionInit()
    {
        Log.Info("SessionInit()");
        IntPtr conn = g_bus_get_sync(2, IntPtr.Zero, out var error);
        // With no connection the method returns early: _gdbusConn stays zero, and neither the OBEX
        // proxy nor the name is set up.
        if (conn == IntPtr.Zero)
        {
            Log.Err("Can't get on system bus");
            if (error != IntPtr.Zero)
                g_error_free(error);
            return;
        }
        _gdbusConn = conn;

        _obexProxy = g_dbus_proxy_new_sync(
            _gdbusConn,
            G_DBUS_PROXY_FLAGS_NONE,
            IntPtr.Zero,
            "org.bluez.frwk_agent",
            "/org/obex/ops_agent",
            "org.openobex.Agent",
            IntPtr.Zero,
            out error);
        // A failed OBEX proxy is only logged, and _obexProxy stays zero.
        if (_obexProxy == IntPtr.Zero)
            Log.Err("Could not create obex dbus proxy");

        if (!InitAppSignal())
            Log.Err("__bluetooth_init_app_signal failed");
    }

    /// <summary>
    /// Needs SessionInit to have set _gdbusConn. The name is requested with no acquired or lost
    /// callbacks, so only the immediate result is checked, and 0 is treated as failure.
    /// </summary>
    private bool InitAppSignal()
    {
        // Ensure bt-syspopup owns the D-Bus well-known name so external
        // consumers (bluez-agent, OBEX daemon) can send signals to it.
        if (_gdbusConn == IntPtr.Zero)
        {
            Log.Err("No GDBus connection available for signal emission");
            return false;
        }
        uint result = g_bus_own_name_on_connection(
            _gdbusConn,
            "org.projectx",
            0, // G_BUS_NAME_OWNER_FLAGS_NONE
            IntPtr.Zero,
            IntPtr.Zero,
            IntPtr.Zero,
            IntPtr.Zero,
            IntPtr.Zero);
        if (result == 0)
        {
            Log.Err("g_bus_own_name_on_connection failed");
            return false;
        }
        Log.Info("GDBus signal emission initialized (name acquired)");
        return true;
    }

    /// <summary>
    /// Picks the bus name and interface from the agent path: "/org/bluez/hfp_agent" goes to the AG
    /// agent's Profile1, the OBEX server path to the reply interface, and any other path to Agent1.
    /// A null path gives zero, which handlers turn into -1.
    /// </summary>
    private IntPtr CreateAgentProxy(IntPtr conn, string path)
    {
        if (path == null)
            return IntPtr.Zero;

        IntPtr error;
        if (path == "/org/bluez/hfp_agent")
        {
            Log.Info("AG Agent requested");
            return g_dbus_proxy_new_sync(conn, G_DBUS_PROXY_FLAGS_NONE, IntPtr.Zero, "org.bluez.ag_agent", path, "org.bluez.Profile1", IntPtr.Zero, out error);
        }
        if (path == "/org/obex/server_agent")
        {
            Log.Info("bt-service " + path + " requested");
            return g_dbus_proxy_new_sync(conn, G_DBUS_PROXY_FLAGS_NONE, IntPtr.Zero, "org.projectx.bt", path, "org.bluez.obex.reply", IntPtr.Zero, out error);
        }
        return g_dbus_proxy_new_sync(conn, G_DBUS_PROXY_FLAGS_NONE, IntPtr.Zero, "org.projectx.bt", path, "org.bluez.Agent1", IntPtr.Zero, out error);
    }

    /// <summary>
    /// Sets _isProfileFHub from the platform model string; any failure or exception leaves it
    /// false.
    /// </summary>
    private void DetectDeviceProfile()
    {
        try
        {
            int ret = system_info_get_platform_string("http://tizen.org/system/model", out string model);
            if (ret == 0 && model != null)
            {
                _isProfileFHub = model.Contains("fhub", StringComparison.OrdinalIgnoreCase);
                Log.Info($"Device model: {model}, isFHub: {_isProfileFHub}");
            }
            else
            {
                _isProfileFHub = false;
                Log.Info("Could not detect model, defaulting isFHub=false");
            }
        }
        catch (Exception ex)
        {
            _isProfileFHub = false;
            Log.Err("Failed to detect device profile: " + ex.Message);
        }
    }

    /// <summary>
    /// FHub devices get the Top notification level and others get High; the window also accepts
    /// focus, so key events such as Back can reach it.
    /// </summary>
    private void SetWindowNotificationLevel()
    {
        try
        {
            var level = _isProfileFHub ? NotificationLevel.Top : NotificationLevel.High;
            _window.SetNotificationLevel(level);
            _window.SetAcceptFocus(true);
            Log.Info("Window notification level set successfully");
        }
        catch (Exception ex)
        {
            Log.Err("Failed to set window notification level: " + ex.Message);
        }
    }

    /// <summary>
    /// Plays the configured notification sound, or haptic feedback when none is set. Exceptions are
    /// logged, so a failed alert does not stop the request.
    /// </summary>
    private void NotifyEvent()
    {
        try
        {
            IntPtr ptr = vconf_get_str(Constants.VconfNotiSound);
            // The text is copied to a managed string before the native buffer is freed.
            string ringtonePath = ptr != IntPtr.Zero ? Marshal.PtrToStringAnsi(ptr) : null;
            free(ptr);

            if (!string.IsNullOrEmpty(ringtonePath))
            {
                Log.Info($"Playing notification ringtone: {ringtonePath}");

                PlayNotificationSound(ringtonePath);
            }
            else
            {
                // No ringtone configured, use feedback (haptic)
                Log.Info("No ringtone path configured, using feedback (haptic)");
                int ret = feedback_initialize();
                if (ret != 0)
                {
                    Log.Err($"feedback_initialize error: {ret}");
                    return;
                }
                // Feedback is initialized, played and deinitialized in one call, so no feedback
                // session outlives this method.
                feedback_play(0);
                feedback_deinitialize();
            }
        }
        catch (Exception ex)
        {
            Log.Err("NotifyEvent exception: " + ex.Message);
        }
    }

    /// <summary>
    /// This is async void, so every exception must be caught inside; anything thrown here cannot
    /// reach the caller. The player is disposed when playback completes, or when it cannot start.
    /// </summary>
    private async void PlayNotificationSound(string filePath)
    {
        Tizen.Multimedia.Player player = null;
        try
        {
            player = new Tizen.Multimedia.Player();
            player.ApplyAudioStreamPolicy(new Tizen.Multimedia.AudioStreamPolicy(Tizen.Multimedia.AudioStreamType.Notification));
            player.SetSource(new Tizen.Multimedia.MediaUriSource(filePath));
            // The completion handler disposes the player, so a successful playback needs no other
            // cleanup.
            player.PlaybackCompleted += (s, e) => {
                Log.Info("Notification sound playback completed");
                try
                {
                    player.Unprepare();
                    player.Dispose();
                }
                catch { }
            };
            // Preparation is awaited so Start runs only on a prepared player; control returns to
            // NotifyEvent at this await.
            await player.PrepareAsync();
            player.Start();
            Log.Info("Notification sound started");
        }
        catch (Exception ex)
        {
            Log.Err("PlayNotificationSound exception: " + ex.Message);
            // A failed setup disposes the player here and falls back to haptic feedback.
            player?.Dispose();
            // Fallback to feedback haptic
            try
            {
                int ret = feedback_initialize();
                if (ret == 0)
                {
                    feedback_play(0);
                    feedback_deinitialize();
                }
            }
            catch { }
        }
    }

    private void WakeDisplay()
    {
        // Turns the display on, so the dialog can be seen when a request arrives on a dimmed or
        // off screen.
        int ret = device_display_change_state(DEVICE_DISPLAY_STATE_NORMAL);
        if (ret != 0)
            Log.Err($"device_display_change_state failed: {ret}");
    }

    /// <summary>
    /// Initial hidden-input settings for the PIN field; the show-PIN checkbox replaces them with a
    /// fresh map.
    /// </summary>
    private static PropertyMap CreateHiddenInputSettings()
    {
        var settings = new PropertyMap();
        // 1 hides all input characters
        settings.Add(HiddenInputProperty.Mode, new PropertyValue(1));
        return settings;
    }

    /// <summary>
    /// Back closes the current request with a refusal. PIN, passkey and keyboard-passkey requests
    /// cancel the bonding instead of replying to the agent; types without a case, such as a
    /// visibility request, just close.
    /// </summary>
    private void OnWindowKeyEvent(object sender, Window.KeyEventArgs e)
    {
        // Only handle key down on "Back" key
        if (e.Key.State != Key.StateType.Down)
            return;
        if (e.Key.KeyPressedName != "Back" && e.Key.KeyPressedName != "XF86Back")
            return;

        Log.Info("OnWindowKeyEvent: Back key pressed");
        // Ignored when no dialog is shown, for example after a request that only posted a status
        // message.
        if (_popup == null)
            return;

        switch (_eventType)
        {
            case BtPopupEventType.PinRequest:
            case BtPopupEventType.PasskeyRequest:
            case BtPopupEventType.KeyboardPasskeyRequest:
                bt_device_cancel_bonding();
                break;
            case BtPopupEventType.PasskeyConfirmRequest:
                GDBusProxyCallU(_agentProxy, "ReplyConfirmation", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.PushAuthorizeRequest:
                GDBusProxyCallU(_obexProxy, "ReplyAuthorize", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.AuthorizeRequest:
            case BtPopupEventType.ExchangeRequest:
            case BtPopupEventType.PhonebookRequest:
            case BtPopupEventType.MessageRequest:
                GDBusProxyCallU(_agentProxy, "ReplyAuthorize", (uint)BtAgentAcceptType.Cancel);
                break;
            case BtPopupEventType.AppConfirmRequest:
            case BtPopupEventType.ConfirmOverwriteRequest:
            case BtPopupEventType.RetryPairRequest:
                GDBusEmitSignalInt(_gdbusConn, Constants.BtSysPopupIpcResponseObject, Constants.BtSysPopupInterface, Constants.BtSysPopupMethodResponse, 1);
                break;
        }

        DismissPopup();
        WinDelete();
    }

    /// <summary>
    /// Relayouts the input and passkey-confirm dialogs when the window turns. The orientation value
    /// is read as an angle: 0 and 180 count as portrait, anything else as landscape.
    /// </summary>
    private void OnWindowOrientationChanged(object sender, WindowOrientationChangedEventArgs e)
    {
        int newAngle = (int)e.WindowOrientation;
        Log.Info($"New angle: {newAngle}, old angle: {_rotation}");
        // Repeated events with the same value are ignored; _rotation starts at 0.
        if (newAngle == _rotation)
            return;

        _rotation = newAngle;
        Log.Info($"Rotation: {_rotation}");

        if (_popup != null)
        {
            if (_eventType == BtPopupEventType.PinRequest ||
                _eventType == BtPopupEventType.PasskeyConfirmRequest)
            {
                // Only a dialog whose Content uses a LinearLayout is changed, such as the PIN
                // input box; other content is left as it is.
                if (_rotation == 0 || _rotation == 180)
                {
                    // Portrait mode - stack vertically
                    if (_popup.Content != null && _popup.Content.Layout is LinearLayout layout)
                        layout.LinearOrientation = LinearLayout.Orientation.Vertical;
                }
                else
                {
                    // Landscape mode - arrange horizontally
                    if (_popup.Content != null && _popup.Content.Layout is LinearLayout layout)
                        layout.LinearOrientation = LinearLayout.Orientation.Horizontal;
                }
            }
        }
    }
}
