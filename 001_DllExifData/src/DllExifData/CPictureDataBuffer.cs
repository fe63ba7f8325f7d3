/*
 * Holds the compressed picture part of a JPEG, from the first table or frame marker through EOI,
 * as a byte copy that is written back unchanged.
 */
using DllShare;
using System;

namespace DllExifData
{
    public class CPictureDataBuffer
    {
        public int PictureDataStart;
        public CBuffer PictureBuffer = new CBuffer(0);
        public void SetPictureData(CBuffer FileDataBuffer, int Offset)
        {
            // Length counts the EOI marker's two bytes: a start of 600 with EOI at 5000 gives
            // 4402. If PictureDataStart is still 0, the copy begins at the start of the file.
            int Length = Offset - PictureDataStart + 2;
            PictureBuffer = new CBuffer(Length);
            Array.Copy(FileDataBuffer.GetBuffer(), PictureDataStart, PictureBuffer.GetBuffer(), 0, Length);
        }
        /// <summary>
        /// Re-encodes the image as JPEG and keeps only its picture part.
        /// </summary>
        public static CPictureDataBuffer GetPictureDataFromImage(System.Drawing.Image Image)
        {
            CFileData FileData = new CFileData();
            FileData.GetFileData(Image);
            return FileData.PictureData;
        }
        public int GetTotalLength()
        {
            if (PictureBuffer != null)
                return PictureBuffer.GetSize();
            return 0;
        }
    }
}
