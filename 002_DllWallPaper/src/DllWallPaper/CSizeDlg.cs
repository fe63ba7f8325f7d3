/*
 * Modal dialog that edits a wallpaper width and height: the constructor loads the current size
 * into two numeric fields, the caller shows the dialog, and after OK reads NewSize, which is built
 * from the fields each time it is read.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DllWallPaper
{
    /// <summary>
    /// 壁紙サイズの変更ダイアログ
    /// </summary>
    public class CSizeDlg : Form
    {
        /// <summary>
        /// Both fields accept only whole numbers from 1 to 10000, since DecimalPlaces keeps its
        /// default of 0.
        /// </summary>
        private readonly NumericUpDown NUD_Width = new NumericUpDown { Minimum = 1, Maximum = 10000, Location = new Point(60, 12) };
        private readonly NumericUpDown NUD_Height = new NumericUpDown { Minimum = 1, Maximum = 10000, Location = new Point(60, 42) };

        public Size NewSize
        {
            get { return new Size((int)this.NUD_Width.Value, (int)this.NUD_Height.Value); }
        }

        public CSizeDlg(Size Size)
        {
            // Setting Value outside 1 to 10000 throws ArgumentOutOfRangeException, so a Size with
            // a zero side or a side above 10000 cannot be passed in.
            this.NUD_Width.Value = Size.Width;
            this.NUD_Height.Value = Size.Height;
            // DialogResult on each button closes the dialog and sets the ShowDialog result, so no
            // click handlers are needed.
            Button B_OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(12, 76) };
            Button B_Cancel = new Button { Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(100, 76) };
            this.Text = "壁紙サイズ";
            this.ClientSize = new Size(200, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = B_OK;
            this.CancelButton = B_Cancel;
            this.Controls.AddRange(new Control[]
            {
                new Label { Text = "幅", Location = new Point(12, 14), AutoSize = true },
                new Label { Text = "高さ", Location = new Point(12, 44), AutoSize = true },
                this.NUD_Width, this.NUD_Height, B_OK, B_Cancel
            });
        }
    }
}
