using UnityEngine;

public class MathUtil
{
    /// <summary>
    /// Maps value from the range fromMin..fromMax onto toMin..toMax, without clamping: for example
    /// MapValue(0.3, 1, 1, 10, 0.65) is 5.5.
    /// </summary>
    public static float MapValue(float fromMin, float fromMax, float toMin, float toMax, float value)
    {
        if (fromMax == fromMin)
        {
            return toMin;
        }
        return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
    }
}
