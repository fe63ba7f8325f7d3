/*
 * Holds the Exif APP1 segment of a JPEG as four tag lists (IFD0, Exif, GPS and IFD1) plus the
 * thumbnail bytes. It parses these out of APP1Buffer and can rebuild that buffer from the lists.
 * GetFileData must run after the base class has received the raw segment: it walks IFD0, follows
 * the pointer tags to the Exif and GPS IFDs, then reads IFD1 and copies the thumbnail. The query,
 * delete and edit methods work only on the lists, so an edit reaches the bytes only when
 * SetFileData lays the lists out again through SetIFDBuffer and SetTagData and writes a fresh APP1
 * header in front.
 */
using DllShare;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace DllExifData
{
    public class CAPP1Data : CAPP1DataBase
    {
        /// <summary>
        /// Offset of IFD0 counted from the TIFF header start, as read from the header; 0 means no
        /// IFD0 was parsed.
        /// </summary>
        public uint IFD0Offset;
        /// <summary>
        /// Set by GetFileData only when IFD1 gives both a non-zero thumbnail offset and a non-zero
        /// length; while it is false, SetIFDBuffer writes no IFD1 and no thumbnail.
        /// </summary>
        public bool Thumbnail;
        /// <summary>
        /// These three fields hold the positions of the Exif IFD, the GPS IFD and IFD1 in the
        /// rebuilt TIFF block. SetIFDBuffer sets them before any entry is written, so SetTagData
        /// can patch pointer tags 0x8769 and 0x8825 and IFD0's next-IFD link.
        /// </summary>
        uint ExifTagOffsetAddress;
        uint GpsTagOffsetAddress;
        uint IFD1OffsetAddress;
        public List<CTagData> IFD0TagDataList = new List<CTagData>();
        public List<CTagData> ExifTagDataList = new List<CTagData>();
        public List<CTagData> GpsTagDataList = new List<CTagData>();
        public List<CTagData> IFD1TagDataList = new List<CTagData>();
        /// <summary>
        /// Thumbnail JPEG bytes copied out of the segment; the array stays empty until a thumbnail
        /// is found.
        /// </summary>
        public byte[] ThumbnailData = new byte[0];
        /// <summary>
        /// Value of the orientation tag 0x112, taken from the entry's Offset field.
        /// </summary>
        public uint Rotate;

        /// <summary>
        /// Size of the whole APP1 segment including its marker, or 0 without a buffer; after
        /// SetFileData it gives the size of the rebuilt buffer.
        /// </summary>
        public int GetTotalLength()
        {
            int Ret = 0;
            if (this.APP1Buffer != null)
                Ret += this.APP1Buffer.GetSize();
            return Ret;
        }
        #region プロパティ取得処理
        /// <summary>
        /// Concatenates the lists in IFD0, Exif, GPS order and adds IFD1 only on request. The list
        /// is new, but its items are the objects held here, so changing them changes this segment.
        /// </summary>
        public List<CTagData> GetAllTagData(bool View1thIFD)
        {
            List<CTagData> Ret = new List<CTagData>();
            Ret.AddRange(IFD0TagDataList);
            Ret.AddRange(ExifTagDataList);
            Ret.AddRange(GpsTagDataList);
            if (View1thIFD == true)
                Ret.AddRange(IFD1TagDataList);
            return Ret;
        }
        /// <summary>
        /// Collects the three date tags: 0x0132 (modification time) from IFD0, and 0x9003
        /// (original) and 0x9004 (digitized) from the Exif IFD.
        /// </summary>
        public List<CTagData> GetTimeTagsData()
        {
            List<CTagData> Ret = new List<CTagData>();
            Ret.AddRange(IFD0TagDataList.FindAll(x => x.Tag == 0x0132));
            Ret.AddRange(ExifTagDataList.FindAll(x => x.Tag == 0x9003 || x.Tag == 0x9004));
            return Ret;
        }
        /// <summary>
        /// GPS tags 1 to 4 are the latitude and longitude references and values; with Chk34853 set,
        /// the IFD0 pointer tag 0x8825 (34853 decimal) is listed first.
        /// </summary>
        public List<CTagData> GetGpsTagsData(bool Chk34853)
        {
            if (Chk34853 == true)
            {
                List<CTagData> Ret = new List<CTagData>();
                Ret.AddRange(IFD0TagDataList.FindAll(x => x.Tag == 0x8825));
                Ret.AddRange(GpsTagDataList.FindAll(x => (x.Tag >= 1 && x.Tag <= 4)));
                return Ret;
            }
            else
                return GpsTagDataList.FindAll(x => (x.Tag >= 1 && x.Tag <= 4));
        }
        #endregion

        #region タグ削除処理
        /// <summary>
        /// Only a tag whose ModifyCheck passes is removed, and only from the first list that holds
        /// that exact object; a protected tag, or one found in no list, ends in the message box
        /// instead.
        /// </summary>
        public void DeleteTagData(CTagData TagData)
        {
            if (TagData.ModifyCheck() == true)
            {
                if (IFD0TagDataList.Remove(TagData) == true)
                    return;
                if (ExifTagDataList.Remove(TagData) == true)
                    return;
                if (GpsTagDataList.Remove(TagData) == true)
                    return;
                if (IFD1TagDataList.Remove(TagData) == true)
                    return;
            }
            MessageBox.Show(TagData.GetName() + " タグは削除出来ません。");
        }
        /// <summary>
        /// Removes every entry with this tag number from all four lists, with no ModifyCheck and no
        /// message; nothing happens if the number is absent.
        /// </summary>
        public void DeleteTagData(ushort Tag)
        {
            IFD0TagDataList.RemoveAll(x => x.Tag == Tag);
            ExifTagDataList.RemoveAll(x => x.Tag == Tag);
            GpsTagDataList.RemoveAll(x => x.Tag == Tag);
            IFD1TagDataList.RemoveAll(x => x.Tag == Tag);
        }
        /// <summary>
        /// Empties every tag list and, through ThumbnailClr, drops the thumbnail flag;
        /// ThumbnailData keeps its bytes but is no longer written.
        /// </summary>
        public void AllClr()
        {
            IFD0TagDataList.Clear();
            ExifTagDataList.Clear();
            GpsTagDataList.Clear();
            ThumbnailClr();
        }
        #endregion

        #region データ編集処理
        /// <summary>
        /// Returns the camera model string of tag 0x110, or null when IFD0 lacks that tag.
        /// </summary>
        public string GetCameraName()
        {
            CTagData TagData = IFD0TagDataList.Find(x => x.Tag == 0x110);
            if (TagData != null)
                return TagData.GetContentString();
            return null;
        }
        /// <summary>
        /// Returns the fixed default built here when the Exif IFD has no 0x9003 tag.
        /// </summary>
        public DateTime GetDateTime()
        {
            DateTime Ret = new DateTime(2001, 1, 1);
            CTagData TagData = ExifTagDataList.Find(x => x.Tag == 0x9003);
            if (TagData != null)
                Ret = TagData.GetTagTime();
            return Ret;
        }
        /// <summary>
        /// Moves each of 0x0132, 0x9003 and 0x9004 that exists by the same span; missing tags are
        /// not created.
        /// </summary>
        public void ShiftTime(TimeSpan ShiftTime)
        {
            List<CTagData> TimeList = GetTimeTagsData();
            CTagData TagData = TimeList.Find(x => x.Tag == 0x132);
            if (TagData != null)
                TagData.TimeShift(ShiftTime);
            TagData = TimeList.Find(x => x.Tag == 0x9003);
            if (TagData != null)
                TagData.TimeShift(ShiftTime);
            TagData = TimeList.Find(x => x.Tag == 0x9004);
            if (TagData != null)
                TagData.TimeShift(ShiftTime);
        }
        /// <summary>
        /// Mode 4 is handled alone: it copies the original capture time 0x9003 into 0x0132 by
        /// replacing that tag, then stops. Other modes apply DateChgMode.DateTime to each tag whose
        /// request flag is set, creating a missing tag in IFD0 or the Exif list; what each mode
        /// number does is left to CTagData.DateTimeChange.
        /// </summary>
        public void ChangeDateTime(int ChangeMode, CDateChgMode DateChgMode)
        {
            List<CTagData> TimeList = GetTimeTagsData();
            if (ChangeMode == 4)
            {
                CTagData TagData = TimeList.Find(x => x.Tag == 0x9003);
                if (TagData == null)    //撮影日時が無ければ変更しない
                    return;
                DateTime Time = TagData.GetTagTime();

                // Deleting first keeps a single 0x0132 entry, because the new tag is appended
                // rather than replaced in place, which also moves it to the end of IFD0.
                DeleteTagData(0x0132);
                CTagData NewData = new CTagData(0x0132);
                NewData.DateTimeChange(1, Time);
                IFD0TagDataList.Add(NewData);
                return;
            }
            if (DateChgMode.ChgReqTag306 == true)
            {
                CTagData TagData = TimeList.Find(x => x.Tag == 0x132);
                if (TagData == null)
                {
                    TagData = new CTagData(0x132);
                    IFD0TagDataList.Add(TagData);
                }
                TagData.DateTimeChange(ChangeMode, DateChgMode.DateTime);
            }
            if (DateChgMode.ChgReqTag36867 == true)
            {
                CTagData TagData = TimeList.Find(x => x.Tag == 0x9003);
                if (TagData == null)
                {
                    TagData = new CTagData(0x9003);
                    ExifTagDataList.Add(TagData);
                }
                TagData.DateTimeChange(ChangeMode, DateChgMode.DateTime);
            }
            if (DateChgMode.ChgReqTag36868 == true)
            {
                CTagData TagData = TimeList.Find(x => x.Tag == 0x9004);
                if (TagData == null)
                {
                    TagData = new CTagData(0x9004);
                    ExifTagDataList.Add(TagData);
                }
                TagData.DateTimeChange(ChangeMode, DateChgMode.DateTime);
            }
        }
        /// <summary>
        /// Removes the MakerNote tag 0x927C wherever it appears.
        /// </summary>
        public void MakerNoteClr()
        {
            DeleteTagData(0x927c);
        }
        /// <summary>
        /// Replaces the Software tag 0x131 with AppName, encoded in the system default code page
        /// and followed by one zero byte; a 5-byte encoded name gives a 6-byte buffer.
        /// </summary>
        public void SetAppName(string AppName)
        {
            DeleteTagData(0x131);
            CTagData NewData = new CTagData(0x131);
            byte[] TagText = Encoding.Default.GetBytes(AppName);
            CBuffer Buffer = new CBuffer(TagText.Length + 1);
            Buffer.SetData(TagText);
            Buffer.SetDataByte(0);
            NewData.BufData = Buffer;
            NewData.ChangeDataLength();
            IFD0TagDataList.Add(NewData);
        }
        /// <summary>
        /// Replaces tag 0x0132 with the current local time, appended at the end of IFD0.
        /// </summary>
        public void SetFileChangeTime()
        {
            DeleteTagData(0x0132);
            CTagData NewData = new CTagData(0x0132);
            NewData.DateTimeChange(1, DateTime.Now);
            IFD0TagDataList.Add(NewData);
        }
        /// <summary>
        /// Returns false when there were no GPS entries to remove. The IFD0 pointer tag 0x8825
        /// stays, so the rebuild still writes an empty GPS IFD for it to point at.
        /// </summary>
        public bool GpsDataClr()
        {
            if (GpsTagDataList.Count == 0)
                return false;
            GpsTagDataList.Clear();
            return true;
        }
        /// <summary>
        /// Clearing IFD1 and the flag is enough to leave the thumbnail out of the next rebuild.
        /// </summary>
        public void ThumbnailClr()
        {
            Thumbnail = false;
            IFD1TagDataList.Clear();
        }
        #endregion

        #region ファイルデータ取得
        /// <summary>
        /// Parses APP1Buffer into the lists, appending to them, so it expects a fresh object.
        /// Returns false only when the header check fails; a zero IFD0 offset still gives true,
        /// with empty lists.
        /// </summary>
        public bool GetFileData()
        {
            //TIFFヘッダの取得
            if (GetFileDataBase() == false)
                return false;

            //IFDオフセットの取得
            uint ExifOffset = 0;
            uint GpsOffset = 0;
            uint IFD1Offset = 0;
            //IFD0データ取得
            IFD0Offset = APP1Buffer.GetDataUInt(LittleEndian);
            if (IFD0Offset != 0)
            {
                APP1Buffer.SetReadPointer(TIFFOffset + (int)IFD0Offset);
                ushort tagNu = APP1Buffer.GetDataUShort(LittleEndian);
                for (int f = 0; f < tagNu; f++)
                {
                    CTagData Tag = GetTagData();
                    IFD0TagDataList.Add(Tag);

                    // Pointer tags and orientation keep their value in the entry's 4-byte field,
                    // so Offset carries either the target IFD offset or the value itself.
                    if (Tag.Tag == 0x8769)  //Exif
                        ExifOffset = Tag.Offset;
                    else if (Tag.Tag == 0x8825)  //Gps
                        GpsOffset = Tag.Offset;
                    else if (Tag.Tag == 0x112)  //Rotate
                        Rotate = Tag.Offset;
                }
                // The next-IFD link follows the last 12-byte entry; its value is where IFD1
                // starts, or 0 when there is none.
                IFD1OffsetAddress = (uint)APP1Buffer.GetReadPointer();
                IFD1Offset = APP1Buffer.GetDataUInt(LittleEndian);

                //Exif データ取得
                if (ExifOffset != 0)
                {
                    APP1Buffer.SetReadPointer(TIFFOffset + (int)ExifOffset);
                    tagNu = APP1Buffer.GetDataUShort(LittleEndian);
                    for (int f = 0; f < tagNu; f++)
                    {
                        CTagData Tag = GetTagData();
                        ExifTagDataList.Add(Tag);
                    }
                }

                //Gpsデータ取得
                if (GpsOffset != 0)
                {
                    APP1Buffer.SetReadPointer(TIFFOffset + (int)GpsOffset);
                    tagNu = APP1Buffer.GetDataUShort(LittleEndian);
                    for (int f = 0; f < tagNu; f++)
                    {
                        CTagData Tag = GetTagData();
                        GpsTagDataList.Add(Tag);
                    }
                }

                //IFD1データ取得
                if (IFD1Offset != 0)
                {
                    uint ThumbnailOffset = 0;
                    uint ThumbnailDataLength = 0;
                    APP1Buffer.SetReadPointer(TIFFOffset + (int)IFD1Offset);
                    tagNu = APP1Buffer.GetDataUShort(LittleEndian);
                    for (int f = 0; f < tagNu; f++)
                    {
                        CTagData Tag = GetTagData();
                        IFD1TagDataList.Add(Tag);
                        if (Tag.Tag == 0x201)
                            ThumbnailOffset = Tag.Offset;
                        else if (Tag.Tag == 0x202)
                            ThumbnailDataLength = Tag.Offset;
                    }
                    // A thumbnail is taken only when both tags are present and non-zero.
                    // Array.Copy throws if offset plus length runs past the segment, and nothing
                    // here catches that exception.
                    if (ThumbnailOffset > 0 && ThumbnailDataLength != 0)
                    {
                        Thumbnail = true;
                        ThumbnailData = new byte[ThumbnailDataLength];
                        Array.Copy(APP1Buffer.GetBuffer(), TIFFOffset + ThumbnailOffset, ThumbnailData, 0, ThumbnailDataLength);
                    }
                }
            }
            return true;
        }
        #endregion
        #region データ書き込み
        /// <summary>
        /// Order matters: the TIFF block must be built first, so that the new APP1 buffer can be
        /// sized as the 10 header bytes plus the block.
        /// </summary>
        public void SetFileData()
        {
            CBuffer IFDBuffer = SetIFDBuffer();
            APP1Buffer = new CBuffer(TIFFOffset + IFDBuffer.GetSize());
            SetTIFFHedder();
            APP1Buffer.SetData(IFDBuffer);
        }
        /// <summary>
        /// Writes the 10 bytes before the TIFF header: marker 0xFFE1, then the segment length, then
        /// the Exif signature and two zero bytes. The length excludes the marker but includes
        /// itself, so a 1000-byte buffer stores 998.
        /// </summary>
        public void SetTIFFHedder()
        {
            APP1Buffer.SetReadPointer(0);
            APP1Buffer.SetDataUShortE(0xFFE1);
            APP1Buffer.SetDataUShortE((ushort)(APP1Buffer.GetSize() - 2));
            APP1Buffer.SetDataByte((byte)'E');
            APP1Buffer.SetDataByte((byte)'x');
            APP1Buffer.SetDataByte((byte)'i');
            APP1Buffer.SetDataByte((byte)'f');
            APP1Buffer.SetDataUShortE(0);
        }
        #region 差し込みデータ作成
        /// <summary>
        /// Lays out one TIFF block in two passes. The first pass sums each IFD's count, 12-byte
        /// entries, next-link and out-of-line data to fix where the Exif, GPS and IFD1 blocks start
        /// and how large the buffer must be; the second writes each IFD at its address. IFD0 with
        /// three entries whose DataSize values are 0, 10 and 20 puts the Exif IFD at 18 + 36 + 30 =
        /// 84. The Exif and GPS IFDs are always written, even when empty; IFD1 and the thumbnail
        /// only when Thumbnail is set.
        /// </summary>
        CBuffer SetIFDBuffer()
        {
            ExifTagOffsetAddress = 0;
            GpsTagOffsetAddress = 0;
            IFD1OffsetAddress = 0;

            //0th IFD Field数 2＋12×N bytes
            //0th IFD Bodyサイズ 12×N
            //0th IFDオフセット値 4 Bytes
            //0th IFD バイト数 2+12×N＋4

            uint OffsetAddress = 2 + 8 + 8; //IFD0タグカウント + IFD0フォーマッド～IFD0オフセットデータまで + Tagcountからのタグ数分

            //アドレスの確認
            foreach (CTagData TagData in IFD0TagDataList)
                OffsetAddress += (12 + TagData.DataSize);

            ExifTagOffsetAddress = OffsetAddress;   //Exifのデータ開始位置
            OffsetAddress += 2 + 4; //Exifへのオフセット　ExifIFDのタグカウントから + 次のIFDへのオフセット

            foreach (CTagData TagData in ExifTagDataList)
                OffsetAddress += (12 + TagData.DataSize);
            GpsTagOffsetAddress = OffsetAddress;   //Gpsのデータ開始位置
            OffsetAddress += 2 + 4;
            foreach (CTagData TagData in GpsTagDataList)
                OffsetAddress += (12 + TagData.DataSize);
            if (Thumbnail == true)
            {
                IFD1OffsetAddress = OffsetAddress;   //IFD1のデータ開始位置
                OffsetAddress += 2 + 4;
                foreach (CTagData TagData in IFD1TagDataList)
                    OffsetAddress += (12 + TagData.DataSize);
                OffsetAddress += (uint)ThumbnailData.Length;
            }

            CBuffer Buffer = new CBuffer((int)OffsetAddress);
            if (LittleEndian == true)
                Buffer.SetDataUShortE(0x4949);
            else
                Buffer.SetDataUShortE(0x4d4d);

            // TIFF magic 42, then the IFD0 offset 8, which points just past this 8-byte header.
            Buffer.SetDataUShort(0x2a, LittleEndian);
            Buffer.SetDataUInt(8, LittleEndian);
            //IFD0Buffer書き出し
            Buffer.SetDataUShort((ushort)IFD0TagDataList.Count, LittleEndian);
            // Out-of-line IFD0 data starts after the 8-byte header, the 2-byte count, the 12-byte
            // entries and the 4-byte link: three entries give 8 + 2 + 36 + 4 = 50.
            uint Offset = (uint)((IFD0TagDataList.Count * 12) + 14);
            foreach (CTagData TagData in IFD0TagDataList)
                SetTagData(Buffer, TagData, ref Offset, LittleEndian);
            // IFD0's next-IFD link is IFD1's address, or 0 when there is no thumbnail, which ends
            // the chain.
            Buffer.SetDataUInt(IFD1OffsetAddress, LittleEndian);
            //ExifBuffer書き出し
            Buffer.SetWritePointer((int)ExifTagOffsetAddress);
            Buffer.SetDataUShort((ushort)ExifTagDataList.Count, LittleEndian);
            // Each later IFD places its data after its own count, its entries and 4 bytes reserved
            // for a link; no link value is written there.
            Offset = ExifTagOffsetAddress + (uint)(ExifTagDataList.Count * 12) + 2 + 4;
            foreach (CTagData TagData in ExifTagDataList)
                SetTagData(Buffer, TagData, ref Offset, LittleEndian);

            Buffer.SetWritePointer((int)GpsTagOffsetAddress);
            Buffer.SetDataUShort((ushort)GpsTagDataList.Count, LittleEndian);
            Offset = GpsTagOffsetAddress + (uint)(GpsTagDataList.Count * 12) + 2 + 4;
            foreach (CTagData TagData in GpsTagDataList)
                SetTagData(Buffer, TagData, ref Offset, LittleEndian);

            //IFD1Buffer書き出し
            if (Thumbnail == true)
            {
                Buffer.SetWritePointer((int)IFD1OffsetAddress);
                Buffer.SetDataUShort((ushort)IFD1TagDataList.Count, LittleEndian);
                Offset = IFD1OffsetAddress + (uint)(IFD1TagDataList.Count * 12) + 2 + 4;
                foreach (CTagData TagData in IFD1TagDataList)
                    SetTagData(Buffer, TagData, ref Offset, LittleEndian);

                //ThumbnailBuffer書き込み
                Array.Copy(ThumbnailData, 0, Buffer.GetBuffer(), Offset, ThumbnailData.Length);
            }
            return Buffer;
        }
        /// <summary>
        /// Writes one 12-byte entry at the write pointer: tag, type and count, then either the
        /// value inline or a pointer to Offset, after which Offset moves past the data. Pointer
        /// tags and the thumbnail offset are first overwritten with addresses from the new layout,
        /// so values read from the old file are not reused.
        /// </summary>
        void SetTagData(CBuffer Buffer, CTagData TagData, ref uint Offset, Boolean LittleEndian)
        {
            Buffer.SetDataUShort(TagData.Tag, LittleEndian);
            Buffer.SetDataUShort(TagData.Type, LittleEndian);
            Buffer.SetDataUInt(TagData.Number, LittleEndian);

            switch (TagData.Tag)
            {
                case 0x8769:    //0x8769はExifオフセットタグ
                    TagData.Offset = ExifTagOffsetAddress;
                    break;
                case 0x8825:
                    TagData.Offset = GpsTagOffsetAddress;
                    break;
                case 0x201:
                    TagData.Offset = (uint)(Buffer.GetSize() - ThumbnailData.Length);   //サムネイルはバッファの最後
                    break;
            }
            // DataSize 0 means the value fits in the 4-byte field and takes no room in the data
            // area.
            if (TagData.DataSize == 0)   //4byte以内に収まる場合
            {
                TagData.SetTagDataShort(Buffer, LittleEndian);
                return;
            }
            TagData.Offset = Offset;
            Buffer.SetDataUInt(TagData.Offset, LittleEndian);
            TagData.SetTagDataLong(Buffer, LittleEndian);
            Offset += TagData.DataSize;
        }
        #endregion
        #endregion
    }
}
