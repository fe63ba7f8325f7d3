/*
 * Describes one picture or text placed on the wallpaper, with its position and text style; CSave
 * writes lists of these to XML.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace DllPicture
{
    public enum OBJECT_TYPE
    {
        PICTUREOBJECT,
        TEXTOBJECT
    }

    /// <summary>
    /// 壁紙の上の画像またはテキスト。位置と大きさは壁紙の座標。
    /// </summary>
    public class CPictureObject
    {
        public OBJECT_TYPE Type;
        public string Name;                 // 画像はファイル名、テキストは文字列
        public Point Point1;                // 画像は左上、テキストは中心
        public Size Size;                   // 画像の大きさ
        public string LabelFontFamily = FontFamily.GenericSansSerif.Name;
        public float LabelSize = 48;
        /// <summary>
        /// Colors are kept as Win32 integers, which hold only red, green and blue, so they
        /// serialize as plain numbers.
        /// </summary>
        public int LabelLineColor = ColorTranslator.ToWin32(Color.White);
        public int LabelBkColor = ColorTranslator.ToWin32(Color.Black);
        public bool LabelVertical;
        public bool LabelBordering = true;  // 背景色で縁取り
        /// <summary>
        /// The loaded Image is left out of the XML; only Name records which picture it was.
        /// </summary>
        [XmlIgnore]
        public Image Image;
    }
}
