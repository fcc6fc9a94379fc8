using System.IO;
using System.Text;

// Helpers for the session's binary records. Each GetMemSize gives the bytes that BinaryWriter
// writes for the value (a byte[] as its Int32 length then its bytes, a team as its Int32).
public static class GameSessionUtil
{
    // Null is written as an empty string, since BinaryWriter rejects null; BinaryReader.ReadString
    // reads it back.
    public static void WriteString(BinaryWriter w, string s)
    {
        w.Write(s ?? string.Empty);
    }

    // The 7-bit encoded length prefix plus the UTF-8 bytes: "abc" takes 4 bytes, null 1.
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
}
