// Stand-in for the platform's app controls (Tizen.Applications): the request an app receives, the launch requests it
// sends (printed as "[launch] ..."; the launcher's answer is not stood in for), the applications that can take a
// request and the default application for one (from stubs/data/apps.json).
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Stubs;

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

        /// <summary>Sends the request to the platform's launcher.</summary>
        public static void SendLaunchRequest(AppControl launchRequest) => Host.Report("launch", launchRequest.Describe());

        /// <summary>The installed applications with a filter that takes the request.</summary>
        public static IEnumerable<string> GetMatchedApplicationIds(AppControl control) =>
            Packages.Installed.SelectMany(p => p.Apps).Where(app => app.Controls.Any(filter => Takes(filter, control))).Select(app => app.Id).ToList();

        /// <summary>Makes the application the default one for requests like this (operation, MIME type, URI scheme).</summary>
        public static void SetDefaultApplication(AppControl control, string applicationId) =>
            Host.Report("launch", $"default {applicationId} for {control.DescribeFields()}");

        /// <summary>A filter takes a request of its operation, and of the MIME type (a "type/*" filter takes any of that
        /// type) and URI scheme that it names, if it names them.</summary>
        static bool Takes(Packages.ControlFilter filter, AppControl control) =>
            filter.Operation == control.Operation &&
            (filter.Mime == null || control.Mime != null &&
                (filter.Mime == control.Mime || filter.Mime.EndsWith("/*") && control.Mime.StartsWith(filter.Mime[..^1]))) &&
            (filter.Uri == null || control.Uri != null && control.Uri.StartsWith(filter.Uri + ":"));

        /// <summary>The request as the platform's launcher keeps it: its extras, and the application it was sent to
        /// under __AUL_ORG_APPID__.</summary>
        public Bundle ExportAsBundle()
        {
            var bundle = new Bundle();
            if (ApplicationId != null)
                bundle.AddItem("__AUL_ORG_APPID__", ApplicationId);
            foreach (var (key, value) in ExtraData.Items)
            {
                if (value is string text)
                    bundle.AddItem(key, text);
                else
                    bundle.AddItem(key, (List<string>)value);
            }
            return bundle;
        }

        /// <summary>The request as printed: the application, then each field that is set.</summary>
        internal string Describe() => (ApplicationId ?? "(any application)") + " " + DescribeFields();

        internal string DescribeFields()
        {
            var parts = new List<string>();
            if (Operation != null)
                parts.Add("operation=" + Operation);
            if (Uri != null)
                parts.Add("uri=" + Uri);
            if (Mime != null)
                parts.Add("mime=" + Mime);
            parts.AddRange(ExtraData.Items.Select(e => $"{e.Key}={(e.Value as string ?? string.Join(",", (List<string>)e.Value))}"));
            return string.Join(" ", parts);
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
