/*
 * Binds the native lookup of a privacy's display name, which returns an integer status that
 * RequestInfo compares with ErrorCode.None.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
	internal static class PrivilegeInfo
	{
		[DllImport(Libraries.Privilege, EntryPoint = "privilege_info_get_privacy_display")]
		internal static extern int GetPrivacyDisplay(string privacy, out string displayName);
	}
}
