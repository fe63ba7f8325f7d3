namespace DllPicture
{
    /// <summary>
    /// CMultiPicture を置く画面 (CWallPaper) への通知
    /// </summary>
    public interface IMultiPicture
    {
        void ReviewReq();           // 画像やテキストが変わった
        void ReviewMenuReq();       // テキスト追加モードが変わった
        void FullScreenOffReq();    // 全画面表示を終える
    }
}
