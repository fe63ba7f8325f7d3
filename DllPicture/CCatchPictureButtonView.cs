/*
 * Side panel in the edit screen that shows the counts text from CMultiPicture; the label changes
 * only when ViewTextSet is called, so callers must call it after pictures or texts change.
 */
using System.Windows.Forms;

namespace DllPicture
{
    /// <summary>
    /// 編集画面の横の表示: 画像とテキストの数
    /// </summary>
    public class CCatchPictureButtonView : UserControl
    {
        private readonly Label L_Count = new Label { Dock = DockStyle.Fill };

        public CCatchPictureButtonView()
        {
            this.SetStyle(ControlStyles.Selectable, false);     // 矢印キーを画面 (CWallPaper) に渡す
            this.Controls.Add(this.L_Count);
        }

        public void ViewTextSet(CMultiPicture MultiPicture)
        {
            this.L_Count.Text = MultiPicture.GetCountText();
        }
    }
}
