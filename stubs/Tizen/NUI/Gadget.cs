// Stand-in for the gadget of the platform's older UI toolkit (Tizen.NUI): a piece of UI that a host program loads
// from an assembly. Its strings come from the Resources.resx of its own project (embedded as
// "<assembly name>.Resources"), and its resource path is the res/ folder beside its assembly.
using System.IO;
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

        protected virtual View OnCreate() => null;

        protected virtual void OnDestroy() { }

        /// <summary>The host's way into the gadget's lifecycle.</summary>
        internal View Create() => OnCreate();

        internal void Destroy() => OnDestroy();
    }
}
