namespace DllShare
{
    /// <summary>
    /// 標準設定 (CFileData.WriteFile での書き込み時に適用)
    /// </summary>
    public class CBaseSet
    {
        public static bool ErazeMakerNote;          // MakerNote メーカー独自情報削除
        public static bool UpdateAppName;           // IFD0: 情報更新アプリケーション名
        public static string AppName = "";
        public static bool FileChangeTimeUpdate;    // IFD0: 情報更新時刻
    }
}
