// Stand-in for the platform's package and application manager (Tizen.Applications): installed packages and their
// applications come from stubs/data/apps.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Stubs;

namespace Tizen.Applications
{
    internal static class Packages
    {
        internal class PackageData
        {
            public string Id { get; set; }
            public string Label { get; set; }
            public List<AppData> Apps { get; set; } = new();
        }

        internal class AppData
        {
            public string Id { get; set; }
            public string Label { get; set; }
            public string Icon { get; set; }
            public bool Preload { get; set; }
            public List<ControlFilter> Controls { get; set; } = new();
        }

        /// <summary>A kind of request the application takes.</summary>
        internal class ControlFilter
        {
            public string Operation { get; set; }
            public string Mime { get; set; }
            public string Uri { get; set; }
        }

        internal class AppsData
        {
            public List<PackageData> Packages { get; set; } = new();

            /// <summary>The usage tags by the caller that recorded them, most recent first.</summary>
            public Dictionary<string, List<string>> Usage { get; set; } = new();

            public List<string> Recent { get; set; } = new();
        }

        static AppsData data;

        internal static AppsData Data => data ??= StubData.Load<AppsData>("apps.json");

        internal static List<PackageData> Installed => Data.Packages;

        internal static (PackageData Package, AppData App)? FindApplication(string applicationId)
        {
            foreach (var package in Installed)
            {
                foreach (var app in package.Apps)
                {
                    if (app.Id == applicationId)
                        return (package, app);
                }
            }
            return null;
        }
    }

    public class ApplicationInfo : IDisposable
    {
        /// <summary>An installed application; one that is not installed throws.</summary>
        public ApplicationInfo(string applicationId)
        {
            var (package, app) = Packages.FindApplication(applicationId)
                ?? throw new ArgumentException($"{applicationId} is not installed", nameof(applicationId));
            ApplicationId = app.Id;
            PackageId = package.Id;
            Label = app.Label;
            IconPath = app.Icon == null ? null : Path.Combine(StubData.Folder, app.Icon);
            IsPreload = app.Preload;
        }

        public string ApplicationId { get; }
        public string PackageId { get; }
        public string Label { get; }

        /// <summary>The icon file; the data names it within the data folder.</summary>
        public string IconPath { get; }

        public bool IsPreload { get; }

        /// <summary>Nothing is held for it here.</summary>
        public void Dispose()
        {
        }
    }

    public class RecentApplicationInfo
    {
        internal RecentApplicationInfo(string applicationId) => ApplicationId = applicationId;

        public string ApplicationId { get; }
    }

    public static class ApplicationManager
    {
        /// <summary>The installed application, or null when there is none of that id.</summary>
        public static ApplicationInfo GetInstalledApplication(string applicationId) =>
            Packages.FindApplication(applicationId) != null ? new ApplicationInfo(applicationId) : null;

        /// <summary>The usage tags recorded for a caller's tag, most recent first.</summary>
        public static IEnumerable<string> GetRuaStatTags(string tag) => Packages.Data.Usage.GetValueOrDefault(tag) ?? new List<string>();

        public static IEnumerable<RecentApplicationInfo> GetRecentApplications() =>
            Packages.Data.Recent.Select(id => new RecentApplicationInfo(id)).ToList();
    }

    public class Package
    {
        internal Package(string label) => Label = label;

        public string Label { get; }
    }

    public static class PackageManager
    {
        /// <summary>An installed package; one that is not installed throws.</summary>
        public static Package GetPackage(string packageId) =>
            Packages.Installed.FirstOrDefault(p => p.Id == packageId) is { } package
                ? new Package(package.Label)
                : throw new ArgumentException($"{packageId} is not installed", nameof(packageId));
    }
}
