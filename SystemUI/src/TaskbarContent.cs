/*
 * A semi-transparent panel with a hidden handle icon and a centred row of two icon buttons. Back
 * injects a key press and release through a keyboard input generator, bound to a display
 * connection opened in the constructor. Home sends a launch request for the home screen app and
 * logs any failure. BottomPanel calls ShowHandle to show the handle while the panel is hidden and
 * hide it otherwise.
 */
using Tizen.Applications;
using Tizen.UI;
using Tizen.UI.Components;
using Tizen.UI.Components.Material;
using Tizen.UI.Layouts;

namespace SystemUI;

class TaskbarContent : AbsoluteLayout
{
    Tizen.WindowSystem.TizenCoreWlDisplay _display;
    Tizen.WindowSystem.InputGenerator _inputGenerator;
    private ImageView _handle;

    public TaskbarContent()
    {
        // Base Layout Config
        _display = new Tizen.WindowSystem.TizenCoreWlDisplay();
        // The connection is opened before the input generator is built on it, and both are held
        // for the life of the panel.
        _display.Connect();
        _inputGenerator = new (_display, Tizen.WindowSystem.InputGeneratorDevices.Keyboard);
        
        // The initial radius matches the one AlignContent applies for right alignment, which is
        // where BottomPanel first places the content.
        CornerRadius = new CornerRadius(20.Dp(), 0, 0, 0);
        BackgroundColor = Color.Black.WithAlpha(0.5f);

        // Show Handle
        Add(new ImageView()
            {
                DesiredHeight = 30.Dp(),
                DesiredWidth = 30.Dp(),
                ResourceUrl = MaterialIcon.MoreVertical,
                SynchronousLoading = true,
                IsVisible = false,
            }
            .Margin(10.Dp(), 10.Dp())
            .Self(out _handle));

        // Layouts
        var layout = new HStack()
        {
            Spacing = 20.Dp(),
            Children =
            {
                new IconButton(new ImageView()
                {
                    DesiredHeight = 30.Dp(),
                    DesiredWidth = 30.Dp(),
                    ResourceUrl = MaterialIcon.ArrowBack,
                    SynchronousLoading = true,
                }.Margin(horizontal: 4.Dp(), vertical: 4.Dp())){
                    CornerRadius = 20.Dp(),
                    ClickedCommand = (_, _)=> {
                        // A press immediately followed by a release forms one complete key tap.
                        _inputGenerator.SendKey("XF86Back", true);
                        _inputGenerator.SendKey("XF86Back", false);
                    }
                },
                new IconButton(new ImageView()
                {
                    DesiredHeight = 30.Dp(),
                    DesiredWidth = 30.Dp(),
                    ResourceUrl = MaterialIcon.Home,
                    SynchronousLoading = true,
                }.Margin(horizontal: 4.Dp(), vertical: 4.Dp())
                ){
                    CornerRadius = 20.Dp(),
                    ClickedCommand = (_, _)=> {
                        var appControl = new AppControl(){
                            ApplicationId = "org.tizen.homescreen",
                            Operation = AppControlOperations.Main
                        };
                        // A failed launch is logged and swallowed, so a click never throws out of
                        // the command.
                        try
                        {
                            AppControl.SendLaunchRequest(appControl);
                        }
                        catch (Exception ex)
                        {
                            Tizen.Log.Error("SystemUI", "Home Error : " + ex.Message);
                        }
                    }
                }
            }
        };

        // The button row is centred in the panel, while the handle keeps its own margin.
        Add(layout.
            LayoutBounds(0.5f, 0.5f)
            .LayoutFlags()
            .Margin(10.Dp(), 0, 10.Dp(), 0));
    }

    /// <summary>
    /// Called with true when BottomPanel hides the content, and with false when a drag starts or
    /// the content is shown.
    /// </summary>
    public void ShowHandle(bool isVisible)
    {
        _handle.IsVisible = isVisible;
    }
}
