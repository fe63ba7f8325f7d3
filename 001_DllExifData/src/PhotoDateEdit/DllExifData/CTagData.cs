/*
 * Represents one EXIF/TIFF directory entry in an APP1 segment: its tag number, field type, value
 * count, the 4-byte value-or-offset field and the decoded payload. To read an entry, SetOffset
 * consumes the value field and then GetTagData uses TIFFOffset plus Offset to pull out text longer
 * than four bytes or numerator/denominator pairs. Writing goes the other way. ChangeDataLength
 * recomputes Number and DataSize after an edit, SetTagDataShort emits the 4-byte field and
 * SetTagDataLong places out-of-line data at Offset. Date helpers parse and rewrite the text date
 * tags, and GetGoogleMapPosition turns tags 1–4 into signed decimal degrees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using DllShare;
namespace DllExifData;

public class CTagData
{
  public int BufferAddress;

  public ushort Tag = 0;

  public ushort Type = 0;

  public uint Number = 0u;

  /// <summary>
  /// Raw 4-byte value field: the value itself for small types, or, for larger data, its position
  /// relative to CAPP1DataBase.TIFFOffset.
  /// </summary>
  public uint Offset = 0u;

  /// <summary>
  /// Bytes the payload takes outside the 4-byte field; zero means the value is stored inline.
  /// </summary>
  public uint DataSize = 0u;

  /// <summary>
  /// Numerator/denominator pairs for types 5 and 10, one Point per value.
  /// </summary>
  public List<Point> PointList;

  /// <summary>
  /// Raw bytes for types 2 and 7, including any trailing zero byte.
  /// </summary>
  public CBuffer BufData;

  public CTagData()
  {
  }

  /// <summary>
  /// Sets up a newly created tag with the type, count and default payload used for it; tags not
  /// listed keep Type 0 and no data.
  /// </summary>
  public CTagData(ushort _Tag)
  {
    Tag = _Tag;
    switch (Tag)
    {
      // Tags 1 and 3 default to the one-letter references N and E; Number is 2 to count a
      // terminating zero byte while the buffer holds just the letter.
      case 1:
        Type = 2;
        Number = 2u;
        BufData = new CBuffer(1);
        BufData.SetBuffer(Encoding.Default.GetBytes("N"));
        return;
      // Three pairs of 8 bytes each give DataSize 24; the defaults are 36/1, 0/1 and 0/100 in
      // degree, minute, second order.
      case 2:
        Type = 5;
        Number = 3u;
        DataSize = 24u;
        PointList = new List<Point>();
        PointList.Add(new Point(36, 1));
        PointList.Add(new Point(0, 1));
        PointList.Add(new Point(0, 100));
        return;
      case 3:
        Type = 2;
        Number = 2u;
        BufData = new CBuffer(1);
        BufData.SetBuffer(Encoding.Default.GetBytes("E"));
        return;
      case 4:
        Type = 5;
        Number = 3u;
        DataSize = 24u;
        PointList = new List<Point>();
        PointList.Add(new Point(136, 1));
        PointList.Add(new Point(0, 1));
        PointList.Add(new Point(0, 100));
        return;
      case 270:
        Type = 2;
        return;
      case 271:
        Type = 2;
        return;
      case 272:
        Type = 2;
        return;
      case 305:
        Type = 2;
        return;
      case 306:
        Type = 2;
        return;
      case 315:
        Type = 2;
        return;
      case 33432:
        Type = 2;
        return;
      case 33434:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 1000));
        return;
      case 33437:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 34850:
        Type = 3;
        Number = 1u;
        return;
      case 36867:
        Type = 2;
        return;
      case 36868:
        Type = 2;
        return;
      case 37377:
        Type = 10;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 1000));
        return;
      case 37378:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 37380:
        Type = 10;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 37381:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 37383:
        Type = 3;
        Number = 1u;
        return;
      case 37384:
        Type = 3;
        Number = 1u;
        return;
      case 37385:
        Type = 3;
        Number = 1u;
        return;
      case 37386:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 37500:
        Type = 7;
        return;
      case 37510:
        Type = 2;
        return;
      case 41493:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 41495:
        Type = 3;
        Number = 1u;
        return;
      case 41728:
        Type = 3;
        Number = 1u;
        return;
      case 41729:
        Type = 3;
        Number = 1u;
        return;
      case 41985:
        Type = 3;
        Number = 1u;
        return;
      case 41986:
        Type = 3;
        Number = 1u;
        return;
      case 41987:
        Type = 3;
        Number = 1u;
        return;
      case 41988:
        Type = 5;
        Number = 1u;
        PointList = new List<Point>();
        PointList.Add(new Point(10, 10));
        return;
      case 41989:
        Type = 3;
        Number = 1u;
        return;
      case 41990:
        Type = 3;
        Number = 1u;
        return;
      case 41991:
        Type = 3;
        Number = 1u;
        return;
      case 41992:
        Type = 3;
        Number = 1u;
        return;
      case 41993:
        Type = 3;
        Number = 1u;
        return;
      case 41994:
        Type = 3;
        Number = 1u;
        return;
      case 41996:
        Type = 3;
        Number = 1u;
        return;
      case 42032:
        Type = 2;
        return;
      case 50708:
        Type = 2;
        return;
      default:
        return;
    }
  }

  /// <summary>
  /// Reads the 4-byte value field so the read pointer always advances by exactly four bytes:
  /// one-byte types take the first byte and skip 3, two-byte types take a ushort and skip 2, and
  /// every other type reads a full uint.
  /// </summary>
  internal void SetOffset(CBuffer Buf, bool LittleEndian)
  {
    switch (Type)
    {
      case 1:
      case 6:
        Offset = Buf.GetDataByte();
        Buf.AddReadPointer(3);
        break;
      case 3:
      case 8:
        Offset = Buf.GetDataUShort(LittleEndian);
        Buf.AddReadPointer(2);
        break;
      default:
        Offset = Buf.GetDataUInt(LittleEndian);
        break;
    }
  }

  /// <summary>
  /// Loads the payload for the current Type using the Offset and Number already read, then restores
  /// the read pointer of APP1Buffer so the caller's walk over the directory continues where it was.
  /// </summary>
  public void GetTagData(CAPP1DataBase APP1Data)
  {
    int readPointer = APP1Data.APP1Buffer.GetReadPointer();
    DataSize = 0u;
    switch (Type)
    {
      case 1:
      case 3:
      case 4:
      case 6:
      case 8:
      case 9:
        break;
      case 2:
      case 7:
        // More than four bytes do not fit in the value field, so Offset points at them relative to
        // TIFFOffset; for example, Number 20 copies 20 bytes starting at TIFFOffset+Offset.
        if (Number > 4)
        {
          // The sum is done in long so a large Offset or Number cannot wrap around and slip past
          // the size check.
          if ((long)CAPP1DataBase.TIFFOffset + Offset + Number > APP1Data.APP1Buffer.GetSize())
          {
            throw new InvalidDataException("Tag data lies outside the APP1 segment.");
          }
          BufData = new CBuffer((int)Number);
          BufData.SetData(APP1Data.APP1Buffer, CAPP1DataBase.TIFFOffset + (int)Offset, (int)Number);
          DataSize = Number;
          break;
        }
        // Four or fewer bytes sit inline, so the value field is written back out in the same byte
        // order and sized to Number, for example N plus a zero byte with Number 2.
        BufData = new CBuffer(4);
        BufData.SetDataUInt(Offset, APP1Data.LittleEndian);
        BufData.Resize((int)Number);
        break;
      case 5:
      case 10:
        // Each value is two 4-byte integers, which is 8 bytes per entry; three entries need 24
        // bytes starting at TIFFOffset+Offset.
        if ((long)CAPP1DataBase.TIFFOffset + Offset + 8L * Number > APP1Data.APP1Buffer.GetSize())
        {
          throw new InvalidDataException("Tag data lies outside the APP1 segment.");
        }
        APP1Data.APP1Buffer.SetReadPointer(CAPP1DataBase.TIFFOffset + (int)Offset);
        PointList = new List<Point>();
        for (uint f = 0u; f < Number; f++)
        {
          // Both halves are read as signed int for types 5 and 10 alike.
          int Numerator = APP1Data.APP1Buffer.GetDataInt(APP1Data.LittleEndian);
          int Denominator = APP1Data.APP1Buffer.GetDataInt(APP1Data.LittleEndian);
          PointList.Add(new Point(Numerator, Denominator));
          DataSize += 8u;
        }
        break;
    }
    APP1Data.APP1Buffer.SetReadPointer(readPointer);
  }

  /// <summary>
  /// Writes the 4-byte value field in the layout SetOffset reads: small values padded with zero
  /// bytes to four, inline text from BufData, and for every other type the raw Offset.
  /// </summary>
  public void SetTagDataShort(CBuffer Buffer, bool LittleEndian)
  {
    switch (Type)
    {
      case 1:
      case 6:
        Buffer.SetDataByte((byte)Offset);
        Buffer.SetDataByte(0);
        Buffer.SetDataByte(0);
        Buffer.SetDataByte(0);
        break;
      case 3:
      case 8:
        Buffer.SetDataUShort((ushort)Offset, LittleEndian);
        Buffer.SetDataByte(0);
        Buffer.SetDataByte(0);
        break;
      case 2:
      case 7:
        // The value field must take exactly four bytes, so BufData is resized to 4 before it is
        // copied.
        BufData.Resize(4);
        Buffer.SetData(BufData.GetBuffer());
        break;
      default:
        Buffer.SetDataUInt(Offset, LittleEndian);
        break;
    }
  }

  /// <summary>
  /// Writes the out-of-line payload at position Offset in Buffer, then restores the write pointer
  /// so that sequential writing continues where it left off; types other than 2, 5, 7 and 10 write
  /// nothing here.
  /// </summary>
  public void SetTagDataLong(CBuffer Buffer, bool LittleEndian)
  {
    int writePointer = Buffer.GetWritePointer();
    Buffer.SetWritePointer((int)Offset);
    switch (Type)
    {
      case 2:
      case 7:
        Buffer.SetData(BufData.GetBuffer());
        break;
      case 5:
        {
          foreach (Point Value in PointList)
          {
            // Type 5 values are written as unsigned, and the type 10 values below as signed.
            Buffer.SetDataUInt((uint)Value.X, LittleEndian);
            Buffer.SetDataUInt((uint)Value.Y, LittleEndian);
          }
          break;
        }
      case 10:
        {
          foreach (Point Value in PointList)
          {
            Buffer.SetDataInt(Value.X, LittleEndian);
            Buffer.SetDataInt(Value.Y, LittleEndian);
          }
          break;
        }
    }
    Buffer.SetWritePointer(writePointer);
  }

  /// <summary>
  /// Returns the index of Tag in NormalViewTagList, or a negative number when it is absent;
  /// BinarySearch needs the list sorted in ascending order.
  /// </summary>
  public int CheckView(List<ushort> NormalViewTagList)
  {
    return NormalViewTagList.BinarySearch(Tag);
  }

  /// <summary>
  /// Default tag set for the normal view; the values are not in ascending order, so the list has to
  /// be sorted before CheckView searches it.
  /// </summary>
  public static ushort[] GetNormalViewTagInit()
  {
    return new ushort[]
    {
      270,
      271,
      272,
      305,
      306,
      315,
      33432,
      36867,
      36868,
      1,
      2,
      3,
      4
    };
  }

  /// <summary>
  /// Every tag number listed here, in ascending order.
  /// </summary>
  public static ushort[] GetAllTag()
  {
    return new ushort[]
    {
      0,
      1,
      2,
      3,
      4,
      5,
      6,
      7,
      8,
      9,
      10,
      18,
      29,
      259,
      270,
      271,
      272,
      274,
      282,
      283,
      296,
      305,
      306,
      315,
      513,
      514,
      531,
      33432,
      33434,
      33437,
      34665,
      34850,
      34853,
      34855,
      36864,
      36867,
      36868,
      37121,
      37122,
      37377,
      37378,
      37380,
      37381,
      37383,
      37384,
      37385,
      37386,
      37500,
      37510,
      40960,
      40961,
      40962,
      40963,
      40965,
      41493,
      41495,
      41728,
      41729,
      41985,
      41986,
      41987,
      41988,
      41989,
      41990,
      41991,
      41992,
      41993,
      41994,
      41996,
      42032,
      50708
    };
  }

  public string GetName()
  {
    return CTagString.GetName(Tag);
  }

  public string GetContentString()
  {
    // Uses the shared view setting for hex display of type 7 data, and defaults to text when no
    // setting object exists.
    bool hexDisp = false;
    if (CNormalViewTag.NormalViewTag != null)
    {
      hexDisp = CNormalViewTag.NormalViewTag.HexDisp;
    }
    return GetContentString(hexDisp);
  }

  public string GetContentString(bool HexDisp)
  {
    // A tag-specific text from CTagString takes priority over the generic formatting by type.
    string tagStrings = CTagString.GetTagStrings(Tag, Offset);
    if (tagStrings != null)
    {
      return tagStrings;
    }
    switch (Type)
    {
      case 1:
        return CFunction.ObjectToString((byte)Offset);
      case 3:
        return CFunction.ObjectToString((ushort)Offset);
      case 4:
        return CFunction.ObjectToString((ulong)Offset);
      case 6:
        return CFunction.ObjectToString((sbyte)Offset);
      case 8:
        return CFunction.ObjectToString((short)Offset);
      case 9:
        return CFunction.ObjectToString((int)Offset);
      case 11:
        return CFunction.ObjectToString(Offset);
      case 2:
        if (BufData != null)
        {
          BufData.SetReadPointer(0);
          // Number counts the terminating zero byte, so one fewer character is read.
          return BufData.GetNextStringX((int)Number - 1);
        }
        return null;
      case 7:
        if (BufData != null)
        {
          BufData.SetReadPointer(0);
          if (HexDisp)
          {
            return BufData.GetNextHexString((int)Number);
          }
          return BufData.GetNextStringX((int)Number);
        }
        return null;
      case 5:
      case 10:
        {
          StringBuilder stringBuilder = new StringBuilder();
          for (uint f = 0u; f < Number; f++)
          {
            Point point = PointList[(int)f];
            // GPS latitude and longitude print each quotient followed by 度, 分 or 秒 for degrees,
            // minutes and seconds; the tag 2 defaults give 36, 0 and 0 in that order.
            if (Number == 3 && (Tag == 2 || Tag == 4))
            {
              stringBuilder.Append(CFunction.ObjectToString((float)point.X / (float)point.Y));
              switch (f)
              {
                case 0u:
                  stringBuilder.Append("度");
                  break;
                case 1u:
                  stringBuilder.Append("分");
                  break;
                case 2u:
                  stringBuilder.Append("秒");
                  break;
              }
              continue;
            }
            // Tag 7 with three values is shown as a clock. A quotient that renders as one
            // character gets a leading zero and colons go between the parts, so 9/1, 5/1, 30/1
            // reads 09:05:30.
            if (Number == 3 && Tag == 7)
            {
              string text = CFunction.ObjectToString((float)point.X / (float)point.Y);
              if (text.Length == 1)
              {
                text = "0" + text;
              }
              stringBuilder.Append(text);
              if (f < 2)
              {
                stringBuilder.Append(":");
              }
              continue;
            }
            // Other rationals are shown as X / Y pairs separated by a semicolon.
            if (f != 0)
            {
              stringBuilder.Append(" ; ");
            }
            stringBuilder.Append(CFunction.ObjectToString(point.X) + " / " + CFunction.ObjectToString(point.Y));
          }
          return stringBuilder.ToString();
        }
    }
    return "";
  }

  /// <summary>
  /// Recomputes Number and DataSize after the payload changes, so the entry is written with a
  /// correct count and out-of-line size.
  /// </summary>
  public void ChangeDataLength()
  {
    switch (Type)
    {
      case 1:
      case 3:
      case 4:
      case 6:
      case 8:
      case 9:
      case 11:
        DataSize = 0u;
        break;
      case 2:
      case 7:
        // Text of 4 bytes or fewer fits in the value field and needs no out-of-line space; a
        // 20-byte date string gets DataSize 20.
        Number = (uint)BufData.GetSize();
        if (4 < Number)
        {
          DataSize = Number;
        }
        else
        {
          DataSize = 0u;
        }
        break;
      case 5:
      case 10:
        // 8 bytes per pair, so 3 pairs give 24.
        DataSize = 8 * Number;
        break;
      case 12:
        DataSize = 8u;
        break;
    }
  }

  /// <summary>
  /// Tags whose text is a date that the time functions can parse and rewrite.
  /// </summary>
  public bool CheckTimeTag()
  {
    switch (Tag)
    {
      case 306:
      case 36867:
      case 36868:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Adds ShiftTime to the tag's date and stores the result as zero-terminated yyyy:MM:dd HH:mm:ss
  /// text: 19 characters plus the zero byte, so Number becomes 20. Returns false on any exception,
  /// for example when an unparsed date (DateTime.MinValue) is shifted backward.
  /// </summary>
  public bool TimeShift(TimeSpan ShiftTime)
  {
    try
    {
      DateTime dateTime = GetTagTime() + ShiftTime;
      string s = dateTime.ToString("yyyy:MM:dd HH:mm:ss");
      byte[] TagText = Encoding.Default.GetBytes(s);
      CBuffer Buffer = new CBuffer(TagText.Length + 1);
      Buffer.SetData(TagText);
      Buffer.SetDataByte(0);
      BufData = Buffer;
      ChangeDataLength();
      return true;
    }
    catch
    {
      return false;
    }
  }

  /// <summary>
  /// Mode 0 leaves the tag as it is. Mode 1 stores the whole new date and time, mode 2 takes the
  /// date part (first 10 characters) from the new value and the time from the current content, and
  /// mode 3 does the reverse. When the current content is null, the new value supplies both halves.
  /// </summary>
  public void DateTimeChange(int ChangeMode, DateTime DateTime)
  {
    string s = DateTime.ToString("yyyy:MM:dd HH:mm:ss");
    string contentString = GetContentString() ?? s;
    // Any mode above 3 leaves this 20-byte zero array, which is then stored.
    byte[] TagText = new byte[20];
    switch (ChangeMode)
    {
      case 0:
        return;
      case 1:
        TagText = Encoding.Default.GetBytes(s);
        break;
      case 2:
        TagText = Encoding.Default.GetBytes(s.Substring(0, 10) + contentString.Substring(10));
        break;
      case 3:
        TagText = Encoding.Default.GetBytes(contentString.Substring(0, 10) + s.Substring(10));
        break;
    }
    CBuffer Buffer = new CBuffer(TagText.Length + 1);
    Buffer.SetData(TagText);
    Buffer.SetDataByte(0);
    BufData = Buffer;
    ChangeDataLength();
  }

  /// <summary>
  /// Empty for inline values; otherwise the payload's position in the APP1 buffer, TIFFOffset plus
  /// Offset.
  /// </summary>
  public string GetDataAddressSt(CAPP1Data APP1Data)
  {
    if (DataSize == 0)
    {
      return "";
    }
    return (CAPP1DataBase.TIFFOffset + Offset).ToString();
  }

  public DateTime GetTagTime()
  {
    return GetDateTime(GetContentString());
  }

  /// <summary>
  /// Reads fixed character positions of the yyyy:MM:dd HH:mm:ss layout (year 0–3, month 5–6, day
  /// 8–9, hour 11–12, minute 14–15, second 17–18), so the separators are never checked. A string
  /// that is too short or has an out-of-range field gives DateTime.MinValue.
  /// </summary>
  public static DateTime GetDateTime(string st)
  {
    try
    {
      int year = CFunction.ObjectToInt(st.Substring(0, 4));
      int month = CFunction.ObjectToInt(st.Substring(5, 2));
      int day = CFunction.ObjectToInt(st.Substring(8, 2));
      int hour = CFunction.ObjectToInt(st.Substring(11, 2));
      int minute = CFunction.ObjectToInt(st.Substring(14, 2));
      int second = CFunction.ObjectToInt(st.Substring(17, 2));
      return new DateTime(year, month, day, hour, minute, second);
    }
    catch
    {
      return DateTime.MinValue;
    }
  }

  /// <summary>
  /// False for tags that must not be edited: 513, 514, 34665 and 34853 always, and 305 or 306 when
  /// the matching CBaseSet flag is set.
  /// </summary>
  public bool ModifyCheck()
  {
    switch (Tag)
    {
      case 513:
      case 514:
      case 34665:
      case 34853:
        return false;
    }
    if (Tag == 305 && CBaseSet.UpdateAppName)
    {
      return false;
    }
    if (Tag == 306 && CBaseSet.FileChangeTimeUpdate)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Builds a latitude,longitude text in signed decimal degrees from tags 1–4, or returns null when
  /// any of them is missing; if a tag occurs twice, the later one wins. S and W references make the
  /// value negative, so 36/1, 30/1, 0/100 with S gives -36.5.
  /// </summary>
  public static string GetGoogleMapPosition(List<CTagData> TagDataList)
  {
    if (TagDataList.Count < 4)
    {
      return null;
    }
    CTagData LatitudeRefTag = null;
    CTagData LatitudeTag = null;
    CTagData LongitudeRefTag = null;
    CTagData LongitudeTag = null;
    foreach (CTagData TagData in TagDataList)
    {
      switch (TagData.Tag)
      {
        case 1:
          LatitudeRefTag = TagData;
          break;
        case 2:
          LatitudeTag = TagData;
          break;
        case 3:
          LongitudeRefTag = TagData;
          break;
        case 4:
          LongitudeTag = TagData;
          break;
      }
    }
    if (LatitudeRefTag == null || LatitudeTag == null || LongitudeRefTag == null || LongitudeTag == null)
    {
      return null;
    }
    double Latitude = LatitudeTag.GetLatLongTagData();
    if (LatitudeRefTag.GetContentString() == "S")
    {
      Latitude = 0.0 - Latitude;
    }
    double Longitude = LongitudeTag.GetLatLongTagData();
    if (LongitudeRefTag.GetContentString() == "W")
    {
      Longitude = 0.0 - Longitude;
    }
    return CFunction.ObjectToString(Latitude) + "," + CFunction.ObjectToString(Longitude);
  }

  /// <summary>
  /// Degrees plus minutes/60 plus seconds/3600 from the first three pairs; for example, 136/1,
  /// 15/1, 0/100 gives 136.25.
  /// </summary>
  private double GetLatLongTagData()
  {
    double Ret = (double)PointList[0].X / (double)PointList[0].Y;
    Ret += (double)PointList[1].X / (double)PointList[1].Y / 60.0;
    return Ret + (double)PointList[2].X / (double)PointList[2].Y / 3600.0;
  }
}
