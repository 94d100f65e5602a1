/*
 * Runs as a short-lived system popup process for network events. Each launch request carries
 * either the VPN setting operation or a popup type extra, and OnAppControlReceived dispatches on
 * it. Notification and status-message types post through the native notification library and exit
 * at once. Dialog types build a NUI AlertDialog over a dimmed overlay on a transparent window, and
 * they exit only when a button or the toast timer reaches DismissDialogAndExit. Requests that need
 * an answer are cloned into gReqHandle; SendVpnResult or SendUserResponse replies to it and
 * destroys it. All visible text comes from GetText.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

namespace NetPopup
{
    public class NetPopupApp : NUIApplication
    {
        /// <summary>
        /// Wraps Tizen.Log with one fixed tag, so every line this app writes can be filtered
        /// together whatever its level.
        /// </summary>
        private static class Log
        {
            private const string Tag = "NET_POPUP";

            /// <summary>
            /// The compiler fills member and line through the caller-info attributes, so a call
            /// from OnCreate is logged as "[OnCreate:&lt;line&gt;] OnCreate()" without the caller
            /// passing anything.
            /// </summary>
            public static void Info(string message, [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
            {
                Tizen.Log.Info(Tag, $"[{member}:{line}] {message}");
            }

            public static void Error(string message, [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
            {
                Tizen.Log.Error(Tag, $"[{member}:{line}] {message}");
            }

            /// <summary>
            /// Writes at Debug level with the same member and line prefix as Info and Error; the
            /// message is logged exactly as given.
            /// </summary>
            public static void SecureDebug(string message, [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
            {
                Tizen.Log.Debug(Tag, $"[{member}:{line}] {message}");
            }
        }

        /// <summary>
        /// Holds the interface name from the VPN request. It is a field so that the OK lambda reads
        /// it at click time. It is cleared after a reply, on Cancel, and in OnTerminate.
        /// </summary>
        private string ifaceName = null;
        /// <summary>
        /// Mirrors the roaming check box in the roaming_with_check dialog; only its value at the
        /// moment OK is pressed is written to the data roaming key.
        /// </summary>
        private bool turnOnRoaming = false;
        private bool doNotShowPopup = false;
        /// <summary>
        /// Together with dataUsageIftype, holds restriction request data so the button handlers can
        /// use it after ShowRestrictionPopup returns. Both restriction handlers reset the pair to
        /// null. ShowWarningNotification also writes this field.
        /// </summary>
        private string dataUsageAppId = null;
        private string dataUsageIftype = null;

        /// <summary>
        /// Holds the dialog and the dim overlay that are currently in the window. ShowDialog sets
        /// them and DismissDialogAndExit removes them; each is null while nothing is shown.
        /// </summary>
        private AlertDialog currentDialog = null;
        private View overlayLayer = null;

        // ===================
        // Localized string lookup via dgettext
        // Path: dgettext("net-popup", msgid) -> translated string
        // ===================
        private static string GetText(string key)
        {
            // When the catalog has no entry, or dgettext returns null, the message id itself is
            // used as the text. A missing translation therefore shows the raw key instead of
            // failing.
            // Without a translation dgettext returns the id it was given, so the id stays allocated
            // until the result is read.
            IntPtr id = Marshal.StringToHGlobalAnsi(key);
            var ptr = Interop.NativeMethods.dgettext(Constants.DomainName, id);
            string str = ptr != IntPtr.Zero ? Marshal.PtrToStringAnsi(ptr) : key;
            Marshal.FreeHGlobal(id);
            // Convert C printf format specifiers (%s/%d) to .NET format (RegEx replace reordering sequentially)
            int idx = 0;
            // Specifiers are numbered by position, so "%s used of %d" becomes "{0} used of {1}",
            // ready for string.Format. Forms such as %1$s or %% are left as they are. idx is
            // captured per call, so numbering restarts at zero each time.
            return System.Text.RegularExpressions.Regex.Replace(str, @"%[sd]", m => "{" + (idx++) + "}");
        }

        /// <summary>
        /// Each of these is a property, not a cached field, so every read calls GetText again and
        /// returns the catalog entry at that moment; an id with no translation yields the id text
        /// itself.
        /// </summary>
        private static string StrMobileNetworksCharge => GetText("IDS_QP_POP_YOU_WILL_BE_CONNECTED_TO_YOUR_MOBILE_NETWORK_THIS_MAY_RESULT_IN_ADDITIONAL_CHARGES");
        private static string StrErrUnavailable => GetText("IDS_IM_POP_SERVICE_NOT_AVAIL");
        private static string StrErrConnect => GetText("IDS_WIFI_POP_UNABLE_TO_CONNECT");
        private static string StrErrWrongPassword => GetText("IDS_ST_POP_WRONG_PASSWORD");
        private static string StrErrNotSupport => GetText("IDS_ST_POP_NOT_SUPPORTED");
        private static string StrWifiConnected => GetText("IDS_ST_BODY_CONNECTED_TO_WI_FI_NETWORK_PS");
        private static string StrRestrictedUseWifi => GetText("IDS_COM_POP_SECURITY_POLICY_RESTRICTS_USE_OF_WI_FI");
        private static string StrNoApFound => GetText("IDS_WIFI_POP_NO_WI_FI_AP_FOUND");
        private static string StrWifiMobileApOn => GetText("IDS_ST_POP_TURNING_ON_WI_FI_WILL_DISABLE_WI_FI_TETHERING");
        private static string StrLengthyPassword => GetText("IDS_COM_POP_MAXIMUM_NUMBER_OF_CHARACTERS_REACHED");
        private static string StrDontAskAgain => GetText("IDS_WIFI_BUTTON_DONT_ASK_AGAIN");
        private static string StrOk => GetText("IDS_COM_SK_OK");
        private static string StrNo => GetText("IDS_COM_SK_NO");
        private static string StrCancel => GetText("IDS_COM_SK_CANCEL");
        private static string StrWifi => GetText("IDS_WIFI_BODY_WI_FI");

        private static string StrSecurityRestriction => GetText("IDS_COM_BODY_SECURITY_POLICY_RESTRICTS_USE_OF_PS");
        private static string StrWifiTethering => GetText("IDS_MOBILEAP_MBODY_WI_FI_TETHERING");
        private static string StrBtTethering => GetText("IDS_MOBILEAP_BODY_BLUETOOTH_TETHERING");
        private static string StrUsbTethering => GetText("IDS_MOBILEAP_MBODY_USB_TETHERING");
        private static string StrDataUsageWarning => GetText("IDS_COM_BODY_DATA_USAGE_WARNING");

        // Multi-String props
        private static string StrDataUsageTitle => GetText("IDS_SM_HEADER_MOBILE_DATA_TURNED_OFF_ABB2");
        /// <summary>
        /// After GetText, the first %s or %d in this text is {0}, which ShowRestrictionPopup fills
        /// with the limit string; a translation without a specifier simply does not show the limit.
        /// </summary>
        private static string StrDataUsageContent => GetText("IDS_SM_POP_THE_MAXIMUM_DATA_USAGE_LIMIT_HPS_HAS_BEEN_REACHED_MOBILE_DATA_HAS_BEEN_TURNED_OFF_TURNING_ON_MOBILE_DATA_MAY_RESULT_IN_ADDITIONAL_CHARGES_MSG");
        private static string StrDataUsageTurnOnButton => GetText("IDS_SM_BUTTON_TURN_ON_ABB3");

        private static string StrVpnConnectTitle => GetText("IDS_ST_HEADER_CONNECT_TO_VPN");
        private static string StrVpnDisconnectTitle => GetText("IDS_ST_HEADER_DISCONNECT_FROM_VPN");
        private static string StrVpnConnectContent => GetText("IDS_ST_POP_YOUR_DEVICE_WILL_BE_CONNECTED_TO_THE_VIRTUAL_PRIVATE_NETWORK_HVPN_SERVICE");
        private static string StrVpnDisconnectContent => GetText("IDS_ST_POP_YOUR_DEVICE_WILL_BE_DISCONNECTED_FROM_THE_VIRTUAL_PRIVATE_NETWORK_HVPN_SERVICE");
        private static string StrVpnConnectButton => GetText("IDS_ST_BUTTON_CONNECT_ABB6");
        private static string StrVpnDisconnectButton => GetText("IDS_ST_BUTTON_DISCONNECT_ABB5");

        private static string StrNoNetworkConnection => GetText("IDS_MSG_HEADER_NO_NETWORK_CONNECTION");
        private static string StrConnectToMobileNetwork => GetText("IDS_BR_MBODY_CONNECT_TO_MOBILE_NETWORK");
        private static string StrCantConnectToMobile => GetText("IDS_IDLE_POP_CANT_CONNECT_TO_MOBILE_NETWORKS_WHILE_FLIGHT_MODE_IS_TURNED_ON_CONNECT_TO_A_WI_FI_NETWORK_INSTEAD_OR_TURN_OFF_FLIGHT_MODE_AND_TRY_AGAIN");
        private static string StrMobileDataIsTurnedOff => GetText("IDS_IDLE_POP_MOBILE_DATA_IS_TURNED_OFF_CONNECT_TO_A_WI_FI_NETWORK_INSTEAD_MSG");
        private static string StrNoMobileNetworks => GetText("IDS_BR_BODY_NO_MOBILE_NETWORKS_HAVE_BEEN_FOUND");
        private static string StrRoaming => GetText("IDS_IDLE_POP_DATA_ROAMING_IS_TURNED_OFF_CONNECT_TO_A_WI_FI_NETWORK_INSTEAD_OR_TURN_ON_DATA_ROAMING_AND_TRY_AGAIN");
        private static string StrRoamingWithPayment => GetText("IDS_IDLE_POP_DATA_ROAMING_IS_TURNED_OFF_CONNECT_TO_A_WI_FI_NETWORK_INSTEAD_OR_TURN_ON_DATA_ROAMING_AND_TRY_AGAIN_MSG");
        private static string StrTurnOnDataRoaming => GetText("IDS_IDLE_OPT_TURN_ON_DATA_ROAMING_ABB");
        private static string StrDoNotShowAgain => GetText("IDS_BR_OPT_DO_NOT_SHOW_AGAIN");
        private static string StrSettings => GetText("IDS_ST_BODY_SETTINGS");
        private static string StrRetry => GetText("IDS_COM_SK_RETRY_A");

        // Notification Popup Strings
        private const string NotiAppID = "org.tizen.net-popup";
        private static string NotiWifiFoundTitle => GetText("IDS_COM_BODY_WI_FI_NETWORKS_AVAILABLE");
        private static string NotiWifiFoundContent => GetText("IDS_WIFI_SBODY_TAP_HERE_TO_CONNECT");
        private static string NotiWifiPortalTitle => GetText("IDS_WIFI_HEADER_SIGN_IN_TO_WI_FI_NETWORK_ABB");
        private static string NotiWifiPortalContent => GetText("IDS_WIFI_SBODY_SIGN_IN_TO_PS_NETWORK_ABB"); 
        /// <summary>
        /// Unlike its neighbours, this returns the message id without calling GetText; the same id
        /// is also passed as the key argument when the IP conflict title is set.
        /// </summary>
        private static string NotiIpConflictTitle => "IDS_IP_CONFLICT";
        private static string NotiDataUsageWarningTitle => GetText("IDS_COM_BODY_DATA_USAGE_WARNING");
        private static string NotiDataUsageWarningContent => GetText("IDS_SM_SBODY_TAP_HERE_TO_VIEW_YOUR_DATA_USAGE_ABB");
        private static string NotiRestrictionOkTitle => GetText("IDS_SM_HEADER_MOBILE_DATA_TURNED_OFF_ABB2");
        private static string NotiRestrictionOkContent => GetText("IDS_SM_SBODY_TAP_HERE_TO_TURN_IT_ON_AGAIN_ABB");
        private static string NotiRestrictionOnTitle => GetText("IDS_SM_TMBODY_MOBILE_DATA_LIMIT_EXCEEDED_ABB");

        /// <summary>
        /// Cloned copy of a request that expects a reply, made for the VPN operation or
        /// popup_user_resp. It must outlive OnAppControlReceived because the reply is sent later
        /// from a button handler. SendVpnResult and SendUserResponse destroy and zero it after
        /// replying. OnTerminate destroys it if it is still held.
        /// </summary>
        nint gReqHandle = IntPtr.Zero;

        /// <summary>
        /// Runs before any request is handled. The text domain is bound here so that every later
        /// GetText call finds its catalog. The key handler is attached to the single window that
        /// all dialogs share.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Log.Info("OnCreate()");

            // Bind text domain so dgettext looks in /usr/share/locale
            Interop.NativeMethods.bindtextdomain(Constants.DomainName, Constants.LocaleDir);

            // A transparent window means only the dim overlay and the dialog added by ShowDialog
            // cover what is underneath.
            Window window = Window.Instance;
            window.BackgroundColor = Color.Transparent;
            window.SetTransparency(true);
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        protected override void OnTerminate()
        {
            Log.Info("OnTerminate()");
            // Releases a clone that never got its reply, for example when a hardware key ends the
            // app while a VPN or tethering dialog is still open.
            if (gReqHandle != IntPtr.Zero)
            {
                Interop.NativeMethods.app_control_destroy(gReqHandle);
                gReqHandle = IntPtr.Zero;
            }
            if (ifaceName != null)
            {
                ifaceName = null;
            }
            base.OnTerminate();
        }

        protected override void OnPause()
        {
            Log.Info("OnPause()");
            base.OnPause();
        }

        protected override void OnResume()
        {
            Log.Info("OnResume()");
            base.OnResume();
        }

        /// <summary>
        /// Reacts only to key release. Either of the two named keys ends the app at once, with no
        /// VPN or tethering reply sent; any clone still held is then freed in OnTerminate.
        /// </summary>
        private void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Up)
            {
                // KeyString can be null; the numeric key code is then compared as text instead,
                // and it never equals either name.
                string keyName = e.Key.KeyString ?? e.Key.KeyCode.ToString();
                Log.Info("Key release: " + keyName);
                if (keyName == "XF86Phone" || keyName == "XF86Stop")
                {
                    Exit();
                }
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.Info("OnAppControlReceived()");
            try
            {
                // Raw native handle of the received request, borrowed from the event argument.
                // Anything that must outlive this call is cloned into gReqHandle rather than kept
                // as is.
                nint request = e.ReceivedAppControl.SafeAppControlHandle.DangerousGetHandle();
                Log.Info($"[DEBUG] request handle = {request}");
                
                Log.Info("[DEBUG] Calling app_control_get_operation...");
                int rv = Interop.NativeMethods.app_control_get_operation(request, out string operation);
                Log.Info($"[DEBUG] app_control_get_operation ret={rv}, operation={operation ?? "null"}");
                // The VPN request is recognised by its operation and checked before the type
                // extra, so it needs no _SYSPOPUP_TYPE_ extra. A failed operation lookup (rv != 0)
                // falls through to the type dispatch.
                if (rv == 0 && operation == "http://tizen.org/appcontrol/operation/setting/vpn")
                {
                    // The clone is made before the dialog is shown because the reply comes from a
                    // button handler after this method has returned.
                    Interop.NativeMethods.app_control_clone(out gReqHandle, request);
                    ShowVpnPopup(request);
                    return;
                }
                
                Log.Info("[DEBUG] Calling GetExtraData for _SYSPOPUP_TYPE_...");
                string popupType = GetExtraData(request, Constants.SyspopupType);
                Log.Info("[DEBUG] _SYSPOPUP_TYPE_ = " + (popupType ?? "null"));
                // Without a type there is nothing to show, so the process exits instead of staying
                // up with an empty transparent window.
                if (popupType == null)
                {
                    Log.Error("Failed to get _SYSPOPUP_TYPE_ - exiting");
                    Exit();
                    return;
                }
                Log.Info("type = " + popupType);

                // Cases that only post a notification or status message call Exit right away.
                // Dialog cases (toast, popup, restriction, tethering, network error) keep the
                // process running until DismissDialogAndExit ends it.
                switch (popupType)
                {
                    case "notification":
                        ShowNotification(request);
                        Exit();
                        break;
                    case "toast_popup":
                        ShowToastPopup(request);
                        break;
                    case "popup":
                        ShowAlertPopup(request);
                        break;
                    case "warning_noti":
                        ShowWarningNotification(request);
                        Exit();
                        break;
                    case "restriction_noti":
                        ShowRestrictionPopup(request);
                        break;
                    case "add_found_ap_noti":
                        AddFoundApNotification();
                        Exit();
                        break;
                    case "del_found_ap_noti":
                        DelFoundApNotification();
                        Exit();
                        break;
                    case "add_portal_noti":
                        AddPortalNotification(request);
                        Exit();
                        break;
                    case "del_portal_noti":
                        DelPortalNotification();
                        Exit();
                        break;
                    case "add_ip_conflict_noti":
                        AddIpConflictNotification(request);
                        Exit();
                        break;
                    case "del_ip_conflict_noti":
                        DelIpConflictNotification();
                        Exit();
                        break;
                    case "popup_user_resp":
                        // Same clone step as the VPN path: SendUserResponse later replies to
                        // gReqHandle from the tethering dialog's buttons.
                        Interop.NativeMethods.app_control_clone(out gReqHandle, request);
                        ShowTetheringPopup(request);
                        break;
                    case "network_error_popup":
                        ShowNetworkErrorPopup(request);
                        break;
                    // An unknown type is handled like "notification": its content extra is posted
                    // as a status message, verbatim if it matches no known case.
                    default:
                        ShowNotification(request);
                        Exit();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown during dispatch ends the process, so a request that fails
                // halfway does not leave a blank window open.
                Log.Error("[DEBUG] Exception in OnAppControlReceived: " + ex.Message);
                Exit();
            }
        }

        // ===================
        // Helper
        // ===================

        private string GetExtraData(IntPtr request, string key)
        {
            try
            {
                // Returns the value only when the native call reports 0. A non-zero result or an
                // interop exception gives null, and callers treat null as a reason to exit or
                // skip.
                int rv = Interop.NativeMethods.app_control_get_extra_data(request, key, out string str);
                if (rv == 0) return str;
            }
            catch (Exception ex)
            {
                Log.Error("Failed to get extra data '" + key + "': " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Launches by operation: create, set the operation, send with no reply callback, then
        /// destroy in finally. Each failing step logs and returns. The handle is still destroyed
        /// whenever creation succeeded, because request is then non-zero.
        /// </summary>
        private void LaunchApp(string operation)
        {
            Log.Info("LaunchApp(" + operation + ")");
            IntPtr request = IntPtr.Zero;
            try
            {
                int rv = Interop.NativeMethods.app_control_create(out request);
                if (rv != 0) { Log.Error($"Failed to create app control handle: {rv}"); return; }
                
                rv = Interop.NativeMethods.app_control_set_operation(request, operation);
                if (rv != 0) { Log.Error($"Failed to set operation: {rv}"); return; }
                
                rv = Interop.NativeMethods.app_control_send_launch_request(request, IntPtr.Zero, IntPtr.Zero);
                if (rv == 0) Log.Info("Succeeded to launch " + operation);
                else Log.Error($"Failed to launch {operation}: {rv}");
            }
            finally
            {
                if (request != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(request);
            }
        }

        /// <summary>
        /// Same create, set, send and destroy sequence as LaunchApp, but it targets an explicit app
        /// id; a failed create returns without logging.
        /// </summary>
        private void LaunchAppById(string appId)
        {
            Log.Info("LaunchAppById(" + appId + ")");
            IntPtr request = IntPtr.Zero;
            try
            {
                int rv = Interop.NativeMethods.app_control_create(out request);
                if (rv != 0) return;
                rv = Interop.NativeMethods.app_control_set_app_id(request, appId);
                if (rv != 0) { Log.Error($"Failed to set app id: {rv}"); return; }
                rv = Interop.NativeMethods.app_control_send_launch_request(request, IntPtr.Zero, IntPtr.Zero);
                if (rv == 0) Log.Info("Successfully sent launch request to " + appId);
                else Log.Error($"Failed to send launch request to {appId}: {rv}");
            }
            finally
            {
                if (request != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(request);
            }
        }

        /// <summary>
        /// Replies to a popup_user_resp request. The response string goes under the response key
        /// and the check box state goes as "TRUE" or "FALSE". Returns true only if the reply was
        /// sent. finally destroys both the reply and gReqHandle, so only the first call per request
        /// has a handle to reply to.
        /// </summary>
        private bool SendUserResponse(string resp, bool state)
        {
            Log.Info($"SendUserResponse: resp={resp}, state={state}");
            IntPtr reply = IntPtr.Zero;
            try
            {
                int rv = Interop.NativeMethods.app_control_create(out reply);
                if (rv != 0) { Log.Error($"Failed to create reply: {rv}"); return false; }

                string checkboxState = state ? "TRUE" : "FALSE";
                rv = Interop.NativeMethods.app_control_add_extra_data(reply, Constants.SyspopupResp, resp);
                if (rv != 0) { Log.Error($"Failed to add resp data: {rv}"); return false; }
                
                rv = Interop.NativeMethods.app_control_add_extra_data(reply, Constants.SyspopupCheckboxResp, checkboxState);
                if (rv != 0) { Log.Error($"Failed to add checkbox data: {rv}"); return false; }

                // The result code is the success constant in every case; the user's choice travels
                // only in the response extra.
                rv = Interop.NativeMethods.app_control_reply_to_launch_request(reply, gReqHandle, Constants.AppControlResultSucceeded);
                if (rv == 0) { Log.Info("Service reply success"); return true; }
                Log.Error($"Service reply failed: {rv}");
                return false;
            }
            finally
            {
                if (reply != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(reply);
                if (gReqHandle != IntPtr.Zero) { Interop.NativeMethods.app_control_destroy(gReqHandle); gReqHandle = IntPtr.Zero; }
            }
        }

        /// <summary>
        /// Replies to the cloned VPN request with a result code and a text extra holding
        /// GetVpnErrorMessage(result). If the text extra cannot be added, no reply is sent, but
        /// gReqHandle is still destroyed in finally.
        /// </summary>
        private void SendVpnResult(int result)
        {
            Log.Info($"SendVpnResult: result={result}");
            IntPtr reply = IntPtr.Zero;
            try
            {
                int rv = Interop.NativeMethods.app_control_create(out reply);
                if (rv != 0) { Log.Error($"Failed to create reply: {rv}"); return; }

                // The VPN reply result code is 0 when the operation succeeded, -2 when the user
                // cancelled, and -1 for any other error. The full error code is still described in
                // the text extra.
                int vpnRes;
                if (result == Constants.VpnsvcErrorNone) vpnRes = Constants.AppControlResultSucceeded;
                else if (result == VpnService.VPNSVC_ERROR_CANCELED) vpnRes = Constants.AppControlResultCanceled;
                else vpnRes = Constants.AppControlResultFailed;

                string vpnMsg = GetVpnErrorMessage(result);
                rv = Interop.NativeMethods.app_control_add_extra_data(reply, "http://tizen.org/appcontrol/data/text", vpnMsg);
                if (rv == 0)
                {
                    rv = Interop.NativeMethods.app_control_reply_to_launch_request(reply, gReqHandle, vpnRes);
                    if (rv == 0) Log.Info("VPN service reply success");
                    else Log.Error($"VPN service reply failed: {rv}");
                }
                else Log.Error($"Failed to add text data: {rv}");
            }
            finally
            {
                if (reply != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(reply);
                if (gReqHandle != IntPtr.Zero) { Interop.NativeMethods.app_control_destroy(gReqHandle); gReqHandle = IntPtr.Zero; }
            }
        }

        /// <summary>
        /// These wrappers pass through the int code from VpnService unchanged; ShowVpnPopup's OK
        /// handlers forward that code to SendVpnResult.
        /// </summary>
        private int VpnUp(string ifName)
        {
            return VpnService.VpnUp(ifName);
        }

        private int VpnDown(string ifName)
        {
            return VpnService.VpnDown(ifName);
        }

        private static string GetVpnErrorMessage(int error)
        {
            return VpnService.GetVpnErrorMessage(error);
        }

        /// <summary>
        /// Lifts a data restriction through the STC library: initialize a handle, create a rule on
        /// it, set the app id and interface type, then unset the restriction matching that rule.
        /// Any failing step logs and returns. finally destroys the rule before deinitializing the
        /// handle it was created from.
        /// </summary>
        private void SendDataUsageMessage(string appId, string iftype)
        {
            Log.Info("SendDataUsageMessage()");
            IntPtr handle = IntPtr.Zero;
            IntPtr rule = IntPtr.Zero;
            try
            {
                int ret = Interop.NativeMethods.stc_initialize(out handle);
                if (ret != 0) { Log.Error($"Failed to initialize STC ret={ret}"); return; }
                
                ret = Interop.NativeMethods.stc_restriction_rule_create(handle, out rule);
                if (ret != 0) { Log.Error($"Failed to create restriction rule ret={ret}"); return; }

                ret = Interop.NativeMethods.stc_restriction_rule_set_app_id(rule, appId);
                if (ret != 0) { Log.Error($"Failed to set application ID ret={ret}"); return; }

                int parsedIfType = 0;
                // Only the first character is read, as a digit. "2" gives 2, "12" gives 1, and
                // null or empty gives 0. A non-digit gives its code minus '0', so "a" gives 49.
                if (!string.IsNullOrEmpty(iftype))
                    parsedIfType = iftype[0] - '0';

                ret = Interop.NativeMethods.stc_restriction_rule_set_iface_type(rule, parsedIfType);
                if (ret != 0) { Log.Error($"Failed to set interface type ret={ret}"); return; }

                ret = Interop.NativeMethods.stc_unset_restriction(handle, rule);
                if (ret != 0) { Log.Error($"Failed to unset restriction ret={ret}"); return; }
                Log.Info("Success to unset restriction");
            }
            finally
            {
                if (rule != IntPtr.Zero) Interop.NativeMethods.stc_restriction_rule_destroy(rule);
                if (handle != IntPtr.Zero) Interop.NativeMethods.stc_deinitialize(handle);
            }
        }

        // ===================
        // UI Helpers (NUI)
        // ===================

        private AlertDialog CreateDialog(string title = null, string message = null)
        {
            // Title and message are assigned only when given, so null leaves the AlertDialog
            // default. Callers that fill Content instead pass a null message.
            var dialog = new AlertDialog();
            if (title != null) dialog.Title = title;
            if (message != null) dialog.Message = message;
            return dialog;
        }

        /// <summary>
        /// Records the dialog, then builds a full-window overlay at 0.6 black alpha. The overlay is
        /// added before the dialog, so the dialog is the later child of the window. Both references
        /// are kept for DismissDialogAndExit.
        /// </summary>
        private void ShowDialog(AlertDialog dialog)
        {
            currentDialog = dialog;
            overlayLayer = new View
            {
                BackgroundColor = new Color(0, 0, 0, 0.6f),
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center
            };
            Window.Instance.Add(overlayLayer);
            Window.Instance.Add(dialog);
        }

        /// <summary>
        /// Every dialog button and the toast timer end here. Each of the two views is removed only
        /// if present, and the fields are cleared before the app exits.
        /// </summary>
        private void DismissDialogAndExit()
        {
            if (currentDialog != null)
            {
                Window.Instance.Remove(currentDialog);
                currentDialog = null;
            }
            if (overlayLayer != null)
            {
                Window.Instance.Remove(overlayLayer);
                overlayLayer = null;
            }
            Exit();
        }

        private Button CreateActionButton(string text, EventHandler<ClickedEventArgs> clickHandler)
        {
            // In NUI layout specifications -1 means match parent and -2 means wrap content, so
            // each button spans the action area's width and is as tall as its content.
            var btn = new Button
            {
                Text = text,
                WidthSpecification = -1,
                HeightSpecification = -2
            };
            if (clickHandler != null)
            {
                // Utilize Button's native Clicked event
                btn.Clicked += clickHandler;
            }
            return btn;
        }

        /// <summary>
        /// Builds a vertical layout holding a wrapping label above a check box, with 10 pixels
        /// between cells. The check box starts unselected, which matches the false defaults of the
        /// fields its callbacks write. checkChanged receives each new selection and may be null.
        /// </summary>
        private View CreateCheckViewContent(string labelText, string checkText, Action<bool> checkChanged)
        {
            var view = new View
            {
                Layout = new LinearLayout() { LinearOrientation = LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 10) },
                WidthSpecification = -1,
                HeightSpecification = -2
            };
            
            var tv = new TextLabel
            {
                Text = labelText,
                MultiLine = true,
                WidthSpecification = -1,
                HeightSpecification = -2,
                LineWrapMode = LineWrapMode.Mixed,
                PointSize = 14
            };
            
            var checkBtn = new CheckBox
            {
                Text = checkText,
                IsSelected = false,
                WidthSpecification = -1,
                HeightSpecification = -2
            };
            
            // Use SelectButton's SelectedChanged event
            checkBtn.SelectedChanged += (s, e) => checkChanged?.Invoke(e.IsSelected);
            
            view.Add(tv);
            view.Add(checkBtn);
            return view;
        }

        // ===================
        // Notification Popup Part
        // ===================

        private void PostStatusMessage(string message)
        {
            try
            {
                // Posts a transient status message, not a notification entry. A non-zero return is
                // only logged and exceptions are caught, so callers go on to Exit either way.
                int ret = Interop.NativeMethods.notification_status_message_post(message);
                if (ret != 0) Log.Error($"Failed to post status message: {ret}");
            }
            catch (Exception ex) { Log.Error("Exception posting status message: " + ex.Message); }
        }

        /// <summary>
        /// Returns true when the detail list query succeeds with a non-null list; the list is freed
        /// only in that case. The query takes no per-kind argument, so the same check guards the
        /// found-AP, portal and IP-conflict adds, and any entry it returns makes each of them skip.
        /// </summary>
        private bool HasExistingNotification()
        {
            IntPtr notiList = IntPtr.Zero;
            try
            {
                int ret = Interop.NativeMethods.notification_get_detail_list(NotiAppID,
                    -1 /* NOTIFICATION_GROUP_ID_NONE */,
                    -1 /* NOTIFICATION_PRIV_ID_NONE */,
                    -1, out notiList);
                if (ret == 0 && notiList != IntPtr.Zero)
                {
                    Interop.NativeMethods.notification_free_list(notiList);
                    return true;
                }
            }
            catch (Exception ex) { Log.Error("Exception checking existing notification: " + ex.Message); }
            return false;
        }

        /// <summary>
        /// Shared builder for data usage notifications. The caller supplies type and layout, and
        /// the title is set together with its message id; content and launch target are optional.
        /// Setter failures are only logged, so a notification can still be posted with parts
        /// missing.
        /// </summary>
        private void PostDataUsageNotification(int type, int layoutType, string titleText, string titleKey,
            string contentText, string contentKey, string launchAppId)
        {
            IntPtr noti = IntPtr.Zero;
            IntPtr launchOption = IntPtr.Zero;
            try
            {
                noti = Interop.NativeMethods.notification_create(type);
                if (noti == IntPtr.Zero) { Log.Error("Failed to create notification"); return; }

                // The time is in Unix seconds.
                Interop.NativeMethods.notification_set_time(noti, (nint)DateTimeOffset.Now.ToUnixTimeSeconds());

                string iconPath = Constants.StcNotiDataUsageIconPath + Constants.StcNotiDataUsageIconName;
                int setErr = Interop.NativeMethods.notification_set_image(noti, 0 /* BASE_IMAGE */, iconPath);
                if (setErr != 0) Log.Error($"Failed to set notification icon: {setErr}");

                setErr = Interop.NativeMethods.notification_set_layout(noti, layoutType);
                if (setErr != 0) Log.Error($"Failed to set layout: {setErr}");

                setErr = Interop.NativeMethods.notification_set_text_domain(noti, NotiAppID, Constants.LocaleDir);
                if (setErr != 0) Log.Error($"Failed to set text domain: {setErr}");
                
                setErr = Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeTitle, titleText, titleKey,
                    Constants.NotificationVariableTypeNone, IntPtr.Zero);
                if (setErr != 0) Log.Error($"Failed to set title: {setErr}");

                // A null contentText skips the content line entirely; the turn-on path of
                // ShowRestrictionPopup uses this to post a title-only notification.
                if (contentText != null)
                {
                    setErr = Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeContent, contentText,
                        contentKey ?? "", Constants.NotificationVariableTypeNone, IntPtr.Zero);
                    if (setErr != 0) Log.Error($"Failed to set content: {setErr}");
                }

                // NOTIFICATION_DISPLAY_APP_ALL = (1<<0)|(1<<1)|(1<<3) = 11
                int setting_applist = 0x0B;
                setErr = Interop.NativeMethods.notification_set_display_applist(noti, setting_applist);
                if (setErr != 0) Log.Error($"Failed to set display applist: {setErr}");

                // Set launch option
                if (!string.IsNullOrEmpty(launchAppId))
                {
                    // With a launch app id, tapping the notification launches that app with extra
                    // caller=notification. If the app control cannot be created, the notification
                    // is posted without a tap action.
                    int le = Interop.NativeMethods.app_control_create(out launchOption);
                    if (le == 0)
                    {
                        setErr = Interop.NativeMethods.app_control_set_app_id(launchOption, launchAppId);
                        if (setErr != 0) Log.Error($"Failed to set app_id on launch option: {setErr}");
                        
                        setErr = Interop.NativeMethods.app_control_add_extra_data(launchOption, "caller", "notification");
                        if (setErr != 0) Log.Error($"Failed to add caller data: {setErr}");
                        
                        setErr = Interop.NativeMethods.notification_set_launch_option(noti, Constants.NotificationLaunchOptionAppControl, launchOption);
                        if (setErr != 0) Log.Error($"Failed to set launch option: {setErr}");
                    }
                }

                int postErr = Interop.NativeMethods.notification_post(noti);
                if (postErr != 0) Log.Error($"Failed to post notification: {postErr}");
                else Log.Info("Successfully added notification");
            }
            catch (Exception ex) { Log.Error("Exception in PostDataUsageNotification: " + ex.Message); }
            finally
            {
                // Both handles are released only after notification_post has run, and this happens
                // on every path, including early returns and exceptions.
                if (noti != IntPtr.Zero) Interop.NativeMethods.notification_free(noti);
                if (launchOption != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(launchOption);
            }
        }

        /// <summary>
        /// Maps the content extra to a localized status message: known contents pick a fixed string
        /// and anything else is posted as the raw content. A missing content returns without
        /// posting, and the caller exits in every case.
        /// </summary>
        private void ShowNotification(IntPtr request)
        {
            Log.Info("ShowNotification()");
            string content = GetExtraData(request, Constants.SyspopupContent);
            if (content == null) return;
            Log.Info("_SYSPOPUP_CONTENT_ = " + content);

            switch (content)
            {
                case "connected":
                    PostStatusMessage(StrMobileNetworksCharge);
                    break;
                case "fail to connect":
                    PostStatusMessage(StrErrUnavailable);
                    break;
                case "unable to connect":
                    PostStatusMessage(StrErrConnect);
                    break;
                case "wrong password":
                    PostStatusMessage(StrErrWrongPassword);
                    break;
                case "not support":
                    PostStatusMessage(StrErrNotSupport);
                    break;
                case "wifi restricted":
                    PostStatusMessage(StrRestrictedUseWifi);
                    break;
                case "no ap found":
                    PostStatusMessage(StrNoApFound);
                    break;
                case "Lengthy Password":
                    PostStatusMessage(StrLengthyPassword);
                    break;
                case "Portal Login":
                    PostStatusMessage(Constants.CaptivePortalLogin);
                    break;
                case "Portal Login Error":
                    PostStatusMessage(Constants.CaptivePortalLoginError);
                    break;
                case "wifi connected":
                    // GetText turned the %s of StrWifiConnected into {0}, so the AP name goes
                    // there; a missing name is substituted as an empty string.
                    string apName = GetExtraData(request, Constants.ApNameKey);
                    string msg = string.Format(StrWifiConnected, apName ?? "");
                    PostStatusMessage(msg);
                    break;
                case "warn threshold crossed":
                    PostStatusMessage(StrDataUsageWarning);
                    break;
                default:
                    PostStatusMessage(content);
                    break;
            }
        }

        /// <summary>
        /// Posts the warning only for the three total-usage app ids; any other id, or none, exits
        /// without posting. Tapping the notification opens Constants.DataUsageAppId.
        /// </summary>
        private void ShowWarningNotification(IntPtr request)
        {
            Log.Info("ShowWarningNotification()");
            dataUsageAppId = GetExtraData(request, Constants.AppIdKey);
            if (dataUsageAppId == null) { Exit(); return; }

            if (dataUsageAppId != Constants.StcTotalDatacall && dataUsageAppId != Constants.StcTotalWifi && dataUsageAppId != Constants.StcTotalBluetooth)
            {
                Log.Info("Not total data usage [" + dataUsageAppId + "]");
                Exit(); 
                return;
            }

            // Type 1
            PostDataUsageNotification(1, Constants.NotificationLyNotiEventSingle, NotiDataUsageWarningTitle, "IDS_COM_BODY_DATA_USAGE_WARNING",
                NotiDataUsageWarningContent, "IDS_SM_SBODY_TAP_HERE_TO_VIEW_YOUR_DATA_USAGE_ABB", Constants.DataUsageAppId);
        }

        /// <summary>
        /// Posts an "available networks" notification whose tap launches Constants.NetWifiQsAppId,
        /// unless HasExistingNotification already reports an entry.
        /// </summary>
        private void AddFoundApNotification()
        {
            Log.Info("AddFoundApNotification()");
            IntPtr noti = IntPtr.Zero;
            IntPtr launchOption = IntPtr.Zero;
            try
            {
                // Runs before any native handle is created, so the early return has nothing to
                // free; finally still runs, with both pointers zero.
                if (HasExistingNotification()) { Log.Info("WiFi found notification already exists, skipping"); return; }

                // NOTIFICATION_TYPE_NOTI = 1
                noti = Interop.NativeMethods.notification_create(1);
                if (noti == IntPtr.Zero) { Log.Error("Failed to create WiFi found notification"); return; }

                Interop.NativeMethods.notification_set_time(noti, (nint)DateTimeOffset.Now.ToUnixTimeSeconds());
                string iconPath = "/usr/share/settings/noti_icon/noti_wifi_in_range.png";
                int setErr = Interop.NativeMethods.notification_set_image(noti, 0 /* BASE */, iconPath);
                if (setErr != 0) Log.Error($"Failed to set icon: {setErr}");

                Interop.NativeMethods.notification_set_layout(noti, Constants.NotificationLyNotiEventSingle);
                Interop.NativeMethods.notification_set_text_domain(noti, NotiAppID, Constants.LocaleDir);

                // TITLE, CONTENT
                Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeTitle, NotiWifiFoundTitle, "IDS_COM_BODY_WI_FI_NETWORKS_AVAILABLE", Constants.NotificationVariableTypeNone, IntPtr.Zero);
                Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeContent, NotiWifiFoundContent, "IDS_WIFI_SBODY_TAP_HERE_TO_CONNECT", Constants.NotificationVariableTypeNone, IntPtr.Zero);

                // NOTIFICATION_DISPLAY_APP_NOTIFICATION = (1<<0)|(1<<3) = 9
                int settingApplist = 0x09;
                Interop.NativeMethods.notification_set_display_applist(noti, settingApplist);

                int createErr = Interop.NativeMethods.app_control_create(out launchOption);
                if (createErr == 0)
                {
                    setErr = Interop.NativeMethods.app_control_set_app_id(launchOption, Constants.NetWifiQsAppId);
                    if (setErr != 0) Log.Error($"Failed to set wifi-qs app_id: {setErr}");
                    
                    setErr = Interop.NativeMethods.notification_set_launch_option(noti, Constants.NotificationLaunchOptionAppControl, launchOption);
                    if (setErr != 0) Log.Error($"Failed to set launch option: {setErr}");
                }

                int postErr = Interop.NativeMethods.notification_post(noti);
                if (postErr != 0) Log.Error($"Failed to post WiFi found notification: {postErr}");
                else Log.Info("Successfully added WiFi found notification");
            }
            finally
            {
                if (noti != IntPtr.Zero) Interop.NativeMethods.notification_free(noti);
                if (launchOption != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(launchOption);
            }
        }

        /// <summary>
        /// Deletes every type 1 notification of this app. That includes the data usage
        /// notifications PostDataUsageNotification posts with type 1, not only the found-AP one.
        /// </summary>
        private void DelFoundApNotification()
        {
            Log.Info("DelFoundApNotification()");
            try
            {
                // NOTIFICATION_TYPE_NOTI = 1
                int ret = Interop.NativeMethods.notification_delete_all(1);
                if (ret != 0) Log.Error($"Failed to delete notifications: {ret}");
                else Log.Info("Successfully deleted notifications");
            }
            catch (Exception ex) { Log.Error("Exception deleting notifications: " + ex.Message); }
        }

        /// <summary>
        /// Posts an ongoing sign-in notification naming the AP, with a tap action that opens a
        /// fixed web address through the view operation.
        /// </summary>
        private void AddPortalNotification(IntPtr request)
        {
            Log.Info("AddPortalNotification()");
            string apName = GetExtraData(request, Constants.ApNameKey);
            // An empty name passes this check but skips the content line below, which gives a
            // title-only notification.
            if (apName == null) { Log.Error("Failed to retrieve connected AP name"); return; }

            IntPtr noti = IntPtr.Zero;
            IntPtr launchOption = IntPtr.Zero;
            try
            {
                if (HasExistingNotification()) { Log.Info("Portal notification already exists, skipping"); return; }

                // NOTIFICATION_TYPE_ONGOING = 0
                noti = Interop.NativeMethods.notification_create(0);
                if (noti == IntPtr.Zero) { Log.Error("Failed to create portal notification"); return; }

                Interop.NativeMethods.notification_set_time(noti, (nint)DateTimeOffset.Now.ToUnixTimeSeconds());
                string iconPath = "/usr/share/settings/noti_icon/noti_wifi_in_range.png";
                int setErr = Interop.NativeMethods.notification_set_image(noti, 0 /* BASE */, iconPath);
                if (setErr != 0) Log.Error($"Failed to set icon: {setErr}");

                Interop.NativeMethods.notification_set_layout(noti, Constants.NotificationLyNotiEventSingle);
                Interop.NativeMethods.notification_set_text_domain(noti, NotiAppID, Constants.LocaleDir);

                // Title
                setErr = Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeTitle, NotiWifiPortalTitle,
                    "IDS_WIFI_HEADER_SIGN_IN_TO_WI_FI_NETWORK_ABB",
                    Constants.NotificationVariableTypeNone, IntPtr.Zero);
                if (setErr != 0) Log.Error($"Failed to set portal title: {setErr}");

                // Content with variable (NOTIFICATION_VARIABLE_TYPE_STRING = 2); the library puts it in
                // place of the text's %s, which GetText turned into {0}, and looks the key up again
                // in the text domain.
                if (!string.IsNullOrEmpty(apName))
                {
                    setErr = Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeContent, NotiWifiPortalContent.Replace("{0}", "%s"),
                        "IDS_WIFI_SBODY_SIGN_IN_TO_PS_NETWORK_ABB",
                        Constants.NotificationVariableTypeString, apName, Constants.NotificationVariableTypeNone);
                    if (setErr != 0) Log.Error($"Failed to set portal content with var: {setErr}");
                }

                // NOTIFICATION_DISPLAY_APP_NOTIFICATION = (1<<0)|(1<<3) = 9
                int settingsApplist = 0x09;
                Interop.NativeMethods.notification_set_display_applist(noti, settingsApplist);

                int createErr = Interop.NativeMethods.app_control_create(out launchOption);
                if (createErr == 0)
                {
                    setErr = Interop.NativeMethods.app_control_set_operation(launchOption, 
                        "http://tizen.org/appcontrol/operation/view");
                    if (setErr != 0) Log.Error($"Failed to set VIEW operation: {setErr}");

                    setErr = Interop.NativeMethods.app_control_set_uri(launchOption, "http://www.google.com");
                    if (setErr != 0) Log.Error($"Failed to set URI: {setErr}");

                    setErr = Interop.NativeMethods.notification_set_launch_option(noti, Constants.NotificationLaunchOptionAppControl, launchOption);
                    if (setErr != 0) Log.Error($"Failed to set launch option: {setErr}");
                }

                int postErr = Interop.NativeMethods.notification_post(noti);
                if (postErr != 0) Log.Error($"Failed to post portal notification: {postErr}");
                else Log.Info("Successfully added portal notification");
            }
            finally
            {
                if (noti != IntPtr.Zero) Interop.NativeMethods.notification_free(noti);
                if (launchOption != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(launchOption);
            }
        }

        /// <summary>
        /// Deletes every ongoing (type 0) notification of this app, so it removes an IP conflict
        /// notification as well as the portal one; DelIpConflictNotification does the same.
        /// </summary>
        private void DelPortalNotification()
        {
            Log.Info("DelPortalNotification()");
            try
            {
                // NOTIFICATION_TYPE_ONGOING = 0
                int ret = Interop.NativeMethods.notification_delete_all(0);
                if (ret != 0) Log.Error($"Failed to delete notifications: {ret}");
                else Log.Info("Successfully deleted notifications");
            }
            catch (Exception ex) { Log.Error("Exception deleting notifications: " + ex.Message); }
        }

        /// <summary>
        /// Posts an ongoing IP conflict notification that shows the quoted MAC address, with a tap
        /// action that launches Constants.WifiEflUg. A missing MAC extra or an existing entry means
        /// nothing is posted.
        /// </summary>
        private void AddIpConflictNotification(IntPtr request)
        {
            Log.Info("AddIpConflictNotification()");
            string macAddr = GetExtraData(request, Constants.MacAddress);
            if (macAddr == null) return;

            IntPtr noti = IntPtr.Zero;
            IntPtr launchOption = IntPtr.Zero;
            try
            {
                if (HasExistingNotification()) { Log.Info("IP conflict notification already exists, skipping"); return; }

                // NOTIFICATION_TYPE_ONGOING = 0
                noti = Interop.NativeMethods.notification_create(0);
                if (noti == IntPtr.Zero) { Log.Error("Failed to create IP conflict notification"); return; }

                Interop.NativeMethods.notification_set_time(noti, (nint)DateTimeOffset.Now.ToUnixTimeSeconds());
                string iconPath = "/usr/share/settings/noti_icon/noti_wifi_in_range.png";
                int setErr = Interop.NativeMethods.notification_set_image(noti, 0 /* BASE */, iconPath);
                if (setErr != 0) Log.Error($"Failed to set icon: {setErr}");

                Interop.NativeMethods.notification_set_layout(noti, Constants.NotificationLyNotiEventSingle);
                Interop.NativeMethods.notification_set_text_domain(noti, NotiAppID, Constants.LocaleDir);

                // Title
                setErr = Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeTitle, NotiIpConflictTitle,
                    "IDS_IP_CONFLICT", Constants.NotificationVariableTypeNone, IntPtr.Zero);
                if (setErr != 0) Log.Error($"Failed to set IP conflict title: {setErr}");

                // Content with quoted MAC address
                if (!string.IsNullOrEmpty(macAddr))
                {
                    // For a value X the text becomes "X" with the quotes included; that string is
                    // passed as both text and key, and X is passed as a string variable.
                    string formatStr = string.Format("\"{0}\"", macAddr);
                    setErr = Interop.NativeMethods.notification_set_text(noti, Constants.NotificationTextTypeContent, formatStr, formatStr,
                        Constants.NotificationVariableTypeString, macAddr, Constants.NotificationVariableTypeNone);
                    if (setErr != 0) Log.Error($"Failed to set IP conflict content: {setErr}");
                }

                // NOTIFICATION_DISPLAY_APP_NOTIFICATION = (1<<0)|(1<<3) = 9
                int settingsApplist = 0x09;
                Interop.NativeMethods.notification_set_display_applist(noti, settingsApplist);

                int createErr = Interop.NativeMethods.app_control_create(out launchOption);
                if (createErr == 0)
                {
                    setErr = Interop.NativeMethods.app_control_set_app_id(launchOption, Constants.WifiEflUg);
                    if (setErr != 0) Log.Error($"Failed to set settings app_id: {setErr}");

                    setErr = Interop.NativeMethods.notification_set_launch_option(noti, Constants.NotificationLaunchOptionAppControl, launchOption);
                    if (setErr != 0) Log.Error($"Failed to set launch option: {setErr}");
                }

                int postErr = Interop.NativeMethods.notification_post(noti);
                if (postErr != 0) Log.Error($"Failed to post IP conflict notification: {postErr}");
                else Log.Info("Successfully added IP conflict notification");
            }
            finally
            {
                if (noti != IntPtr.Zero) Interop.NativeMethods.notification_free(noti);
                if (launchOption != IntPtr.Zero) Interop.NativeMethods.app_control_destroy(launchOption);
            }
        }

        private void DelIpConflictNotification()
        {
            Log.Info("DelIpConflictNotification()");
            try
            {
                // NOTIFICATION_TYPE_ONGOING = 0
                int ret = Interop.NativeMethods.notification_delete_all(0);
                if (ret != 0) Log.Error($"Failed to delete notifications: {ret}");
                else Log.Info("Successfully deleted notifications");
            }
            catch (Exception ex) { Log.Error("Exception deleting notifications: " + ex.Message); }
        }

        // ===================
        // NUI Toast Popup
        // ===================
        private void ShowToastPopup(IntPtr request)
        {
            // Shows a dialog without buttons for two seconds, then dismisses it and exits. Known
            // content values are localized and any other value is shown verbatim.
            Log.Info("ShowToastPopup()");
            string content = GetExtraData(request, Constants.SyspopupContent);
            if (content == null) { Exit(); return; }

            string message = "";
            switch (content)
            {
                case "wrong password": message = StrErrWrongPassword; break;
                case "no ap found": message = StrNoApFound; break;
                case "unable to connect": message = StrErrConnect; break;
                case "wifi connected":
                    string apName = GetExtraData(request, Constants.ApNameKey);
                    message = string.Format(StrWifiConnected, apName ?? "");
                    break;
                case "warn threshold crossed": message = StrDataUsageWarning; break;
                case "security restriction":
                    // The restricted type picks the text. Wi-Fi uses its own string, and each of
                    // the three tethering kinds puts its localized name into {0} of the generic
                    // restriction text. Any other or missing type leaves the message empty.
                    string restType = GetExtraData(request, Constants.RestrictedType);
                    if (restType == "wifi") message = StrRestrictedUseWifi;
                    else if (restType == "wifi tethering") message = string.Format(StrSecurityRestriction, StrWifiTethering);
                    else if (restType == "bt tethering") message = string.Format(StrSecurityRestriction, StrBtTethering);
                    else if (restType == "usb tethering") message = string.Format(StrSecurityRestriction, StrUsbTethering);
                    break;
                default: message = content; break;
            }

            var dialog = CreateDialog(null, message); // No buttons for toast
            
            // NUI Native Timer
            var timer = new Timer(2000);
            // The NUI Timer interval is in milliseconds. Returning false from Tick stops the timer
            // after its first firing, so the dialog closes once, 2000 ms after Start.
            timer.Tick += (s, args) => {
                DismissDialogAndExit();
                return false; // Stop repeating
            };
            timer.Start();
            
            ShowDialog(dialog);
        }

        /// <summary>
        /// Uses a subset of ShowNotification's content cases, shown as a dialog with a single OK
        /// button that dismisses and exits.
        /// </summary>
        private void ShowAlertPopup(IntPtr request)
        {
            Log.Info("ShowAlertPopup()");
            string content = GetExtraData(request, Constants.SyspopupContent);
            if (content == null) { Exit(); return; }

            string message = "";
            switch (content)
            {
                case "connected": message = StrMobileNetworksCharge; break;
                case "fail to connect": message = StrErrUnavailable; break;
                case "unable to connect": message = StrErrConnect; break;
                case "wrong password": message = StrErrWrongPassword; break;
                case "not support": message = StrErrNotSupport; break;
                case "wifi restricted": message = StrRestrictedUseWifi; break;
                case "no ap found": message = StrNoApFound; break;
                case "wifi connected":
                    string apName = GetExtraData(request, Constants.ApNameKey);
                    message = string.Format(StrWifiConnected, apName ?? "");
                    break;
                default: message = content; break;
            }
            
            var dialog = CreateDialog(null, message);
            var okBtn = CreateActionButton(StrOk, (s, e) => DismissDialogAndExit());
            
            dialog.Actions = new List<View> { okBtn };
            ShowDialog(dialog);
        }

        /// <summary>
        /// Chooses a network error dialog by the content extra. connect_to_mobile_network gets its
        /// own titled dialog with a check box. Every other value uses the no-network title, and the
        /// branches below set its message and buttons.
        /// </summary>
        private void ShowNetworkErrorPopup(IntPtr request)
        {
            Log.Info("ShowNetworkErrorPopup()");
            string content = GetExtraData(request, Constants.SyspopupContent);
            if (content == null) { Exit(); return; }

            if (content == "connect_to_mobile_network")
            {
                var dialog = CreateDialog(StrConnectToMobileNetwork, null);
                
                // The check box writes doNotShowPopup. OK sets the 3G enable key to 1 before
                // dismissing, while Cancel only dismisses.
                var contentView = CreateCheckViewContent(StrRoamingWithPayment, StrDoNotShowAgain, (checkedState) => {
                    doNotShowPopup = checkedState;
                });
                dialog.Content = contentView;

                var cancelBtn = CreateActionButton(StrCancel, (s, e) => DismissDialogAndExit());
                var okBtn = CreateActionButton(StrVpnConnectButton, (s, e) => {
                    Interop.NativeMethods.vconf_set_bool(Constants.Vconfkey3gEnable, 1);
                    DismissDialogAndExit();
                });

                dialog.Actions = new List<View> { cancelBtn, okBtn };
                ShowDialog(dialog);
            }
            else
            {
                var dialog = CreateDialog(StrNoNetworkConnection, null);
                if (content == "flight_mode")
                {
                    dialog.Message = StrCantConnectToMobile;
                    var cancelBtn = CreateActionButton(StrCancel, (s, e) => DismissDialogAndExit());
                    // Wi-Fi and Settings send a launch request for the matching settings
                    // operation, then close at once without waiting for that app.
                    var wifiBtn = CreateActionButton(StrWifi, (s, e) => {
                        LaunchApp("http://tizen.org/appcontrol/operation/setting/wifi");
                        DismissDialogAndExit();
                    });
                    var settingsBtn = CreateActionButton(StrSettings, (s, e) => {
                        LaunchApp("http://tizen.org/appcontrol/operation/setting");
                        DismissDialogAndExit();
                    });
                    dialog.Actions = new List<View> { cancelBtn, wifiBtn, settingsBtn };
                }
                else if (content == "mobile_data_is_turned_off")
                {
                    dialog.Message = StrMobileDataIsTurnedOff;
                    var cancelBtn = CreateActionButton(StrCancel, (s, e) => DismissDialogAndExit());
                    var wifiBtn = CreateActionButton(StrWifi, (s, e) => {
                        LaunchApp("http://tizen.org/appcontrol/operation/setting/wifi");
                        DismissDialogAndExit();
                    });
                    var settingsBtn = CreateActionButton(StrSettings, (s, e) => {
                        LaunchApp("http://tizen.org/appcontrol/operation/setting");
                        DismissDialogAndExit();
                    });
                    dialog.Actions = new List<View> { cancelBtn, wifiBtn, settingsBtn };
                }
                else if (content == "no_mobile_networks")
                {
                    dialog.Message = StrNoMobileNetworks;
                    var cancelBtn = CreateActionButton(StrCancel, (s, e) => DismissDialogAndExit());
                    // Retry sets the 3G enable key to 1 and closes; it does not search for
                    // networks again itself.
                    var retryBtn = CreateActionButton(StrRetry, (s, e) => {
                        Interop.NativeMethods.vconf_set_bool(Constants.Vconfkey3gEnable, 1);
                        DismissDialogAndExit();
                    });
                    dialog.Actions = new List<View> { cancelBtn, retryBtn };
                }
                else if (content == "roaming_with_check")
                {
                    // The check box changes nothing until OK is pressed. Its state is kept in
                    // turnOnRoaming, and OK writes 1 if it is checked or 0 if not, so an unchecked
                    // OK sets data roaming off. This branch has no Cancel button.
                    var contentView = CreateCheckViewContent(StrRoamingWithPayment, StrTurnOnDataRoaming, (checkedState) => {
                        turnOnRoaming = checkedState;
                    });
                    dialog.Content = contentView;

                    var okBtn = CreateActionButton(StrOk, (s, e) => {
                        Interop.NativeMethods.vconf_set_bool(Constants.VconfkeyDataRoaming, turnOnRoaming ? 1 : 0);
                        DismissDialogAndExit();
                    });
                    dialog.Actions = new List<View> { okBtn };
                }
                else if (content == "roaming_with_settings")
                {
                    dialog.Message = StrRoaming;
                    var cancelBtn = CreateActionButton(StrCancel, (s, e) => DismissDialogAndExit());
                    var wifiBtn = CreateActionButton(StrWifi, (s, e) => {
                        LaunchApp("http://tizen.org/appcontrol/operation/setting/wifi");
                        DismissDialogAndExit();
                    });
                    var settingsBtn = CreateActionButton(StrSettings, (s, e) => {
                        LaunchApp("http://tizen.org/appcontrol/operation/setting");
                        DismissDialogAndExit();
                    });
                    dialog.Actions = new List<View> { cancelBtn, wifiBtn, settingsBtn };
                }

                ShowDialog(dialog);
            }
        }

        /// <summary>
        /// Handles the VPN setting operation: type "up" or "down" picks the connect or disconnect
        /// texts, and the name extra gives the interface. A missing extra or any other type exits
        /// without replying, and the clone in gReqHandle is then freed in OnTerminate.
        /// </summary>
        private void ShowVpnPopup(IntPtr request)
        {
            Log.Info("ShowVpnPopup()");
            string type = GetExtraData(request, "http://tizen.org/appcontrol/data/type");
            if (type == null) { Exit(); return; }

            ifaceName = GetExtraData(request, "http://tizen.org/appcontrol/data/name");
            if (ifaceName == null) { Exit(); return; }

            Log.Info($"type({type}) name({ifaceName})");

            string strTitle;
            string strMsg;
            string strOk;

            if (type == "up")
            {
                strTitle = StrVpnConnectTitle;
                strMsg = StrVpnConnectContent;
                strOk = StrVpnConnectButton;
            }
            else if (type == "down")
            {
                strTitle = StrVpnDisconnectTitle;
                strMsg = StrVpnDisconnectContent;
                strOk = StrVpnDisconnectButton;
            }
            else
            {
                Log.Error("Invalid VPN appcontrol value");
                Exit();
                return;
            }

            Log.Info($"title({strTitle}) content({strMsg}) ok({strOk})");
            
            var dialog = CreateDialog(strTitle, strMsg);

            var cancelBtn = CreateActionButton(StrCancel, (s, e) => {
                // Cancel reports the user-cancel code, which SendVpnResult maps to reply result -2.
                SendVpnResult(VpnService.VPNSVC_ERROR_CANCELED);
                ifaceName = null;
                DismissDialogAndExit();
            });

            // The action is chosen once from the type, but it reads ifaceName only when it runs.
            Action okAction;
            if (type == "up")
            {
                okAction = () => {
                    int result = VpnUp(ifaceName);
                    SendVpnResult(result);
                    ifaceName = null;
                };
            }
            else
            {
                okAction = () => {
                    int result = VpnDown(ifaceName);
                    SendVpnResult(result);
                    ifaceName = null;
                };
            }

            // The VpnUp or VpnDown result is sent as the reply before the dialog closes; both
            // steps run in this click handler, one after the other.
            var actionBtn = CreateActionButton(strOk, (s, e) => {
                okAction();
                DismissDialogAndExit();
            });

            dialog.Actions = new List<View> { cancelBtn, actionBtn };
            ShowDialog(dialog);
        }

        /// <summary>
        /// Four checks must pass before any UI appears: the app id is present, it is one of the
        /// total-usage ids, the interface type is present, and the limit is present. Failing any
        /// check exits. Both buttons post a notification and exit; the turn-on button also lifts
        /// the restriction.
        /// </summary>
        private void ShowRestrictionPopup(IntPtr request)
        {
            Log.Info("ShowRestrictionPopup()");
            dataUsageAppId = GetExtraData(request, Constants.AppIdKey);
            if (dataUsageAppId == null) { Exit(); return; }

            if (dataUsageAppId != Constants.StcTotalDatacall && dataUsageAppId != Constants.StcTotalWifi && dataUsageAppId != Constants.StcTotalBluetooth)
            { Exit(); return; }

            dataUsageIftype = GetExtraData(request, Constants.IfTypeKey);
            if (dataUsageIftype == null) { Exit(); return; }

            string dataLimit = GetExtraData(request, Constants.RestrictionLimit);
            if (dataLimit == null) { Exit(); return; }
            
            // The limit string fills {0} of the content text; a limit of "1.0GB", for example,
            // appears where the catalog text had its first %s or %d.
            string strMsg = string.Format(StrDataUsageContent, dataLimit);
            Log.Info($"title({StrDataUsageTitle}) content({strMsg}) app_id({dataUsageAppId}) iftype({dataUsageIftype}) limit({dataLimit})");

            var dialog = CreateDialog(StrDataUsageTitle, strMsg);

            // Set up buttons
            var cancelBtn = CreateActionButton(StrDataUsageTurnOnButton, (s, e) => {
                // Lifts the restriction for the stored app id and interface type, then posts a
                // title-only limit-exceeded notification with no tap action; despite its variable
                // name, this is the turn-on button.
                SendDataUsageMessage(dataUsageAppId, dataUsageIftype);
                PostDataUsageNotification(1, Constants.NotificationLyNotiEventSingle, NotiRestrictionOnTitle, "IDS_SM_TMBODY_MOBILE_DATA_LIMIT_EXCEEDED_ABB", null, null, null);
                dataUsageAppId = null;
                dataUsageIftype = null;
                DismissDialogAndExit();
            });

            // Leaves the restriction in place and posts a turned-off notification whose tap opens
            // Constants.DataUsageAppId.
            var okBtn = CreateActionButton(StrOk, (s, e) => {
                PostDataUsageNotification(1, Constants.NotificationLyNotiEventSingle, NotiRestrictionOkTitle, "IDS_SM_HEADER_MOBILE_DATA_TURNED_OFF_ABB2",
                    NotiRestrictionOkContent, "IDS_SM_SBODY_TAP_HERE_TO_TURN_IT_ON_AGAIN_ABB", Constants.DataUsageAppId);
                dataUsageAppId = null;
                dataUsageIftype = null;
                DismissDialogAndExit();
            });

            dialog.Actions = new List<View> { cancelBtn, okBtn };

            ShowDialog(dialog);
        }

        /// <summary>
        /// Asks the user to confirm while Wi-Fi tethering is active. Only the two Wi-Fi tethering
        /// modes are accepted; any other mode exits without replying.
        /// </summary>
        private void ShowTetheringPopup(IntPtr request)
        {
            Log.Info("ShowTetheringPopup()");
            string mode = GetExtraData(request, Constants.SyspopupContent);
            if (mode == null) { Exit(); return; }

            if (mode != "TETHERING_TYPE_WIFI" && mode != "TETHERING_TYPE_WIFI_AP")
            {
                Log.Error("Invalid popup mode [" + mode + "]");
                Exit();
                return;
            }

            Log.Info("Drawing Wi-Fi Tethering OFF popup, mode=" + mode);
            var dialog = CreateDialog(StrWifi, StrWifiMobileApOn);

            // Cancel replies with Constants.RespTetheringOn. Both buttons send the check box state
            // as FALSE.
            var cancelBtn = CreateActionButton(StrCancel, (s, e) => {
                SendUserResponse(Constants.RespTetheringOn, false);
                DismissDialogAndExit();
            });

            var okBtn = CreateActionButton(StrOk, (s, e) => {
                // OK picks the off response that matches the mode: TETHERING_TYPE_WIFI gives
                // RespWifiTetheringOff and TETHERING_TYPE_WIFI_AP gives RespWifiApTetheringOff.
                string respType = mode == "TETHERING_TYPE_WIFI" ? Constants.RespWifiTetheringOff : Constants.RespWifiApTetheringOff;
                SendUserResponse(respType, false);
                DismissDialogAndExit();
            });

            dialog.Actions = new List<View> { cancelBtn, okBtn };
            ShowDialog(dialog);
        }
    }
}
