/*
 * First-in, first-out queue of requests capped at MAX_POPUP_NUM (13); Add drops a request silently
 * when full, and on an empty queue First returns null and RemoveFirst does nothing, which Program
 * uses to detect that all requests are answered.
 */
using System.Collections.Generic;

namespace AskuserPopup
{
	internal class ReqestList
	{
		public const int MAX_POPUP_NUM = 13;

		private List<RequestInfo> reqs;

		public ReqestList()
		{
			reqs = new List<RequestInfo>();
		}

		public void Add(RequestInfo req)
		{
			if (IsFull())
				return;

			reqs.Add(req);
		}

		public RequestInfo First()
		{
			if (IsEmpty())
				return null;
			else
				return reqs[0];
		}

		public void RemoveFirst()
		{
			if (IsEmpty())
				return;

			reqs.RemoveAt(0);
		}


		public bool IsFull()
		{
			return reqs.Count >= MAX_POPUP_NUM;
		}

		public bool IsEmpty()
		{
			return reqs.Count == 0;
		}
	}
}
