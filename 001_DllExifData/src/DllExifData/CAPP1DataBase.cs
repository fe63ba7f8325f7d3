/*
 * Shared base for the full and the light APP1 readers. It keeps a private copy of the APP1
 * segment, checks its Exif and TIFF header to learn the byte order, and reads 12-byte IFD entries
 * at the buffer's read pointer. SetBuffer must come first and GetFileDataBase next, since the
 * entry readers rely on the read pointer and the LittleEndian value it leaves behind.
 */
using DllShare;
using System;
namespace DllExifData
{
    public class CAPP1DataBase
    {
        /// <summary>
        /// Marks that a segment was loaded; both file scanners use it to keep only the first APP1.
        /// </summary>
        public bool Setuped;
        public int APP1BufferOffset;
        public bool LittleEndian;
        /// <summary>
        /// Bytes from the segment start to the TIFF header: marker 2, length 2, Exif signature 4,
        /// padding 2.
        /// </summary>
        public const int TIFFOffset = 10;
        public CBuffer APP1Buffer = new CBuffer(0);

        internal void SetBuffer(CBuffer FileDataBuffer, int Offset, int Size)
        {
            APP1BufferOffset = Offset;
            APP1Buffer = new CBuffer(Size);
            Array.Copy(FileDataBuffer.GetBuffer(), APP1BufferOffset, APP1Buffer.GetBuffer(), 0, Size);
        }
        #region ファイルデータ取得
        /// <summary>
        /// Returns false, without throwing, on any mismatch or read error; on success the read
        /// pointer sits on the IFD0 offset at byte 14.
        /// </summary>
        internal bool GetFileDataBase()
        {
            try
            {
                if (APP1Buffer == null)
                    return false;
                if (APP1Buffer.GetSize() == 0)
                    return false;
                APP1Buffer.SetReadPointer(0);
                ushort m = APP1Buffer.GetDataUShortE();
                if (m != 0xFFE1)
                    return false;
                ushort Size = APP1Buffer.GetDataUShortE();
                string Exif = APP1Buffer.GetNextString(4);
                if (Exif != "Exif")
                    return false;
                ushort Ret = APP1Buffer.GetDataUShortE();
                if (Ret != 0)
                    return false;
                ushort ByteData = APP1Buffer.GetDataUShortE();
                if (ByteData == 0x4949)
                    LittleEndian = true;
                else if (ByteData == 0x4d4d)
                    LittleEndian = false;
                else
                    return false;
                Ret = APP1Buffer.GetDataUShort(LittleEndian);
                if (Ret != 0x2a)
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the tag, type, count and 4-byte value-or-offset field of one entry; BufferAddress
        /// records where the entry starts.
        /// </summary>
        internal CTagData GetTagBase()
        {
            CTagData Tag = new CTagData();
            Tag.BufferAddress = APP1Buffer.GetReadPointer();
            Tag.Tag = APP1Buffer.GetDataUShort(LittleEndian);
            Tag.Type = APP1Buffer.GetDataUShort(LittleEndian);
            Tag.Number = APP1Buffer.GetDataUInt(LittleEndian);
            Tag.SetOffset(APP1Buffer, LittleEndian);
            return Tag;
        }
        internal CTagData GetTagData()
        {
            CTagData Tag = GetTagBase();
            Tag.GetTagData(this);
            return Tag;
        }
        #endregion
    }
}
