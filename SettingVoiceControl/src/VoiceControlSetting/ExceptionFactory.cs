/*
 * Translates a native voice control setting error code into a .NET exception, logging the code
 * first under the interop log tag. The method only builds the exception and the caller decides
 * whether to throw it. TimedOut, PermissionDenied, NotSupported and InvalidParameter map to their
 * matching framework exception types. Every other code, including any code not listed, becomes an
 * InvalidOperationException whose message names the condition.
 */
using System;
using Globalization = System.Globalization;
using System.Collections.Generic;

namespace SettingVoiceControl.VoiceControlSetting
{
    internal static class ExceptionFactory
    {
        /// <summary>
        /// The exception is returned, not thrown, so a caller can write "throw
        /// ExceptionFactory.CreateException(err)" and the compiler sees the throw at the call site.
        /// </summary>
        internal static Exception CreateException(Interop.VoiceControlSetting.ErrorCode err)
        {
            // The log line is written for every code before the switch, so each created exception
            // leaves an error entry even if the caller later catches it.
            Tizen.Log.Error(Interop.VoiceControlSetting.LogTag, "Error " + err.ToString());
            switch (err)
            {
                case Interop.VoiceControlSetting.ErrorCode.TimedOut:
                    return new TimeoutException("No answer from service");
                case Interop.VoiceControlSetting.ErrorCode.RecorderBusy:
                    return new InvalidOperationException("Recorder is Busy");
                case Interop.VoiceControlSetting.ErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException("Permission Denied");
                case Interop.VoiceControlSetting.ErrorCode.NotSupported:
                    return new NotSupportedException("VC NOT supported");
                case Interop.VoiceControlSetting.ErrorCode.InvalidState:
                    return new InvalidOperationException("Invalid state");
                case Interop.VoiceControlSetting.ErrorCode.InvalidParameter:
                    return new ArgumentException("Invalid Parameters Provided");
                case Interop.VoiceControlSetting.ErrorCode.InvalidLanguage:
                    return new InvalidOperationException("Invalid language");
                case Interop.VoiceControlSetting.ErrorCode.EngineNotFound:
                    return new InvalidOperationException("No available engine");
                case Interop.VoiceControlSetting.ErrorCode.OutOfMemory:
                    return new InvalidOperationException("Out Of Memory");
                case Interop.VoiceControlSetting.ErrorCode.IoError:
                    return new InvalidOperationException("I/O Error Occurred");
                case Interop.VoiceControlSetting.ErrorCode.OperationFailed:
                    return new InvalidOperationException("Operation Failed");
                case Interop.VoiceControlSetting.ErrorCode.OperationRejected:
                    return new InvalidOperationException("Operation Rejected");
                case Interop.VoiceControlSetting.ErrorCode.IterationEnd:
                    return new InvalidOperationException("List Reached End");
                case Interop.VoiceControlSetting.ErrorCode.Empty:
                    return new InvalidOperationException("List Empty");
                case Interop.VoiceControlSetting.ErrorCode.ServiceReset:
                    return new InvalidOperationException("Service reset");
                case Interop.VoiceControlSetting.ErrorCode.InProgressToReady:
                    return new InvalidOperationException("Progress to ready is not finished");
                case Interop.VoiceControlSetting.ErrorCode.InProgressToRecording:
                    return new InvalidOperationException("Progress to recording is not finished");
                case Interop.VoiceControlSetting.ErrorCode.InProgressToProcessing:
                    return new InvalidOperationException("Progress to processing is not finished");
                // The default branch means the method always returns an exception: an unlisted or
                // later-added enum value still yields one, with the value's enum name in the
                // message, or its number if it has no name.
                default:
                    return new InvalidOperationException($"Unknown error : {err.ToString()}");
            }
        }
    }
}
