using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AliV2CR.Tests
{
    /// <summary>The pay window as the till starts it: the barcode box and the on-screen keypad.</summary>
    public class PayWindowTests
    {
        /// <summary>
        /// These input lines are reused by PayReplyTests and UpdateTests. Unlike the hidden-window
        /// calls, this set names interface_type 0.
        /// </summary>
        public const string Ini = "interface_type=0\nevmetor_pay_store_id=S001\nbranch_no=01\nsoftdog_id=12345678\nWindowMax=0";

        [Fact]
        public void EnterWithEmptyBarcodeShowsMessageAndSendsNothing()
        {
            using (var till = new Till(Ini, "flow_no=1001"))
            {
                till.Drive("PayWindowTests.EmptyBarcode", "PAY001[sp]25.00[sp]127.0.0.1");
                // "Sends nothing" is checked through today's log: the trade-creation text must be
                // absent from it.
                Assert.DoesNotContain("创建交易", till.Log);
            }
        }

        static void EmptyBarcode(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            Assert.Equal("25.00", InApp.Ui(main, () => InApp.Part<TextBox>(main, "txtAmt").Text));
            Assert.Equal("手机条码不能为空！", BarcodePayTests.MessageAfterScan(app, ""));
            // The wait window must not have opened after the refused scan.
            Assert.False(app.IsOpen<FrmWaitEvmetor>());
        }

        [Fact]
        public void WindowOpensCentredOnAWideScreen()
        {
            // With -displayfd 1, Xvfb writes its display number to stdout once it is ready. The
            // ReadLine below therefore blocks until the display can be used, and then yields ":N".
            var screen = new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 2560x1440x24") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process xvfb = Process.Start(screen))
            using (var till = new Till(Ini, "flow_no=1003"))
            {
                till.Display = ":" + xvfb.StandardOutput.ReadLine();
                try
                {
                    till.Drive("PayWindowTests.Centred", "PAY001[sp]25.00[sp]127.0.0.1");
                }
                finally
                {
                    // Killing the X server in finally stops it from outliving a scenario that
                    // failed or timed out.
                    xvfb.Kill();
                }
            }
        }

        static void Centred(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            // On the 2560-wide screen the expected Left is (2560 - 390) / 2 = 1085.
            Assert.Equal((2560 - 390) / 2, InApp.Ui(main, () => main.Left));
            // Escape is pressed so the program exits, which gives Drive its exit code 0.
            InApp.Press(main, Keys.Escape);
            app.WaitForExit();
        }

        [Fact]
        public void KeypadTypesIntoBarcodeBoxAndItsEnterPays()
        {
            using (var till = new Till(Ini, "flow_no=1002"))
            {
                till.Drive("PayWindowTests.Keypad", "PAY001[sp]25.00[sp]127.0.0.1");
                Assert.Equal("1", till.Result("tradeflag"));
            }
        }

        static void Keypad(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            Control keypad = InApp.Part<Control>(main, "numKeyBoard1");
            TextBox barcode = InApp.Part<TextBox>(main, "txtBarCode");
            Control cancel = InApp.Part<Control>(main, "pbxCancel");
            // Each key's bounds are shifted by the keypad's offset before being compared with the
            // cancel control's bounds. The joined text of any overlapping keys must be empty.
            string underCancel = InApp.Ui(main, () => string.Join(" ", keypad.Controls.Cast<Control>()
                .Where(key => new Rectangle(key.Left + keypad.Left, key.Top + keypad.Top, key.Width, key.Height).IntersectsWith(cancel.Bounds))
                .Select(key => key.Text)));
            Assert.Equal("", underCancel);
            InApp.Ui(main, () =>
            {
                // Typing 19 characters and then ← should leave the 18-digit code, with the
                // trailing 9 removed again.
                foreach (char key in "2888888888888888889←")
                {
                    foreach (Button button in keypad.Controls)
                    {
                        // Every button whose text matches the character is clicked, not just the
                        // first one.
                        if (button.Text == key.ToString()) InApp.Click(button);
                    }
                }
            });
            Assert.Equal("288888888888888888", InApp.Ui(main, () => barcode.Text));
            // Clicking the keypad must leave the focus in the barcode box.
            Assert.True(InApp.Ui(main, () => barcode.Focused));
            // The last child of the keypad is clicked as its Enter. The outer test then expects
            // tradeflag 1.
            InApp.Ui(main, () => InApp.Click(keypad.Controls[keypad.Controls.Count - 1]));
            app.WaitForExit();
        }
    }
}
