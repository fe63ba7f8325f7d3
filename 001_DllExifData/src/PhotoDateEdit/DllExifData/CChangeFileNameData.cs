/*
 * Holds one photo's rename record: the old, intermediate and new file names, plus the date and
 * camera name taken from its image check data. GetCFD builds a record only for a JPG file whose
 * check data reports a time tag, and returns null otherwise.
 */
using System;
namespace DllExifData;

public class CChangeFileNameData
{
  public string CameraName = "";

  public string OldFileName;

  public string MidFileName;

  public string NewFileName;

  public DateTime Date;

  public bool Active = false;

  public CChangeFileNameData()
  {
  }

  public CChangeFileNameData(CFileCheckData FileCheckData, string _OldFileName)
  {
    // Without a time tag, Date stays DateTime.MinValue and CameraName stays empty.
    if (FileCheckData.EnableTimeTag)
    {
      Date = FileCheckData.Date;
      CameraName = FileCheckData.CameraName;
    }
    OldFileName = _OldFileName;
  }

  public static CChangeFileNameData GetCFD(string FileName)
  {
    if (DllShare.CFile.CheckJPGFile(FileName))
    {
      CFileCheckData FileCheckData = new CFileCheckData(FileName);
      if (FileCheckData != null && FileCheckData.EnableTimeTag)
      {
        return new CChangeFileNameData(FileCheckData, FileName);
      }
    }
    return null;
  }
}

public class CChangeFileLengthData
{
  public string FileName;

  public int OldFilelength;

  public int NewFilelength;
}
