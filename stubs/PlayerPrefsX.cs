// Stand-in for the PlayerPrefsX helper script, written from GameManager's calls: a float array kept
// in PlayerPrefs as one string of round-trip numbers.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetFloatArray(string key, float[] floatArray)
    {
        PlayerPrefs.SetString(key, string.Join(" ", floatArray.Select(f => f.ToString(CultureInfo.InvariantCulture))));
        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        string value = PlayerPrefs.GetString(key);
        return value == "" ? new float[0] : value.Split(' ').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
    }
}
