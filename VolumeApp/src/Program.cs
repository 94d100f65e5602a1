/*
 * Starts the app as a transparent, initially hidden window sized to the volume popup, placed near
 * the right edge and vertically centered. It sets the UI scale from the screen width, grabs two
 * key codes in shared mode and creates the ViewManager. The first app control only marks the app
 * launched; each later one restarts the auto-hide timer and shows and raises the window.
 */
using Tizen.Applications;
using Tizen.UI.Components;
using Tizen.UI;
using VolumeApp.Common;
using VolumeApp.Core;


namespace VolumeApp;

class Program : UIApplication
{
    Tizen.UI.Window window;
    ViewManager viewManager;
    private const int KeyVolumeUp = 200;
    private const int KeyVolumeDown = 201;
    private bool IsLaunched;

    protected override void OnCreate()
    {
        Tizen.Log.Debug(Resources.LogTag, "On Create called ");
        base.OnCreate();
        window = Tizen.UI.Window.Default;
        window.SetTransparency(true);
        window.SetBackgroundColor(Color.Transparent);
        UIConfigManager.Init(new UIConfig());
        var screenSize = Tizen.UI.Window.Default.GetSize();

        // Scale is half of width/960, so a 1920-pixel-wide screen gives 1 and a 960-pixel one
        // gives 0.5.
        var scale = screenSize.Width / 960f / 2;
        DisplayMetrics.SetScaleFactors(1, scale);
        GrabKeys();

        viewManager = new ViewManager();
        // Must follow ViewManager creation because position and size come from MainView; x sits
        // two popup widths left of the screen's right edge.
        Tizen.UI.Window.Default.SetPosition(new Tizen.UI.Point(screenSize.Width - (int)viewManager.MainView.Width * 2, ((screenSize.Height - viewManager.MainView.Height) / 2)));
        Tizen.UI.Window.Default.SetSize((ushort)(viewManager.MainView.Width), (ushort)(viewManager.MainView.Height));
        window.Hide();
    }
    protected override void OnTerminate()
    {
        Tizen.Log.Debug(Resources.LogTag, "On Terminate called");
        base.OnTerminate();
        UnGrabKeys();
        viewManager = null;
    }

    protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
    {
        Tizen.Log.Debug(Resources.LogTag, "On AppControlReceived ");
        base.OnAppControlReceived(e);
        if (IsLaunched)
        {
            viewManager?.StartTimer();
            window.Show();
            window.Raise();
        }
        IsLaunched = true;
    }

    static void Main(string[] args)
    {
        var app = new Program();
        app.Run(args);
    }

    void GrabKeys()
    {
        window.GrabKey(KeyVolumeUp, KeyGrabMode.Shared);
        window.GrabKey(KeyVolumeDown, KeyGrabMode.Shared);
    }

    void UnGrabKeys()
    {
        window.UngrabKey(KeyVolumeUp);
        window.UngrabKey(KeyVolumeDown);
    }

}
