// Stand-in for the Settings app's library (SettingCore): the menus a gadget assembly provides, the gadget pages
// the Settings app shows, and its logger.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace SettingCore
{
    /// <summary>Found by the Settings app in a gadget assembly; tells which gadget opens at which menu path.</summary>
    public abstract class SettingMenuProvider
    {
        public abstract SettingMenu[] Provide();
    }

    /// <summary>A menu path (its parent path, a dot, its own name), its order among its siblings, and the gadget that
    /// opens there; a path without a gadget only groups its children.</summary>
    public class SettingMenu
    {
        public SettingMenu(string path, int order, Type gadgetType)
        {
            Path = path;
            Order = order;
            GadgetType = gadgetType;
        }

        internal string Path { get; }
        internal int Order { get; }
        internal Type GadgetType { get; }
    }

    /// <summary>A settings page: the Settings app shows its title in an app bar over the view it creates.</summary>
    public abstract class MenuGadget : NUIGadget
    {
        protected MenuGadget()
        {
        }

        protected MenuGadget(NUIGadgetType type) : base(type)
        {
        }

        public virtual string ProvideTitle() => null;

        /// <summary>The items of the app bar's more menu, read each time the menu opens; null for no menu.</summary>
        public virtual IEnumerable<MoreMenuItem> ProvideMoreMenu() => null;

        /// <summary>The views the app bar shows after the title, such as buttons.</summary>
        public virtual IEnumerable<View> ProvideMoreActions() => null;

        /// <summary>Called when the user changes the order or the visibility of the menus; the menus stay as the gadgets
        /// give them here, so it is never called.</summary>
        protected virtual void OnCustomizationUpdate(IEnumerable<MenuCustomizationItem> items)
        {
        }

        public bool IsLightTheme => ThemeManager.PlatformThemeId == "org.tizen.default-light-theme";

        /// <summary>A file in the gadget's res/ folder.</summary>
        public string GetResourcePath(string relativePath) => ResourcePath + relativePath;

        /// <summary>Opens the gadget of that menu path over this one.</summary>
        public void NavigateTo(string menuPath) => Navigation.Open(menuPath);
    }

    /// <summary>A page listed in the Settings app's main menu, with its icon.</summary>
    public abstract class MainMenuGadget : MenuGadget
    {
        public virtual Color ProvideIconColor() => new(1, 1, 1, 1);

        public virtual string ProvideIconPath() => null;
    }

    /// <summary>An item of the app bar's more menu: its text, and what a tap on it does.</summary>
    public class MoreMenuItem
    {
        public string Text { get; set; }
        public Action Action { get; set; }
    }

    /// <summary>A menu as the user ordered or hid it.</summary>
    public class MenuCustomizationItem
    {
    }

    public static class Logger
    {
        const string Tag = "SettingCore";

        public static void Verbose(string message) => Tizen.Log.Debug(Tag, message);

        public static void Debug(string message = "") => Tizen.Log.Debug(Tag, message);

        public static void Info(string message) => Tizen.Log.Info(Tag, message);

        public static void Error(string message) => Tizen.Log.Error(Tag, message);
    }
}
