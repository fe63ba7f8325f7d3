/*
 * Records one JPEG marker found by CFileData: its file offset, 0xFF00 plus the marker byte, and
 * the number of bytes skipped for it.
 */
namespace DllExifData
{
    public class CMarkerData
    {
        public CMarkerData(int _Address, int _Marker, int _Size)
        {
            Address = _Address;
            Marker = _Marker;
            Size = _Size;
        }
        public int Address;
        public int Marker;
        public int Size;
    }
}
