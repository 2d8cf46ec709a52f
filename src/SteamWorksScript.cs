/*
 * Holds Steam achievement IDs and unlocks them through Steamworks.NET, acting only when
 * SteamManager reports Steam as initialized. Start logs the user's persona name.
 */
using System;
using Steamworks;
using UnityEngine;
// https://partner.steamgames.com/doc/features/achievements/ach_guide
// https://partner.steamgames.com/doc/features/achievements#achievements_checklist_add_functional
public class SteamWorksScript : MonoBehaviour {
	// Use this for initialization

	public static string ACHIEVEMENT_1 = "GRAVITY_MASTER";
	public static string BALL_SAVER_11 = "BALL_SAVER_11";
	public static string BALL_SAVER_46 = "BALL_SAVER_46";
	public static string BALL_SAVER_50 = "BALL_SAVER_50";
	public static string BALL_SAVER_53 = "BALL_SAVER_53";
	public static string BALL_SAVER_61 = "BALL_SAVER_61";
	public static string BALL_SAVER_62 = "BALL_SAVER_62";
	public static string BALL_SAVER_65 = "BALL_SAVER_65";
	public static string BALL_SAVER_75 = "BALL_SAVER_75";




	void Start () {
		if(SteamManager.Initialized) {
			string name = SteamFriends.GetPersonaName();
			Debug.Log(name);
		}
	}

	/// <summary>
	/// Sets the achievement, stores the stats to upload them, and runs callbacks so the results are
	/// processed.
	/// </summary>
	public static void UnlockAchievement(String name) {
		if(SteamManager.Initialized) {
			SteamUserStats.SetAchievement(name);
			SteamUserStats.StoreStats();

			SteamAPI.RunCallbacks();
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
