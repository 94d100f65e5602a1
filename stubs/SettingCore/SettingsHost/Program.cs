// Stand-in for the platform's Settings app: it loads the gadget assemblies named on its command line, registers the
// menus of each one's SettingMenuProvider, opens the gadget of the menu path given with --open (or the first menu
// with a gadget), and runs the host loop, where `open` opens the gadget of another menu path, as a tap on its menu
// would, and `back` closes the top page. Other arguments are launch options.
using System;
using System.Linq;
using System.Runtime.Loader;
using SettingCore;
using Tizen.NUI;
using Tizen.Stubs;

namespace SettingsHost
{
    class Program : NUIApplication
    {
        readonly string[] gadgets;
        readonly string first;

        Program(string[] gadgets, string first)
        {
            this.gadgets = gadgets;
            this.first = first;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            foreach (var path in gadgets)
            {
                // A gadget's own assemblies lie beside it.
                string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
                AssemblyLoadContext.Default.Resolving += (context, name) =>
                    System.IO.File.Exists(System.IO.Path.Combine(folder, name.Name + ".dll"))
                        ? context.LoadFromAssemblyPath(System.IO.Path.Combine(folder, name.Name + ".dll"))
                        : null;
                var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(System.IO.Path.GetFullPath(path));
                foreach (var type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(SettingMenuProvider)) && !t.IsAbstract))
                    Navigation.Register((SettingMenuProvider)Activator.CreateInstance(type));
            }
            Host.AddCommand("back", words => words.Length == 0 ? Navigation.Back : throw new FormatException("usage: back"));
            Host.AddCommand("open", words => words.Length == 1 ? Opening(words[0]) : throw new FormatException("usage: open MENU.PATH"));
            try
            {
                Opening(first ?? Navigation.Menus.First(m => m.GadgetType != null).Path)();
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("host: " + e.Message);
                Environment.Exit(1);
            }
        }

        /// <summary>Opening the gadget of a menu path; a path that no loaded gadget has is an input mistake.</summary>
        static Action Opening(string path) => Navigation.GadgetAt(path) != null
            ? () => Navigation.Open(path)
            : throw new FormatException($"no loaded gadget opens at menu path {path}");

        protected override void OnTerminate()
        {
            Navigation.CloseAll();
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            int open = Array.IndexOf(args, "--open");
            string first = open >= 0 && open + 1 < args.Length ? args[open + 1] : null;
            var rest = args.Where((_, i) => open < 0 || i != open && i != open + 1).ToArray();
            new Program(rest.Where(a => a.EndsWith(".dll")).ToArray(), first).Run(rest.Where(a => !a.EndsWith(".dll")).ToArray());
        }
    }
}
