namespace DllExifData {
    /// <summary>
    /// タグの表示設定。呼び出し側が設定する (未設定なら16進表示なし)
    /// </summary>
    public class CNormalViewTag {
        public static CNormalViewTag NormalViewTag;
        public bool HexDisp;    // 型 7 (UNDEFINED) の値を16進で表示する
    }
}
