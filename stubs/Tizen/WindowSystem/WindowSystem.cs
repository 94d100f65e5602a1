// Stand-in for the platform's window-system services: the shell's taskbar service (Tizen.NUI.WindowSystem.Shell),
// and the display connection with its input generator (Tizen.WindowSystem). Each request is printed; a generated
// key also reaches the focused window, as a key from a device would.
using Tizen.Stubs;

namespace Tizen.NUI.WindowSystem.Shell
{
    public class TizenShell
    {
    }

    public class TaskbarService
    {
        public enum PlaceType { Bottom }

        readonly string window;

        public TaskbarService(TizenShell shell, Tizen.UI.Window window, PlaceType place)
        {
            this.window = window.Title;
            Host.Report("shell", $"{this.window}: taskbar at the {place.ToString().ToLowerInvariant()}");
        }

        public void SetSize(int width, int height) => Host.Report("shell", $"{window}: taskbar size {width}x{height}");
    }
}

namespace Tizen.WindowSystem
{
    public enum InputGeneratorDevices { Keyboard }

    public class TizenCoreWlDisplay
    {
        public void Connect()
        {
        }
    }

    public class InputGenerator
    {
        public InputGenerator(TizenCoreWlDisplay display, InputGeneratorDevices devices)
        {
        }

        public void SendKey(string keyName, bool pressed)
        {
            Host.Report("input", $"key {keyName} {(pressed ? "down" : "up")}");
            Screen.SendKey(keyName, pressed);
        }
    }
}
