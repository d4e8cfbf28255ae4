using System;
using System.Drawing;
using System.Windows.Forms;

namespace AliV2CR
{
    /// <summary>
    /// On-screen number keypad of a touch till. Its keys never take the focus: a digit or the
    /// delete key works on the focused box, and Enter is the Enter key of the window.
    /// </summary>
    public class NumKeyBoard : UserControl
    {
        private const int WM_KEYDOWN = 0x100;
        private const string DeleteKey = "←";
        private const string EnterKey = "Enter";
        // Five keys a row; null leaves the cell free for the window's cancel picture.
        private static readonly string[] KeyTexts = { "1", "2", "3", "4", "5", "6", "7", "8", "9", null, "0", DeleteKey, EnterKey };

        public NumKeyBoard()
        {
            for (int i = 0; i < KeyTexts.Length; i++)
            {
                if (KeyTexts[i] == null)
                {
                    continue;
                }
                KeyButton key = new KeyButton();
                key.Text = KeyTexts[i];
                key.Font = new Font("宋体", 14F, FontStyle.Bold);
                key.Location = new Point(5 + i % 5 * 60, 5 + i / 5 * 52);
                key.Size = new Size(56, 48);
                key.Click += Key_Click;
                Controls.Add(key);
            }
        }

        private void Key_Click(object sender, EventArgs e)
        {
            string key = ((Control)sender).Text;
            if (key == EnterKey)
            {
                // Goes up to the window's key preview, as a pressed Enter key does.
                Message enter = Message.Create(Handle, WM_KEYDOWN, (IntPtr)Keys.Enter, IntPtr.Zero);
                ProcessKeyPreview(ref enter);
                return;
            }
            TextBoxBase box = FindForm().ActiveControl as TextBoxBase;
            if (box == null)
            {
                return;
            }
            if (key == DeleteKey)
            {
                if (box.SelectionLength == 0 && box.SelectionStart > 0)
                {
                    box.Select(box.SelectionStart - 1, 1);
                }
                key = "";
            }
            box.SelectedText = key;
        }

        private class KeyButton : Button
        {
            public KeyButton()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }
    }
}
