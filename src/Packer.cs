/*
 * Packs two to four values, each clamped to 0..1, into one float as integer bit fields. Every
 * layout stays within 24 bits, so a float holds the result exactly.
 */
using UnityEngine;

public static class Packer
{
    public static float ToFloat(float x, float y, float z, float w)
    {
        x = (x < 0) ? 0 : (1 < x) ? 1 : x;
        y = (y < 0) ? 0 : (1 < y) ? 1 : y;
        z = (z < 0) ? 0 : (1 < z) ? 1 : z;
        w = (w < 0) ? 0 : (1 < w) ? 1 : w;
        // Four 6-bit fields of 0 to 63 each, with x lowest. For example, x = 1 and the rest 0
        // gives 63.
        return (Mathf.FloorToInt(w * 63) << 18)
            + (Mathf.FloorToInt(z * 63) << 12)
            + (Mathf.FloorToInt(y * 63) << 6)
            + Mathf.FloorToInt(x * 63);
    }

    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(
            Mathf.Clamp01(factor.x),
            Mathf.Clamp01(factor.y),
            Mathf.Clamp01(factor.z),
            Mathf.Clamp01(factor.w));
    }

    public static float ToFloat(float x, float y, float z)
    {
        x = (x < 0) ? 0 : (1 < x) ? 1 : x;
        y = (y < 0) ? 0 : (1 < y) ? 1 : y;
        z = (z < 0) ? 0 : (1 < z) ? 1 : z;
        // Three 8-bit fields of 0 to 255, like color bytes with x lowest.
        return (Mathf.FloorToInt(z * 255) << 16)
            + (Mathf.FloorToInt(y * 255) << 8)
            + Mathf.FloorToInt(x * 255);
    }

    public static float ToFloat(float x, float y)
    {
        x = (x < 0) ? 0 : (1 < x) ? 1 : x;
        y = (y < 0) ? 0 : (1 < y) ? 1 : y;
        // Two 12-bit fields of 0 to 4095. For example, x = 1 and y = 0 gives 4095.
        return (Mathf.FloorToInt(y * 4095) << 12)
            + Mathf.FloorToInt(x * 4095);
    }
}
