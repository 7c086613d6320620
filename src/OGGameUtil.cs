using UnityEngine;

public static class OGGameUtil
{
    /// <summary>
    /// "RRGGBB" or "RRGGBBAA" to a Color; without alpha the colour is opaque.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = System.Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = System.Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = System.Convert.ToByte(hex.Substring(4, 2), 16);
        byte a = hex.Length >= 8 ? System.Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
