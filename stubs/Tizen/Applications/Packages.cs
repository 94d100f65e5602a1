// Stand-in for the platform's package and application manager (Tizen.Applications): installed packages and their
// applications come from stubs/data/apps.json.
using System;
using System.Collections.Generic;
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
        }

        static List<PackageData> installed;

        internal static List<PackageData> Installed => installed ??= StubData.Load<Dictionary<string, List<PackageData>>>("apps.json")["packages"];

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

    public class ApplicationInfo
    {
        /// <summary>An installed application; one that is not installed throws.</summary>
        public ApplicationInfo(string applicationId)
        {
            var (package, app) = Packages.FindApplication(applicationId)
                ?? throw new ArgumentException($"{applicationId} is not installed", nameof(applicationId));
            ApplicationId = app.Id;
            PackageId = package.Id;
            Label = app.Label;
            IconPath = app.Icon;
        }

        public string ApplicationId { get; }
        public string PackageId { get; }
        public string Label { get; }
        public string IconPath { get; }
    }

    public static class ApplicationManager
    {
        /// <summary>The installed application, or null when there is none of that id.</summary>
        public static ApplicationInfo GetInstalledApplication(string applicationId) =>
            Packages.FindApplication(applicationId) != null ? new ApplicationInfo(applicationId) : null;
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
