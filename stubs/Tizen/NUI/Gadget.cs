// Stand-in for the gadget of the platform's older UI toolkit (Tizen.NUI): a piece of UI that a host program loads
// from an assembly. Its strings come from the Resources.resx of its own project (embedded as
// "<assembly name>.Resources"), and its resource path is the res/ folder beside its assembly. NUIGadgetManager
// creates a gadget for a program that shows it in a view of its own.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum NUIGadgetType { Normal, Widget }

    public class NUIGadgetResourceManager
    {
        readonly ResourceManager strings;

        internal NUIGadgetResourceManager(Assembly gadget) => strings = new ResourceManager(gadget.GetName().Name + ".Resources", gadget);

        /// <summary>The gadget's string of that key, or null when it has none.</summary>
        public string GetString(string key) => strings.GetString(key);
    }

    public abstract class NUIGadget
    {
        NUIGadgetResourceManager resources;

        protected NUIGadget(NUIGadgetType type = NUIGadgetType.Normal)
        {
        }

        public NUIGadgetResourceManager NUIGadgetResourceManager => resources ??= new NUIGadgetResourceManager(GetType().Assembly);

        /// <summary>The gadget's res/ folder, with a trailing slash.</summary>
        internal string ResourcePath => Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "res") + "/";

        /// <summary>The view the gadget created, once NUIGadgetManager added it.</summary>
        public View MainView { get; private set; }

        protected virtual View OnCreate() => null;

        protected virtual void OnDestroy() { }

        /// <summary>The host's way into the gadget's lifecycle.</summary>
        internal View Create() => MainView = OnCreate();

        internal void Destroy() => OnDestroy();
    }

    /// <summary>Loads gadgets for a program that shows one in its own view. The gadgets here are the assemblies the
    /// host program loaded: a gadget's resource type is its assembly's name.</summary>
    public static class NUIGadgetManager
    {
        /// <summary>Creates the gadget of that class, which creates its main view.</summary>
        public static NUIGadget Add(string resourceType, string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == resourceType)
                .Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new ArgumentException($"no gadget {className} of {resourceType} is installed");
            var gadget = (NUIGadget)Activator.CreateInstance(type);
            gadget.Create();
            return gadget;
        }

        /// <summary>Ends the gadget.</summary>
        public static void Remove(NUIGadget gadget) => gadget.Destroy();
    }
}
