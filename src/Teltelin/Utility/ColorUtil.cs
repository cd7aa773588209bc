using System;
using UnityEngine;

public static class ColorUtil
{
    /// <summary>
    /// Creates a new <see cref="Color"/> from a rgbText string. The rgbString needs the format:
    /// <example>"RGBA(240,255,255,255)"</example> (The Alpha value will be ignored if there is any)
    /// </summary>
    /// <param name="rgbText"></param>
    /// <returns></returns>
    public static Color FromRGBText(string rgbText)
    {
        // With no '(' IndexOf gives -1, so nothing is removed. For example,
        // "RGBA(240,255,255,255)" becomes "240,255,255,255)".
        rgbText = rgbText.Remove(0, rgbText.IndexOf('(') + 1); // Removing "RGB(" or "RGBA(" from the start;
        // The last character is assumed to be ')'. An empty string throws here, outside the try.
        rgbText = rgbText.Remove(rgbText.Length - 1, 1); // Removing ")" from the end;

        var rgbValues = rgbText.Split(new[] { ',' });    // Splitting the text on ",".

        // Three or four parts are accepted, and the fourth is ignored.
        if (rgbValues.Length != 3 && rgbValues.Length != 4) return Color.white;   // No valid string;

        var rgbColor = Color.white;

        try
        {
            // Values are scaled from 0..255 to 0..1 without clamping, so 240 becomes about 0.941.
            // A parse failure is logged and gives white.
            var red = float.Parse(rgbValues[0]) / 255;
            var green = float.Parse(rgbValues[1]) / 255;
            var blue = float.Parse(rgbValues[2]) / 255;

            rgbColor = new Color(red, green, blue);
        }
        catch (Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);
            return Color.white;
        }

        return rgbColor;
    }

    /// <summary>
    /// Creates a new <see cref="Color"/> from a rgbText string. The rgbString needs the format:
    /// <example>"RGBA(240,255,255,255)"</example> (The Alpha value will be ignored if there is any)
    /// </summary>
    /// <param name="rgbText"></param>
    /// <param name="alpha"></param>
    /// <returns></returns>
    public static Color FromRGBText(string rgbText, float alpha)
    {
        Color color = FromRGBText(rgbText);
        // Alpha is clamped to 0..1. A failed parse still yields white with this alpha.
        return new Color(color.r, color.g, color.b, Mathf.Clamp01(alpha));
    }
}
