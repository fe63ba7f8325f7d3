/*
 * Orders rename records by Date ascending and, on equal dates, puts Active records before inactive
 * ones; Sort applies this order to the list in place.
 */
using System.Collections.Generic;
namespace DllExifData;

public class FileComp : IComparer<CChangeFileNameData>
{
  public static void Sort(List<CChangeFileNameData> List)
  {
    FileComp comparer = new FileComp();
    List.Sort(comparer);
  }

  public int Compare(CChangeFileNameData X, CChangeFileNameData Y)
  {
    if (X.Date < Y.Date)
    {
      return -1;
    }
    if (X.Date > Y.Date)
    {
      return 1;
    }
    if (X.Active == Y.Active)
    {
      return 0;
    }
    if (X.Active)
    {
      return -1;
    }
    return 1;
  }
}
