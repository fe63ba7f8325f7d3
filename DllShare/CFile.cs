/*
 * Static file helpers: read a whole file into a CBuffer, and check a file name's extension for
 * JPEG.
 */
using System.IO;

namespace DllShare
{
    public class CFile
    {
        /// <summary>
        /// ファイルの全データ。読めない場合は null
        /// </summary>
        public static CBuffer GetFileData(string FileName)
        {
            // Any exception, such as a missing file or denied access, becomes null, so callers
            // check for null instead of catching.
            try
            {
                CBuffer Ret = new CBuffer(0);
                Ret.SetBuffer(File.ReadAllBytes(FileName));
                return Ret;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 拡張子が JPG (JPEG) のファイルか
        /// </summary>
        public static bool CheckJPGFile(string FileName)
        {
            // ToUpper makes the match case-insensitive, so .jpg and .Jpeg both pass; a name
            // without an extension gives "" and false.
            string Ext = Path.GetExtension(FileName).ToUpper();
            return Ext == ".JPG" || Ext == ".JPEG";
        }
    }
}
