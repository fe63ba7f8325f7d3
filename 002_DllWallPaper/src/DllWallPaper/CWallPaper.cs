/*
 * Hosts the wallpaper editor window, which composes images and text objects in a CMultiPicture
 * control, saves the result as an image file, and can set it as the Windows desktop wallpaper.
 * Menu clicks, drag-and-drop and arrow keys are forwarded to PB_Picture, and the form redraws its
 * count display through ViewTextSet. Saving and previewing both flatten the view bitmap, draw text
 * objects onto it with GetSaveImage, and then call SystemParametersInfo. The preview swaps the
 * wallpaper and later restores it: the old path is read first, handed to a CPreViewClose window,
 * and passed back to PreViewCloseReq. The static fields Open, ExtNameAppInitSet and
 * WallPaperRecommendDir are shared by every instance in the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using DllShare;
using DllPicture;

namespace DllWallPaper
{
    public partial class CWallPaper : Form, IMultiPicture
    {
        #region システム API
        /// <summary>
        /// SystemParametersInfo API- uiActionを指定.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);
        /// <summary>
        /// Win32 action codes for reading and writing the desktop wallpaper path through
        /// SystemParametersInfo.
        /// </summary>
        private const uint SPI_GETDESKWALLPAPER = 0x0073;
        private const uint SPI_SETDESKWALLPAPER = 0x0014;
        // uiParam - 指定しない
        // pvParam - イメージのファイルパス
        private const uint SPIF_UPDATEINIFILE = 0x0001;
        // fWinIni - ユーザープロフィールへの登録/反映を表すフラグ
        private const uint SPIF_SENDWININICHANGE = 0x0002;
        #endregion

        #region 静的定数
        /// <summary>
        /// Set true by both constructors and reset in CWallPaper_FormClosing, so other code can see
        /// whether an editor window exists.
        /// </summary>
        public static bool Open = false;  // WallPaperフォームが開いている場合は true 閉じている場合は false
        /// <summary>
        /// Guards Init so the .WPD registration with CApp runs once per process, even if the editor
        /// is opened several times.
        /// </summary>
        internal static bool ExtNameAppInitSet = false;  // AppData登録を行った場合は true. 起動中に一度だけ行わせるため、この変数で管理する。
        #endregion
        /// <summary>
        /// Default folder for the open and save dialogs. It is replaced after a successful open and
        /// after saving a .WPD file, so the next dialog starts where the user last worked.
        /// </summary>
        public static string WallPaperRecommendDir;

        #region コンストラクタ
        /// <summary>
        /// Initializes a new instance of the <see cref="CWallPaper"/> class.
        /// </summary>
        public CWallPaper()
        {
            this.InitializeComponent();
            // The form receives wheel events, so they are forwarded to the picture control's own
            // wheel handler.
            this.MouseWheel += new MouseEventHandler(this.PB_Picture.PB_MainPicture_MouseWheel);
            // The parameterless constructor takes its start-up file from CApp.GetCommandLineFirst;
            // CWallPaper_Shown opens it once the form is visible.
            this.InitOpenFile = CApp.GetCommandLineFirst();
            CWallPaper.Open = true;
        }
        /// <summary>
        /// File to open on first show; null or empty means start with an empty canvas.
        /// </summary>
        internal string InitOpenFile;
        /// <summary>
        /// Stays false until Init finishes, so CWallPaper_Resize ignores the resize events raised
        /// during InitializeComponent.
        /// </summary>
        private bool Initialized;
        /// <summary>
        /// Chooses the CWallPaper_Resize layout: true hides the menu and side panel and fills the
        /// form with the picture.
        /// </summary>
        private bool FullScreen;
        /// <summary>
        /// Preview window kept so PreViewCloseReq can close and dispose it.
        /// </summary>
        private CPreViewClose PreViewClose;
        /// <summary>
        /// Optional owner window, minimized and restored around a preview instead of this form.
        /// </summary>
        private Form MainForm;
        /// <summary>
        /// Full-screen button window; while it is set, ViewTextSet updates it instead of
        /// CatchPictureButtonView.
        /// </summary>
        private CButtonView ButtonView;

        /// <summary>
        /// Initializes a new instance of the <see cref="CWallPaper"/> class.
        /// </summary>
        /// <param name="_MainForm"></param>
        public CWallPaper(Form _MainForm, string _RecommendDir, string _InitOpenFile)
        {
            this.InitializeComponent();
            this.MouseWheel += new MouseEventHandler(this.PB_Picture.PB_MainPicture_MouseWheel);
            this.MainForm = _MainForm;
            if (!String.IsNullOrEmpty(_RecommendDir))
            {
                // An empty directory leaves any folder recorded by an earlier instance in place.
                CWallPaper.WallPaperRecommendDir = _RecommendDir;
            }
            this.InitOpenFile = _InitOpenFile;
            CWallPaper.Open = true;
        }

        private void CWallPaper_Shown(object sender, EventArgs e)
        {
            // Init runs here rather than in the constructor, and the initial file is opened only
            // after Init has prepared PB_Picture.
            this.WindowState = FormWindowState.Normal;
            this.Init();
            if (!String.IsNullOrEmpty(this.InitOpenFile))
            {
                OpenFile(InitOpenFile);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            // Gives the picture control this form as its IMultiPicture host, together with the
            // shared view size and background color.
            this.PB_Picture.Init(this, CMultiPicture.ViewSize, CMultiPicture.ViewDIBBackColor);
            if (!CWallPaper.ExtNameAppInitSet)
            {
                CWallPaper.ExtNameAppInitSet = true;
                CApp.ExtNameToAppSet(".WPD");  // .WPDファイルをAppDataの対象にする.
            }
            this.ViewTextSet();
            this.Initialized = true;
        }
        #endregion

        /// <summary>
        /// Wallpaper Closing.
        /// </summary>
        private void CWallPaper_FormClosing(object sender, FormClosingEventArgs e)
        {
            CWallPaper.Open = false;
        }

        #region Fileメニュー

        private void TSMI_保存データ編集_Click(object sender, EventArgs e)
        {
            // Lets the user pick a saved .WPD edit file, starting in the recommended folder.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Image Files(*.WPD)|*.WPD";
            openFileDialog1.InitialDirectory = CWallPaper.WallPaperRecommendDir;
            DialogResult ret = openFileDialog1.ShowDialog();
            if (ret == DialogResult.OK)
            {
                this.OpenFile(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Picture with text object file Open.
        /// </summary>
        /// <param name="FileName">File name.</param>
        protected void OpenFile(string FileName)
        {
            // PB_Picture.OpenFile returns null when the file is not accepted as the given
            // extension; any other result supplies the folder to remember.
            FileInfo Ret = this.PB_Picture.OpenFile(FileName, ".WPD");

            if (Ret != null)
            {
                CWallPaper.WallPaperRecommendDir = Ret.DirectoryName;
            }
            else
            {
                MessageBox.Show("壁紙データファイルではありません。");
            }
        }
        #endregion

        #region 編集メニュー
        private void TSMI_画像追加_Click(object sender, EventArgs e)
        {
            this.PB_Picture.AddPicture();
        }

        /// <summary>
        /// Any dropped path that is not an existing file (for example a folder) returns before
        /// Effect is set, so the drop is refused.
        /// </summary>
        private void CWallPaper_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] FileName = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string path in FileName)
                {
                    if (!File.Exists(path))
                    {
                        return;  // ファイル以外はドロップさせない。
                    }
                }
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// 複数ファイルが渡されても最初のファイルのみを処理する
        /// </summary>
        private void CWallPaper_DragDrop(object sender, DragEventArgs e)
        {
            // Drops of other file types are ignored without a message.
            string[] FileName = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (FileName.Length > 0)
            {
                // Upper-casing makes ".jpg" and ".JPG" match alike; ".jpeg" and ".png" are not in
                // the list and are ignored.
                string ExtentionName = new FileInfo(FileName[0]).Extension.ToUpper();
                if (ExtentionName == ".BMP"
                    || ExtentionName == ".JPG"
                    || ExtentionName == ".GIF"
                    || ExtentionName == ".TIF"
                    )
                {
                    this.PB_Picture.AddFile(FileName[0]);
                }
            }
        }
        #endregion

        #region 編集
        private void TSMI_壁紙保存_Click(object sender, EventArgs e)
        {
            this.SaveWallPaper();
        }

        /// <summary>
        /// Saves the multi picture.
        /// </summary>
        public void SaveMultiPicture()
        {
            this.SaveWallPaper();
        }

        /// <summary>
        /// Saves the wall paper.
        /// </summary>
        internal void SaveWallPaper()
        {
            // Saving runs in two stages: the flattened image (optionally set as wallpaper), then
            // an optional .WPD edit file.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "Image Files(*.BMP)|*.BMP|Image Files(*.JPG)|*.JPG|Image Files(*.GIF)|*.GIF|Image Files(*.TIF)|*.TIF";
            saveFileDialog1.FilterIndex = 2;
            // With an open .WPD file, the suggested name swaps its last three characters:
            // "beach.WPD" becomes "beach.JPG" in the same folder.
            if (!String.IsNullOrEmpty(this.PB_Picture.OpenWPDFileName)) 
            {
                FileInfo Fi = new FileInfo(this.PB_Picture.OpenWPDFileName);
                saveFileDialog1.InitialDirectory = Fi.DirectoryName;
                saveFileDialog1.FileName = Fi.Name.Remove(Fi.Name.Length - 3) + "JPG";
            }
            else if (!String.IsNullOrEmpty(CWallPaper.WallPaperRecommendDir))
            {
                saveFileDialog1.InitialDirectory = CWallPaper.WallPaperRecommendDir;
            }
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // FilterIndex is 1-based and follows the order of the Filter string; index 1 or
                // any other value keeps BMP.
                ImageFormat SaveFormat = ImageFormat.Bmp;
                switch (saveFileDialog1.FilterIndex)
                {
                    case 2:
                        SaveFormat = ImageFormat.Jpeg;
                        break;
                    case 3:
                        SaveFormat = ImageFormat.Gif;
                        break;
                    case 4:
                        SaveFormat = ImageFormat.Tiff;
                        break;
                    default:
                        break;
                }
                // The full view bitmap is loaded and the text objects are painted onto it before
                // writing, so the saved file matches what the user sees.
                Image img = Image.FromStream(this.PB_Picture.ViewData.GetBitMapDataAll());
                this.GetSaveImage(img, this.PB_Picture.TextObject);
                img.Save(saveFileDialog1.FileName, SaveFormat);
                img.Dispose();

                var ret = MessageBox.Show("壁紙をこの画像に変更しますか？", "壁紙変更", MessageBoxButtons.YesNo);
                if (ret == DialogResult.Yes)
                {
                    // The chosen file path goes straight to SPI_SETDESKWALLPAPER; the flags write
                    // it to the user profile and broadcast the change.
                    StringBuilder sb = new StringBuilder(saveFileDialog1.FileName);
                    SystemParametersInfo(
                        SPI_SETDESKWALLPAPER,
                        0,
                        sb,
                        SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                }
            }

            // This question is asked whether or not the image dialog above was accepted.
            var ret2 = MessageBox.Show("後日修正出来るように編集用データを保存しますか？", "編集用データ保存", MessageBoxButtons.YesNo);
            if (ret2 == DialogResult.Yes)
            {
                string InitFileName;
                string InitPath;
                // The edit file defaults to the image name without its extension: "C:\W\sea.jpg"
                // suggests "sea" in "C:\W".
                if (!string.IsNullOrEmpty(saveFileDialog1.FileName))
                {
                    FileInfo fi = new FileInfo(saveFileDialog1.FileName);
                    int index = fi.Name.LastIndexOf('.');
                    InitFileName = fi.Name.Remove(index);
                    InitPath = fi.DirectoryName;  // ファイル名から場所取り出し
                }
                else
                {
                    InitFileName = "";
                    InitPath = CWallPaper.WallPaperRecommendDir;  // 条件により場所取り出し
                }
                saveFileDialog1 = new SaveFileDialog
                {
                    Filter = "Image Files(*.WPD)|*.WPD",
                    InitialDirectory = InitPath,
                    FileName = InitFileName
                };
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // After CSave writes the .WPD, its folder becomes the recommended folder for
                    // later dialogs.
                    CSave.SaveFile(this.PB_Picture, saveFileDialog1.FileName);
                    // 標準登録先確定
                    FileInfo tmpFi = new FileInfo(saveFileDialog1.FileName);
                    CWallPaper.WallPaperRecommendDir = tmpFi.DirectoryName;
                }
            }
        }

        /// <summary>
        /// Gets the result image.
        /// </summary>
        private Image GetSaveImage(Image image, List<CPictureObject> TextObjects)
        {
            // Draws every TEXTOBJECT entry onto the given image in place and returns the same
            // instance; entries of any other type are skipped.
            Font tmpFont;
            SolidBrush tmpBrush;

            Graphics g = Graphics.FromImage(image);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            CPictureObject tmp;
            for (int i = 0; i < TextObjects.Count; i++)
            {
                tmp = TextObjects[i];
                if (tmp.Type == OBJECT_TYPE.TEXTOBJECT)
                {
                    tmpFont = new Font(tmp.LabelFontFamily, tmp.LabelSize);
                    tmpBrush = new SolidBrush(System.Drawing.ColorTranslator.FromWin32(tmp.LabelLineColor));

                    var path = new System.Drawing.Drawing2D.GraphicsPath();
                    var strFormat = new StringFormat
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    };
                    if (tmp.LabelVertical == false)
                    {
                        // Horizontal text keeps only the vertical flag bit of the default flags;
                        // vertical text uses exactly DirectionVertical.
                        strFormat.FormatFlags &= (StringFormatFlags.DirectionVertical);
                    }
                    else
                    {
                        strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                    }
                    // The font's Height is the em size, and Point1 is the centre of the text
                    // because both alignments are Center.
                    path.AddString(tmp.Name, tmpFont.FontFamily, (int)tmpFont.Style, tmpFont.Height, tmp.Point1, strFormat);
                    if (tmp.LabelBordering)
                    {
                        // Outline width is an eighth of the font height, e.g. height 32 gives a
                        // 4-pixel pen. The path is stroked before it is filled, so the fill covers
                        // the inner half and only the outer edge shows as a border.
                        Pen p = new Pen(
                            System.Drawing.ColorTranslator.FromWin32(tmp.LabelBkColor), tmpFont.Height / 8);
                        p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                        g.DrawPath(p, path);
                        p.Dispose();
                    }
                    g.FillPath(tmpBrush, path);
                    path.Dispose();
                    tmpBrush.Dispose();
                    tmpFont.Dispose();
                }
            }
            // The Graphics object is released, but the image stays owned by the caller, who saves
            // and disposes it.
            g.Dispose();
            return image;
        }
        #endregion

        #region 壁紙メニュー
        /// <summary>
        /// Handles the Click event of the TSMI_全画面表示 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TSMI_全画面表示_Click(object sender, EventArgs e)
        {
            // FullScreen is set first because the window-state changes below raise Resize, which
            // then hides the menu and docks the picture to fill the form.
            this.FullScreen = true;
            // Restoring to Normal first makes the following Maximized change take effect even when
            // the form is already maximized.
            this.WindowState = FormWindowState.Normal;
            this.FormBorderStyle = FormBorderStyle.None;  // フォームの外観=枠なし
            this.WindowState = FormWindowState.Maximized;

            this.ButtonView = new CButtonView(this.PB_Picture);
            this.ButtonView.Show();   // それぞれ個別のフォームにしておかないと ひもづけされて全部消えてしまう。
        }

        /// <summary>
        /// Called from outside to leave full screen; the resize that follows restores the normal
        /// layout. Clearing ButtonView makes ViewTextSet use the side panel again.
        /// </summary>
        public void FullScreenOffReq()
        {
            this.FullScreen = false;
            this.WindowState = FormWindowState.Normal;
            this.FormBorderStyle = FormBorderStyle.Sizable;  // フォームの外観=枠あり
            this.ButtonView = null;
        }

        /// <summary>
        /// The preview minimizes the owner form (or this one) so the desktop is visible.
        /// </summary>
        private void TSMI_プレビュー_Click(object sender, EventArgs e)
        {
            if (this.MainForm != null)
            {
                this.MainForm.WindowState = FormWindowState.Minimized;
            }
            else
            {
                this.WindowState = FormWindowState.Minimized;
            }

            // The current wallpaper path is read into a 256-character buffer first; that buffer is
            // later handed back to restore the old wallpaper.
            StringBuilder sb = new StringBuilder(256);
            SystemParametersInfo(
                SPI_GETDESKWALLPAPER,
                256,
                sb,
                0);

            Image img = Image.FromStream(this.PB_Picture.ViewData.GetBitMapDataAll());
            this.GetSaveImage(img, this.PB_Picture.TextObject);
            // Preview image goes to a fixed file under the user app-data DATA folder, overwritten
            // on each preview.
            string savefile = CApp.GetUserAppDataPath() + @"\DATA\TestPicture.jpg";
            img.Save(savefile, ImageFormat.Jpeg);
            img.Dispose();
            StringBuilder sb2 = new StringBuilder(savefile);
            SystemParametersInfo(
                SPI_SETDESKWALLPAPER,
                0,
                sb2,
                SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);

            // CPreViewClose holds the old path and returns it through PreViewCloseReq.
            this.PreViewClose = new CPreViewClose(this, sb);
            this.PreViewClose.Show();
        }

        /// <summary>
        /// Closes the preview window, puts back the wallpaper saved in sb, and restores the
        /// minimized form.
        /// </summary>
        internal void PreViewCloseReq(StringBuilder sb)
        {
            this.PreViewClose.Close();
            this.PreViewClose.Dispose();

            SystemParametersInfo(
                SPI_SETDESKWALLPAPER,
                0,
                sb,
                SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);

            if (this.MainForm != null)
            {
                this.MainForm.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// 壁紙を復元する
        /// </summary>
        private void Review()
        {
            // Redraws the picture from its current data, then refreshes the count display.
            this.PB_Picture.Review();   // 現在の状態に復元
            this.ViewTextSet();
        }

        /// <summary>
        /// Refreshes only the count display, without redrawing the picture.
        /// </summary>
        public void ReviewReq()
        {
            this.ViewTextSet();
        }

        /// <summary>
        /// View枚数表示
        /// </summary>
        internal void ViewTextSet()
        {
            if (this.ButtonView != null)
            {
                this.ButtonView.ViewTextSet();
            }
            else
            {
                this.CatchPictureButtonView.ViewTextSet(this.PB_Picture);
            }
        }
        #endregion

        private void TSMI_テキスト追加_Click(object sender, EventArgs e)
        {
            // Toggles text-entry mode; the menu highlight is updated separately when ReviewMenuReq
            // is called.
            this.PB_Picture.SetStringPaintMode(!this.PB_Picture.GetStringPaintMode());
        }

        /// <summary>
        /// Shows text-entry mode by highlighting the text menu item while it is on.
        /// </summary>
        public void ReviewMenuReq()
        {
            if (this.PB_Picture.GetStringPaintMode() == false)
            {
                this.TSMI_テキスト追加.BackColor = SystemColors.Control;
            }
            else
            {
                this.TSMI_テキスト追加.BackColor = SystemColors.MenuHighlight;
            }
        }

        private void TSMI_背景色_Click(object sender, EventArgs e)
        {
            this.PB_Picture.BackColorSet();
        }

        private void TSMI_壁紙サイズ_Click(object sender, EventArgs e)
        {
            // The dialog starts from the shared view size, and only OK applies the new size.
            CSizeDlg tmpDlg = new CSizeDlg(CMultiPicture.ViewSize);
            if (tmpDlg.ShowDialog() == DialogResult.OK)
            {
                CMultiPicture.ViewSize = tmpDlg.NewSize;
                // A new CViewData of the chosen size replaces the view data, and the move state is
                // rebuilt from it before redrawing.
                PB_Picture.ViewData = new CViewData(CMultiPicture.ViewSize);
                this.PB_Picture.PictureMoveInit(this.PB_Picture.ViewData);
                Review();
            }
        }

        /// <summary>
        /// Wallpaper 寸法変更通知
        /// </summary>
        private void CWallPaper_Resize(object sender, EventArgs e)
        {
            // In the normal layout the picture takes the client area minus the side panel and
            // menu: client 1202x572 gives 958x540, and the panel moves to x = 976.
            if (this.Initialized)
            {
                if (!this.FullScreen)
                {
                    this.PB_Picture.Dock = DockStyle.None;
                    this.MS_Menu.Visible = true;
                    this.CatchPictureButtonView.Visible = true;
                    this.PB_Picture.Size = this.ClientSize - new Size(244, 32);
                    this.CatchPictureButtonView.Location = new Point(this.ClientSize.Width - 226, 30);
                }
                else
                {
                    this.MS_Menu.Visible = false;
                    this.CatchPictureButtonView.Visible = false;
                    this.PB_Picture.Dock = DockStyle.Fill;  // 全体を埋める。
                }
                // Every handled resize asks the picture to refresh through its timer.
                this.PB_Picture.TimerReviewReq();
            }
        }

        /// <summary>
        /// Wallpaper 主キーダウン通知
        /// </summary>
        private void CWallPaper_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see these keys before child controls. KeyData includes
            // modifiers, so Shift+Up matches no case.
            switch (e.KeyData)
            {
                case Keys.Up:
                    this.PB_Picture.PictureUp();
                    break;
                case Keys.Left:
                    this.PB_Picture.PictureLeft();
                    break;
                case Keys.Down:
                    this.PB_Picture.PictureDown();
                break;
                case Keys.Right:
                    this.PB_Picture.PictureRight();
                    break;
                case Keys.Delete:
                    PB_Picture.PictureRemove();
                    break;
            }
        }
    }
}
