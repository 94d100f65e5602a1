internal static partial class Interop
{
	/// <summary>
	/// Native library file names used by the DllImport declarations above.
	/// </summary>
	internal static class Libraries
	{
		internal const string AskUserNotificationClient = "libcapi-privacy-privilege-manager.so.0";
		internal const string Privilege = "libprivilege-info.so.1";
	}
}
