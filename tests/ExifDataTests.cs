/*
 * xUnit tests for the Exif reading and writing classes, using sample JPEGs from a data folder
 * beside the test assembly. Most tests read a file with CFileData, change tags, write the result
 * to a temporary file and read it back, so each check covers both the in-memory change and the
 * written bytes. The static settings in CBaseSet and CNormalViewTag change the output, so Dispose
 * resets them after each test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DllExifData;
using DllShare;
using Xunit;

namespace Tests
{
    public class ExifDataTests : IDisposable
    {
        public static string Data(string Name)
        {
            // Sample files sit in "data" next to the built test assembly.
            return Path.Combine(Path.GetDirectoryName(typeof(ExifDataTests).Assembly.Location), "data", Name);
        }
        static CFileData Read(string Path)
        {
            CFileData FileData = new CFileData();
            // Fails the test at once if the file cannot be read.
            Assert.True(FileData.GetFileData(Path));
            return FileData;
        }
        static CTagData Tag(CFileData FileData, ushort Tag)
        {
            // Searches without IFD1 tags and returns null when the tag is absent, which several
            // asserts rely on.
            return FileData.GetAllTagData(false).Find(x => x.Tag == Tag);
        }
        readonly string Temp = Path.GetTempFileName();
        public void Dispose()
        {
            File.Delete(Temp);
            // Resets the shared static settings so later tests write and display with defaults.
            CBaseSet.ErazeMakerNote = CBaseSet.UpdateAppName = CBaseSet.FileChangeTimeUpdate = false;
            CNormalViewTag.NormalViewTag = null;
        }
        CFileData WriteAndRead(CFileData FileData)
        {
            FileData.WriteFile(Temp);
            return Read(Temp);
        }

        [Fact]
        public void ReadsTagsByNameAndValueAndThumbnail()
        {
            CFileData FileData = Read(Data("camera.jpg"));
            Assert.Equal("Canon EOS 5D", FileData.GetCameraName());
            Assert.Equal(new DateTime(2024, 5, 3, 10, 20, 30), FileData.GetDateTime());
            Assert.Equal("画像方向", Tag(FileData, 0x112).GetName());
            Assert.Equal("0行 上 / 0列 左", Tag(FileData, 0x112).GetContentString());
            Assert.Equal("強制非発光", Tag(FileData, 37385).GetContentString());
            Assert.Equal("28 / 5", Tag(FileData, 33437).GetContentString());
            Assert.Equal("0230", Tag(FileData, 36864).GetContentString());
            CNormalViewTag.NormalViewTag = new CNormalViewTag { HexDisp = true };
            // With HexDisp set, the same undefined-type value prints as hex bytes instead of text.
            Assert.Equal("30 32 33 30", Tag(FileData, 36864).GetContentString());
            // Including IFD1 adds exactly its tags to the list.
            Assert.Equal(FileData.APP1Data.IFD1TagDataList.Count, FileData.GetAllTagData(true).Count - FileData.GetAllTagData(false).Count);
            Assert.True(FileData.APP1Data.Thumbnail);
            using (Image Thumbnail = Image.FromStream(new MemoryStream(FileData.APP1Data.ThumbnailData)))
                Assert.Equal(new Size(40, 30), Thumbnail.Size);
        }

        [Fact]
        public void ReadsPictureDataFromImage()
        {
            using (Image Image = Image.FromFile(Data("camera.jpg")))
            {
                CFileData FileData = new CFileData();
                Assert.True(FileData.GetFileData(Image));
                CPictureDataBuffer Buffer = CPictureDataBuffer.GetPictureDataFromImage(Image);
                CPictureData Twin = CPictureData.GetPictureDataFromImage(Image);
                Assert.Equal(FileData.PictureData.PictureBuffer.GetBuffer(), Buffer.PictureBuffer.GetBuffer());
                Assert.Equal(Buffer.PictureBuffer.GetBuffer(), Twin.PictureBuffer.GetBuffer());
                byte[] Picture = Twin.PictureBuffer.GetBuffer();
                // The picture buffer has to end with the JPEG end marker FF D9.
                Assert.Equal(new byte[] { 0xff, 0xd9 }, Picture.Skip(Picture.Length - 2));
            }
        }

        /// <summary>
        /// Runs once per byte order, so writing is checked for both big and little endian files.
        /// </summary>
        [Theory]
        [InlineData("camera.jpg")]     // ビッグエンディアン (MM)
        [InlineData("nikon.jpg")]      // リトルエンディアン (II)
        public void ShiftTimeWritesNewDatesSamePictureAndThumbnail(string Name)
        {
            CFileData FileData = Read(Data(Name));
            DateTime Date = FileData.GetDateTime();
            FileData.ShiftTime(TimeSpan.FromHours(1));
            CFileData Back = WriteAndRead(FileData);

            Assert.Equal(Date.AddHours(1), Back.GetDateTime());
            Assert.Equal(Date.AddHours(1), Tag(Back, 0x132).GetTagTime());
            Assert.Equal(Date.AddHours(1), Tag(Back, 0x9004).GetTagTime());
            // Shifting times has to leave the compressed picture and the thumbnail byte-for-byte
            // unchanged.
            Assert.Equal(FileData.PictureData.PictureBuffer.GetBuffer(), Back.PictureData.PictureBuffer.GetBuffer());
            Assert.Equal(FileData.APP1Data.ThumbnailData, Back.APP1Data.ThumbnailData);
            ushort[] Moved = { 0x8769, 0x8825, 0x201 };
            // These three tags are left out; every other tag has to read back with the same name
            // and text.
            Assert.Equal(FileData.GetAllTagData(true).Where(x => !Moved.Contains(x.Tag)).Select(x => x.GetName() + x.GetContentString()),
                Back.GetAllTagData(true).Where(x => !Moved.Contains(x.Tag)).Select(x => x.GetName() + x.GetContentString()));
            // 他の読み手 (GDI+) でも同じ画像と新しい日時
            using (Image Image = Image.FromFile(Temp))
            {
                Assert.Equal(new Size(160, 120), Image.Size);
                // GDI+ returns the ASCII value with its trailing NUL, in the Exif "yyyy:MM:dd
                // HH:mm:ss" form.
                Assert.Equal(Date.AddHours(1).ToString("yyyy:MM:dd HH:mm:ss") + "\0", Encoding.ASCII.GetString(Image.GetPropertyItem(0x9003).Value));
            }
            // Exif と GPS の IFD はタグの後ろに次の IFD へのリンク (0) を持ち、値はその後ろ
            CBuffer APP1 = Back.APP1Data.APP1Buffer;
            bool Little = Back.APP1Data.LittleEndian;
            foreach (CTagData Pointer in Back.GetAllTagData(false).Where(x => x.Tag == 0x8769 || x.Tag == 0x8825))
            {
                // The tag value is an offset from the TIFF header, so TIFFOffset is added to reach
                // the IFD entry count.
                APP1.SetReadPointer(CAPP1DataBase.TIFFOffset + (int)Pointer.Offset);
                // Reads the 2-byte entry count and skips 12 bytes per entry; 5 entries skip 60
                // bytes, which leaves the 4-byte link to the next IFD.
                APP1.AddReadPointer(12 * APP1.GetDataUShort(Little));
                Assert.Equal(0u, APP1.GetDataUInt(Little));
            }
        }

        [Fact]
        public void TimeTagChanges_ByModeAndTag()
        {
            DateTime New = new DateTime(2020, 12, 31, 23, 59, 58);
            CFileData FileData = Read(Data("camera.jpg"));
            // The flags name tags in decimal: 306 is 0x132, 36867 is 0x9003, 36868 is 0x9004. Mode
            // 2 changes only the date, so 0x132 keeps 10:20:30.
            FileData.ChangeDateTime(2, new CDateChgMode { DateTime = New, ChgReqTag306 = true });    // 日付のみ
            // Mode 3 changes only the time, so 0x9003 keeps its 2024-05-03 date.
            FileData.ChangeDateTime(3, new CDateChgMode { DateTime = New, ChgReqTag36867 = true });  // 時刻のみ
            FileData.ChangeDateTime(1, new CDateChgMode { DateTime = New, ChgReqTag36868 = true });  // 日時
            // Mode 0 leaves 0x9004 as mode 1 set it.
            FileData.ChangeDateTime(0, new CDateChgMode { DateTime = New, ChgReqTag36868 = true });  // 変更なし
            CFileData Back = WriteAndRead(FileData);
            Assert.Equal(new DateTime(2020, 12, 31, 10, 20, 30), Tag(Back, 0x132).GetTagTime());
            Assert.Equal(new DateTime(2024, 5, 3, 23, 59, 58), Tag(Back, 0x9003).GetTagTime());
            Assert.Equal(New, Tag(Back, 0x9004).GetTagTime());

            Back.ChangeDateTime(4, null);   // 撮影日時をファイル変更日時へ
            // Mode 4 copies the value of 0x9003 into 0x132, as the asserted value shows.
            Assert.Equal(new DateTime(2024, 5, 3, 23, 59, 58), Tag(Back, 0x132).GetTagTime());

            Back.APP1Data.DeleteTagData(0x9004);    // 無いタグは作られる
            Back.ChangeDateTime(1, new CDateChgMode { DateTime = New.AddDays(1), ChgReqTag36868 = true });
            Assert.Equal(New.AddDays(1), Tag(WriteAndRead(Back), 0x9004).GetTagTime());

            // 時刻タグの無い画像: 撮影日時が無ければ変えず、日付のみの変更は新しい日時で作る
            CFileData NoExif = Read(Data("noexif.jpg"));
            // There is no 0x9003 to copy from, so no 0x132 is created.
            NoExif.ChangeDateTime(4, null);
            Assert.Null(Tag(NoExif, 0x132));
            NoExif.ChangeDateTime(2, new CDateChgMode { DateTime = New, ChgReqTag306 = true });
            // The missing tag is created with the whole new date and time, not only its date.
            Assert.Equal(New, Tag(NoExif, 0x132).GetTagTime());
        }

        [Fact]
        public void CleanAndWrite()
        {
            CFileData FileData = Read(Data("camera.jpg"));
            FileData.APP1Data.DeleteTagData(Tag(FileData, 0x131));
            // Returns true when GPS data was removed and false when none is left.
            Assert.True(FileData.APP1Data.GpsDataClr());
            Assert.False(FileData.APP1Data.GpsDataClr());
            FileData.APP1Data.ThumbnailClr();
            CFileData Back = WriteAndRead(FileData);
            Assert.Null(Tag(Back, 0x131));
            Assert.Empty(Back.GetGpsTagsData(false));
            Assert.False(Back.APP1Data.Thumbnail);
            Assert.Equal("Canon EOS 5D", Back.GetCameraName());

            // 削除できないタグはメッセージが出て残る
            CTagData Pointer = Tag(Back, 0x8769);
            // Refusing the deletion shows exactly one message box, and the tag stays in the list.
            Assert.Equal(1, CModal.Close(() => Back.APP1Data.DeleteTagData(Pointer)));
            Assert.Contains(Pointer, Back.GetAllTagData(false));

            Back.APP1Data.AllClr();
            Back = WriteAndRead(Back);
            // AllClr leaves no tags, yet the picture data is still written unchanged.
            Assert.Empty(Back.GetAllTagData(true));
            Assert.Equal(FileData.PictureData.PictureBuffer.GetBuffer(), Back.PictureData.PictureBuffer.GetBuffer());
        }

        [Fact]
        public void StandardSettingsAppliedByWriteFile()
        {
            CFileData FileData = Read(Data("camera.jpg"));
            CTagData MakerNote = new CTagData(37500);
            MakerNote.BufData = new CBuffer(0);
            MakerNote.BufData.SetBuffer(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            // Updates the tag length to the 8-byte buffer before the tag is added.
            MakerNote.ChangeDataLength();
            FileData.APP1Data.ExifTagDataList.Add(MakerNote);
            // With the standard settings off, the MakerNote survives writing.
            Assert.NotNull(Tag(WriteAndRead(FileData), 37500));

            CBaseSet.ErazeMakerNote = CBaseSet.UpdateAppName = CBaseSet.FileChangeTimeUpdate = true;
            CBaseSet.AppName = "ExifTest 1.0";
            CFileData Back = WriteAndRead(FileData);
            Assert.Null(Tag(Back, 37500));
            Assert.Equal("ExifTest 1.0", Tag(Back, 0x131).GetContentString());
            // The written time has to be the current time, within one minute either way.
            Assert.InRange(Tag(Back, 0x132).GetTagTime(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            // A tag set by the standard settings reports ModifyCheck false.
            Assert.False(Tag(Back, 0x131).ModifyCheck());  // 標準設定で更新するタグは削除できない
        }

        [Fact]
        public void TagValue_KeptInOrOutOfItsFourBytes()
        {
            CFileData FileData = Read(Data("nikon.jpg"));
            FileData.APP1Data.SetAppName("ab");
            // DataSize 0 for the two-character value, matching the test name: the value stays
            // within the entry's four bytes.
            Assert.Equal(0u, Tag(FileData, 0x131).DataSize);
            CFileData Back = WriteAndRead(FileData);
            Assert.Equal("ab", Tag(Back, 0x131).GetContentString());
            // A longer value elsewhere has to read back correctly after the rewrite.
            Assert.Equal("COOLPIX P1", Tag(Back, 0x110).GetContentString());
        }

        [Fact]
        public void QuickCheckAndShootingOrder()
        {
            // CFileCheckData summarises one file: JPEG flag, time tag, camera, date, rotation and
            // GPS list.
            CFileCheckData Camera = new CFileCheckData(Data("camera.jpg"));
            Assert.True(Camera.JPG && Camera.EnableTimeTag);
            Assert.Equal("Canon EOS 5D", Camera.CameraName);
            Assert.Equal(new DateTime(2024, 5, 3, 10, 20, 30), Camera.Date);
            Assert.Equal(4, Camera.GpsTagList.Count);
            CFileCheckData Nikon = new CFileCheckData(Data("nikon.jpg"));
            Assert.Equal(6u, Nikon.Rotate);
            // A file without GPS gives a null list, not an empty one.
            Assert.Null(Nikon.GpsTagList);

            List<CChangeFileNameData> List = new List<CChangeFileNameData> { CChangeFileNameData.GetCFD(Data("camera.jpg")), CChangeFileNameData.GetCFD(Data("nikon.jpg")) };
            // Shooting order puts nikon.jpg first.
            FileComp.Sort(List);
            Assert.Equal(Data("nikon.jpg"), List[0].OldFileName);
            Assert.Equal("COOLPIX P1", List[0].CameraName);

            // 同じ日時なら Active が先
            List = new List<CChangeFileNameData> { new CChangeFileNameData(), new CChangeFileNameData { Active = true } };
            // Both entries have the same default date; the tie puts the Active one first.
            FileComp.Sort(List);
            Assert.True(List[0].Active);
        }

        [Fact]
        public void GpsPositionAndHemispheres()
        {
            CFileData FileData = Read(Data("camera.jpg"));
            // Latitude and longitude in decimal degrees, joined by a comma.
            Assert.Equal("35.681236,139.767125", CTagData.GetGoogleMapPosition(FileData.GetGpsTagsData(false)));
            List<CTagData> Gps = FileData.GetGpsTagsData(true);
            Assert.Equal(5, Gps.Count);
            Gps.Find(x => x.Tag == 1).BufData.SetBuffer(Encoding.ASCII.GetBytes("S\0"));
            // Setting the reference tags to S and W makes both numbers negative.
            Gps.Find(x => x.Tag == 3).BufData.SetBuffer(Encoding.ASCII.GetBytes("W\0"));
            Assert.Equal("-35.681236,-139.767125", CTagData.GetGoogleMapPosition(Gps));
            // A file without GPS gives null.
            Assert.Null(CTagData.GetGoogleMapPosition(Read(Data("nikon.jpg")).GetGpsTagsData(false)));
        }

        [Fact]
        public void NonJpegAndExiflessFiles()
        {
            // A text file still reads successfully, but with nothing that can be changed.
            File.WriteAllText(Temp, "not a picture");
            CFileData Text = Read(Temp);
            Assert.False(Text.ModifyCheck());
            Assert.Empty(Text.GetAllTagData(true));
            Assert.Null(Text.GetCameraName());
            Assert.False(new CFileCheckData(Temp).JPG);
            // A missing file is reported as not JPEG, without an exception.
            Assert.False(new CFileCheckData(Temp + ".none").JPG);
            // GetCFD returns null both for a JPEG without Exif and for a file that is not JPEG.
            Assert.Null(CChangeFileNameData.GetCFD(Data("noexif.jpg")));
            Assert.Null(CChangeFileNameData.GetCFD(Temp));

            CFileData NoExif = Read(Data("noexif.jpg"));
            Assert.True(NoExif.ModifyCheck());
            Assert.Empty(NoExif.GetAllTagData(true));
            // This sample still yields a date of 2001-01-01 even though it has no tags.
            Assert.Equal(new DateTime(2001, 1, 1), NoExif.GetDateTime());
            Assert.Contains(WriteAndRead(NoExif).MarkerList, x => x.Marker == 0xffe0);    // APP0 (JFIF) は書き出しても残る
        }
    }
}
