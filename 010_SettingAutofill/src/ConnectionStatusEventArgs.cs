using System;
using static Interop.AutofillManagerCSharp;

namespace SettingAutofill
{
    /// <summary>
    /// The autofill manager's connection status, with the result of the connection request.
    /// </summary>
    public class ConnectionStatusEventArgs : EventArgs
    {
        internal ConnectionStatusEventArgs(AutofillManagerErrorCode result, ConnectionStatus status)
        {
            Result = result;
            Status = status;
        }

        internal AutofillManagerErrorCode Result { get; }
        internal ConnectionStatus Status { get; }
    }
}
