/*
 * Receives app-control launches that ask for privacy permissions, validates them, and asks the
 * user about each requested privacy in turn. Each valid launch becomes a RequestInfo in a capped
 * queue, and only the head of the queue is shown. Every Allow or Deny click records one answer,
 * pops the dialog and calls DisplayUserConsentPopup again. That call either shows the next
 * privacy, or sends the finished request's answers, drops the request and moves on to the next
 * one. When the queue is empty the application exits. Requests from one fixed package get some
 * answers filled in without asking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using static Interop.AskUserNotificationClient;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace AskuserPopup
{
	class Program : Tizen.NUI.NUIApplication
	{
		public const string POPUP_APP_TAG = "ASKUSER_POPUP";
		private const string PKGID_FOR_PREDEFINED_ANSWER = "org.tizen.askuser-tester";
		/// <summary>
		/// Matched by exact string against each privacy, and only for requests whose caller package
		/// ID equals PKGID_FOR_PREDEFINED_ANSWER.
		/// </summary>
		private (string Privacy, PopupResponse Response)[] PredefinedAndwers = new (string, PopupResponse)[]{
			("http://tizen.org/privacy/userhistory", PopupResponse.ALLOW_FOREVER),
			("http://tizen.org/privacy/message", PopupResponse.DENY_FOREVER),
			("http://tizen.org/privacy/microphone", PopupResponse.DENY_ONCE)
		};

		/// <summary>
		/// The head of this queue is always the request whose dialog is on screen.
		/// </summary>
		private ReqestList reqs = new ReqestList();

		/// <summary>
		/// Last state of the check box. It is passed into every new dialog and is not reset here,
		/// so it carries over to later privacies and later requests; only Deny reads it.
		/// </summary>
		private bool dontRepeatCheckecd = false;

		protected override void OnCreate()
		{
			base.OnCreate();
			Initialize();
		}

		/// <summary>
		/// Synchronized locks this instance, and DisplayUserConsentPopup takes the same lock;
		/// because the lock is reentrant, the call made from here does not block.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
		{
			Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() called");
			base.OnAppControlReceived(e);

			var receivedAppControl = e.ReceivedAppControl;

			/** Get caller application ID */
			var callerApplicationId = receivedAppControl.CallerApplicationId;

			/** Validate caller application ID */
			if (string.IsNullOrEmpty(callerApplicationId))
			{
				Log.Warn(POPUP_APP_TAG, "App Control: CallerApplicationId is null. Ignore.");
				return;
			}

			Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() : callerApplicationId = " + callerApplicationId);

			/** Get caller package ID from the application ID */
			ApplicationInfo callerAppInfo = Tizen.Applications.ApplicationManager.GetInstalledApplication(callerApplicationId);
			var callerPackageId = callerAppInfo?.PackageId;

			/** Validate caller package ID */
			if (string.IsNullOrEmpty(callerPackageId))
			{
				Log.Warn(POPUP_APP_TAG, "App Control: CallerPackageId is null. Ignore.");
				return;
			}

			Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() : callerPackageId = " + callerPackageId);

			/** Get popup ID which is used in the response to the AskUserNotification module */
			var popupIdStr = string.Empty;
			// A launch missing any required field returns before a request is created, so nothing
			// is queued or answered for it.
			if (!receivedAppControl.ExtraData.TryGet("popup_id", out popupIdStr))
			{
				Log.Warn(POPUP_APP_TAG, "App Control: popupId is null. Ignore.");
				return;
			}

			Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() : popupId = " + popupIdStr);

			/** Validate popup ID */
			int popupId = 0;
			// For example, "12" gives 12, while "abc" or an empty string fails and the launch is
			// ignored.
			if (!int.TryParse(popupIdStr, out popupId))
			{
				Log.Warn(POPUP_APP_TAG, "App Control: Invalid popupId : " + popupIdStr + ". Ignore.");
				return;
			}

			/** Get app control launch type */
			var launchType = string.Empty;
			// launch_type is required but is only logged afterwards.
			if (!receivedAppControl.ExtraData.TryGet("launch_type", out launchType))
			{
				Log.Warn(POPUP_APP_TAG, "App Control: launch_type is null. Ignore.");
				return;
			}

			Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() : launchType = " + launchType);

			/** Get privacy list of privileges, which is requested by this popup */
			IEnumerable<string> privacyList = null;
			// An empty list still passes this check. That request has TotalCount 0, so
			// DisplayUserConsentPopup sends its empty answer at once without showing a dialog.
			if (!receivedAppControl.ExtraData.TryGet("privacy_list", out privacyList))
			{
				Log.Warn(POPUP_APP_TAG, "App Control: privacyList is empty. Ignore.");
				return;
			}

			foreach (var privacy in privacyList)
			{
				Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() : privacy = " + privacy);
			}

			/** Validate request queue */
			if (reqs.IsFull())
			{
				Log.Warn(POPUP_APP_TAG, "App Control: Requested popup num exceed MAX_POPUP_NUM. Ignore.");
				return;
			}

			/** Create a new request and add it in the request queue */
			RequestInfo req = new RequestInfo(callerPackageId, popupId, privacyList.ToArray());
			// Add repeats the IsFull check and drops the request silently when the queue is full.
			reqs.Add(req);

			/** Display User Consent Popup if there is no other requests; a later one waits until those before it are answered */
			if (reqs.First() == req)
				DisplayUserConsentPopup();

			Log.Debug(POPUP_APP_TAG, "OnAppControlReceived() ended");
		}

		/// <summary>
		/// Records answers for the privacies at the cursor until it reaches one with no predefined
		/// answer. It runs on every display, so answers further along are still filled in later.
		/// Example for the tester package with [userhistory, camera, message]: ALLOW_FOREVER is
		/// recorded and the cursor stops at camera. After the user answers camera, the next call
		/// records DENY_FOREVER for message.
		/// </summary>
		private void SetPredefinedAnswers(RequestInfo request)
		{
			if(request.GetCallerPkgId() != PKGID_FOR_PREDEFINED_ANSWER)
				return;

			var isPredefined = true;

			// The index bound stops the loop when every remaining privacy had a predefined answer.
			while(isPredefined && request.GetCurrentIdx() < request.TotalCount())
			{
				string privacy = request.GetCurrentPrivacy();

				isPredefined = false;
				foreach(var ans in PredefinedAndwers){
					if(privacy == ans.Privacy)
					{
						isPredefined = true;
						request.AddResponse(ans.Response);
						Log.Warn(POPUP_APP_TAG, $"SetPredefinedAnswersl: set predefined answer({ans.Response}) for {privacy}.");
						break;
					}
				}
			}
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		private void DisplayUserConsentPopup()
		{
			Log.Debug(POPUP_APP_TAG, "DisplayUserConsentPopup() called");
			RequestInfo req = reqs.First();

			// An empty queue means every request was answered, and the application ends here.
			if (req == null)
			{
				Exit();
				return;
			}

			// Runs before the completion check, so a request answered entirely by predefined
			// values never shows a dialog.
			SetPredefinedAnswers(req);

			// A finished request is answered and removed, and the new head goes through the same
			// steps, its predefined answers and completion check included.
			if (req.GetCurrentIdx() >= req.TotalCount())
			{
				req.SendResponse();
				reqs.RemoveFirst();
				DisplayUserConsentPopup();
				return;
			}

			// Converts the zero-based cursor for display; index 0 of 3 shows "1 / 3".
			var currentIdx = req.GetCurrentIdx()+1;
			var totalCount = req.TotalCount();
			string privilegeDisplayName = req.GetCurrentPrivacyDisplayName();
			string callerPkgName = req.GetCallerPkgLabel();
			string title = "Privacy request";
			string message = $"{currentIdx} / {totalCount}" + System.Environment.NewLine + $"Allow {callerPkgName} access to {privilegeDisplayName} permission.";

			AskuserPopupUi view = new AskuserPopupUi(
				title, 
				message,
				OnAllowButtonClicked,
				OnDenyButtonClicked,
				OnDontRepeatCheckBoxClicked,
				dontRepeatCheckecd
			);

			// The flow resumes only when a button handler pops this dialog and calls this method
			// again.
			view.ShowDialog();

			Log.Debug(POPUP_APP_TAG, "DisplayUserConsentPopup() ended");
		}

		private void Initialize()
		{
			Size2D windowSize = Tizen.NUI.NUIApplication.GetDefaultWindow().WindowSize;

			// Shrinks the window to a third of its width and a quarter of its height, then centers
			// it. For example, 1920x1080 becomes 640x270, placed at (640, 405).
			Size2D popupSize = new Size2D(windowSize.Width/3,windowSize.Height/4);
			Tizen.NUI.NUIApplication.GetDefaultWindow().WindowSize = popupSize;

			Position2D popupPos = new Position2D((windowSize.Width - popupSize.Width) / 2, (windowSize.Height - popupSize.Height) / 2);
			Tizen.NUI.NUIApplication.GetDefaultWindow().WindowPosition = popupPos;

			Tizen.NUI.NUIApplication.GetDefaultWindow().KeyEvent += OnKeyEvent;
		}

		public void OnKeyEvent(object sender, Window.KeyEventArgs e)
		{
			// Exits on key down only. This path makes no SendResponse call for queued requests.
			if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape"))
			{
				Exit();
			}
		}

		private void OnAllowButtonClicked(object sender, ClickedEventArgs e)
		{
			Log.Debug(POPUP_APP_TAG, "Called OnAllowButtonClicked()");
			RequestInfo req = reqs.First();
			if (req == null) return;

			// Allow always records ALLOW_FOREVER, whatever the check box state.
			req.AddResponse(PopupResponse.ALLOW_FOREVER);
			
			// Popping before redisplaying keeps only one dialog on the navigator at a time.
			Tizen.NUI.NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
			DisplayUserConsentPopup();
		}

		private void OnDontRepeatCheckBoxClicked(object sender, ClickedEventArgs e)
		{
			Log.Debug(POPUP_APP_TAG, "Called OnDontRepeatCheckBoxClicked()");
			CheckBox chk = sender as CheckBox;
			dontRepeatCheckecd = chk.IsSelected;
		}

		private void OnDenyButtonClicked(object sender, ClickedEventArgs e)
		{
			Log.Debug(POPUP_APP_TAG, "Called OnDenyButtonClicked()");
			RequestInfo req = reqs.First();
			if (req == null) return;

			// The check box decides only between a one-time deny and a permanent deny.
			PopupResponse response = PopupResponse.DENY_ONCE;
			if (dontRepeatCheckecd)
			{
				response = PopupResponse.DENY_FOREVER;
			}
			req.AddResponse(response);

			Tizen.NUI.NUIApplication.GetDefaultWindow().GetDefaultNavigator().Pop();
			DisplayUserConsentPopup();
		}

		static void Main(string[] args)
		{
			// The UI is built in code, so XAML loading is turned off before the application runs.
			Tizen.NUI.NUIApplication.IsUsingXaml = false;
			Program program = new Program();
			program.Run(args);
		}
	}
}
