/*
 * Groups color values as hex strings in nested classes by use (backgrounds, buttons, lights,
 * weapons, lines, voxels); SideConnector turns Button.HIGHLIGHTED into a Color through
 * ColorHelper.hexToColor.
 */
using UnityEngine;

//Java-> Since one cannot declare static fields in a non-static inner class, we had to wrap the constant fields of the
//nested classes with another wrapper class.
public class ColorConfig : MonoBehaviour
{
	public class Background
	{
		/// <summary>
		/// These fields are static but neither const nor readonly, so any code can reassign them at
		/// runtime and every later reader sees the new value.
		/// </summary>
		public static string GRAY_SOT = "93B0DFFF";
		public static string LIGHT_BLUE = "3498D3FF";
		public static string LIGHTER_BLUE = "43C7ECFF";
	}
	public class Button
	{
		/// <summary>
		/// Strings here mix six and eight hex digits, so whatever parses them has to accept both
		/// lengths.
		/// </summary>
		public static string HIGHLIGHTED = "ffffffff";
		public static string BLINK_LINE = "8AC4E3a0";	//ACTIVATION_LINE
		public static string NORMAL = "ffffff2C";
		public static string UNAVAILABLE = "ffffff1F";
	}

    /// <summary>
    /// Inside ColorConfig the name Light means this nested class, hiding UnityEngine.Light.
    /// </summary>
    public class Light
    {
        public static string POINT_DIMMED = "B8A982FF";
        public static string POINT_BRIGHT = "FFD158FF";
        public static string POINT_ON_LOGO = "D19EFFFF";
    }

    public class Weapon
    {
        public static string NORMAL = "ffffff";
        public static string SUPERBALL = "ff0000";
    }
	public class Lines
	{
		public static string AIM_LINE = "ffffff"; 
        public static string AIM_LINE_SELECTED = "ffffff";
    }
	public class Voxel
	{
        public static string BLINK_BY_FORCE_FIELD = "1db2ff";
        public static string TRANSPARENT = "00000000";
        public static string SELECTED = "00fc00";
        public static string BLINK = "ff7878";
        public static string BLINK_UI = "e4e4e4";
		public static string NORMAL = "ffffff";
        public static string ULTRA_LIGHT ="ededed"; 
        public static string ULTRA_LIGHT_TINT = "CCCCCC";
        public static string LIGHT = "00c0ff";
        public static string MEDIUM = "b90500";

        public static string STRONG = "60b74b";
        public static string ULTRA_STRONG = "ffffff";
        public static string STATIONARY = "b5b0b0";
    }

}
