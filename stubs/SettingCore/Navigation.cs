// Stand-in for the Settings app's navigation (SettingCore): the gadget of a menu path opens as a page on the
// window's navigator, its title in an app bar with a back button; going back closes the top page and ends its
// gadget, and closing the last page ends the app. Each page opened or closed is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.Stubs;

namespace SettingCore
{
    internal static class Navigation
    {
        static readonly List<SettingMenu> menus = new();
        static readonly Stack<(string Path, MenuGadget Gadget, Page Page)> open = new();

        internal static IReadOnlyList<SettingMenu> Menus => menus;

        internal static void Register(SettingMenuProvider provider) => menus.AddRange(provider.Provide());

        internal static void Open(string path)
        {
            var type = menus.FirstOrDefault(m => m.Path == path)?.GadgetType
                ?? throw new ArgumentException($"no gadget opens at menu path {path}", nameof(path));
            var gadget = (MenuGadget)Activator.CreateInstance(type);
            var back = new Button(new ButtonStyle { IconUrl = AppBarStyle.BackIcon });
            back.Clicked += (_, _) => Back();
            var page = new ContentPage { AppBar = new AppBar { Title = gadget.ProvideTitle(), NavigationContent = back } };
            open.Push((path, gadget, page));
            page.Content = gadget.Create();
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(page);
            string icon = gadget is MainMenuGadget main ? $", icon {Path.GetFileName(main.ProvideIconPath())} {Hex(main.ProvideIconColor())}" : "";
            Host.Report("settings", $"opened {path}: \"{page.AppBar.Title}\"{icon}");
        }

        /// <summary>Closes the top page and ends its gadget; with no page left, the app ends.</summary>
        internal static void Back()
        {
            if (open.Count == 0)
                return;
            var (path, gadget, _) = open.Pop();
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
            gadget.Destroy();
            Host.Report("settings", $"closed {path}");
            if (open.Count == 0)
                Application.Current.Exit();
        }

        internal static void CloseAll()
        {
            while (open.Count > 0)
                Back();
        }

        static string Hex(Color color) => $"#{Byte(color.R):X2}{Byte(color.G):X2}{Byte(color.B):X2}";

        static int Byte(float channel) => (int)Math.Round(channel * 255);
    }
}
