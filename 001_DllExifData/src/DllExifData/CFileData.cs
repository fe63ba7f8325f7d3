/*
 * Splits a whole JPEG into the parts this library edits and writes back: the first APP1 (Exif)
 * segment, other APPn segments kept as raw bytes, and the compressed picture from its first table
 * or frame marker through EOI. GetFileData loads bytes from a file or a re-encoded image, scans
 * the markers into MarkerList and those parts, then parses APP1. WriteFile applies the standard
 * settings to the tags, reassembles SOI, APP1, the kept segments and the picture into one buffer,
 * and saves it. Date, camera and GPS queries pass through to APP1Data and return defaults when it
 * is null.
 */
using DllShare;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DllExifData
{
    public class CFileData
    {
        public bool NoPictureView;
        public bool FileChange = false;
        public bool SetPicture = false;
        public int FileLength;
        /// <summary>
        /// 1 when the file starts with SOI then APP1, 2 when SOI then APP0; otherwise it keeps its
        /// previous value, 0 for a new object.
        /// </summary>
        public int FileType;
        public List<CMarkerData> MarkerList = new List<CMarkerData>();
        public CAPP1Data APP1Data;
        public CAPP2Data APP2Data;
        public CPictureDataBuffer PictureData;
        /// <summary>
        /// Editing is allowed only for a recognised start, and only when EOI was found, so that a
        /// picture part exists to write back.
        /// </summary>
        public bool ModifyCheck()
        {
            if (FileType == 0 || SetPicture == false)
                return false;
            return true;
        }
        /// <summary>
        /// Original byte count until FileChange is set, then the size a rewrite would produce.
        /// </summary>
        public int GetFileOrDataSize()
        {
            if (FileChange == false)
                return FileLength;
            else
                return GetDataSize();
        }
        /// <summary>
        /// Matches the length SetFileData allocates, but uses APP1Buffer as it is now, before any
        /// rebuild.
        /// </summary>
        public int GetDataSize()
        {
            int Ret = 2;    //開始マーカー
            if (APP1Data != null)
                Ret += APP1Data.GetTotalLength();
            if (APP2Data != null)
                Ret += APP2Data.GetTotalLength();
            if (PictureData != null)
                Ret += PictureData.GetTotalLength();
            return Ret;
        }

        public List<CTagData> GetAllTagData(bool View1thIFD)
        {
            if (APP1Data != null)
                return APP1Data.GetAllTagData(View1thIFD);
            return new List<CTagData>();
        }
        public List<CTagData> GetGpsTagsData(bool Chk34853)
        {
            if (APP1Data != null)
                return APP1Data.GetGpsTagsData(Chk34853);
            return new List<CTagData>();
        }

        #region ファイルデータ取得
        public bool GetFileData(string _FileName)
        {
            bool Ret;
            // Copies the whole file into memory and parses that copy; open and read errors
            // propagate to the caller.
            using (FileStream Stream = new FileStream(_FileName, FileMode.Open, FileAccess.Read))
            {
                using (MemoryStream PictureStream = new MemoryStream())
                {
                    Stream.CopyTo(PictureStream);
                    Ret = GetFileData(PictureStream);
                }
                Stream.Flush();
            }
            return Ret;
        }
        /// <summary>
        /// Re-encodes the image as JPEG first, so the parsed segments are those of the new
        /// encoding, not of any file the image came from.
        /// </summary>
        public bool GetFileData(System.Drawing.Image BPicture)
        {
            using (MemoryStream PictureStream = new MemoryStream())
            {
                BPicture.Save(PictureStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return GetFileData(PictureStream);
           }
        }
        bool GetFileData(MemoryStream PictureStream)
        {
            FileLength = (int)PictureStream.Length;
            CBuffer buffer = new CBuffer(0);
            // GetBuffer exposes the stream's backing array, which can be longer than the stream's
            // Length; the Resize to FileLength that follows accounts for this.
            buffer.SetBuffer(PictureStream.GetBuffer());
            buffer.Resize(FileLength);
            buffer.SetReadPointer(0);
            bool Ret = GetFileData(buffer);
            buffer = null;
            return Ret;
        }
        /// <summary>
        /// Resets all parts, then walks the buffer. 0xFF followed by 0xFF or 0x00 is a fill or
        /// stuffed byte and is skipped as two bytes; a marker with a length field is skipped by
        /// that length plus 2, other markers by 2, and any other byte by 1. Always returns true; a
        /// failed APP1 parse only leaves its lists empty.
        /// </summary>
        internal bool GetFileData(CBuffer FileDataBuffer)
        {
            MarkerList.Clear();
            APP1Data = new CAPP1Data();
            APP2Data = new CAPP2Data();
            PictureData = new CPictureDataBuffer();
            SetPicture = false;

            int ReadOffset = 0;

            if (FileDataBuffer.GetDataAt(0) == 0xff)
            {
                if (FileDataBuffer.GetDataAt(1) == 0xd8)
                {
                    if (FileDataBuffer.GetDataAt(2) == 0xff)
                    {
                        if (FileDataBuffer.GetDataAt(3) == 0xe1)
                        {
                            FileType = 1;
                        }
                        else if (FileDataBuffer.GetDataAt(3) == 0xe0)
                        {
                            FileType = 2;
                        }
                    }
                }
            }
            while (ReadOffset < FileDataBuffer.GetSize())
            {
                int MarkerSize = 1;
                if (FileDataBuffer.GetDataAt(ReadOffset) == 0xff)
                {
                    UInt16 Marker = FileDataBuffer.GetDataAt(ReadOffset + 1);
                    MarkerSize = 2;
                    if (Marker != 0xFF && Marker != 0x00)  //JPEGマーカー
                    {
                        switch (Marker)
                        {
                            case 0xd9:  //画像データ終了
                                // Only the first EOI ends the picture, which is copied from
                                // PictureDataStart through the two EOI bytes.
                                if (SetPicture == false)
                                {
                                    PictureData.SetPictureData(FileDataBuffer, ReadOffset);
                                    SetPicture = true;
                                }
                                break;
                            case 0xe1:  //APP1
                                FileDataBuffer.SetReadPointer(ReadOffset + 2);
                                MarkerSize = FileDataBuffer.GetDataUShortE() + 2;
                                // Later APP1 segments are listed in MarkerList but copied nowhere,
                                // so they are not written back.
                                if (APP1Data.Setuped == false)
                                {
                                    APP1Data.Setuped = true;
                                    APP1Data.SetBuffer(FileDataBuffer, ReadOffset, MarkerSize);
                                }
                                break;
                            case 0xe2:
                                FileDataBuffer.SetReadPointer(ReadOffset + 2);
                                MarkerSize = FileDataBuffer.GetDataUShortE() + 2;
                                APP2Data.AddData(FileDataBuffer, ReadOffset, MarkerSize);
                                break;
                            // The first quantization, Huffman, frame, restart-interval or scan
                            // marker starts the picture copy. These markers keep MarkerSize 2, so
                            // their payload is then walked byte by byte.
                            case 0xc0:
                            case 0xc4:
                            case 0xda:
                            case 0xdb:
                            case 0xdd:
                                if (PictureData.PictureDataStart == 0)
                                    PictureData.PictureDataStart = ReadOffset;
                                break;
                            default:
                                break;
                        }
                        //以下サイズがあるマーカー
                        if (Marker == 0xe0 || (Marker >= 0xe3 && Marker <= 0xee))
                        {
                            FileDataBuffer.SetReadPointer(ReadOffset + 2);
                            MarkerSize = FileDataBuffer.GetDataUShortE() + 2;
                            APP2Data.AddData(FileDataBuffer, ReadOffset, MarkerSize);   //APP2と同じく書き出す
                        }
                        // Records every real marker with its file offset, 0xFF00 plus the marker
                        // byte, and the number of bytes skipped for it.
                        MarkerList.Add(new CMarkerData(ReadOffset, 0xff00 + Marker, MarkerSize));
                    }
                }
                ReadOffset += MarkerSize;
            }
            APP1Data.GetFileData();
            return true;
        }
        #endregion
        #region データ書き込み
        /// <summary>
        /// Asks for a target path, starting at the old file's folder and name; cancelling writes
        /// nothing.
        /// </summary>
        public void WriteNewFile(string OldFileName)
        {
            SaveFileDialog SaveFile = new SaveFileDialog();
            SaveFile.Filter = "Image Files(Image Files(*.JPG)|*.JPG";
            SaveFile.InitialDirectory = Path.GetDirectoryName(OldFileName);
            SaveFile.FileName = Path.GetFileName(OldFileName);

            if (SaveFile.ShowDialog() == DialogResult.OK)
                WriteFile(SaveFile.FileName);
        }
        /// <summary>
        /// BaseSetAction edits the tag lists before the buffer is built, so those edits stay in
        /// memory even when the write fails. Write errors are shown in a message box, not thrown.
        /// </summary>
        public void WriteFile(string FileName)
        {
            BaseSetAction();

            CBuffer FileBuffer = SetFileData();

            try
            {
                using (FileStream Stream = new FileStream(FileName, FileMode.Create, FileAccess.Write))
                {
                    Stream.Write(FileBuffer.GetBuffer(), 0, FileBuffer.GetSize());
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Applies the global CBaseSet options in order: drop MakerNote, set the Software tag, then
        /// stamp tag 0x0132 with the current time.
        /// </summary>
        void BaseSetAction()
        {
            if (APP1Data != null)
            {
                if (CBaseSet.ErazeMakerNote == true)            //「標準設定」MakerNoteメーカー独自情報削除"
                    APP1Data.MakerNoteClr();
                if (CBaseSet.UpdateAppName == true)             //「標準設定」IFD0:情報更新アプリケーション名"
                    APP1Data.SetAppName(CBaseSet.AppName);
                if (CBaseSet.FileChangeTimeUpdate == true)      //「標準設定」IFD0:情報更新時刻"
                    APP1Data.SetFileChangeTime();
            }
        }
        /// <summary>
        /// APP1Data.SetFileData must run before GetTotalLength so that the length counts the
        /// rebuilt segment. Output order is SOI, APP1, the kept segments in scan order, then the
        /// picture with its EOI; an APP0 that came before APP1 in the source therefore follows it
        /// here.
        /// </summary>
        CBuffer SetFileData()
        {
            int SendLength = 2;
            if (APP1Data != null)
            { APP1Data.SetFileData(); SendLength += APP1Data.GetTotalLength(); }
            if (APP2Data != null)
            { SendLength += APP2Data.GetTotalLength(); }
            if (PictureData != null)
            { SendLength += PictureData.GetTotalLength(); }

            CBuffer AllData = new CBuffer(SendLength);
            AllData.SetDataUShortE(0xffd8);
            if (APP1Data != null)
                AllData.SetData(APP1Data.APP1Buffer);
            if (APP2Data != null)
            {
                foreach (CBuffer Buffer in APP2Data.APP2BufferList)
                    AllData.SetData(Buffer);
            }
            if (PictureData != null)
            {
                if (PictureData.PictureBuffer != null)
                    AllData.SetData(PictureData.PictureBuffer);
            }
            return AllData;
        }
        #endregion 
        public string GetCameraName()
        {
            if (APP1Data != null)
                return APP1Data.GetCameraName();
            return null;
        }
        public DateTime GetDateTime()
        {
            if (APP1Data != null)
                return APP1Data.GetDateTime();
            // Same fallback value as CAPP1Data.GetDateTime, used when there is no APP1 data.
            return new DateTime(2001, 1, 1);
        }

        public void ShiftTime(TimeSpan ShiftTime)
        {
            if (APP1Data != null)
                APP1Data.ShiftTime(ShiftTime);
        }

        public void ChangeDateTime(int ChangeMode, CDateChgMode DateChgMode)
        {
            if (APP1Data != null)
                APP1Data.ChangeDateTime(ChangeMode, DateChgMode);
        }
    }
}
