/*
 * Console example that reads one JPEG with CFileData and prints the camera name, the date and
 * time, every tag as name and value, the thumbnail size when one exists, and the GPS position.
 */
using System;
using DllExifData;

namespace ExifExample
{
    /// <summary>
    /// mono ExifExample.exe photo.jpg : カメラ名、撮影日時、全タグ (名前: 値)、GPS 位置を表示する
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            CFileData FileData = new CFileData();
            // The path must be passed as the first argument; without one, args[0] throws.
            FileData.GetFileData(args[0]);
            Console.WriteLine("カメラ: " + FileData.GetCameraName());
            Console.WriteLine("撮影日時: " + FileData.GetDateTime().ToString("yyyy/MM/dd HH:mm:ss"));
            foreach (CTagData TagData in FileData.GetAllTagData(true))
                Console.WriteLine(TagData.GetName() + ": " + TagData.GetContentString());
            if (FileData.APP1Data.Thumbnail)
                Console.WriteLine("サムネイル: " + FileData.APP1Data.ThumbnailData.Length + " bytes");
            string Position = CTagData.GetGoogleMapPosition(FileData.GetGpsTagsData(false));
            // The GPS line is printed only when a position string was returned.
            if (Position != null)
                Console.WriteLine("GPS: " + Position);
        }
    }
}
