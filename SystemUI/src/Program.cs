/*
 * Runs the system UI as a transparent window shaped as a bottom taskbar strip. It registers the
 * strip with the shell's taskbar service and fills it with a BottomPanel holding TaskbarContent.
 * UI gadgets are loaded as needed: a volume gadget at startup, one reusable app-selector gadget
 * when the app selector calls in, and a new system popup gadget for each other request carrying an
 * app id. The lifecycle handler removes destroyed gadgets from the manager and drops local
 * references, and OnTerminate removes all gadgets and unsubscribes.
 */
using Tizen.Applications;
using Tizen.NUI.WindowSystem.Shell;
using Tizen.UI;
using Tizen.UI.Components;

namespace SystemUI;

/// <summary>
/// This Program class is first entry point when the application launches.
/// It is for creating and running <see cref="UIApplication"/> subclass instance.
/// </summary>
public class Program : UIApplication
{
    const string APP_SELECTOR_ID = "org.tizen.app-selector";

    IUIGadget _volumeGadget = null;
    IUIGadget _appSelectorGadget = null;
    /// <summary>
    /// Every popup gadget created here, several at once if requested, so the lifecycle handler can
    /// recognise and remove each one when it is destroyed.
    /// </summary>
    List<IUIGadget> _systemPopupGadgets;
    /// <summary>
    /// Sizes in dp, converted with Dp() after the scale factors are set in InitializeTaskBar.
    /// </summary>
    const int TaskbarHeight = 50;
    const int TaskbarWidth = 180;

    Window DefaultWindow => Window.Default;

    /// <summary>
    /// This is inherited from the UIApplication class.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        DefaultWindow.SetTransparency(true);
        DefaultWindow.SetBackgroundColor(Tizen.UI.Color.Transparent);

        UIConfigManager.Init(new UIConfig());

        FocusManager.Instance.EnableFocusIndicator(false);

        InitializeTaskBar();

        _volumeGadget = AddGadget("org.tizen.appfw.gadget.VolumeGadget", "VolumeGadget.VolumeGadget");

        // The list is created before subscribing to lifecycle events, so the handler never sees it
        // null.
        _systemPopupGadgets = [];

