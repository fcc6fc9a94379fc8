using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers for the session's binary records. Each GetMemSize gives the bytes that BinaryWriter
/// writes for the value (a byte[] as its Int32 length then its bytes, a team as its Int32).
/// </summary>
public static class GameSessionUtil
{
    /// <summary>
    /// Null is written as an empty string, since BinaryWriter rejects null; BinaryReader.ReadString
    /// reads it back.
    /// </summary>
    public static void WriteString(BinaryWriter w, string s)
    {
        w.Write(s ?? string.Empty);
    }

    /// <summary>
    /// The 7-bit encoded length prefix plus the UTF-8 bytes: "abc" takes 4 bytes, null 1.
    /// </summary>
    public static int GetMemSize(string s)
    {
        int bytes = s == null ? 0 : Encoding.UTF8.GetByteCount(s);
        int prefix = 1;
        for (int n = bytes >> 7; n > 0; n >>= 7)
            prefix++;
        return prefix + bytes;
    }

    public static int GetMemSize(byte[] data)
    {
        return 4 + (data == null ? 0 : data.Length);
    }

    public static int GetMemSize(int value)
    {
        return 4;
    }

    public static int GetMemSize(FootballTeam value)
    {
        return 4;
    }

    public static int GetMemSize(bool value)
    {
        return 1;
    }

    public static int GetMemSize(float value)
    {
        return 4;
    }

    public static int GetMemSize(double value)
    {
        return 8;
    }

    public static int GetMemSize(long value)
    {
        return 8;
    }

    public static int GetMemSize(byte value)
    {
        return 1;
    }

    /// <summary>
    /// Three floats.
    /// </summary>
    public static int GetMemSize(Vector3 value)
    {
        return 12;
    }

    /// <summary>
    /// A value of a room property, as HashtableExt writes it: a type tag byte, then the value.
    /// </summary>
    public static int GetMemSize(object value)
    {
        if (value is string)
            return 1 + GetMemSize((string)value);
        if (value is int)
            return 1 + 4;
        if (value is byte)
            return 1 + 1;
        if (value is bool)
            return 1 + 1;
        if (value is double)
            return 1 + 8;
        return 1;
    }

    public static void Write(BinaryWriter w, Vector3 v)
    {
        w.Write(v.x);
        w.Write(v.y);
        w.Write(v.z);
    }

    public static Vector3 ReadVector(BinaryReader r)
    {
        float x = r.ReadSingle();
        float y = r.ReadSingle();
        float z = r.ReadSingle();
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// "m:ss", e.g. 75.4 gives "1:15"; negative times show as 0:00.
    /// </summary>
    public static string SecondsToTimeString(float seconds)
    {
        int total = Mathf.Max(0, (int)seconds);
        return (total / 60) + ":" + (total % 60).ToString("00");
    }

    /// <summary>
    /// Copies original at the given pose for a session. A copy that is not networked (a replay's
    /// clone of a live object) loses its PhotonViews, so it never sends or takes network state.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, bool networked)
    {
        if (original == null)
            return null;
        GameObject go = (GameObject)Object.Instantiate(original, position, rotation);
        if (!networked)
        {
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
                Object.Destroy(view);
        }
        return go;
    }
}
