/*
 * Holds a wallpaper-sized Bitmap; CViewData creates a blank one of the given size, and
 * GetBitMapDataAll encodes it as BMP into a new memory stream.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DllPicture
{
    /// <summary>
    /// 壁紙の大きさの画像
    /// </summary>
    public class CDIBData
    {
        public Bitmap Bitmap;

        /// <summary>
        /// 画像全体の BMP データ (Image.FromStream で読める)
        /// </summary>
        public Stream GetBitMapDataAll()
        {
            MemoryStream Stream = new MemoryStream();
            this.Bitmap.Save(Stream, ImageFormat.Bmp);
            // Rewinds after Save, which leaves the position at the end; without this, reading
            // would start at the end and find nothing.
            Stream.Position = 0;
            return Stream;
        }
    }

    public class CViewData : CDIBData
    {
        public CViewData(Size Size)
        {
            this.Bitmap = new Bitmap(Size.Width, Size.Height);
        }
    }
}
