/*
 * Keeps byte copies of APPn segments other than the first APP1, in scan order, so they can be
 * written back unchanged; GetTotalLength sums their sizes.
 */
using System.Collections.Generic;
using DllShare;
using System;

namespace DllExifData
{

    public class CAPP2Data
    {
        public int APP2BufferOffset;
        public List<CBuffer> APP2BufferList = new List<CBuffer>();
        /// <summary>
        /// Each call appends a copy; APP2BufferOffset remembers only the latest segment's start.
        /// </summary>
        public void AddData(CBuffer FileDataBuffer, int Offset, int Size)
        {
            APP2BufferOffset = Offset;
            CBuffer Buffer = new CBuffer(Size);
            Array.Copy(FileDataBuffer.GetBuffer(), Offset, Buffer.GetBuffer(), 0, Size);
            APP2BufferList.Add(Buffer);
        }
        public int GetTotalLength()
        {
            int Ret = 0;
            foreach (CBuffer Buffer in APP2BufferList)
                Ret += Buffer.GetSize();
            return Ret;
        }
    }
}
