/*
 * Holds one float delay and four string key constants; nothing here reads or writes them.
 */
using UnityEngine;

public class PrefsConfig : MonoBehaviour {

	public const float START_CANVAS_DELAY_TIME = 0.7f;
    public const string LAST_LEVEL = "last_level";
    public const string LEVEL_CHANGE_BY_BUTTON = "LEVEL_CHANGE_BY_BUTTON";
    public const string LEVEL_PROGRESS = "level_progress";
    public const string MUTE = "mute";
}
