// Stand-in for the platform's app controls (Tizen.Applications): the request an app receives, and the launch
// requests it sends, which the stand-in prints as "[launch] ..." for the application that the data names.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications.Exceptions;
using Tizen.Stubs;

namespace Tizen.Applications
{
    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
    }

    public class AppControl
    {
        public string Operation { get; set; }
        public string Uri { get; set; }
        public string Mime { get; set; }
        public string ApplicationId { get; set; }
        public ExtraDataCollection ExtraData { get; } = new();

        /// <summary>Sends the request to the platform's launcher; an application that is not installed is not found.</summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            if (launchRequest.ApplicationId != null && Packages.FindApplication(launchRequest.ApplicationId) == null)
                throw new AppNotFoundException($"{launchRequest.ApplicationId} is not installed");
            Host.Report("launch", launchRequest.Describe());
        }

        /// <summary>The request as printed: the application, then each field that is set.</summary>
        internal string Describe()
        {
            var parts = new List<string> { ApplicationId ?? "(any application)" };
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
