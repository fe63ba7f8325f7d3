/*
 * Starts the Windows Forms message loop with a CWallPaper window.
 */
using System;
using System.Windows.Forms;
using DllWallPaper;

namespace WallPaperExample
{
    /// <summary>
    /// mono WallPaperExample.exe [file.WPD] : 壁紙作成の画面を開く
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new CWallPaper());
        }
    }
}
