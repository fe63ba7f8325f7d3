/*
 * Keeps a byte slice of a file buffer as picture data, either copied directly from a file buffer
 * or taken from the result of CFileData parsing an Image.
 */
using System;
using DllShare;
using System.Drawing;

namespace DllExifData
{
    public class CPictureData
    {
        public CBuffer PictureBuffer { get; set; } = new CBuffer(0);
        public int PictureDataStart { get; set; }

        public void SetPictureData(CBuffer FileDataBuffer, int Offset)
        {
            // PictureDataStart must be set first; the slice runs through Offset + 1, e.g. start 10
            // and Offset 19 copy 11 bytes, indices 10 to 20.
            int Length = Offset - PictureDataStart + 2;

            this.PictureBuffer = new CBuffer(Length);
            Array.Copy(FileDataBuffer.GetBuffer(), PictureDataStart, this.PictureBuffer.GetBuffer(), 0, Length);
        }

        public static CPictureData GetPictureDataFromImage(Image Image)
        {
            var FileData = new CFileData();

            FileData.GetFileData(Image);

            return new CPictureData { PictureBuffer = FileData.PictureData.PictureBuffer, PictureDataStart = FileData.PictureData.PictureDataStart };
        }

        public int GetTotalLength()
        {
            // A null buffer counts as zero length.
            if (this.PictureBuffer != null) return this.PictureBuffer.GetSize();
            else return 0;
        }

    }
}
