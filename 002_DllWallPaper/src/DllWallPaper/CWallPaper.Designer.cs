namespace DllWallPaper
{
    partial class CWallPaper
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MS_Menu = new System.Windows.Forms.MenuStrip();
            this.TSMI_保存データ編集 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_画像追加 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_テキスト追加 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_背景色 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_壁紙サイズ = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_壁紙保存 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_全画面表示 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMI_プレビュー = new System.Windows.Forms.ToolStripMenuItem();
            this.T_Review = new System.Windows.Forms.Timer(this.components);
            this.PB_Picture = new DllPicture.CMultiPicture(this.components);
            this.CatchPictureButtonView = new DllPicture.CCatchPictureButtonView();
            this.MS_Menu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Picture)).BeginInit();
            this.SuspendLayout();
            // 
            // MS_Menu
            // 
            this.MS_Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSMI_保存データ編集,
            this.toolStripMenuItem2,
            this.TSMI_画像追加,
            this.TSMI_テキスト追加,
            this.TSMI_背景色,
            this.TSMI_壁紙サイズ,
            this.toolStripMenuItem1,
            this.TSMI_壁紙保存,
            this.toolStripMenuItem3,
            this.TSMI_全画面表示,
            this.TSMI_プレビュー});
            this.MS_Menu.Location = new System.Drawing.Point(0, 0);
            this.MS_Menu.Name = "MS_Menu";
            this.MS_Menu.ShowItemToolTips = true;
            this.MS_Menu.Size = new System.Drawing.Size(1202, 26);
            this.MS_Menu.TabIndex = 2;
            this.MS_Menu.Text = "menuStrip1";
            // 
            // TSMI_保存データ編集
            // 
            this.TSMI_保存データ編集.Name = "TSMI_保存データ編集";
            this.TSMI_保存データ編集.Size = new System.Drawing.Size(135, 22);
            this.TSMI_保存データ編集.Text = "保存データを開く(&D)";
            this.TSMI_保存データ編集.ToolTipText = "保存されているファイルを開いて編集します。";
            this.TSMI_保存データ編集.Click += new System.EventHandler(this.TSMI_保存データ編集_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(25, 22);
            this.toolStripMenuItem2.Text = "|";
            // 
            // TSMI_画像追加
            // 
            this.TSMI_画像追加.CheckOnClick = true;
            this.TSMI_画像追加.Name = "TSMI_画像追加";
            this.TSMI_画像追加.Size = new System.Drawing.Size(89, 22);
            this.TSMI_画像追加.Text = "画像追加 (&P)";
            this.TSMI_画像追加.ToolTipText = "壁紙に画像をm追加します。";
            this.TSMI_画像追加.Click += new System.EventHandler(this.TSMI_画像追加_Click);
            // 
            // TSMI_テキスト追加
            // 
            this.TSMI_テキスト追加.Name = "TSMI_テキスト追加";
            this.TSMI_テキスト追加.Size = new System.Drawing.Size(114, 22);
            this.TSMI_テキスト追加.Text = "テキスト追加 (&T)";
            this.TSMI_テキスト追加.Click += new System.EventHandler(this.TSMI_テキスト追加_Click);
            // 
            // TSMI_背景色
            // 
            this.TSMI_背景色.Name = "TSMI_背景色";
            this.TSMI_背景色.Size = new System.Drawing.Size(74, 22);
            this.TSMI_背景色.Text = "背景色(&C)";
            this.TSMI_背景色.ToolTipText = "背景色を変更します。";
            this.TSMI_背景色.Click += new System.EventHandler(this.TSMI_背景色_Click);
            // 
            // TSMI_壁紙サイズ
            // 
            this.TSMI_壁紙サイズ.Name = "TSMI_壁紙サイズ";
            this.TSMI_壁紙サイズ.Size = new System.Drawing.Size(97, 22);
            this.TSMI_壁紙サイズ.Text = "壁紙サイズ(&L)";
            this.TSMI_壁紙サイズ.ToolTipText = "壁紙のサイズを変更します。";
            this.TSMI_壁紙サイズ.Click += new System.EventHandler(this.TSMI_壁紙サイズ_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(25, 22);
            this.toolStripMenuItem1.Text = "|";
            // 
            // TSMI_壁紙保存
            // 
            this.TSMI_壁紙保存.Name = "TSMI_壁紙保存";
            this.TSMI_壁紙保存.Size = new System.Drawing.Size(86, 22);
            this.TSMI_壁紙保存.Text = "壁紙保存(&S)";
            this.TSMI_壁紙保存.ToolTipText = "壁紙画像と編集用データを保存します。";
            this.TSMI_壁紙保存.Click += new System.EventHandler(this.TSMI_壁紙保存_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(25, 22);
            this.toolStripMenuItem3.Text = "|";
            // 
            // TSMI_全画面表示
            // 
            this.TSMI_全画面表示.Name = "TSMI_全画面表示";
            this.TSMI_全画面表示.Size = new System.Drawing.Size(97, 22);
            this.TSMI_全画面表示.Text = "全画面表示(&F)";
            this.TSMI_全画面表示.ToolTipText = "全画面表示に切り替えます。矢印キー以外を押すと元に戻ります。";
            this.TSMI_全画面表示.Click += new System.EventHandler(this.TSMI_全画面表示_Click);
            // 
            // TSMI_プレビュー
            // 
            this.TSMI_プレビュー.Name = "TSMI_プレビュー";
            this.TSMI_プレビュー.Size = new System.Drawing.Size(98, 22);
            this.TSMI_プレビュー.Text = "プレビュー(&V)";
            this.TSMI_プレビュー.Click += new System.EventHandler(this.TSMI_プレビュー_Click);
            // 
            // PB_Picture
            // 
            this.PB_Picture.BackColor = System.Drawing.SystemColors.Window;
            this.PB_Picture.FileName = null;
            this.PB_Picture.Location = new System.Drawing.Point(12, 28);
            this.PB_Picture.Name = "PB_Picture";
            this.PB_Picture.Size = new System.Drawing.Size(960, 540);
            this.PB_Picture.TabIndex = 0;
            this.PB_Picture.TabStop = false;
            // 
            // CatchPictureButtonView
            // 
            this.CatchPictureButtonView.Location = new System.Drawing.Point(973, 28);
            this.CatchPictureButtonView.Name = "CatchPictureButtonView";
            this.CatchPictureButtonView.Size = new System.Drawing.Size(227, 460);
            this.CatchPictureButtonView.TabIndex = 3;
            // 
            // CWallPaper
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1202, 572);
            this.Controls.Add(this.CatchPictureButtonView);
            this.Controls.Add(this.MS_Menu);
            this.Controls.Add(this.PB_Picture);
            this.KeyPreview = true;
            this.MainMenuStrip = this.MS_Menu;
            this.MinimumSize = new System.Drawing.Size(700, 520);
            this.Name = "CWallPaper";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "壁紙作成";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CWallPaper_FormClosing);
            this.Shown += new System.EventHandler(this.CWallPaper_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.CWallPaper_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.CWallPaper_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CWallPaper_KeyDown);
            this.Resize += new System.EventHandler(this.CWallPaper_Resize);
            this.MS_Menu.ResumeLayout(false);
            this.MS_Menu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Picture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DllPicture.CMultiPicture PB_Picture;
        public System.Windows.Forms.MenuStrip MS_Menu;
        private System.Windows.Forms.ToolStripMenuItem TSMI_画像追加;
        private System.Windows.Forms.ToolStripMenuItem TSMI_壁紙保存;
        private System.Windows.Forms.ToolStripMenuItem TSMI_背景色;
        private System.Windows.Forms.Timer T_Review;
        private System.Windows.Forms.ToolStripMenuItem TSMI_保存データ編集;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem TSMI_壁紙サイズ;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem TSMI_全画面表示;
        private System.Windows.Forms.ToolStripMenuItem TSMI_プレビュー;
        private System.Windows.Forms.ToolStripMenuItem TSMI_テキスト追加;
        private DllPicture.CCatchPictureButtonView CatchPictureButtonView;
    }
}
