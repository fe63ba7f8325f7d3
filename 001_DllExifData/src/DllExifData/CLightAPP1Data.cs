/*
 * Reads only what a file list needs from an Exif segment. It walks IFD0 for the camera model,
 * orientation and the Exif and GPS pointers, then the Exif IFD for the capture time and the GPS
 * IFD for tags 1 to 4, writing each result straight into a CFileCheckData. Unlike CAPP1Data it
 * keeps no tag lists and never reads IFD1.
 */
using System;
using System.Collections.Generic;
using DllShare;

namespace DllExifData
{
    public class CLightAPP1Data : CAPP1DataBase
    {
        internal void GetCheckData(CFileCheckData CheckData)
        {
            if (GetFileDataBase() == true)
            {
                // JPG is set as soon as the APP1 header is valid, even if no IFD follows.
                CheckData.JPG = true;
                List<CTagData> TagList = new List<CTagData>();
                uint ExifOffset = 0;
                uint GpsOffset = 0;
                uint IFD0Offset = APP1Buffer.GetDataUInt(LittleEndian);
                if (IFD0Offset != 0)
                {
                    APP1Buffer.SetReadPointer(TIFFOffset + (int)IFD0Offset);
                    int TagNum = APP1Buffer.GetDataUShort(LittleEndian);
                    for (int f = 0; f < TagNum; f++)
                    {
                        CTagData Tag = GetTagData();
                        // The two Trim calls remove whitespace and then the NUL padding at the
                        // ends of the ASCII value.
                        if (Tag.Tag == 0x110)  //カメラ名取得
                            CheckData.CameraName = Tag.GetContentString().Trim().Trim((char)0);
                        else if (Tag.Tag == 0x112)
                            CheckData.Rotate = Tag.Offset;
                        else if (Tag.Tag == 0x8769) //Exif取得
                            ExifOffset = Tag.Offset;
                        else if (Tag.Tag == 0x8825) //Gps取得
                            GpsOffset = Tag.Offset;
                    }

                    //Exif データ取得
                    if (ExifOffset != 0)
                    {
                        APP1Buffer.SetReadPointer(TIFFOffset + (int)ExifOffset);
                        int tagNu = APP1Buffer.GetDataUShort(LittleEndian);
                        for (int f = 0; f < tagNu; f++)
                        {
                            CTagData Tag = GetTagData();
                            // EnableTimeTag is set whenever the tag exists, even when SetDateTime
                            // falls back to DateTime.MinValue.
                            if (Tag.Tag == 0x9003)            //撮影日時
                            {
                                CheckData.Date = SetDateTime(Tag.GetContentString());
                                CheckData.EnableTimeTag = true;
                            }
                        }
                    }

                    //Gpsデータ取得
                    if (GpsOffset != 0)
                    {
                        APP1Buffer.SetReadPointer(TIFFOffset + (int)GpsOffset);
                        int tagNu = APP1Buffer.GetDataUShort(LittleEndian);
                        for (int f = 0; f < tagNu; f++)
                        {
                            CTagData Tag = GetTagData();
                            if (Tag.Tag >= 1 && Tag.Tag <= 4)
                            {
                                TagList.Add(Tag);
                                // Assigned inside the loop, so the field stays null when no
                                // matching GPS tag exists.
                                CheckData.GpsTagList = TagList;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Parses the Exif text layout YYYY:MM:DD HH:MM:SS by the fixed positions 0, 5, 8, 11, 14
        /// and 17, ignoring the separators. A too-short string, or values that DateTime rejects,
        /// throw and return DateTime.MinValue.
        /// </summary>
        private DateTime SetDateTime(string st)
        {
            try
            {
                int Year = CFunction.ObjectToInt(st.Substring(0, 4));
                int Mons = CFunction.ObjectToInt(st.Substring(5, 2));
                int Day = CFunction.ObjectToInt(st.Substring(8, 2));
                int Hours = CFunction.ObjectToInt(st.Substring(11, 2));
                int Mins = CFunction.ObjectToInt(st.Substring(14, 2));
                int Sec = CFunction.ObjectToInt(st.Substring(17, 2));
                DateTime Ret = new DateTime(Year, Mons, Day, Hours, Mins, Sec);
                return Ret;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
    }
}
