/*
 * Small always-on-top preview window whose single button fills it and asks the given CWallPaper to
 * end the preview, passing back the StringBuilder holding the old wallpaper as it is when clicked.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DllWallPaper
{
    /// <summary>
    /// プレビュー中の小窓: ボタンで元の壁紙に戻す
    /// </summary>
    public class CPreViewClose : Form
    {
        public CPreViewClose(CWallPaper WallPaper, StringBuilder OldWallPaper)
        {
            Button B_Close = new Button { Text = "プレビュー終了 (元の壁紙に戻す)", Dock = DockStyle.Fill };
            B_Close.Click += (s, e) => WallPaper.PreViewCloseReq(OldWallPaper);
            this.Text = "プレビュー";
            this.ClientSize = new Size(240, 50);
            this.TopMost = true;
            this.Controls.Add(B_Close);
        }
    }
}
