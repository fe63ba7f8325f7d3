/*
 * Pairs a ushort number with its display string, as held in the lists of CTagRefData.
 */
namespace DllShare
{
    /// <summary>
    /// 数値とその文字列の組
    /// </summary>
    public class CUShortString
    {
        public ushort No;
        public string St;

        public CUShortString(ushort _No, string _St)
        {
            No = _No;
            St = _St;
        }
    }
}
