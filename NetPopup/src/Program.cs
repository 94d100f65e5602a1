using Tizen;
using Tizen.NUI;

namespace NetPopup
{
    /// <summary>
    /// Entry point that starts the network popup NUI application
    /// </summary>
    class Program : NUIApplication
    {
        /// <summary>
        /// Program derives from NUIApplication only for this entry point; the loop that runs is
        /// NetPopupApp's, and Run blocks until it exits.
        /// </summary>
        static void Main(string[] args)
        {
            Log.Info("NET_POPUP", "Main() - Starting net-popup NUI application");
            var app = new NetPopupApp();
            app.Run(args);
        }
    }
}
