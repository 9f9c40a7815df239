/*
 * Packs values into a growable byte list at arbitrary bit offsets and reads them back. The indexed
 * methods take an explicit bit index. The moving-pointer methods call them at the shared pointer
 * and then advance it by the bits used, so values written in a sequence come back when read in the
 * same sequence after ResetPointer. Floats go through their 32-bit pattern and the bit-level
 * WriteBits/ReadBits, while byte arrays first round the position up to a byte boundary. Only
 * writes grow the list; reads never extend it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IOBits
{
    /// <summary>
    /// Position in bits, not bytes, shared by all moving-pointer methods; GetByteIndex divides it
    /// by 8 and rounds down.
    /// </summary>
    private int pointer;
    /// <summary>
    /// End of the furthest bit any write reached. It can be smaller than the list's capacity in
    /// bits, e.g. writing 3 bits at bit 0 gives 3 while GetTotalBytes gives 1.
    /// </summary>
    private int writtenBits;
    private List<byte> bytes = new List<byte>();

    #region core
    public IOBits()
    {
        bytes = new List<byte>();
        pointer = 0;
    }

    public IOBits(byte[] bytes)
    {
        // The list constructor copies the array, so later changes to the caller's array do not
        // reach this instance.
        this.bytes = new List<byte>(bytes);
        pointer = 0;
    }

    public byte[] ToBytes()
    {
        return bytes.ToArray();
    }

    public static IOBits FromBytes(byte[] bytes)
    {
        IOBits result = new IOBits();
        result.bytes.AddRange(bytes);
        return result;
    }

    public void SetCurrentPointer(int bitIndex)
    {
        this.pointer = bitIndex;
    }

    public void ResetPointer()
    {
        pointer = 0;
    }

    public int GetBitIndex()
    {
        return pointer;
    }

    public int GetByteIndex()
    {
        return pointer / 8;
    }

    public int GetTotalBits()
    {
        return writtenBits;
    }

    public int GetTotalBytes()
    {
        return bytes.Count;
    }

    private void SetBit(int byteIndex, int bitPosition, bool state)
    {
        bytes[byteIndex] = bytes[byteIndex].setBit(bitPosition, state);
    }

    private bool GetBit(int byteIndex, int bitPosition)
    {
        return bytes[byteIndex].getBit(bitPosition);
    }
    #endregion

    #region moving pointer ops
    public void WriteFloat(float valueToWrite)
    {
        WriteFloat(pointer, valueToWrite);
        pointer += 32; //float takes 4 bytes
    }

    public float ReadFloat()
    {
        float result = ReadFloat(pointer);
        pointer += 32;
        return result;
    }

    /// <summary>
    /// Stores positions 0 to bitsToWrite-1 of the value as getBit indexes them; a matching ReadBits
    /// must use the same count.
    /// </summary>
    public void WriteBits(byte bitsToWrite, int valueToWrite)
    {
        WriteBits(pointer, bitsToWrite, valueToWrite);
        pointer += bitsToWrite;
    }

    public int ReadBits(byte bitsToRead)
    {
        int result = ReadBits(pointer, bitsToRead);
        pointer += bitsToRead;
        return result;
    }

    public void WriteBytes(byte[] bytesToWrite)
    {
        // Moves the pointer onto a byte boundary before whole-byte access, e.g. 1 and 5 become 8 and
        // 8 stays 8.
        pointer = (int)(Mathf.Ceil(pointer / 8f) * 8);
        WriteBytes(pointer, bytesToWrite);
        pointer += bytesToWrite.Length * 8;
    }

    public byte[] ReadBytes(int bytesToRead)
    {
        // Rounds the same way as WriteBytes, so a read sequence lands on the bytes its matching
        // write used.
        pointer = (int)(Mathf.Ceil(pointer / 8f) * 8);
        var result = ReadBytes(pointer, bytesToRead);
        pointer += bytesToRead * 8;
        return result;
    }
    #endregion

    #region indexed ops


    public void WriteFloat(int fromBitIndex, float valueToWrite)
    {
        // Takes the float's four bytes as an int so the bit writer stores its exact pattern;
        // BitConverter uses the same byte order both ways, so ReadFloat reverses this.
        var valueAsInt = BitConverter.ToInt32(BitConverter.GetBytes(valueToWrite), 0);
        WriteBits(fromBitIndex, 32, valueAsInt);
    }

    public float ReadFloat(int fromBitIndex)
    {
        // ReadBits returns the 32 stored bits as an int, and converting that int's bytes back
        // gives the original float.
        return BitConverter.ToSingle(BitConverter.GetBytes(ReadBits(fromBitIndex, 32)), 0);
    }

    public void WriteBits(int fromBitIndex, byte bitsToWrite, int valueToWrite)
    {
        //make sure we have enough bytes to write the content
        var bytesRequired = (fromBitIndex + bitsToWrite + 7) / 8;
        // The byte count rounds up, e.g. 5 bits at bit 6 end at bit 11 and need (6+5+7)/8 = 2
        // bytes. New bytes are appended as zero.
        while (bytesRequired > bytes.Count)
            bytes.Add(0); //add extra bytes to make enough

        //starting position
        var currentByteIndex = fromBitIndex / 8;
        // Offset inside the start byte, e.g. bit 13 gives byte 1, offset 5.
        var currentBitIndex = fromBitIndex - currentByteIndex * 8;
        for (var i = 0; i < bitsToWrite; i++)
        {
            // Bit i of the value goes to the next position in order and moves into the following
            // byte after offset 7; ReadBits walks the same path, so the two mirror each other.
            SetBit(currentByteIndex, currentBitIndex, valueToWrite.getBit(i));
            currentBitIndex++;
            if (currentBitIndex == 8)
            {
                currentByteIndex++;
                currentBitIndex = 0;
            }
        }

        //track total bits written
        writtenBits = writtenBits.max(fromBitIndex + bitsToWrite);
    }

    public int ReadBits(int fromBitIndex, byte bitsToRead)
    {
        // Starts at zero; each step sets position i from the stream, walking bytes the same way
        // WriteBits does.
        int value = 0;

        var currentByteIndex = fromBitIndex / 8;
        var currentBitIndex = fromBitIndex - currentByteIndex * 8;

        for (var i = 0; i < bitsToRead; i++)
        {
            value = value.setBit(i, GetBit(currentByteIndex, currentBitIndex));
            currentBitIndex++;
            if (currentBitIndex == 8)
            {
                currentByteIndex++;
                currentBitIndex = 0;
            }
        }
        return value;
    }

    public byte[] ReadBytes(int fromBitIndex, int bytesToRead)
    {
        //starting position
        int currentByteIndex = (int)(Mathf.Ceil(fromBitIndex / 8f));
        // GetRange throws when the requested bytes run past the end of the list.
        return bytes.GetRange(currentByteIndex, bytesToRead).ToArray();
    }

    /// <summary>
    /// Overwrites whole bytes; the list grows to cover index start + length - 1.
    /// </summary>
    public void WriteBytes(int fromBitIndex, byte[] bytesToWrite)
    {
        //starting position
        int currentByteIndex = (int)(Mathf.Ceil(fromBitIndex / 8f));

        // Index of the last byte touched, e.g. 3 bytes at byte 2 reach index 4, so the list grows
        // to 5 bytes and writtenBits becomes at least 40.
        int byteToBeWrittenTo = currentByteIndex + bytesToWrite.Length - 1;
        while (byteToBeWrittenTo >= bytes.Count)
            bytes.Add(0); //add extra bytes to make enough

        writtenBits = writtenBits.max(byteToBeWrittenTo * 8 + 8);
        for (var i = 0; i < bytesToWrite.Length; i++)
        {
            bytes[currentByteIndex + i] = bytesToWrite[i];
        }
    }
    #endregion
}
