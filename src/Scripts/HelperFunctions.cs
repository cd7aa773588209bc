using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Spolocne pomocne funkcie: geometria, uhly, kodovanie hodnot do textury, cesty objektov, hash a hladanie typov.
/// </summary>
public static class HelperFunctions
{
    /// <summary>Sign that keeps zero: -1, 0 or 1.</summary>
    public static float MySign(float value)
    {
        return value > 0.0f ? 1.0f : (value < 0.0f ? -1.0f : 0.0f);
    }

    /// <summary>Angle in degrees brought into [0, 360).</summary>
    public static float SimpleAngleNormalizationDEG(float angle)
    {
        angle %= 360.0f;
        return angle < 0.0f ? angle + 360.0f : angle;
    }

    /// <summary>Closest point to a point on the (endless) line through lineStart and lineEnd.</summary>
    public static Vector3 ClosestPointOnLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 direction = lineEnd - lineStart;
        float sqrLength = Vector3.Dot(direction, direction);
        if (sqrLength == 0.0f)
            return lineStart;
        return lineStart + direction * (Vector3.Dot(point - lineStart, direction) / sqrLength);
    }

    /// <summary>Closest point to a point on the segment from lineStart to lineEnd.</summary>
    public static Vector3 ProjectPointOnLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 direction = lineEnd - lineStart;
        float sqrLength = Vector3.Dot(direction, direction);
        if (sqrLength == 0.0f)
            return lineStart;
        return lineStart + direction * Mathf.Clamp01(Vector3.Dot(point - lineStart, direction) / sqrLength);
    }

    /// <summary>Point projected onto the plane given by its normal and a point on it.</summary>
    public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        Vector3 normal = planeNormal.normalized;
        return point - normal * Vector3.Dot(point - planePoint, normal);
    }

    /// <summary>Value between min and max mapped to 0..1.</summary>
    public static float TransformValueTo01(float value, float min, float max)
    {
        return (value - min) / (max - min);
    }

    /// <summary>A 0..1 value packed into the four 8-bit channels of a colour, for shaders to decode.</summary>
    public static Color EncodeFloatRGBA(float value)
    {
        float r = Frac(value), g = Frac(value * 255.0f), b = Frac(value * 65025.0f), a = Frac(value * 16581375.0f);
        return new Color(r - g / 255.0f, g - b / 255.0f, b - a / 255.0f, a);
    }

    private static float Frac(float value)
    {
        return value - (float)Math.Floor(value);
    }

    /// <summary>Path of a GameObject in its hierarchy, as "/Root/Child/Object".</summary>
    public static string GetPath(GameObject gameObject)
    {
        string path = "/" + gameObject.name;
        for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
            path = "/" + parent.name + path;
        return path;
    }

    /// <summary>SHA-256 of a string's UTF-8 bytes, as lowercase hex.</summary>
    public static string SHA256stringToHash(string text)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }

    /// <summary>Type by its name, looked up in every loaded assembly.</summary>
    public static Type getTypeInAllAssemblies(string typeName)
    {
        Type type = Type.GetType(typeName);
        if (type != null)
            return type;
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            type = assembly.GetType(typeName);
            if (type != null)
                return type;
        }
        return null;
    }
}
