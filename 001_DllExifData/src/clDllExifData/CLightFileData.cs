using DllShare;
using System;
using System.Collections.Generic;

namespace DllExifData
{
    /// <summary>
    /// Reads a whole image file and takes the camera model, orientation and original shot time from
    /// its first APP1 segment.
    /// </summary>
    public class CLightFileData
    {
        public CBuffer              FileDataBuffer;
        public CLightAPP1Data       APP1Data;

        /// <summary>
        /// Returns null when the file cannot be read. Otherwise it returns the check data, whose
        /// Enable flag tells whether all three fields were found.
        /// </summary>
        public static CFileCheckData GeCheckData(String FileName)
        {
            CLightFileData  LightFileData = new CLightFileData();

            if (LightFileData.GetFileData(FileName) == true)
            {
                return LightFileData.GetFNCDData();
            }

            return null;
        }

        public bool GetFileData(String FileName)
        {
            try
            {
                // Any exception here, such as a missing or locked file, becomes a false return.
                using (System.IO.FileStream Fs = new System.IO.FileStream(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // The buffer is sized to the whole file, so memory use grows with file size.
                    FileDataBuffer = new CBuffer((int)Fs.Length);
                    Int32 iSize = Fs.Read(FileDataBuffer.GetBuffer(), 0, (int)Fs.Length);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public CFileCheckData GetFNCDData()
        {
            CFileCheckData  FNCD = new CFileCheckData();

            if (FileDataBuffer != null)
            {
                FileDataBuffer.SetReadPointer(0);

                // APP1 データの取得、セットアップ
                APP1Data = new CLightAPP1Data();

                // Scans for 0xFF markers and jumps over whole segments. The scan stops at the
                // first APP1.
                for (int iNum = 0; iNum < FileDataBuffer.GetSize(); iNum++)
                {
                    // ヘッダ取得
                    //  0:0xFF
                    //  1:TAG

                    if (FileDataBuffer.GetDataAt(iNum) == 0xff)
                    {
                        Byte bTag = FileDataBuffer.GetDataAt(iNum + 1);

                        int iOffset = 2;

                        // Fill bytes, stuffed zero bytes, SOI and EOI carry no length field, so
                        // the step stays at 2.
                        if (bTag != 0xff
                         && bTag != 0x00
                         && bTag != 0xd8        // Start of Image
                         && bTag != 0xd9)       // End of Image
                        {
                            FileDataBuffer.SetReadPointer(iNum + 2);
                            // The length field counts itself but not the two marker bytes, so a
                            // length of 16 gives iOffset 18.
                            iOffset = FileDataBuffer.GetDataUShortE() + 2;

                            if (bTag == 0xe1)   // Application Segment
                            {
                                // Only the first APP1 segment is used, and the break ends the scan
                                // there.
                                if (APP1Data.Setuped == false)
                                {
                                    APP1Data.Setuped = true;
                                    APP1Data.SetBuffer(FileDataBuffer, iNum, iOffset);
                                    break;
                                }
                            }
                        }

                        // One less because the loop adds one: with iOffset 18 the next byte looked
                        // at is iNum + 18.
                        iNum += (iOffset - 1);
                    }
                }

                // データセット
                List<CTagData> oTagDataList = APP1Data.GetFileData();

                bool bCamNameSet = false;
                bool bRotateSet = false;
                bool bDateSet = false;

                foreach (CTagData oTagData in oTagDataList)
                {
                    switch (oTagData.Tag)
                    {
                        case TagID.Model:                       // カメラ機種
                            // Trim() leaves '\0' alone because it is not white space. The second
                            // Trim strips the NUL padding.
                            FNCD.CameraName = oTagData.GetContentString().Trim().Trim('\0');
                            bCamNameSet = true;
                            break;

                        case TagID.Orientation:                 // 方向
                            // Orientation is read from Offset, not from the content string.
                            FNCD.Rotate = oTagData.Offset;
                            bRotateSet = true;
                            break;

                        case TagID.DateTimeOriginal:            // 撮影日時：オリジナル画像生成日時
                            FNCD.Date = SetDateTime(oTagData.GetContentString());
                            bDateSet = true;
                            break;
                    }

                    // Enable stays false unless model, orientation and date all appear. Any fields
                    // that were found are still returned.
                    if (bCamNameSet == true && bRotateSet == true && bDateSet == true)
                    {
                        FNCD.Enable = true;
                        break;
                    }
                }


                return FNCD;
            }

            // Reached only when no file data was loaded.
            return null;
        }

        /// <summary>
        /// Reads fixed positions 0, 5, 8, 11, 14 and 17 of "YYYY:MM:DD HH:MM:SS". A string shorter
        /// than 19 characters, or a part out of range such as month 0, returns DateTime.MinValue.
        /// </summary>
        private DateTime SetDateTime(string st)
        {
            /*
            2012:09:22 03:22:08形式で返却される
                年:西暦4桁
                月:0付き２桁
                日：0付き２桁
                時：0付き２桁
                分：0付き２桁
                秒：0付き２桁
                年月日の区切り文字：:(コロン)
                年月日と時分秒の区切り文字： (スペース)
            */

            try
            {
                int iY = CFunction.ObjectToInt(st.Substring(0, 4));
                int iM = CFunction.ObjectToInt(st.Substring(5, 2));
                int iD = CFunction.ObjectToInt(st.Substring(8, 2));
                int iHour = CFunction.ObjectToInt(st.Substring(11, 2));
                int iMin = CFunction.ObjectToInt(st.Substring(14, 2));
                int iSec = CFunction.ObjectToInt(st.Substring(17, 2));

                DateTime Dt = new DateTime(iY, iM, iD, iHour, iMin, iSec);

                return Dt;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

    }
}