        UIGadgetManager.UIGadgetLifecycleChanged += OnUIGadgetLifecycleStateChanged;
    }

    void OnUIGadgetLifecycleStateChanged(object sender, UIGadgetLifecycleChangedEventArgs args)
    {
        if (args.UIGadget is UIGadget gadget)
        {
            // 시스템 팝업 gadget인 경우
            if (_systemPopupGadgets.Contains(gadget))
            {
                // Only destroyed popup gadgets are removed; other lifecycle states leave them
                // tracked.
                if (gadget.State == UIGadgetLifecycleState.Destroyed)
                {
                    UIGadgetManager.Remove(gadget, true);
                    _systemPopupGadgets.Remove(gadget);
                }
            }

            // App Selector gadget인 경우
            if (_appSelectorGadget == gadget)
            {
                if (gadget.State == UIGadgetLifecycleState.Destroyed)
                {
                    UIGadgetManager.Remove(gadget, true);
                    // Clearing the field lets the next app-selector request create a fresh gadget.
                    _appSelectorGadget = null;
                }
            }
        }
    }

    /// <summary>
    /// The same as OnAppControlReceived Method in Tizen.Applications.Application.cs
    /// </summary>
    protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
    {
        base.OnAppControlReceived(e);

        if (e?.ReceivedAppControl == null)
        {
            Log.Warn("No received app control");
            return;
        }

        Bundle appControlBundle = e.ReceivedAppControl.ExportAsBundle();
        string callingAppId = null;
        // If the bundle lacks the key, callingAppId stays null and the request falls through to
        // the extra-data branches.
        if (appControlBundle.Contains("__AUL_ORG_APPID__"))
        {
            callingAppId = appControlBundle.GetItem<string>("__AUL_ORG_APPID__");
        }

        if (callingAppId == APP_SELECTOR_ID)
        {
            // The app-selector gadget is created only once and reused for later requests. If
            // AddGadget fails it stays null, and the send below is skipped.
            if (_appSelectorGadget == null)
            {
                Log.Info("Launch App Selector request, dynamically adding gadget");
                _appSelectorGadget = AddGadget("org.tizen.appfw.gadget.app-selector", "AppSelectorGadget.App");

            }

            if (_appSelectorGadget != null)
            {
                try
                {
                    UIGadgetManager.SendAppControl(_appSelectorGadget, e.ReceivedAppControl);
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to send AppControl to AppSelector: {ex.Message}");
                }
            }
        }
        else if (e.ReceivedAppControl.ExtraData == null)
        {
            Log.Warn("No extra data found");
            return;
        }
        else
        {
            var extraData = e.ReceivedAppControl.ExtraData;
            extraData.TryGet("__APP_ID", out string appId);
            if (!string.IsNullOrEmpty(appId))
            {
                Log.Info($"Launch SystemPopup request for '{appId}'");
                var newGadget = AddGadget("org.tizen.appfw.gadget.SystemPopupGadget", "SystemPopupGadget.SystemPopupGadget");
                if (newGadget != null)
                {
                    // The gadget is tracked before the send, so its destruction is still handled
                    // even if sending fails.
                    _systemPopupGadgets.Add(newGadget);
                    try
                    {
                        UIGadgetManager.SendAppControl(newGadget, e.ReceivedAppControl);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Failed to send AppControl to SystemPopup: {ex.Message}");
                    }
                }
            }
        }
    }

    private void InitializeTaskBar()
    {
        var windowSize = DefaultWindow.GetSize();
        // The scale factor is the window width over 960, so a 1920-wide window gives 2. It is set
        // before any Dp() value below is computed.
        float scale = windowSize.Width / 960f;

        DisplayMetrics.SetScaleFactors(1, scale);

        // Moves the window to the bottom of the screen and shrinks it to the taskbar height,
        // keeping the width read before resizing.
        DefaultWindow.SetPosition(new Point(0, windowSize.Height - TaskbarHeight.Dp()));
        DefaultWindow.SetSize((ushort)windowSize.Width, (ushort)TaskbarHeight.Dp());

        var shell = new Tizen.NUI.WindowSystem.Shell.TizenShell();
        var taskbarService = new TaskbarService(shell, DefaultWindow, TaskbarService.PlaceType.Bottom);
        taskbarService.SetSize(1, 1);

        DefaultWindow.DefaultLayer.Add(new BottomPanel()
        {
            Content = new TaskbarContent()
            {
                DesiredHeight = TaskbarHeight.Dp(),
                DesiredWidth = TaskbarWidth.Dp(),
            },
        });
    }

    /// <summary>
    /// Adds and resumes a gadget. Any exception is logged and turns into null, so every caller must
    /// handle a null result. The three catch blocks differ only in their log text.
    /// </summary>
    private IUIGadget AddGadget(string resourceType, string className)
    {
        try
        {
            IUIGadget gadget = UIGadgetManager.Add(resourceType, className);
            if (gadget != null)
            {
                UIGadgetManager.Resume(gadget, true);
            }

            return gadget;
        }
        catch (ArgumentException ex)
        {
            Log.Error($"ArgumentException: {ex.Message}");
        }
        catch (InvalidOperationException ex)
        {
            Log.Error($"InvalidOperationException: {ex.Message}");
        }
        catch (Exception ex)
        {
            Log.Error($"AddGadget Exception: {ex.GetType().Name} - {ex.Message}");
        }

        return null;
    }

    /// <summary>
    /// The same as OnTerminate Method in Tizen.Applications.Application.cs
    /// </summary>
    protected override void OnTerminate()
    {
        base.OnTerminate();
        // All gadgets are removed before unsubscribing, and local references are then dropped.
        UIGadgetManager.RemoveAll(true);
        UIGadgetManager.UIGadgetLifecycleChanged -= OnUIGadgetLifecycleStateChanged;
        _volumeGadget = null;
        _systemPopupGadgets?.Clear();
        _appSelectorGadget = null;
    }

    /// <summary>
    /// The same as Main Method in Tizen.Applications.Application.cs
    /// </summary>
    static void Main(string[] args)
    {
        var app = new Program();
        app.Run(args);
    }

}
