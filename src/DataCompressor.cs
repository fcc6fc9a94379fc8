using UnityEngine;

/// <summary>
/// Packs the replay records' values into few bytes: a rotation into one Int32 (the three smallest
/// quaternion components at 10 bits each plus the index of the dropped largest one), an input in
/// 0..1 (Compress) or -1..1 (CompressS) into one byte, and four bytes into one Int32.
/// </summary>
public static class DataCompressor
{
    const float SQRT2_INV = 0.70710678f;

    public static int Compress(Quaternion q)
    {
        float[] c = { q.x, q.y, q.z, q.w };
        int largest = 0;
        for (int i = 1; i < 4; i++)
        {
            if (Mathf.Abs(c[i]) > Mathf.Abs(c[largest]))
                largest = i;
        }
        // q and -q are the same rotation, so the dropped component is made positive.
        float sign = c[largest] < 0 ? -1f : 1f;
        int packed = largest;
        int shift = 2;
        for (int i = 0; i < 4; i++)
        {
            if (i == largest)
                continue;
            float v = Mathf.Clamp(c[i] * sign, -SQRT2_INV, SQRT2_INV);
            int bits = Mathf.RoundToInt((v + SQRT2_INV) / (2f * SQRT2_INV) * 1023f);
            packed |= bits << shift;
            shift += 10;
        }
        return packed;
    }

    public static Quaternion DecompressQuaternion(int packed)
    {
        int largest = packed & 3;
        float[] c = new float[4];
        float sum = 0f;
        int shift = 2;
        for (int i = 0; i < 4; i++)
        {
            if (i == largest)
                continue;
            int bits = (packed >> shift) & 1023;
            c[i] = bits / 1023f * (2f * SQRT2_INV) - SQRT2_INV;
            sum += c[i] * c[i];
            shift += 10;
        }
        c[largest] = Mathf.Sqrt(Mathf.Max(0f, 1f - sum));
        return new Quaternion(c[0], c[1], c[2], c[3]);
    }

    /// <summary>
    /// 0..1 to 0..255.
    /// </summary>
    public static byte Compress(float value)
    {
        return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }

    public static float DecompressFloat(byte value)
    {
        return value / 255f;
    }

    /// <summary>
    /// -1..1 to 0..254, so 0 stays exact (127).
    /// </summary>
    public static byte CompressS(float value)
    {
        return (byte)Mathf.RoundToInt((Mathf.Clamp(value, -1f, 1f) + 1f) * 127f);
    }

    public static float DecompressSFloat(byte value)
    {
        return value / 127f - 1f;
    }

    public static int MakeInt(byte a, byte b, byte c, byte d)
    {
        return a | (b << 8) | (c << 16) | (d << 24);
    }

    public static void DecodeFromInt(int data, ref byte a, ref byte b, ref byte c, ref byte d)
    {
        a = (byte)(data & 0xFF);
        b = (byte)((data >> 8) & 0xFF);
        c = (byte)((data >> 16) & 0xFF);
        d = (byte)((data >> 24) & 0xFF);
    }
}
