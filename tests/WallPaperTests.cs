/*
 * UI tests that open a CWallPaper window, drive it by calling its protected event handlers through
 * reflection, and answer its dialogs with CModal. The canvas size and background colour are static
 * on CMultiPicture, so the constructor resets them to 800x600 and black before each window opens,
 * and Dispose closes every form and deletes the temporary file. Positions below follow from the
 * 800x600 wallpaper: a 160x120 picture is centred at (320, 240), and each arrow key moves it 8
 * pixels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DllPicture;
using DllWallPaper;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class WallPaperTests : IDisposable
    {
        [DllImport("user32.dll")]
        static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

        /// <summary>
        /// The .WPD extension is the one the window opens as its own data; this path itself is not
        /// created here.
        /// </summary>
        readonly string Temp = Path.GetTempFileName() + ".WPD";
        readonly CWallPaper WallPaper;
        readonly CMultiPicture Picture;

        public WallPaperTests()
        {
            CMultiPicture.ViewSize = new Size(800, 600);
            CMultiPicture.ViewDIBBackColor = Color.Black;
            this.WallPaper = Open(null);
            this.Picture = PictureOf(this.WallPaper);
        }
        public void Dispose()
        {
            // Copies the list first, because disposing a form removes it from OpenForms.
            foreach (Form Form in Application.OpenForms.Cast<Form>().ToList())
                Form.Dispose();
            File.Delete(Temp);
        }
        static CWallPaper Open(string FileName)
        {
            // Show and DoEvents let the form finish loading, including opening FileName, before
            // the tests inspect it.
            CWallPaper Ret = new CWallPaper(null, null, FileName);
            Ret.Show();
            Application.DoEvents();
            return Ret;
        }
        static CMultiPicture PictureOf(CWallPaper WallPaper)
        {
            return WallPaper.Controls.OfType<CMultiPicture>().Single();
        }
        static void Raise(Control Control, string Method, EventArgs Args)
        {
            // Looks up the non-public virtual method on Control; Invoke still dispatches to the
            // override in the derived class.
            typeof(Control).GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Control, new object[] { Args });
        }
        void Menu(string Name)
        {
            this.WallPaper.MS_Menu.Items[Name].PerformClick();
        }
        void Drop(string FileName)
        {
            Raise(this.WallPaper, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { FileName }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }
        void Key(Control Control, Keys Key)
        {
            Raise(Control, "OnKeyDown", new KeyEventArgs(Key));
        }
        /// <summary>
        /// 壁紙の座標をクリック (表示は縮小されている)
        /// </summary>
        void Click(int X, int Y)
        {
            // Uses the same scale as CMultiPicture.ViewScale; Ceiling rounds the control point up
            // so that the division and truncation in OnMouseClick land at or near (X, Y).
            float Scale = Math.Min((float)this.Picture.ClientSize.Width / CMultiPicture.ViewSize.Width, (float)this.Picture.ClientSize.Height / CMultiPicture.ViewSize.Height);
            Raise(this.Picture, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Ceiling(X * Scale), (int)Math.Ceiling(Y * Scale), 0));
        }
        void AddText(string Text, int X, int Y)
        {
            // Answers the text dialog by filling its only TextBox and pressing OK.
            CModal.Close(() => this.Click(X, Y), DialogResult.OK, Form => Form.Controls.OfType<TextBox>().Single().Text = Text);
        }
        string SidePanel()
        {
            // The first child of the side panel holds the count text from GetCountText.
            return this.WallPaper.Controls.OfType<CCatchPictureButtonView>().Single().Controls[0].Text;
        }

        [Fact]
        public void OpensEmptyCanvasWithCountAndWpdAssociation()
        {
            Assert.Equal(new Size(800, 600), this.Picture.ViewData.Bitmap.Size);
            Assert.Equal("画像: 0 枚\nテキスト: 0 個", this.SidePanel());
            // Opening the window registers the .WPD extension for the current user.
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(@"Software\Classes\.WPD"));
        }

        [Fact]
        public void AddsDroppedPictureFilesOnly()
        {
            this.Drop(ExifDataTests.Data("camera.jpg"));
            // Temp is not a picture file, so only the first drop adds an object.
            this.Drop(this.Temp);
            Assert.Single(this.Picture.PictureObject);
            Assert.Equal(new Rectangle(320, 240, 160, 120), new Rectangle(this.Picture.CurrentObject.Point1, this.Picture.CurrentObject.Size));
            Assert.Equal("画像: 1 枚\nテキスト: 0 個", this.SidePanel());
        }

        [Fact]
        public void ClickMakesCurrentThenKeysMoveAndRemoveWheelScales()
        {
            this.Drop(ExifDataTests.Data("camera.jpg"));
            this.Drop(ExifDataTests.Data("nikon.jpg"));
            CPictureObject First = this.Picture.PictureObject[0], Second = this.Picture.PictureObject[1];
            for (int f = 0; f < 10; f++)
                this.Key(this.WallPaper, Keys.Right);
            Assert.Equal(new Point(400, 240), Second.Point1);

            // Now only the first picture covers (330, 250), because the second starts at X = 400.
            this.Click(330, 250);
            Assert.Same(First, this.Picture.CurrentObject);
            this.Key(this.WallPaper, Keys.Up);
            // 240 - 8 = 232.
            Assert.Equal(new Point(320, 232), First.Point1);
            Raise(this.WallPaper, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            // 160x120 times 1.1 gives 176x132; the opposite wheel turn returns it to 160x120.
            Assert.Equal(new Size(176, 132), First.Size);
            Raise(this.WallPaper, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal(new Size(160, 120), First.Size);
            this.Key(this.WallPaper, Keys.Delete);
            // Delete removes the current picture and keeps the other one.
            Assert.Equal(new[] { Second }, this.Picture.PictureObject);

            this.Click(10, 10);     // 何もない所
            Assert.Null(this.Picture.CurrentObject);
        }

        [Fact]
        public void TextModeAsksForTextAndPlacesIt()
        {
            this.Menu("TSMI_テキスト追加");
            Assert.True(this.Picture.GetStringPaintMode());
            // Active mode is shown by highlighting the menu item; choosing it again turns the mode
            // off and resets the colour to Control.
            Assert.Equal(SystemColors.MenuHighlight, this.WallPaper.MS_Menu.Items["TSMI_テキスト追加"].BackColor);
            this.AddText("Hello", 100, 200);
            // Cancelling the text dialog shows exactly one dialog and adds no text.
            Assert.Equal(1, CModal.Close(() => this.Click(300, 300), DialogResult.Cancel));
            CPictureObject Text = this.Picture.TextObject.Single();
            Assert.Equal(OBJECT_TYPE.TEXTOBJECT, Text.Type);
            Assert.Equal("Hello", Text.Name);
            // The click mapping can be off by one pixel, so a range is accepted.
            Assert.InRange(Text.Point1.X, 99, 101);
            Assert.InRange(Text.Point1.Y, 199, 201);
            Assert.Equal("画像: 0 枚\nテキスト: 1 個", this.SidePanel());
            this.Menu("TSMI_テキスト追加");
            Assert.Equal(SystemColors.Control, this.WallPaper.MS_Menu.Items["TSMI_テキスト追加"].BackColor);
        }

        [Fact]
        public void SizeDialogResizesWallPaperAndKeepsPicturesInside()
        {
            this.Drop(ExifDataTests.Data("camera.jpg"));
            for (int f = 0; f < 40; f++)
                this.Key(this.WallPaper, Keys.Right);
            CModal.Close(() => this.Menu("TSMI_壁紙サイズ"), DialogResult.Cancel);
            // Cancel leaves the static wallpaper size unchanged.
            Assert.Equal(new Size(800, 600), CMultiPicture.ViewSize);
            CModal.Close(() => this.Menu("TSMI_壁紙サイズ"), DialogResult.OK, Form =>
            {
                NumericUpDown[] Size = Form.Controls.OfType<NumericUpDown>().ToArray();
                // The first two numeric boxes are width and height, in that order.
                Size[0].Value = 640;
                Size[1].Value = 480;
            });
            Assert.Equal(new Size(640, 480), CMultiPicture.ViewSize);
            Assert.Equal(new Size(640, 480), this.Picture.ViewData.Bitmap.Size);
            // X is clamped to 640 - 160 = 480; Y 240 is still inside and stays.
            Assert.Equal(new Point(480, 240), this.Picture.CurrentObject.Point1);
        }

        [Fact]
        public void SavedPictureHasBackgroundPicturesAndTexts()
        {
            CMultiPicture.ViewDIBBackColor = Color.Red;
            this.Drop(ExifDataTests.Data("camera.jpg"));
            this.Menu("TSMI_テキスト追加");
            this.AddText("WALL", 400, 100);
            // Renders the bitmap with background and pictures only; texts are not in it yet.
            Bitmap Image = (Bitmap)System.Drawing.Image.FromStream(((CDIBData)this.Picture.ViewData).GetBitMapDataAll());
            Assert.Equal(Color.White.ToArgb(), Image.GetPixel(400, 300).ToArgb());      // 画像の中央の白い楕円
            // Counts white pixels on row 100 from X 340 to 459, where the text placed at (400,
            // 100) will be drawn.
            Func<int> White = () => Enumerable.Range(340, 120).Count(X => Image.GetPixel(X, 100).ToArgb() == Color.White.ToArgb());
            Assert.Equal(0, White());
            // GetSaveImage draws the texts onto the given bitmap, as saving does.
            typeof(CWallPaper).GetMethod("GetSaveImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.WallPaper, new object[] { Image, this.Picture.TextObject });
            // The background colour set before the drop reaches the saved picture.
            Assert.Equal(Color.Red.ToArgb(), Image.GetPixel(5, 5).ToArgb());
            Assert.True(White() > 5);
        }

        [Fact]
        public void OpensSavedDataBackAndRejectsOtherFiles()
        {
            CMultiPicture.ViewDIBBackColor = Color.Blue;
            this.Drop(ExifDataTests.Data("camera.jpg"));
            Raise(this.WallPaper, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            this.Menu("TSMI_テキスト追加");
            this.AddText("Hello", 100, 200);
            // Saves the current state; the statics are then changed so that reopening has to
            // restore them from the file.
            CSave.SaveFile(this.Picture, this.Temp);
            CMultiPicture.ViewSize = new Size(300, 200);
            CMultiPicture.ViewDIBBackColor = Color.Black;

            CMultiPicture Opened = PictureOf(Open(this.Temp));
            Assert.Equal(new Size(800, 600), Opened.ViewData.Bitmap.Size);
            Assert.Equal(Color.Blue.ToArgb(), CMultiPicture.ViewDIBBackColor.ToArgb());
            CPictureObject Picture = Opened.PictureObject.Single();
            Assert.Equal(ExifDataTests.Data("camera.jpg"), Picture.Name);
            // Wheel resizing keeps the top-left corner, so only the size changes.
            Assert.Equal(new Rectangle(320, 240, 176, 132), new Rectangle(Picture.Point1, Picture.Size));
            Assert.Equal("Hello", Opened.TextObject.Single().Name);
            Assert.Equal(this.Temp, Opened.OpenWPDFileName);

            File.WriteAllText(this.Temp, "not wallpaper data");
            // The JPEG has the wrong extension and the overwritten .WPD is not valid data; each
            // shows one message and opens an empty canvas.
            foreach (string FileName in new[] { ExifDataTests.Data("camera.jpg"), this.Temp })
            {
                CMultiPicture Other = null;
                Assert.Equal(1, CModal.Close(() => Other = PictureOf(Open(FileName))));
                Assert.Empty(Other.PictureObject);
            }
        }

        [Fact]
        public void FullScreenArrowKeysMoveOtherKeyReturns()
        {
            this.Drop(ExifDataTests.Data("camera.jpg"));
            this.Menu("TSMI_全画面表示");
            // Full screen removes the border and opens a separate CButtonView form that receives
            // the keys.
            Assert.Equal(FormBorderStyle.None, this.WallPaper.FormBorderStyle);
            CButtonView ButtonView = Application.OpenForms.OfType<CButtonView>().Single();
            this.Key(ButtonView, Keys.Left);
            // Left on that form still moves the current picture by 8.
            Assert.Equal(new Point(312, 240), this.Picture.CurrentObject.Point1);
            // Any other key leaves full screen and closes CButtonView.
            this.Key(ButtonView, Keys.Escape);
            Assert.Equal(FormBorderStyle.Sizable, this.WallPaper.FormBorderStyle);
            Assert.Empty(Application.OpenForms.OfType<CButtonView>());
        }

        [Fact]
        public void PreviewSetsWallPaperAndPutsOldOneBack()
        {
            // Stores a known wallpaper path first so that restoring it can be checked.
            SystemParametersInfo(0x14, 0, new StringBuilder("/old/wallpaper.jpg"), 3);
            this.Menu("TSMI_プレビュー");
            StringBuilder Now = new StringBuilder(1024);
            // Reads the current wallpaper path into Now.
            SystemParametersInfo(0x73, 1024, Now, 0);
            // Preview writes the composed 800x600 picture to TestPicture.jpg and sets it as the
            // wallpaper.
            Assert.EndsWith("TestPicture.jpg", Now.ToString());
            using (Image Image = Image.FromFile(Now.ToString()))
                Assert.Equal(new Size(800, 600), Image.Size);

            // The button on the CPreViewClose form puts the old wallpaper back and closes that
            // form.
            Application.OpenForms.OfType<CPreViewClose>().Single().Controls.OfType<Button>().Single().PerformClick();
            SystemParametersInfo(0x73, 1024, Now, 0);
            Assert.Equal("/old/wallpaper.jpg", Now.ToString());
            Assert.Empty(Application.OpenForms.OfType<CPreViewClose>());
        }
    }
}
