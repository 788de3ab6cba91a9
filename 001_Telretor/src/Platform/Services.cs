using UnityEngine;
using System;

namespace Telretor.Platform
{
	public static class Services
	{
		[Serializable]
		public struct Settings
		{
			public string[] leaderboards;
		}

		public static void ShowLeaderboards()
		{
			Social.ShowLeaderboardUI();
		}

		public static void UpdateLeaderboard(int index, int score)
		{
			string[] leaderboards = Telretor.Settings.services.leaderboards;

			if (leaderboards != null && index < leaderboards.Length)
			{
				Social.ReportScore(score, leaderboards[index], delegate(bool success)
				{
				});
			}
		}
	}
}
