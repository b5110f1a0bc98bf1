// Stand-in for Unity's UnityEngine.Social, as backed by a games service with no user signed in:
// each report is logged and kept in Social.reports, and its callback is told it failed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Social
	{
		// One report sent: kind is "progress" (value is the progress) or "score" (value is the score).
		public struct Report
		{
			public string kind;
			public string id;
			public double value;
		}

		// Every report sent so far, oldest first. A host may Clear it.
		public static readonly List<Report> reports = new List<Report>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reports.Add(new Report { kind = "progress", id = achievementID, value = progress });
			Debug.Log("Social.ReportProgress(" + achievementID + ", " + progress + "): no user signed in");
			if (callback != null)
				callback(false);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reports.Add(new Report { kind = "score", id = board, value = score });
			Debug.Log("Social.ReportScore(" + score + ", " + board + "): no user signed in");
			if (callback != null)
				callback(false);
		}
	}
}
