// Stand-in for the platform's app controls (Tizen.Applications), over the native app-control stand-in
// (libcapi-appfw-app-control.so.0): the request an app receives, the launch requests it sends (printed there, or
// refused when no installed application takes them) and the default application it sets, and the applications that
// can take a request (from stubs/data/apps.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.Applications.Exceptions;

namespace Tizen.Applications
{
    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string Main = "http://tizen.org/appcontrol/operation/main";
    }

    public class AppControl
    {
        public string Operation { get; set; }
        public string Uri { get; set; }
        public string Mime { get; set; }
        public string ApplicationId { get; set; }
        public ExtraDataCollection ExtraData { get; } = new();

        /// <summary>The request as the native stand-in holds it, made when first asked for.</summary>
        public SafeAppControlHandle SafeAppControlHandle => handle ??= ToNative();
        SafeAppControlHandle handle;

        /// <summary>The launcher's answer to a request that no installed application takes.</summary>
        const int ErrorAppNotFound = -0x01100000 | 0x21;

        /// <summary>Sends the request to the platform's launcher; a request that no installed application takes throws.</summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            using var native = launchRequest.ToNative();
            if (Native.app_control_send_launch_request(native, IntPtr.Zero, IntPtr.Zero) == ErrorAppNotFound)
                throw new AppNotFoundException("No application takes the request");
        }

        /// <summary>The installed applications with a filter that takes the request.</summary>
        public static IEnumerable<string> GetMatchedApplicationIds(AppControl control) =>
            Packages.Installed.SelectMany(p => p.Apps).Where(app => app.Controls.Any(filter => Takes(filter, control))).Select(app => app.Id).ToList();

        /// <summary>Makes the application the default one for requests like this (operation, MIME type, URI scheme).</summary>
        public static void SetDefaultApplication(AppControl control, string applicationId)
        {
            using var native = control.ToNative();
            Native.app_control_set_defapp(native, applicationId);
        }

        /// <summary>A filter takes a request of its operation, and of the MIME type (a "type/*" filter takes any of that
        /// type) and URI scheme that it names, if it names them.</summary>
        static bool Takes(Packages.ControlFilter filter, AppControl control) =>
            filter.Operation == control.Operation &&
            (filter.Mime == null || control.Mime != null &&
                (filter.Mime == control.Mime || filter.Mime.EndsWith("/*") && control.Mime.StartsWith(filter.Mime[..^1]))) &&
            (filter.Uri == null || control.Uri != null && control.Uri.StartsWith(filter.Uri + ":"));

        /// <summary>The request as the platform's launcher keeps it: the application it was sent to under
        /// __AUL_ORG_APPID__, its operation, URI and MIME type under __APP_SVC_OP_TYPE__, __APP_SVC_URI__ and
        /// __APP_SVC_MIME_TYPE__, and its extras.</summary>
        public Bundle ExportAsBundle()
        {
            var bundle = new Bundle();
            foreach (var (key, value) in new[] { ("__AUL_ORG_APPID__", ApplicationId), ("__APP_SVC_OP_TYPE__", Operation),
                ("__APP_SVC_URI__", Uri), ("__APP_SVC_MIME_TYPE__", Mime) })
            {
                if (value != null)
                    bundle.AddItem(key, value);
            }
            foreach (var (key, value) in ExtraData.Items)
            {
                if (value is string text)
                    bundle.AddItem(key, text);
                else
                    bundle.AddItem(key, (List<string>)value);
            }
            return bundle;
        }

        /// <summary>A native copy of the request as it stands.</summary>
        internal SafeAppControlHandle ToNative()
        {
            Native.app_control_create(out IntPtr created);
            var native = new SafeAppControlHandle(created);
            Native.app_control_set_operation(native, Operation);
            Native.app_control_set_app_id(native, ApplicationId);
            Native.app_control_set_uri(native, Uri);
            Native.app_control_set_mime(native, Mime);
            Native.stub_app_control_set_caller(native, (this as ReceivedAppControl)?.CallerApplicationId);
            foreach (var (key, value) in ExtraData.Items)
            {
                if (value is string text)
                    Native.app_control_add_extra_data(native, key, text);
                else
                    Native.app_control_add_extra_data_array(native, key, ((List<string>)value).ToArray(), ((List<string>)value).Count);
            }
            return native;
        }

        internal static class Native
        {
            const string Library = "libcapi-appfw-app-control.so.0";

            [DllImport(Library)] internal static extern int app_control_create(out IntPtr handle);
            [DllImport(Library)] internal static extern int app_control_destroy(IntPtr handle);
            [DllImport(Library)] internal static extern int app_control_set_operation(SafeAppControlHandle handle, string operation);
            [DllImport(Library)] internal static extern int app_control_set_app_id(SafeAppControlHandle handle, string appId);
            [DllImport(Library)] internal static extern int app_control_set_uri(SafeAppControlHandle handle, string uri);
            [DllImport(Library)] internal static extern int app_control_set_mime(SafeAppControlHandle handle, string mime);
            [DllImport(Library)] internal static extern int stub_app_control_set_caller(SafeAppControlHandle handle, string caller);
            [DllImport(Library)] internal static extern int app_control_add_extra_data(SafeAppControlHandle handle, string key, string value);
            [DllImport(Library)] internal static extern int app_control_add_extra_data_array(SafeAppControlHandle handle, string key, string[] values, int length);
            [DllImport(Library)] internal static extern int app_control_send_launch_request(SafeAppControlHandle handle, IntPtr callback, IntPtr userData);
            [DllImport(Library)] internal static extern int app_control_set_defapp(SafeAppControlHandle handle, string appId);
        }

        /// <summary>Extras by key: a string, or a list of strings.</summary>
        public class ExtraDataCollection
        {
            internal readonly Dictionary<string, object> Items = new();

            public void Add(string key, string value) => Items[key] = value;

            public void Add(string key, IEnumerable<string> value) => Items[key] = value.ToList();

            /// <summary>A string, or a List of strings; a missing key throws.</summary>
            public object Get(string key) =>
                Items.TryGetValue(key, out var value) ? value : throw new KeyNotFoundException($"no extra named {key}");

            public bool TryGet(string key, out string value)
            {
                value = Items.GetValueOrDefault(key) as string;
                return value != null;
            }

            public bool TryGet(string key, out IEnumerable<string> value)
            {
                value = Items.GetValueOrDefault(key) as List<string>;
                return value != null;
            }
        }
    }

    public class SafeAppControlHandle : SafeHandle
    {
        internal SafeAppControlHandle(IntPtr handle) : base(IntPtr.Zero, true) => SetHandle(handle);

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => AppControl.Native.app_control_destroy(handle) == 0;
    }

    /// <summary>An app control as the receiving app sees it, with the application that sent it.</summary>
    public class ReceivedAppControl : AppControl
    {
        public string CallerApplicationId { get; internal set; }
    }
}

namespace Tizen.Applications.Exceptions
{
    public class AppNotFoundException : Exception
    {
        public AppNotFoundException(string message) : base(message) { }
    }

    public class LaunchRejectedException : Exception
    {
        public LaunchRejectedException(string message) : base(message) { }
    }

    public class LaunchFailedException : Exception
    {
        public LaunchFailedException(string message) : base(message) { }
    }

    public class PermissionDeniedException : Exception
    {
        public PermissionDeniedException(string message) : base(message) { }
    }
}
