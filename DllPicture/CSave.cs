/*
 * SaveFile gathers the static view size and background color of CMultiPicture and the given
 * instance's picture and text lists into one CSave, then writes it with XmlSerializer; the public
 * fields are what gets saved.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace DllPicture
{
    /// <summary>
    /// 壁紙の編集用データ (.WPD): 壁紙サイズ、背景色、画像 (ファイル、位置、大きさ) とテキストを XML で保存する。
    /// CMultiPicture.OpenFile が読み戻す。
    /// </summary>
    public class CSave
    {
        public Size ViewSize;
        public int BackColor;
        public List<CPictureObject> PictureObject;
        public List<CPictureObject> TextObject;

        public static void SaveFile(CMultiPicture MultiPicture, string FileName)
        {
            CSave Save = new CSave
            {
                ViewSize = CMultiPicture.ViewSize,
                BackColor = CMultiPicture.ViewDIBBackColor.ToArgb(),
                PictureObject = MultiPicture.PictureObject,
                TextObject = MultiPicture.TextObject
            };
            // FileMode.Create overwrites an existing file; a failure to open or write throws to
            // the caller.
            using (FileStream Stream = new FileStream(FileName, FileMode.Create))
            {
                new XmlSerializer(typeof(CSave)).Serialize(Stream, Save);
            }
        }
    }
}
