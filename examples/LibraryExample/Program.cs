// Shows what the libraries ISEDefaultNUI, TizenUIComponentsMaterial and SettingAutofill offer, one
// line a result.
using System;
using System.Globalization;
using ISEDefaultNUI;
using ISEDefaultNUI.Resource;
using SettingAutofill;
using Tizen.UI.Components.Material;
using AppBar = Tizen.UI.Components.Foundation.AppBar;

static class Program
{
    static void Main()
    {
        Console.WriteLine("ISEDefaultNUI keyboard settings: " + Resources.IDS_IME_BODY_KEYBOARD_SETTINGS);
        // The resource holds a C-style %d; swapping it for {0} lets string.Format put 4 in its
        // place.
        Console.WriteLine("ISEDefaultNUI languages: " + string.Format(Resources.IDS_IME_TPOP_UP_TO_PD_LANGUAGES_SUPPORTED_ABB.Replace("%d", "{0}"), 4));
        // Resources.Culture changes every later lookup through Resources, including the next line.
        Resources.Culture = CultureInfo.GetCultureInfo("de-DE");
        Console.WriteLine($"ISEDefaultNUI {Resources.Culture} (no table of its own): " + Resources.IDS_IME_BUTTON_SEARCH_M_KEYBOARD);
        Console.WriteLine("ISEDefaultNUI window request: show " + new VisibleChangedEventArgs(true).Visible + ", show " + new VisibleChangedEventArgs(false).Visible);
        var position = new WindowAttribute.Position(0, 1520, 0, 640);
        var colour = new WindowAttribute.BackgroundColor(32, 32, 32, 255);
        Console.WriteLine($"ISEDefaultNUI window: at {position.X},{position.Y} (rotated {position.rotationX},{position.rotationY}), " +
            $"colour {colour.Red},{colour.Green},{colour.Blue},{colour.Alpha}, {WindowAttribute.DisplayMode.Landscape}, {WindowAttribute.WindowType.Popup}");

        var button = new ExampleActionButton("/usr/share/icons/material/add.png");
        // Prints whether a plain ActionButton's Variables equal IconButtonVariables.ActionButton.
        Console.WriteLine($"TizenUIComponentsMaterial action button: {button.IconResourceUrl}, default look {new ActionButton().Variables == IconButtonVariables.ActionButton}");
        var appBar = new AppBar { ContentColor = Tizen.UI.Color.FromHex("#FF6200") };
        appBar.Add(button);
        var tint = button.IconMultipliedColor.Value;
        // The :0 format rounds each scaled channel to a whole number, so 0.25 × 255 = 63.75 prints
        // 64.
        Console.WriteLine($"TizenUIComponentsMaterial icon colour: {tint.R * 255:0},{tint.G * 255:0},{tint.B * 255:0}");
        appBar.Remove(button);

        // The manager is disposed at the end of the block even if a call inside throws, and the
        // last line runs after that.
        using (var autofill = new AutofillManager())
        {
            // Subscribed before Initialize, so any status change that Initialize raises reaches
            // this handler.
            autofill.ConnectionStatusChanged += (s, e) => Console.WriteLine($"SettingAutofill connection: {e.Status} ({e.Result})");
            autofill.Initialize();
            Console.WriteLine("SettingAutofill services: " + string.Join(", ", autofill.GetAutofillServices()));
            Console.WriteLine("SettingAutofill active: " + autofill.GetAutofillService());
            autofill.SetAutofillService("org.tizen.autofill-service-notes");
            // Read again, to show the active service after the change.
            Console.WriteLine("SettingAutofill active: " + autofill.GetAutofillService());
            try
            {
                // Only ArgumentException is caught; any other exception from this call leaves
                // Main.
                autofill.SetAutofillService("org.example.not-installed");
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("SettingAutofill not installed: " + e.GetType().Name);
            }
        }
        Console.WriteLine("SettingAutofill disposed");
    }

    /// <summary>Prints what the app bar tells it.</summary>
    class ExampleActionButton : ActionButton
    {
        /// <summary>
        /// The URL goes straight to ActionButton; the IconResourceUrl printed above comes from the
        /// base class.
        /// </summary>
        public ExampleActionButton(string iconResourceUrl) : base(iconResourceUrl)
        {
        }

        /// <summary>
        /// Replaces the base behaviour: it only prints and does not call base.OnAttached.
        /// </summary>
        public override void OnAttached(AppBar appBar)
        {
            Console.WriteLine("TizenUIComponentsMaterial attached to the app bar");
        }

        public override void OnDetached(AppBar appBar)
        {
            Console.WriteLine("TizenUIComponentsMaterial detached from the app bar");
        }
    }
}
