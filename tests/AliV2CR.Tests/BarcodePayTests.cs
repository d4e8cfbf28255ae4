using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AliV2CR.Tests
{
    /// <summary>Barcode pay (interface_type 0) against the stand-in pay server.</summary>
    public class BarcodePayTests
    {
        /// <summary>
        /// The shared settings. The first StartChecks case leaves them out, and the program then
        /// reports that evmetor_pay_store_id is empty.
        /// </summary>
        const string Ini = PayWindowTests.Ini;

        /// <summary>Scans the code into the barcode box and presses Enter.</summary>
        internal static void Scan(InApp app, string code)
        {
            FrmMain main = app.Window<FrmMain>();
            // The text is set on the window's thread. Press then posts Enter with BeginInvoke, so
            // Scan returns before the pay handler has finished.
            InApp.Ui(main, () => InApp.Part<TextBox>(main, "txtBarCode").Text = code);
            InApp.Press(main, Keys.Enter);
        }

        /// <summary>Scans the code and returns the message the window then shows.</summary>
        internal static string MessageAfterScan(InApp app, string code)
        {
            Scan(app, code);
            return Message(app);
        }

        /// <summary>Waits for the window's message and returns it.</summary>
        internal static string Message(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            TextBox message = InApp.Part<TextBox>(main, "lblMessage");
            // Waits up to 30 s for the message box to show. Only then is its text read, so a
            // message that is still hidden is not taken.
            InApp.WaitFor(() => InApp.Ui(main, () => message.Visible), "the message");
            return InApp.Ui(main, () => message.Text);
        }

        static void ScanAndWaitForExit(InApp app)
        {
            // The scenario runs in the till folder, so each test picks the code by writing
            // .barcode there. The exit wait is 60 s because a payment can take longer than the
            // default 30.
            Scan(app, File.ReadAllText(".barcode"));
            app.WaitForExit(60);
        }

        static void ShowsMessageAndEnds(InApp app)
        {
            // For runs that end without any input. The start checks' message boxes are answered OK
            // by InApp, and the program closes by itself.
            app.WaitForExit();
        }

        [Fact]
        public void BarcodePayWritesPaidOrder()
        {
            using (var till = new Till(Ini, "flow_no=2001"))
            {
                // 18 digits, so within the server's 16 to 24. The first digit 2 makes the pay way
                // ALI, and 25.00 is not above 1000.00, so the order is paid at once.
                till.Write(".barcode", "288888888888888888");
                till.Drive("BarcodePayTests.ScanAndWaitForExit", "PAY001[sp]25.00[sp]127.0.0.1");
                Assert.Equal("1", till.Result("tradeflag"));
                Assert.StartsWith("ST", till.Result("trade_no"));
                // The expected start carries the flow_no 2001 given in the ini.
                Assert.StartsWith("12345678012001", till.Result("out_trade_no"));
                Assert.Equal("25.00", till.Result("total_amount"));
                Assert.Equal("ALI", till.Result("mobile_pay_way"));
                // The history file keeps the order as JSON. Manual verification lists orders from
                // this file.
                Assert.Contains("\"out_trade_no\":\"" + till.Result("out_trade_no") + "\"", till.Read(till.HistoryFile));
            }
        }

        [Theory]
        [InlineData("encrypted input file")]
        [InlineData("RenriViaIP.txt")]
        public void ServerAddressOfEachInputIsUsed(string input)
        {
            using (var till = new Till(Ini, "flow_no=2002"))
            {
                string arg = "PAY001[sp]30.00[sp]127.0.0.2";
                if (input == "RenriViaIP.txt")
                {
                    till.Write("RenriViaIP.txt", "127.0.0.1\n");
                }
                else
                {
                    var cipher = new StringBuilder(2048);
                    RsaHelper.LibEncrypt("app_id=PAY001\ntotal_amount=30.00\ntrade_no=\nserver_ip=127.0.0.1", cipher, 2048);
                    till.Write("AliV2Input.txt", cipher.ToString());
                }
                // The leading 1 makes the server report the pay way WX, which is asserted below.
                till.Write(".barcode", "188888888888888888");
                till.Drive("BarcodePayTests.ScanAndWaitForExit", arg);
                Assert.Equal("1", till.Result("tradeflag"));
                Assert.Equal("30.00", till.Result("total_amount"));
                Assert.Equal("WX", till.Result("mobile_pay_way"));
            }
        }

        [Fact]
        public void BuyerConfirmationIsPolledUntilPaid()
        {
            using (var till = new Till(Ini, "flow_no=2003"))
            {
                till.Write(".barcode", "288888888888888888");
                // 1500.00 is above 1000.00, so the server answers WAIT_BUYER_PAY and turns the
                // order paid 20 s later. The program has to query until then, and the 90 s budget
                // leaves room for that.
                till.Drive("BarcodePayTests.ScanAndWaitForExit", "PAY001[sp]1500.00[sp]127.0.0.1", 90);
                Assert.Equal("1", till.Result("tradeflag"));
                // The program logs this line when it starts querying the trade.
                Assert.Contains("查询交易开始", till.Log);
            }
        }

        [Fact]
        public void CancelTwiceGivesUpWaitingForTheBuyer()
        {
            using (var till = new Till(Ini, "flow_no=2004"))
            {
                // 1600.00 is also above 1000.00, so the wait dialog appears. This scenario scans a
                // fixed code and does not read .barcode.
                till.Drive("BarcodePayTests.CancelWaiting", "PAY001[sp]1600.00[sp]127.0.0.1", 90);
                Assert.Equal("0", till.Result("tradeflag"));
            }
        }

        static void CancelWaiting(InApp app)
        {
            Scan(app, "288888888888888888");
            FrmWaitEvmetor wait = app.Window<FrmWaitEvmetor>();
            Button cancel = InApp.Part<Button>(wait, "btnExit");
            Button ok = InApp.Part<Button>(wait, "btnOK");
            // The cancel button is not enabled at once, so this waits up to 20 s for it.
            InApp.WaitFor(() => InApp.Ui(wait, () => cancel.Enabled), "Cancel to be enabled", 20);
            InApp.Ui(wait, () => cancel.PerformClick());
            // The first click does not leave the dialog. It shows the OK button, and the second
            // click gives up.
            Assert.True(InApp.Ui(wait, () => ok.Visible));
            InApp.Ui(wait, () => cancel.PerformClick());
            InApp.WaitFor(() => !app.IsOpen<FrmWaitEvmetor>(), "the wait dialog to close");
            FrmMain main = app.Window<FrmMain>();
            // Back on the main window, Escape ends the program. The result stays unpaid, with
            // tradeflag 0.
            InApp.Press(main, Keys.Escape);
            app.WaitForExit();
        }

        /// <summary>
        /// The first case leaves out the shared settings. The second case has an empty first field
        /// in the argument. The third sets only discountable_amount 20.00 against a total of 25.00.
        /// The fourth writes an input file that cannot be decrypted.
        /// </summary>
        [Theory]
        [InlineData("evmetor_pay_store_id参数为空！", "flow_no=2005", "PAY001[sp]25.00[sp]127.0.0.1", false)]
        [InlineData("evmetor_pay_id参数为空！", Ini + "\nflow_no=2006", "[sp]25.00[sp]127.0.0.1", false)]
        [InlineData("discountable_amount + undiscountable_amount 不等于 total_amount", Ini + "\ndiscountable_amount=20.00", "PAY001[sp]25.00[sp]127.0.0.1", false)]
        [InlineData("解密失败", Ini, "PAY001[sp]25.00[sp]127.0.0.1", true)]
        public void StartChecksShowTheirMessage(string message, string ini, string arg, bool badInputFile)
        {
            using (var till = new Till(ini))
            {
                if (badInputFile)
                {
                    till.Write("AliV2Input.txt", "not a cipher text");
                }
                till.Drive("BarcodePayTests.ShowsMessageAndEnds", arg);
                Assert.Contains(message, till.Output);
                // A failed start check writes no result at all.
                Assert.Equal("", till.Read(GParam.ResultIniName));
            }
        }

        [Fact]
        public void ServerFailureIsShownInTheWindow()
        {
            using (var till = new Till(Ini, "flow_no=2007"))
            {
                till.Drive("BarcodePayTests.ShortCodeFails", "PAY001[sp]25.00[sp]127.0.0.1");
            }
        }

        static void ShortCodeFails(InApp app)
        {
            // "12345" has 5 digits, below the 16 the server requires. The server answers FAIL with
            // its invalid-code text, and the window shows it after its own prefix.
            Assert.StartsWith("支付失败:FAIL 付款码无效", MessageAfterScan(app, "12345"));
            // A failed payment leaves the window open for another scan.
            Assert.True(app.IsOpen<FrmMain>());
        }

        [Fact]
        public void UnfinishedOrderIsQueriedAndFinished()
        {
            using (var till = new Till(Ini, "flow_no=2008"))
            {
                string tradeNo = Till.PayOrder("UNFINISHED-2008", "40.00");
                // The last-query file names an order that the server already knows as paid. At
                // start the program reports an unfinished order, queries it and writes it as the
                // result, without any scan.
                till.Write(GParam.ZalreNoLastQueryOrderIni, "[ZalreNo]\nout_trade_no=UNFINISHED-2008\nflow_no=2008\ntotal_amount=40.00\n");
                till.Drive("BarcodePayTests.ShowsMessageAndEnds", "PAY001[sp]40.00[sp]127.0.0.1");
                Assert.Contains("有一笔未完成的", till.Output);
                Assert.Equal("1", till.Result("tradeflag"));
                Assert.Equal(tradeNo, till.Result("trade_no"));
                Assert.Equal("UNFINISHED-2008", till.Result("out_trade_no"));
            }
        }

        [Fact]
        public void ManualVerificationListsTodaysOrdersAndFinishesAPaidOne()
        {
            using (var till = new Till(Ini, "flow_no=2009"))
            {
                string tradeNo = Till.PayOrder("VERIFY-PAID", "12.00");
                Directory.CreateDirectory(Path.Combine(till.Dir, "ZalreNoHistoryOrder"));
                // There are two orders from today. VERIFY-PAID is five minutes old and known to
                // the server. VERIFY-UNKNOWN was never sent, so querying it gets the server's
                // order-not-found answer.
                till.Write(till.HistoryFile, "[{\"order_time\":\"" + DateTime.Now.AddMinutes(-5).ToString("s") + "\",\"out_trade_no\":\"VERIFY-PAID\",\"flow_no\":\"2009\",\"total_amount\":\"12.00\",\"pay_way\":\"ALI\"},"
                    + "{\"order_time\":\"" + DateTime.Now.ToString("s") + "\",\"out_trade_no\":\"VERIFY-UNKNOWN\",\"flow_no\":\"2009\",\"total_amount\":\"13.00\",\"pay_way\":\"WX\"}]");
                till.Drive("BarcodePayTests.VerifyOrders", "PAY001[sp]25.00[sp]127.0.0.1");
                Assert.Equal("1", till.Result("tradeflag"));
                Assert.Equal(tradeNo, till.Result("trade_no"));
                Assert.Equal("12.00", till.Result("total_amount"));
            }
        }

        static void VerifyOrders(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            DataGridView grid = InApp.Part<DataGridView>(main, "dgvMain");
            Label result = InApp.Part<Label>(main, "lblChkRst");
            Func<int, string> order = row => InApp.Ui(main, () => grid.Rows[row].Cells["col_out_trade_no"].Value.ToString());
            InApp.Press(main, Keys.F2);
            InApp.WaitFor(() => InApp.Ui(main, () => grid.Rows.Count) == 2, "the order list");
            // The list shows the newest order first.
            Assert.Equal("VERIFY-UNKNOWN", order(0));
            Assert.Equal("VERIFY-PAID", order(1));
            // F3 queries the current row, which is the first one, VERIFY-UNKNOWN. The label then
            // starts with the server's FAIL text.
            InApp.Press(main, Keys.F3);
            InApp.WaitFor(() => InApp.Ui(main, () => result.Text).StartsWith("FAIL订单不存在"), "the server's answer");
            InApp.Press(main, Keys.F1);
            InApp.WaitFor(() => InApp.Ui(main, () => InApp.Part<Panel>(main, "pnlMain").Visible), "the pay panel");
            InApp.Press(main, Keys.F2);
            // Selecting the second row and pressing Enter finishes with VERIFY-PAID. That is why
            // the result shows 12.00 and not the 25.00 of the argument.
            InApp.Ui(main, () => grid.CurrentCell = grid.Rows[1].Cells["col_out_trade_no"]);
            InApp.Press(main, Keys.Enter);
            app.WaitForExit();
        }

        class TimedOrder
        {
            public DateTime? order_time { get; set; }
        }

        [Fact]
        public void OrderListTakesNullableProperties()
        {
            // A nullable property gets a column of its underlying type DateTime. A null value
            // becomes DBNull.
            DataTable table = new List<TimedOrder> { new TimedOrder { order_time = DateTime.Today }, new TimedOrder() }.ToDataTable();
            Assert.Equal(DateTime.Today, table.Rows[0]["order_time"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["order_time"]);
        }

        [Fact]
        public void CancelPictureLeavesUnpaid()
        {
            using (var till = new Till(Ini, "flow_no=2010"))
            {
                till.Drive("BarcodePayTests.ClickCancelPicture", "PAY001[sp]25.00[sp]127.0.0.1");
                Assert.Equal("0", till.Result("tradeflag"));
            }
        }

        static void ClickCancelPicture(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            // The click is raised on the window's thread, and the program ends without payment.
            InApp.Ui(main, () => InApp.Click(InApp.Part<PictureBox>(main, "pbxCancel")));
            app.WaitForExit();
        }

        [Fact]
        public void EscAsksFirstWhenConfigured()
        {
            // With MainEscCfm=1, Escape asks before the program quits.
            using (var till = new Till(Ini, "flow_no=2011", "MainEscCfm=1"))
            {
                till.Drive("BarcodePayTests.EscWithConfirmation", "PAY001[sp]25.00[sp]127.0.0.1");
                Assert.Equal("0", till.Result("tradeflag"));
            }
        }

        static void EscWithConfirmation(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            // Answers are used in order. The first question gets No and the second gets Yes.
            app.Answer(DialogResult.No, DialogResult.Yes);
            InApp.Press(main, Keys.Escape);
            InApp.WaitFor(() => app.Shown.Length == 1, "the question");
            // Gives a No answer time to close the window if it wrongly would, before the
            // assertion.
            Thread.Sleep(500);
            Assert.True(app.IsOpen<FrmMain>());
            InApp.Press(main, Keys.Escape);
            app.WaitForExit();
            // Both Escape presses asked the same question.
            Assert.Equal(new[] { "是否退出？", "是否退出？" }, app.Shown);
        }
    }
}
