/*
 * Runs Action while a 200 ms WinForms timer watches for a modal form, lets Answer fill it when
 * given, and closes it by setting DialogResult to Result; the return value counts the modal forms
 * handled this way.
 */
using System;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// テスト用: 処理中に開いたモーダル画面 (MessageBox など) を閉じ、開いた数を返す
    /// </summary>
    public static class CModal
    {
        public static int Close(Action Action, DialogResult Result = DialogResult.OK, Action<Form> Answer = null)
        {
            int Count = 0;
            using (Timer Timer = new Timer { Interval = 200 })
            {
                Timer.Tick += (s, e) =>
                {
                    // Ticks arrive inside the modal message loop; the return limits each tick to
                    // one form.
                    foreach (Form Form in Application.OpenForms)
                    {
                        if (Form.Modal)
                        {
                            Count++;
                            Answer?.Invoke(Form);
                            Form.DialogResult = Result;
                            return;
                        }
                    }
                };
                Timer.Start();
                Action();
            }
            return Count;
        }
    }
}
