/*
 * Reports scores through Unity's Social API, taking the leaderboard id by index from
 * Settings.services.leaderboards; ShowLeaderboards opens the platform's leaderboard UI.
 */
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
			Social.ReportScore(score, Telretor.Settings.services.leaderboards[index], delegate(bool success)
			{
			});
		}
	}
}
