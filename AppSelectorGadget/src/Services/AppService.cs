using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using AppSelectorGadget.Models;
using AppSelectorGadget.Interop;

namespace AppSelectorGadget.Services
{
    /// <summary>
    /// Stateless wrapper over the Tizen application APIs. Every public method catches its own
    /// failures, logs them and returns a fallback value instead of throwing.
    /// </summary>
    public class AppService
    {
        // Default icon path
        private const string DEFAULT_ICON = "/usr/share/icons/A01-1_icon_Menu.png";

        // RUA stat caller constant
        private const string RUA_STAT_CALLER = "app-selector";

        // AUL bundle keys (for aul_forward_app)
        private const string AUL_SVC_K_RUA_STAT_CALLER = "__K_RUA_STAT_CALLER__";
        /// <summary>
        /// Both RUA keys are added on the forward path and on the AppControl path, so each launch
        /// carries the "app-selector" caller and the chosen app id as tag.
        /// </summary>
        private const string AUL_SVC_K_RUA_STAT_TAG = "__K_RUA_STAT_TAG__";
        private const string APP_SVC_START_INFO = "__APP_SVC_START_INFO__";
        // AUL_SVC_K_URI_R_INFO holds the original URI scheme of the request.
        // When setting default, we need the scheme (e.g. "sic"), not the MIME type.
        private const string AUL_SVC_K_URI_R_INFO = "__AUL_SVC_URI_R_INFO__";

