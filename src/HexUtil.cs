/*
 * Converts between ints, floats, Unity colors and hexadecimal text.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class HexUtil
{
    public static int HexToInt(string value)
    {
        int result;
        try
        {
            // Any parse failure, including null or non-hex text, is caught and yields 0.
            result = int.Parse(value, NumberStyles.HexNumber);
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    public static string IntToHex(int value)
    {
        string result = value.ToString("X");
        // Pads only to two digits: 10 becomes "0A" and 300 becomes "12C".
        if (result.Length == 1)
        {
            result = "0" + result;
        }
        return result;
    }

    public static string FloatToHex(float value)
    {
        // The cast truncates toward zero: 127.9 becomes "7F".
        return HexUtil.IntToHex((int)value);
    }

    public static string ColorToHex(Color color)
    {
        // Builds RRGGBBAA order; a channel of 1 scales to 255 and becomes "FF".
        return HexUtil.FloatToHex(color.r * 255f) + HexUtil.FloatToHex(color.g * 255f) + HexUtil.FloatToHex(color.b * 255f) + HexUtil.FloatToHex(color.a * 255f);
    }
}
