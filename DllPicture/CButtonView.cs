/*
 * Borderless always-on-top window at the screen's top-left corner, shown during full-screen
 * display: it shows the counts from CMultiPicture, moves the current picture on arrow keys, and on
 * any other key closes itself and asks the owner to leave full screen. It subscribes to the
 * picture's MouseClick in the constructor and unsubscribes in OnFormClosed, so a click on the
 * picture gives keyboard focus back to this window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DllPicture
{
    /// <summary>
    /// 全画面表示中の小窓: 矢印キーで現在の画像を動かし、それ以外のキーで全画面表示を終える
    /// </summary>
    public class CButtonView : Form
    {
        private readonly CMultiPicture MultiPicture;
        private readonly Label L_Count = new Label { Dock = DockStyle.Fill };

        public CButtonView(CMultiPicture _MultiPicture)
        {
            this.MultiPicture = _MultiPicture;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(0, 0);
            this.ClientSize = new Size(220, 60);
            this.TopMost = true;
            this.Controls.Add(this.L_Count);
            this.ViewTextSet();
            this.MultiPicture.MouseClick += this.MultiPicture_MouseClick;
        }

        /// <summary>
        /// 画面のクリックで本体の窓に移ったキーを、この小窓に戻す
        /// </summary>
        private void MultiPicture_MouseClick(object sender, MouseEventArgs e)
        {
            this.Activate();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this.MultiPicture.MouseClick -= this.MultiPicture_MouseClick;
            base.OnFormClosed(e);
        }

        public void ViewTextSet()
        {
            this.L_Count.Text = this.MultiPicture.GetCountText() + "\n矢印キー: 移動 / 他のキー: 戻る";
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyData includes modifier keys, so Shift+Up does not match Keys.Up; it falls to
            // default and ends full screen.
            switch (e.KeyData)
            {
                case Keys.Up:
                    this.MultiPicture.PictureUp();
                    break;
                case Keys.Left:
                    this.MultiPicture.PictureLeft();
                    break;
                case Keys.Down:
                    this.MultiPicture.PictureDown();
                    break;
                case Keys.Right:
                    this.MultiPicture.PictureRight();
                    break;
                default:
                    // Close runs first, which unsubscribes from MouseClick before the owner is
                    // told to leave full screen.
                    this.Close();
                    this.MultiPicture.Owner.FullScreenOffReq();
                    break;
            }
        }
    }
}
