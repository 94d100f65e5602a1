/*
 * Converts a native autofill manager error code into the .NET exception that best matches it,
 * logging the code under the shared LogTag on the way; the caller decides whether to throw.
 */
using System;
using static Interop.AutofillManagerCSharp;

namespace SettingAutofill
{
    /// <summary>
    /// Turns a native autofill manager error code into a .NET exception. It returns the exception rather than
    /// throwing it.
    /// </summary>
    internal static class AutofillManagerError
    {
        internal static Exception CreateException(AutofillManagerErrorCode err)
        {
            // Logged before the switch so that every code, known or not, leaves a trace.
            Tizen.Log.Error(LogTag, "Error " + err.ToString());
            switch (err)
            {
                case AutofillManagerErrorCode.OutOfMemory:
                    return new OutOfMemoryException("Out of memory");
                case AutofillManagerErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException("Permission denied");
                case AutofillManagerErrorCode.InvalidParameter:
                    return new ArgumentException("Invalid parameter");
                case AutofillManagerErrorCode.NotSupported:
                    return new NotSupportedException("Autofill is not supported");
                case AutofillManagerErrorCode.OperationFailed:
                    return new InvalidOperationException("Operation failed");
                // Any code without its own case, None included, falls back to
                // InvalidOperationException naming the code.
                default:
                    return new InvalidOperationException($"Unknown error : {err.ToString()}");
            }
        }
    }
}
