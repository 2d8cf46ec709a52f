// Stand-in for the Steamworks.NET SteamManager component: Steam is always initialised.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return true; }
	}
}
