/*
 * Starts the process: Main logs startup, then creates the BtSyspopupApp NUI application and runs
 * it with the command-line arguments.
 */
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using BtSyspopup;

namespace BtSyspopup
{
    class Program : NUIApplication
    {
        static void Main(string[] args)
        {
            Log.Info("BLUETOOTH_SYSPOPUP", "Main() - Starting bt-syspopup NUI application");

            // Create and run the NUI application
            BtSyspopupApp app = new BtSyspopupApp();
            app.Run(args);
        }
    }
}
