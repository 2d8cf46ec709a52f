// Stand-in for Steamworks.NET (SteamUserStats, SteamFriends, SteamAPI): storing an achievement prints `achievement: NAME`.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly List<string> setSinceStore = new List<string>();

		/// <summary>
		/// Marks the achievement as unlocked; it reaches the server (and the log) on StoreStats.
		/// </summary>
		public static bool SetAchievement(string pchName)
		{
			if (string.IsNullOrEmpty(pchName))
			{
				return false;
			}
			if (!setSinceStore.Contains(pchName))
			{
				setSinceStore.Add(pchName);
			}
			return true;
		}

		public static bool StoreStats()
		{
			foreach (string name in setSinceStore)
			{
				Console.WriteLine("achievement: " + name);
			}
			setSinceStore.Clear();
			return true;
		}
	}

	public static class SteamFriends
	{
		/// <summary>
		/// The player's Steam name; here the operating system's user name.
		/// </summary>
		public static string GetPersonaName()
		{
			return Environment.UserName;
		}
	}

	public static class SteamAPI
	{
		/// <summary>
		/// Delivers pending Steam callbacks. The stand-in completes every call at once, so none
		/// are ever pending.
		/// </summary>
		public static void RunCallbacks()
		{
		}
	}
}
