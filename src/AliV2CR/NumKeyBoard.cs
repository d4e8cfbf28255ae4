using System.Drawing;
using System.Windows.Forms;

namespace AliV2CR
{
    /// <summary>
    /// On-screen number keypad of a touch till. Its keys never take the focus, so a click types
    /// into the focused box as the keyboard would, and its Enter is the Enter key of the window.
    /// </summary>
    public class NumKeyBoard : UserControl
    {
        private static readonly string[] Keys = { "7", "8", "9", "←", "4", "5", "6", "0", "1", "2", "3", "Enter" };

        public NumKeyBoard()
        {
            for (int i = 0; i < Keys.Length; i++)
            {
                KeyButton key = new KeyButton();
                key.Text = Keys[i];
                key.Font = new Font("宋体", 14F, FontStyle.Bold);
                key.Location = new Point(5 + i % 4 * 74, 5 + i / 4 * 52);
                key.Size = new Size(70, 48);
                key.Click += (sender, e) => SendKeys.Send(KeyText(((Control)sender).Text));
                Controls.Add(key);
            }
        }

        private static string KeyText(string key)
        {
            if (key == "←")
            {
                return "{BACKSPACE}";
            }
            return key == "Enter" ? "{ENTER}" : key;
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
