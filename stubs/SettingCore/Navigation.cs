// Stand-in for the Settings app's navigation (SettingCore): the gadget of a menu path opens as a page on the
// window's navigator, its title in an app bar with a back button, the gadget's actions and its more menu; going back
// closes a page the gadget pushed, else the gadget's page, ending the gadget, and closing the last page ends the app.
// Each gadget page opened or closed is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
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

        /// <summary>The gadget that opens at a menu path, or null when no loaded gadget has the path.</summary>
        internal static Type GadgetAt(string path) => menus.FirstOrDefault(m => m.Path == path && m.GadgetType != null)?.GadgetType;

        internal static void Open(string path)
        {
            var type = GadgetAt(path) ?? throw new ArgumentException($"no gadget opens at menu path {path}", nameof(path));
            var gadget = (MenuGadget)Activator.CreateInstance(type);
            var back = new Button(new ButtonStyle { IconUrl = AppBarStyle.BackIcon });
            back.Clicked += (_, _) => Back();
            var page = new ContentPage { AppBar = new AppBar { NavigationContent = back } };
            open.Push((path, gadget, page));
            page.Content = gadget.Create();
            page.AppBar.Title = gadget.ProvideTitle();
            foreach (var action in gadget.ProvideMoreActions() ?? Enumerable.Empty<View>())
                page.AppBar.Add(action);
            if (gadget.ProvideMoreMenu() is { } menu)
                page.AppBar.Add(new MoreMenu(menu));
            NUIApplication.GetDefaultWindow().GetDefaultNavigator().Push(page);
            string icon = gadget is MainMenuGadget main ? $", icon {Path.GetFileName(main.ProvideIconPath())} {Hex(main.ProvideIconColor())}" : "";
            Host.Report("settings", $"opened {path}: \"{page.AppBar.Title}\"{icon}");
        }

        /// <summary>Closes the top page and ends its gadget; with no page left, the app ends.</summary>
        internal static void Back()
        {
            var navigator = NUIApplication.GetDefaultWindow().GetDefaultNavigator();
            if (open.Count == 0)
                return;
            if (navigator.Children.LastOrDefault() != open.Peek().Page)
            {
                navigator.Pop();
                return;
            }
            var (path, gadget, _) = open.Pop();
            navigator.Pop();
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

        /// <summary>The app bar's more button: a tap shows the gadget's menu items as they are then, below it, and a tap
        /// on one closes the menu and does the item's action.</summary>
        class MoreMenu : View
        {
            const string Icon = "/usr/share/icons/navigation/more.png";

            readonly IEnumerable<MoreMenuItem> items;
            readonly View list = new();

            internal MoreMenu(IEnumerable<MoreMenuItem> items)
            {
                this.items = items;
                var button = new Button(new ButtonStyle { IconUrl = Icon });
                button.Clicked += (_, _) => Toggle();
                Add(button);
            }

            void Toggle()
            {
                if (list.Parent == this)
                {
                    Remove(list);
                    return;
                }
                list.RemoveAllChildren();
                foreach (var item in items)
                {
                    var row = new Button { Text = item.Text };
                    row.Clicked += (_, _) =>
                    {
                        Remove(list);
                        item.Action();
                    };
                    list.Add(row);
                }
                Add(list);
            }
        }

        static string Hex(Color color) => $"#{Byte(color.R):X2}{Byte(color.G):X2}{Byte(color.B):X2}";

        static int Byte(float channel) => (int)Math.Round(channel * 255);
    }
}
