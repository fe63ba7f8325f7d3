/*
 * GetText shows a one-line text dialog modally and returns the typed text after OK, or null after
 * any other close.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DllPicture
{
    /// <summary>
    /// テキスト追加ダイアログ
    /// </summary>
    public class CTextInputDlg : Form
    {
        private readonly TextBox TB_Text = new TextBox { Dock = DockStyle.Top };

        public CTextInputDlg()
        {
            Button B_OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            this.Text = "テキスト追加";
            this.ClientSize = new Size(300, 56);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = B_OK;
            this.Controls.Add(this.TB_Text);
            this.Controls.Add(B_OK);
        }

        /// <summary>
        /// 入力されたテキスト。取り消した場合は null
        /// </summary>
        public static string GetText()
        {
            // The text is read inside the using block, before the dialog is disposed.
            using (CTextInputDlg Dlg = new CTextInputDlg())
            {
                // Enter triggers OK through AcceptButton; closing with the window's X gives Cancel
                // and so null, while OK with an empty box returns an empty string, not null.
                if (Dlg.ShowDialog() == DialogResult.OK)
                    return Dlg.TB_Text.Text;
                return null;
            }
        }
    }
}
