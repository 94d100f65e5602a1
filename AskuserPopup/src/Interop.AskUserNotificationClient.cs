/*
 * Native bindings for the notification client: the error codes it returns, the answer kinds and
 * the call that sends answers. PopupResponse values take their integers from declaration order (0,
 * 1, 2), which is what reaches native code. The error codes are negative integers written as
 * unchecked hexadecimal.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
	internal static class AskUserNotificationClient
	{
		internal enum ErrorCode
		{
			None = 0,
			IoError = unchecked((int)0xFFFFFFFB),
			InvalidParameter = unchecked((int)0xFFFFFFEA),
			AlreadyInProgress = unchecked((int)0xFFFFFF8E),
			OutOfMemory = unchecked((int)0xFFFFFFF4),
			PermissionDenied = unchecked((int)0xFFFFFFF3),
			Unknown = unchecked((int)0xC0000000),
		}

		internal enum PopupResponse
		{
			ALLOW_FOREVER,
			DENY_FOREVER,
			DENY_ONCE,
		}

		/// <summary>
		/// The privilege and answer arrays are read index by index together, and privacyCount gives
		/// their shared length.
		/// </summary>
		[DllImport(Libraries.AskUserNotificationClient, EntryPoint = "ppm_popup_send_response")]
		internal static extern ErrorCode SendResponse(int popupId, string[] privileges, AskUserNotificationClient.PopupResponse[] responses, uint privacyCount);
	}
}
