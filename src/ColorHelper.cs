using System.Globalization;
using UnityEngine;

/// <summary>
/// Turns the hex strings of ColorConfig ("RRGGBB" or "RRGGBBAA", with or without '#') into colours.
/// </summary>
public class ColorHelper
{
    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("#", "").Replace("0x", "");
        byte r = ParseByte(hex, 0);
        byte g = ParseByte(hex, 2);
        byte b = ParseByte(hex, 4);
        // Strings without a full alpha pair are opaque.
        byte a = 255;
        if (hex.Length >= 8)
        {
            a = ParseByte(hex, 6);
        }
        return new Color32(r, g, b, a);
    }

    private static byte ParseByte(string hex, int start)
    {
        if (hex.Length < start + 2)
        {
            return 0;
        }
        return byte.Parse(hex.Substring(start, 2), NumberStyles.HexNumber);
    }
}
