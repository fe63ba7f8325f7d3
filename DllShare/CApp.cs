/*
 * Static helpers for the running program: the first command-line argument, a per-user file
 * association in the registry, and the user application data folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DllShare
{
    public class CApp
    {
        /// <summary>
        /// 起動時の最初の引数 (プログラム名の次)。無い場合は null
        /// </summary>
        public static string GetCommandLineFirst()
        {
            string[] Args = Environment.GetCommandLineArgs();
            // Args[0] is the program itself, so the first real argument is at index 1; any further
            // arguments are ignored.
            if (Args.Length > 1)
                return Args[1];
            return null;
        }
        /// <summary>
        /// 拡張子を実行中のプログラムに関連付ける (現在のユーザー)
        /// </summary>
        public static void ExtNameToAppSet(string ExtName)
        {
            // Example: executable WallPaper.exe and ExtName ".WPD" give the ProgID
            // "WallPaper.WPD". ExtName is used directly as the key name under Classes, so it needs
            // its leading dot.
            string ProgID = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ExtName;
            using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + ExtName))
                Key.SetValue("", ProgID);
            // The shell replaces %1 with the opened file's path; the quotes keep paths that
            // contain spaces as one argument each.
            using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + ProgID + @"\shell\open\command"))
                Key.SetValue("", "\"" + Application.ExecutablePath + "\" \"%1\"");
        }
        /// <summary>
        /// ユーザーのアプリケーションデータフォルダ (DATA フォルダも作る)
        /// </summary>
        public static string GetUserAppDataPath()
        {
            string Ret = Application.UserAppDataPath;
            // CreateDirectory does nothing if the DATA folder already exists.
            Directory.CreateDirectory(Path.Combine(Ret, "DATA"));
            return Ret;
        }
    }
}
