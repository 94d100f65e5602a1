/*
 * Holds one permission request: the caller package, the popup ID, the privacy list and an answer
 * array parallel to that list. The cursor currentIdx points at the privacy still to be answered.
 * AddResponse fills the answer at the cursor and advances it; once the cursor equals TotalCount,
 * SendResponse hands all privacies and answers to the native client in one call. The package label
 * and privacy display names are looked up on demand. If a lookup throws, the raw package ID or
 * privacy string is used instead.
 */
using System;
using Tizen;
using Tizen.Applications;
using static Interop.PrivilegeInfo;
using static Interop.AskUserNotificationClient;

namespace AskuserPopup
{
	internal class RequestInfo
	{
		private string callerPkgId;
		private string callerPkgLabel;

		int popupId;
		int currentIdx;
		string[] privacies;
		PopupResponse[] responses;

		public RequestInfo(string pkgId, int popupIdentifier, string[] privacyList)
		{
			callerPkgId = pkgId;
			popupId = popupIdentifier;
			privacies = privacyList;

			// Every slot starts as DENY_ONCE, so any privacy that is never answered is sent as a
			// one-time deny.
			responses = new PopupResponse[privacies.Length];
			// Init all responses to DENY_ONCE
			for (var i = 0; i < responses.Length; i++)
			{
				responses[i] = PopupResponse.DENY_ONCE;
			}

			currentIdx = 0;
		}

		public string GetCallerPkgId()
		{
			return callerPkgId;
		}

		/// <summary>
		/// The label is cached only after a successful lookup. After an exception the package ID is
		/// returned without caching, so the next call tries again.
		/// </summary>
		public string GetCallerPkgLabel()
		{
			if (!string.IsNullOrEmpty(callerPkgLabel))
				return callerPkgLabel;

			try
			{
				Package pkg = PackageManager.GetPackage(callerPkgId);
				callerPkgLabel = pkg.Label;
				return callerPkgLabel;
			}
			catch (Exception e)
			{
				Log.Debug(Program.POPUP_APP_TAG, "An exception happended while getting package information for " + callerPkgId);
				return callerPkgId;
			}
		}

		public int TotalCount()
		{
			return privacies.Length;
		}

		public int GetCurrentIdx()
		{
			return currentIdx;
		}

		public int GetPopupId()
		{
			return popupId;
		}

		/// <summary>
		/// Requires currentIdx &lt; TotalCount; callers check this before calling.
		/// </summary>
		public string GetCurrentPrivacy()
		{
			return privacies[currentIdx];
		}

		public string GetCurrentPrivacyDisplayName()
		{
			try
			{
				string privacyDisplayName = string.Empty;
				// A nonzero status is only logged, and whatever displayName holds is still
				// returned.
				int ret = Interop.PrivilegeInfo.GetPrivacyDisplay(privacies[currentIdx], out privacyDisplayName);
				if (ret != (int)ErrorCode.None)
					Log.Error(Program.POPUP_APP_TAG, "Interop.PrivilegeInfo.GetPrivacyDisplay(() failed. error=" + ret);

				return privacyDisplayName;
			}
			catch (Exception e)
			{
				Log.Error(Program.POPUP_APP_TAG, "An exception happended while getting privacy display name for " + privacies[currentIdx]);
				return privacies[currentIdx];
			}

		}

		public void AddResponse(PopupResponse response)
		{
			// Post-increment writes the current slot and then advances; at index 1 of 3 this sets
			// responses[1] and moves the cursor to 2.
			responses[currentIdx++] = response;
		}

		public void SendResponse()
		{
			Log.Debug(Program.POPUP_APP_TAG, "SendResponse() called");
			try
			{
				// The count is privacies.Length, which equals the length of responses because both
				// arrays were sized together.
				ErrorCode ret = Interop.AskUserNotificationClient.SendResponse(popupId, privacies, responses, (uint)privacies.Length);
				if (ret != ErrorCode.None)
					Log.Error(Program.POPUP_APP_TAG, "SendResponse() failed. error=" + ret.ToString());
			}
			catch (Exception e)
			{
				Log.Error(Program.POPUP_APP_TAG, "An exception happended while sending response to AskUserNotification.");
				Log.Error(Program.POPUP_APP_TAG, e.StackTrace);
			}
			Log.Debug(Program.POPUP_APP_TAG, "SendResponse() ended");
		}
	}
}