        /// <summary>
        /// Collect all apps matching the launch request.
        /// Handles both the extra app list and apps matched by the app_control.
        /// </summary>
        public async Task<List<AppInfo>> CollectAppsAsync(AppControlRequest request)
        {
            var apps = new List<AppInfo>();

            // One try covers both loops, so an exception partway through returns the apps gathered
            // so far rather than an empty list.
            try
            {
                // If we have an extra app list, look up each app
                if (request.HasExtraList)
                {
                    // Extra-list apps are added first and keep their order ahead of
                    // auto-discovered apps.
                    foreach (var appId in request.ExtraAppIds)
                    {
                        var appInfo = await GetAppInfoAsync(appId);
                        if (appInfo != null)
                        {
                            apps.Add(appInfo);
                        }
                    }
                }

                // Use AppControl.GetMatchedApplicationIds for auto-discovered apps
                var appControl = new AppControl
                {
                    Operation = request.Operation,
                    Mime = request.MimeType,
                    Uri = request.Uri
                };

                var matchedAppIds = AppControl.GetMatchedApplicationIds(appControl);
                // An id already taken from the extra list is skipped, so an app named by both
                // sources appears once.
                foreach (var appId in matchedAppIds)
                {
                    // Skip if already in list
                    if (apps.Any(a => a.AppId == appId)) continue;

                    var appInfo = await GetAppInfoAsync(appId);
                    if (appInfo != null)
                    {
                        apps.Add(appInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("AppSelector", $"Failed to collect apps: {ex.Message}");
            }

            return apps;
        }

        /// <summary>
        /// Always yields an AppInfo. A missing or failing lookup gives the id as name, the default
        /// icon and IsPreloaded false, so uninstalled ids still show up. Runs on the thread pool
        /// because the lookup and File.Exists block.
        /// </summary>
        private Task<AppInfo?> GetAppInfoAsync(string appId)
        {
            return Task.Run(() =>
            {
                try
                {
                    var appInfo = ApplicationManager.GetInstalledApplication(appId);
                    if (appInfo is null)
                    {
                        Log.Error("AppSelector", $"Failed to get app info for {appId}");
                        return new AppInfo
                        {
                            AppId = appId,
                            Name = appId,
                            IconPath = DEFAULT_ICON,
                            IsPreloaded = false
                        };
                    }

                    // Use the app ID when the label is missing
                    var label = appInfo.Label;
                    if (string.IsNullOrEmpty(label))
                    {
                        label = appId;
                    }

                    // Icon fallback: if icon path is null or file doesn't exist -> use default icon
                    var iconPath = appInfo.IconPath;
                    if (string.IsNullOrEmpty(iconPath) || !System.IO.File.Exists(iconPath))
                    {
                        iconPath = DEFAULT_ICON;
                    }

                    var isPreloaded = appInfo.IsPreload;

                    Log.Info("AppSelector", $"AppInfo: AppId={appId}, Name={label}, Icon={iconPath}, Preloaded={isPreloaded}");

                    return new AppInfo
                    {
                        AppId = appId,
                        Name = label,
                        IconPath = iconPath,
                        IsPreloaded = isPreloaded
                    };
                }
                catch (Exception ex)
                {
                    Log.Error("AppSelector", $"Failed to get app info for {appId}: {ex.Message}");
                    return new AppInfo
                    {
                        AppId = appId,
                        Name = appId,
                        IconPath = DEFAULT_ICON,
                        IsPreloaded = false
                    };
                }
            });
        }

        /// <summary>
        /// Get RUA stats for apps matching the caller.
        /// Uses ApplicationManager.GetRuaStatTags().
        /// Falls back to ApplicationManager.GetRecentApplications() if RUA API fails.
        ///
        /// Scores are assigned iteratively: baseScore, baseScore-10, baseScore-20, ...
        ///
        /// Returns dictionary of appId -> stat score (higher = more recently used).
        /// </summary>
        public async Task<Dictionary<string, int>> GetStatScoresAsync(string caller, int appCount)
        {
            var scores = new Dictionary<string, int>();

            // Base score = (appCount + 1) * 10
            int baseScore = (appCount + 1) * 10;

            // Example: appCount 3 gives a base of 40, and tags [a, b, a, c] score a=40, b=30,
            // c=20. Only the first occurrence of a tag counts, and ranks past appCount+1 reach
            // zero or below.
            try
            {
                var tags = await GetRUATagsAsync(caller);
                int currentScore = baseScore;

                foreach (var tag in tags)
                {
                    if (!scores.ContainsKey(tag))
                    {
                        scores[tag] = currentScore;
                        currentScore -= 10;
                    }
                }

                Log.Info("AppSelector", $"RUA stats loaded: {scores.Count} apps scored");
            }
            catch (Exception ex)
            {
                Log.Error("AppSelector", $"Failed to get RUA stats: {ex.Message}");
            }

            // Empty when RUA and the recent list both fail or return nothing; callers never see an
            // exception.
            return scores;
        }

        /// <summary>
        /// Get RUA stat tags. The tag `caller` is stored as the statTag in RUA DB.
        /// GetRuaStatTags expects the TAG value (e.g., "app-selector").
        /// </summary>
        private Task<List<string>> GetRUATagsAsync(string caller)
        {
            // The fallback runs only when GetRuaStatTags throws. An empty RUA result is returned
            // as an empty list without trying the recent list.
            return Task.Run(() =>
            {
                var tags = new List<string>();

                // Try using GetRuaStatTags - caller is the tag value, e.g., "app-selector"
                try
                {
                    var ruaTags = ApplicationManager.GetRuaStatTags(caller);
                    foreach (var tag in ruaTags)
                    {
                        // Empty tags are dropped so they never receive a score.
                        if (!string.IsNullOrEmpty(tag))
                        {
                            tags.Add(tag);
                            Log.Debug("AppSelector", $"RUA stat tag: {tag}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn("AppSelector", $"GetRuaStatTags failed, falling back to GetRecentApplications: {ex.Message}");

                    // Fallback: use GetRecentApplications
                    try
                    {
                        // Application ids stand in for tags here, ranked in the order the recent
                        // list returns them.
                        var recentApps = ApplicationManager.GetRecentApplications();
                        foreach (var app in recentApps)
                        {
                            if (!string.IsNullOrEmpty(app.ApplicationId))
                            {
                                tags.Add(app.ApplicationId);
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        Log.Warn("AppSelector", $"GetRecentApplications also failed: {ex2.Message}");
                    }
                }

                return tags;
            });
        }

        /// <summary>
        /// Launch an app using the original bundle via InteropHelper.ForwardApp (aul_forward_app).
        /// Falls back to AppControl.SendLaunchRequest if forwarding fails.
        ///
        /// Also:
        /// 1) Adds RUA stat tags to bundle (needed for app usage tracking)
        /// 2) Adds APP_SVC_START_INFO to bundle after a successful forward
        /// </summary>
        public Task<bool> LaunchAppAsync(AppInfo app, AppControlRequest request)
        {
            // Completes synchronously; the returned Task is always already finished.
            try
            {
                // Without an exported bundle there is nothing to forward, so the request is
                // rebuilt through AppControl.
                if (request.ExportedBundle != null)
                {
                    // Add RUA stat tags - required for the target app to properly record usage.
                    try
                    {
                        // Added before forwarding so they are in the bundle when it is handed to
                        // aul_forward_app. A failure here is logged and the launch continues.
                        request.ExportedBundle.AddItem(AUL_SVC_K_RUA_STAT_CALLER, RUA_STAT_CALLER);
                        request.ExportedBundle.AddItem(AUL_SVC_K_RUA_STAT_TAG, app.AppId);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn("AppSelector", $"Failed to add RUA stat tags to bundle: {ex.Message}");
                    }

                    var ret = InteropHelper.ForwardApp(app.AppId, request.ExportedBundle);
                    // Any negative result, including -1 from an invalid bundle, switches to the
                    // AppControl path.
                    if (ret < 0)
                    {
                        Log.Error("AppSelector", $"aul_forward_app failed: ret={ret}, falling back to SendLaunchRequest");
                        // Fallback to AppControl if forwarding fails
                        return LaunchAppViaAppControl(app, request);
                    }

                    Log.Info("AppSelector", $"aul_forward_app succeeded: appId={app.AppId}");

                    // Add APP_SVC_START_INFO after successful forward
                    try
                    {
                        request.ExportedBundle.AddItem(APP_SVC_START_INFO, app.AppId);
                    }
                    catch (Exception ex2)
                    {
                        Log.Warn("AppSelector", $"Failed to add APP_SVC_START_INFO: {ex2.Message}");
                    }

                    return Task.FromResult(true);
                }

                return LaunchAppViaAppControl(app, request);
            }
            catch (Exception ex)
            {
                Log.Error("AppSelector", $"Failed to launch app {app.AppId}: {ex.Message}");
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Builds a fresh request aimed at app.AppId from operation, MIME and URI only; bundle
        /// extras other than the RUA tags are not carried over.
        /// </summary>
        private Task<bool> LaunchAppViaAppControl(AppInfo app, AppControlRequest request)
        {
            try
            {
                var appControl = new AppControl
                {
                    Operation = request.Operation,
                    Mime = request.MimeType,
                    Uri = request.Uri,
                    ApplicationId = app.AppId
                };

                // Add RUA stat tags so the target app can properly record usage
                try
                {
                    appControl.ExtraData.Add(AUL_SVC_K_RUA_STAT_CALLER, RUA_STAT_CALLER);
                    appControl.ExtraData.Add(AUL_SVC_K_RUA_STAT_TAG, app.AppId);
                }
                catch (Exception ex)
                {
                    Log.Warn("AppSelector", $"Failed to add RUA stat tags: {ex.Message}");
                }

                // Any exception from SendLaunchRequest is reported as false rather than rethrown.
                AppControl.SendLaunchRequest(appControl);
                Log.Info("AppSelector", $"SendLaunchRequest succeeded: appId={app.AppId}");
                // Marked as started, as after a forward, so the caller is not told it was cancelled.
                request.ExportedBundle?.AddItem(APP_SVC_START_INFO, app.AppId);
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                Log.Error("AppSelector", $"SendLaunchRequest failed for {app.AppId}: {ex.Message}");
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Set an app as the default handler for the given MIME type or URI scheme.
        /// Uses AppControl.SetDefaultApplication.
        /// 
        /// The original URI scheme is read from AUL_SVC_K_URI_R_INFO in the raw bundle
        /// when present; otherwise the scheme is extracted from the request URI.
        /// </summary>
        public Task<bool> SetAsDefaultAsync(AppInfo app, AppControlRequest request)
        {
            try
            {
                // Use direct string values from request
                var operation = request.Operation;
                var mimeType = request.MimeType;
                var uri = request.Uri;

                // Operation is required. Without it no default is set and false is returned.
                if (operation == null)
                {
                    Log.Warn("AppSelector", "SetAsDefault: operation is null");
                    return Task.FromResult(false);
                }

                // Handle file URIs: use MIME-based default only
                if (!string.IsNullOrEmpty(uri))
                {
                    // Local paths and file URIs are dropped so the default is keyed on operation
                    // and MIME alone, unless URI_R_INFO supplies a scheme below.
                    if (uri.StartsWith("/") || uri.StartsWith("file:///") || uri.StartsWith("file:/"))
                    {
                        uri = null;
                        Log.Debug("AppSelector", "SetAsDefault: file URI detected, using MIME only");
                    }
                }

                // Get the original URI scheme from AUL_SVC_K_URI_R_INFO (not from bundle URI).
                string? originalScheme = null;
                if (request.ExportedBundle != null)
                {
                    try
                    {
                        if (request.ExportedBundle.Contains(AUL_SVC_K_URI_R_INFO))
                        {
                            originalScheme = request.ExportedBundle.GetItem<string>(AUL_SVC_K_URI_R_INFO);
                            Log.Debug("AppSelector", $"SetAsDefault: using URI_R_INFO={originalScheme}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Debug("AppSelector", $"Failed to get URI_R_INFO: {ex.Message}");
                    }
                }

                // URI_R_INFO takes precedence over the request URI, even for file URIs. The key is
                // removed after use, so later use of the same bundle no longer carries it.
                if (originalScheme != null)
                {
                    uri = originalScheme;
                    try { request.ExportedBundle.RemoveItem(AUL_SVC_K_URI_R_INFO); } catch { }
                }
                else if (!string.IsNullOrEmpty(uri))
                {
                    // Fallback: try extracting scheme using Uri constructor
                    try
                    {
                        var parsedUri = new Uri(uri);
                        uri = parsedUri.Scheme; // e.g., "sic" from "sic://blahblah"
                        Log.Debug("AppSelector", $"SetAsDefault: extracted scheme={uri}");
                    }
                    catch
                    {
                        // Keeps the text before the first ':' when no '/', '?' or '#' comes
                        // earlier; otherwise no URI is set at all.
                        var match = Regex.Match(uri, @"^([^:/?#]+):");
                        if (match.Success)
                        {
                            uri = match.Groups[1].Value;
                        }
                        else
                        {
                            uri = null;
                        }
                    }
                }

                // Build AppControl and set default directly
                var appControl = new AppControl { Operation = operation };
                // Empty values, including an empty URI_R_INFO scheme, are never assigned to the
                // AppControl.
                if (!string.IsNullOrEmpty(mimeType))
                    appControl.Mime = mimeType;
                if (!string.IsNullOrEmpty(uri))
                    appControl.Uri = uri;

                AppControl.SetDefaultApplication(appControl, app.AppId);
                Log.Info("AppSelector", $"Set default app: {app.AppId} (op={operation}, mime={mimeType}, uri={uri})");
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                Log.Error("AppSelector", $"Failed to set default app {app.AppId}: {ex.Message}");
                return Task.FromResult(false);
            }
        }
    }
}
