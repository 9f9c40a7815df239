/*
 * Parses a hex string into bytes by reading two characters per byte, e.g. "0AFF" gives {0x0A,
 * 0xFF}.
 */
using System;
using UnityEngine;

public static class BitsExtension
{
    public static byte[] ConvertToByteArray(this string hex)
    {
		int hexSize = hex.Length;
        byte[] bytes = new byte[hexSize / 2];
        for (int i = 0; i < hexSize; i += 2)
        {
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }
        return bytes;
	}
}
