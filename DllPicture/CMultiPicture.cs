/*
 * Keeps a wallpaper made of pictures and texts and shows it shrunk to fit the control. Review
 * paints the pictures in list order onto the ViewData bitmap, while OnPaint draws the texts over
 * that bitmap, so the bitmap never holds text. Every edit goes through Changed, which repaints the
 * bitmap and then notifies Owner through IMultiPicture, so Init must run before any edit to set
 * Owner and ViewData. The wallpaper size and background colour are static, so every instance and
 * the saving code share one value, and Init and OpenFile overwrite it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DllPicture
{
    /// <summary>
    /// 壁紙の編集画面。背景色の上に画像とテキストを置き、コントロールの大きさに縮小して表示する。
    /// </summary>
    public class CMultiPicture : PictureBox
    {
        /// <summary>
        /// Static, so one value serves all instances: Init, OpenFile and the size dialog replace
        /// it, and ViewScale, AddFile and PictureMove read it.
        /// </summary>
        public static Size ViewSize = Screen.PrimaryScreen.Bounds.Size;    // 壁紙のサイズ
        public static Color ViewDIBBackColor = Color.Black;                // 壁紙の背景色

        public CDIBData ViewData;                                          // 背景と画像を描いた壁紙 (テキストは保存時に描く)
        /// <summary>
        /// Order matters: later entries are painted over earlier ones and win the click hit test.
        /// </summary>
        public List<CPictureObject> PictureObject = new List<CPictureObject>();
        public List<CPictureObject> TextObject = new List<CPictureObject>();
        /// <summary>
        /// Null when nothing is selected; keys, wheel and removal act only on this object.
        /// </summary>
        public CPictureObject CurrentObject;                               // 現在の画像
        public string OpenWPDFileName;
        public string FileName { get; set; }                               // 最後に追加した画像ファイル
        internal IMultiPicture Owner;
        private bool StringPaintMode;
        /// <summary>
        /// Debounces TimerReviewReq; each tick stops the timer first, so Changed runs once per
        /// quiet period.
        /// </summary>
        private readonly Timer ReviewTimer = new Timer { Interval = 200 };

        public CMultiPicture(IContainer Container)
        {
            Container.Add(this);
            this.ReviewTimer.Tick += (s, e) => { this.ReviewTimer.Stop(); this.Changed(); };
        }

        /// <summary>
        /// Replaces the static size and colour for all instances and allocates a fresh bitmap; the
        /// Review call here does not notify Owner.
        /// </summary>
        public void Init(IMultiPicture _Owner, Size Size, Color BackColor)
        {
            this.Owner = _Owner;
            ViewSize = Size;
            ViewDIBBackColor = BackColor;
            this.ViewData = new CViewData(Size);
            this.Review();
        }

        #region 表示
        /// <summary>
        /// 背景と画像を壁紙に描き直し、表示を更新する
        /// </summary>
        public void Review()
        {
            using (Graphics g = Graphics.FromImage(this.ViewData.Bitmap))
            {
                g.Clear(ViewDIBBackColor);
                // Each picture is stretched into its own Point1/Size rectangle, so wheel resizing
                // only has to change Size.
                foreach (CPictureObject Picture in this.PictureObject)
                    g.DrawImage(Picture.Image, new Rectangle(Picture.Point1, Picture.Size));
            }
            this.Invalidate();
        }

        /// <summary>
        /// 寸法変更中は描き直さず、落ち着いてから描き直す
        /// </summary>
        public void TimerReviewReq()
        {
            // Stopping and starting restarts the 200 ms wait, so a burst of requests gives one
            // Changed 200 ms after the last of them.
            this.ReviewTimer.Stop();
            this.ReviewTimer.Start();
        }

        private void Changed()
        {
            this.Review();
            // Owner is used without a null check, so Init must have set it before any edit.
            this.Owner.ReviewReq();
        }

        private float ViewScale()
        {
            // Takes the smaller ratio so the whole wallpaper fits; a 400x400 client on 800x600
            // gives min(0.5, 0.667) = 0.5.
            return Math.Min((float)this.ClientSize.Width / ViewSize.Width, (float)this.ClientSize.Height / ViewSize.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.ViewData == null)
                return;
            float Scale = this.ViewScale();
            // After this transform all drawing below is in wallpaper coordinates, the same ones
            // that Point1 and Size use.
            e.Graphics.ScaleTransform(Scale, Scale);
            e.Graphics.DrawImage(this.ViewData.Bitmap, 0, 0, ViewSize.Width, ViewSize.Height);
            foreach (CPictureObject Text in this.TextObject)
            {
                using (StringFormat Format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                using (Font Font = new Font(Text.LabelFontFamily, Text.LabelSize))
                using (Font PixelFont = new Font(Font.FontFamily, Font.Height, GraphicsUnit.Pixel))
                using (SolidBrush Brush = new SolidBrush(ColorTranslator.FromWin32(Text.LabelLineColor)))
                {
                    if (Text.LabelVertical)
                        Format.FormatFlags = StringFormatFlags.DirectionVertical;
                    // With centre alignment on a point, the text is centred on Point1 rather than
                    // starting there.
                    e.Graphics.DrawString(Text.Name, PixelFont, Brush, Text.Point1, Format);
                }
            }
            if (this.CurrentObject != null)
            {
                // Dividing by Scale keeps the outline about 2 device pixels wide after the
                // transform.
                using (Pen Pen = new Pen(Color.Red, 2 / Scale))
                    e.Graphics.DrawRectangle(Pen, new Rectangle(this.CurrentObject.Point1, this.CurrentObject.Size));
            }
        }

        /// <summary>
        /// 画像とテキストの数
        /// </summary>
        internal string GetCountText()
        {
            return "画像: " + this.PictureObject.Count + " 枚\nテキスト: " + this.TextObject.Count + " 個";
        }
        #endregion

        #region ファイル
        /// <summary>
        /// 編集用データを開く。開いたファイルの情報、編集用データでなければ null
        /// </summary>
        public FileInfo OpenFile(string FileName, string ExtName)
        {
            FileInfo Ret = new FileInfo(FileName);
            // The extension is compared upper-cased, so ExtName has to be passed in upper case,
            // such as ".WPD".
            if (Ret.Extension.ToUpper() != ExtName)
                return null;
            CSave Save;
            // A failure reading the XML or loading any listed picture returns null before the
            // current state is touched.
            try
            {
                using (FileStream Stream = Ret.OpenRead())
                    Save = (CSave)new XmlSerializer(typeof(CSave)).Deserialize(Stream);
                foreach (CPictureObject Picture in Save.PictureObject)
                    Picture.Image = LoadImage(Picture.Name);
            }
            catch (Exception)
            {
                return null;
            }
            // From here the loaded data replaces the current data, including the static size and
            // colour.
            ViewSize = Save.ViewSize;
            ViewDIBBackColor = Color.FromArgb(Save.BackColor);
            this.ViewData?.Bitmap.Dispose();    // 前の壁紙と画像を解放する
            this.ViewData = new CViewData(ViewSize);
            // Old images are released only after all new ones have loaded.
            foreach (CPictureObject Picture in this.PictureObject)
                Picture.Image.Dispose();
            this.PictureObject = Save.PictureObject;
            this.TextObject = Save.TextObject;
            this.CurrentObject = null;
            this.OpenWPDFileName = FileName;
            // Notifies Owner so the count text and the window follow the opened data.
            this.Changed();
            return Ret;
        }

        private static Image LoadImage(string FileName)
        {
            using (Image Image = Image.FromFile(FileName))
                return new Bitmap(Image);   // ファイルを開いたままにしない
        }

        public void AddPicture()
        {
            using (OpenFileDialog Dlg = new OpenFileDialog())
            {
                Dlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.TIF)|*.BMP;*.JPG;*.GIF;*.TIF;*.bmp;*.jpg;*.gif;*.tif";
                // The dialog starts at the last added picture file.
                Dlg.FileName = this.FileName;
                if (Dlg.ShowDialog() == DialogResult.OK)
                    this.AddFile(Dlg.FileName);
            }
        }

        /// <summary>
        /// 画像を壁紙の中央に置き、現在の画像にする。壁紙より大きい画像は壁紙に収める。
        /// </summary>
        public void AddFile(string FileName)
        {
            Image Image = LoadImage(FileName);
            // The factor is capped at 1 so small pictures keep their size; 1600x900 on 800x600
            // gives min(1, 0.5, 0.667) = 0.5, size 800x450, placed at (0, 75).
            float Rate = Math.Min(1, Math.Min((float)ViewSize.Width / Image.Width, (float)ViewSize.Height / Image.Height));
            Size Size = new Size((int)(Image.Width * Rate), (int)(Image.Height * Rate));
            this.CurrentObject = new CPictureObject
            {
                Type = OBJECT_TYPE.PICTUREOBJECT,
                Name = FileName,
                Image = Image,
                Size = Size,
                Point1 = new Point((ViewSize.Width - Size.Width) / 2, (ViewSize.Height - Size.Height) / 2)
            };
            this.PictureObject.Add(this.CurrentObject);
            this.FileName = FileName;
            this.Changed();
        }
        #endregion

        #region 編集
        public void PictureUp()
        {
            this.PictureMove(0, -1);
        }
        public void PictureLeft()
        {
            this.PictureMove(-1, 0);
        }
        public void PictureDown()
        {
            this.PictureMove(0, 1);
        }
        public void PictureRight()
        {
            this.PictureMove(1, 0);
        }
        /// <summary>
        /// 現在の画像を壁紙の幅の 1% ずつ動かす
        /// </summary>
        private void PictureMove(int X, int Y)
        {
            if (this.CurrentObject == null)
                return;
            // One step is 1% of the width, at least 1; an 800-wide wallpaper gives 8 pixels per
            // key.
            int Step = Math.Max(1, ViewSize.Width / 100);
            this.CurrentObject.Point1.Offset(X * Step, Y * Step);
            this.Changed();
        }

        public void PictureRemove()
        {
            // After removal nothing is selected, even when other pictures remain.
            this.PictureObject.Remove(this.CurrentObject);
            this.CurrentObject = null;
            this.Changed();
        }

        /// <summary>
        /// ホイールで現在の画像を 1.1 倍ずつ大きく、小さくする
        /// </summary>
        public void PB_MainPicture_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.CurrentObject == null)
                return;
            // The sign of Delta picks the direction; 160x120 grows to 176x132 and, because each
            // side is rounded, shrinks back to 160x120.
            float Rate = e.Delta > 0 ? 1.1f : 1 / 1.1f;
            Size Size = this.CurrentObject.Size;
            // Each side is kept at least 1 so repeated shrinking never reaches zero.
            this.CurrentObject.Size = new Size(Math.Max(1, (int)Math.Round(Size.Width * Rate)), Math.Max(1, (int)Math.Round(Size.Height * Rate)));
            this.Changed();
        }

        /// <summary>
        /// クリック: テキスト追加モードではテキストを聞いてそこに置き、それ以外はそこの画像を現在の画像にする
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            float Scale = this.ViewScale();
            // Converts control pixels to wallpaper pixels; at scale 0.5 a click at (50, 100)
            // becomes (100, 200).
            Point Point = new Point((int)(e.X / Scale), (int)(e.Y / Scale));
            if (this.StringPaintMode)
            {
                string Text = CTextInputDlg.GetText();
                // Null or empty text, as from a cancelled dialog, adds nothing, though Changed
                // still runs.
                if (!String.IsNullOrEmpty(Text))
                    this.TextObject.Add(new CPictureObject { Type = OBJECT_TYPE.TEXTOBJECT, Name = Text, Point1 = Point });
            }
            else
            {
                // FindLast picks the topmost picture under the point; a click on empty space
                // returns null and clears the selection.
                this.CurrentObject = this.PictureObject.FindLast(x => new Rectangle(x.Point1, x.Size).Contains(Point));
            }
            this.Changed();
            base.OnMouseClick(e);
        }

        public void SetStringPaintMode(bool Mode)
        {
            this.StringPaintMode = Mode;
            // Lets the owner refresh the menu item that shows the mode.
            this.Owner.ReviewMenuReq();
        }

        public bool GetStringPaintMode()
        {
            return this.StringPaintMode;
        }

        public void BackColorSet()
        {
            using (ColorDialog Dlg = new ColorDialog { Color = ViewDIBBackColor })
            {
                if (Dlg.ShowDialog() == DialogResult.OK)
                {
                    // Static, so the new colour applies to every instance and to the saved
                    // picture.
                    ViewDIBBackColor = Dlg.Color;
                    this.Changed();
                }
            }
        }

        /// <summary>
        /// 壁紙の大きさが変わったとき: はみ出した画像を新しい壁紙の中に戻す
        /// </summary>
        public void PictureMoveInit(CDIBData DIBData)
        {
            // Takes the size from the given bitmap rather than from ViewSize, and only moves
            // pictures; calling Changed is left to the caller.
            Size Size = DIBData.Bitmap.Size;
            // Clamps each corner into 0 to (wallpaper size - picture size); on 640x480 a 160x120
            // picture at (640, 240) goes to (480, 240), and a picture wider than the wallpaper
            // goes to X = 0.
            foreach (CPictureObject Picture in this.PictureObject)
                Picture.Point1 = new Point(Math.Max(0, Math.Min(Picture.Point1.X, Size.Width - Picture.Size.Width)), Math.Max(0, Math.Min(Picture.Point1.Y, Size.Height - Picture.Size.Height)));
        }
        #endregion
    }
}
