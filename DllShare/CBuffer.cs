/*
 * Byte buffer with separate read and write positions, used to parse and build binary data such as
 * Exif: each Get call reads at ReadPointer and advances it, and each Set call writes at
 * WritePointer and advances it. Nothing checks bounds and the buffer never grows on its own, so
 * reading or writing past the end throws; call Resize first to make room.
 */
using System;
using System.Text;

namespace DllShare
{
    /// <summary>
    /// 読み出し位置と書き込み位置を持つバイトバッファ。配列の長さが常にサイズとなる。
    /// 末尾が E のものはビッグエンディアン、bool 引数はリトルエンディアンの指定。
    /// </summary>
    public class CBuffer
    {
        /// <summary>
        /// GetBuffer and SetBuffer pass this array itself, not a copy, so changes made through
        /// either side are seen by both.
        /// </summary>
        private byte[] Buffer;
        private int ReadPointer;
        private int WritePointer;

        public CBuffer(int Size)
        {
            Buffer = new byte[Size];
        }
        public byte[] GetBuffer()
        {
            return Buffer;
        }
        public int GetSize()
        {
            return Buffer.Length;
        }
        public void SetBuffer(byte[] Data)
        {
            Buffer = Data;
            // Both pointers restart at 0 for the new data.
            ReadPointer = 0;
            WritePointer = 0;
        }
        public void Resize(int Size)
        {
            // Keeps existing bytes up to the new length, fills any new space with zeros, and
            // leaves both pointers unchanged.
            Array.Resize(ref Buffer, Size);
        }
        public byte GetDataAt(int Address)
        {
            return Buffer[Address];
        }

        #region 読み出し
        public void SetReadPointer(int Pointer)
        {
            ReadPointer = Pointer;
        }
        public int GetReadPointer()
        {
            return ReadPointer;
        }
        public void AddReadPointer(int Count)
        {
            ReadPointer += Count;
        }
        private ulong GetData(int Count, bool LittleEndian)
        {
            ulong Ret = 0;
            // Example with bytes 12 34 and Count 2: little-endian gives 0x3412 and big-endian
            // gives 0x1234. The pointer advances only after all bytes are read, so an out-of-range
            // read throws and leaves it where it was.
            for (int f = 0; f < Count; f++)
                Ret |= (ulong)Buffer[ReadPointer + f] << (8 * (LittleEndian ? f : Count - 1 - f));
            ReadPointer += Count;
            return Ret;
        }
        public byte GetDataByte()
        {
            return (byte)GetData(1, false);
        }
        public ushort GetDataUShortE()
        {
            return (ushort)GetData(2, false);
        }
        public ushort GetDataUShort(bool LittleEndian)
        {
            return (ushort)GetData(2, LittleEndian);
        }
        public uint GetDataUInt(bool LittleEndian)
        {
            return (uint)GetData(4, LittleEndian);
        }
        public int GetDataInt(bool LittleEndian)
        {
            // The cast keeps the low 32 bits, so bytes FF FF FF FF read as -1 in an unchecked
            // context.
            return (int)GetData(4, LittleEndian);
        }
        /// <summary>
        /// ASCII 文字列 (Exif 識別子など)
        /// </summary>
        public string GetNextString(int Length)
        {
            string Ret = Encoding.ASCII.GetString(Buffer, ReadPointer, Length);
            ReadPointer += Length;
            return Ret;
        }
        /// <summary>
        /// 既定のエンコードの文字列。バッファの残りを超える長さは残りまでとする。
        /// </summary>
        public string GetNextStringX(int Length)
        {
            // Example: with length 10, pointer 8 and Length 5, 2 bytes are read and the pointer
            // ends at 10; a negative Length reads nothing.
            Length = Math.Max(0, Math.Min(Length, Buffer.Length - ReadPointer));
            string Ret = Encoding.Default.GetString(Buffer, ReadPointer, Length);
            ReadPointer += Length;
            return Ret;
        }
        /// <summary>
        /// 16進表示 ("30 32 33 30")
        /// </summary>
        public string GetNextHexString(int Length)
        {
            Length = Math.Max(0, Math.Min(Length, Buffer.Length - ReadPointer));
            // BitConverter gives "30-32-33-30", and the dashes become spaces; a clamped length of
            // 0 gives an empty string.
            string Ret = BitConverter.ToString(Buffer, ReadPointer, Length).Replace('-', ' ');
            ReadPointer += Length;
            return Ret;
        }
        #endregion

        #region 書き込み
        public void SetWritePointer(int Pointer)
        {
            WritePointer = Pointer;
        }
        public int GetWritePointer()
        {
            return WritePointer;
        }
        private void SetData(ulong Value, int Count, bool LittleEndian)
        {
            for (int f = 0; f < Count; f++)
                Buffer[WritePointer + f] = (byte)(Value >> (8 * (LittleEndian ? f : Count - 1 - f)));
            WritePointer += Count;
        }
        public void SetData(CBuffer Data)
        {
            SetData(Data.GetBuffer());
        }
        public void SetData(byte[] Data)
        {
            Array.Copy(Data, 0, Buffer, WritePointer, Data.Length);
            WritePointer += Data.Length;
        }
        public void SetData(CBuffer Data, int Offset, int Length)
        {
            Array.Copy(Data.GetBuffer(), Offset, Buffer, WritePointer, Length);
            WritePointer += Length;
        }
        public void SetDataByte(byte Value)
        {
            SetData(Value, 1, false);
        }
        public void SetDataUShortE(ushort Value)
        {
            SetData(Value, 2, false);
        }
        public void SetDataUShort(ushort Value, bool LittleEndian)
        {
            SetData(Value, 2, LittleEndian);
        }
        public void SetDataUInt(uint Value, bool LittleEndian)
        {
            SetData(Value, 4, LittleEndian);
        }
        public void SetDataInt(int Value, bool LittleEndian)
        {
            // The uint cast keeps the two's-complement bits, so -1 is written as FF FF FF FF.
            SetData((uint)Value, 4, LittleEndian);
        }
        #endregion
    }
}
