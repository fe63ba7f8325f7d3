/*
 * Keeps the bytes of a file buffer from a recorded offset to its end, and reports how many there
 * are. SetOtherDataStart must run before SetOtherData, because the copy happens only when that
 * offset is above zero.
 */
using DllShare;
using System;

namespace DllExifData
{
    public class COtherData
    {
        public           int             OtherDataStart = 0;
        public           CBuffer         OtherBuffer    = new CBuffer(0);

        public void SetOtherDataStart(int Offset)
        {
            OtherDataStart = Offset;
        }

        public void SetOtherData(CBuffer FileDataBuffer)
        {
            if (OtherDataStart > 0)
            {
                // A 1000-byte buffer with a start of 600 gives a Size of 400.
                int Size = FileDataBuffer.GetSize() - OtherDataStart;
                OtherBuffer = new CBuffer(Size);
                Array.Copy(FileDataBuffer.GetBuffer(), OtherDataStart, OtherBuffer.GetBuffer(), 0, Size);
            }
        }

        public int GetTotalLength()
        {
            if (OtherBuffer != null)
            {
                return OtherBuffer.GetSize();
            }

            return 0;
        }
    }
}
