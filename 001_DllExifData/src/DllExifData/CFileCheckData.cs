/*
 * Gathers a quick summary of a JPEG file (camera model, capture time, orientation and GPS tags)
 * without parsing the whole file. It scans markers only up to the first APP1 segment, then hands
 * that segment to CLightAPP1Data.GetCheckData, which fills this object's fields.
 */
using DllShare;
using System;
using System.Collections.Generic;

namespace DllExifData
{
    public class CFileCheckData
    {
        public CFileCheckData() { }
        public CFileCheckData(string FileName)
        {  //JPGデータ判定
            CBuffer FileDataBuffer = CFile.GetFileData(FileName);
            if (FileDataBuffer != null)
            {
                FileDataBuffer.SetReadPointer(0);

                CLightAPP1Data CheckAPP1 = new CLightAPP1Data();
                int ReadOffset = 0;
                // Standalone markers and fill bytes take two bytes, other markers are skipped by
                // their length field plus 2, and a non-0xFF byte advances one; the loop stops once
                // an APP1 is captured.
                while (ReadOffset < FileDataBuffer.GetSize())
                {
                    int MarkerSize = 1;
                    if (FileDataBuffer.GetDataAt(ReadOffset) == 0xff)
                    {
                        byte Marker = FileDataBuffer.GetDataAt(ReadOffset + 1);
                        MarkerSize = 2;
                        switch (Marker)
                        {
                            case 0xFF:  //JPEGマーカー
                            case 0x00:
                            case 0xd8:
                            case 0xd9:
                                break;
                            default:
                                FileDataBuffer.SetReadPointer(ReadOffset + 2);
                                MarkerSize = FileDataBuffer.GetDataUShortE() + 2;

                                if (Marker == 0xe1)  //APP1
                                {
                                    if (CheckAPP1.Setuped == false)
                                    {
                                        CheckAPP1.Setuped = true;
                                        CheckAPP1.SetBuffer(FileDataBuffer, ReadOffset, MarkerSize);
                                    }
                                }
                                break;
                        }
                        if (CheckAPP1.Setuped == true)
                            break;
                    }
                    ReadOffset = ReadOffset + MarkerSize;
                }
                // This runs even when no APP1 was found; the empty buffer then fails the header
                // check and JPG stays false.
                CheckAPP1.GetCheckData(this);
            }
        }
        public string FullFileName;
        public string CameraName = "";
        public DateTime Date;
        public long FileSize;
        public bool EnableTimeTag = false;
        public bool Thumbnail;
        public uint Rotate;
        public bool JPG;
        /// <summary>
        /// Stays null unless a GPS tag 1 to 4 is found.
        /// </summary>
        public List<CTagData> GpsTagList;
    }
}
