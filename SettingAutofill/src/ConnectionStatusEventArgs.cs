using System;

namespace SettingAutofill
{
    /// <summary>The result of an autofill manager request: the native library's error code.</summary>
    public enum AutofillManagerErrorCode
    {
        None = 0,
        OutOfMemory = -12,
        PermissionDenied = -13,
        InvalidParameter = -22,
        NotSupported = -1073741822,
        OperationFailed = -0x02A00001,
    }

    /// <summary>Whether the autofill manager is connected to the autofill service.</summary>
    public enum ConnectionStatus
    {
        Connected = 0,
        Disconnected = 1,
        Rejected = 2,
    }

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

        public AutofillManagerErrorCode Result { get; }
        public ConnectionStatus Status { get; }
    }
}
