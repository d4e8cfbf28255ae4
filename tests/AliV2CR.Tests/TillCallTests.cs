using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace AliV2CR.Tests
{
    /// <summary>
    /// The till's calls with the window hidden (interface_type 1 to 6): the till writes the order
    /// into RenriViaInput.ini, starts the exe and reads RenriViaResult.ini.
    /// </summary>
    public class TillCallTests
    {
        /// <summary>
        /// Carries no interface_type; each test adds its own, along with a flow_no and its order
        /// fields.
        /// </summary>
        const string Ini = "evmetor_pay_store_id=S001\nbranch_no=01\nsoftdog_id=12345678";
        const string Arg = "PAY001[sp]50.00[sp]127.0.0.1";

        [Fact]
        public void RefundOfPaidOrderTakesItOutOfTodaysHistory()
        {
            using (var till = new Till(Ini, "flow_no=4001", "interface_type=1", "out_trade_no=REFUND-4001", "refund_amount=20.00", "pay_way=WX"))
            {
                string tradeNo = Till.PayOrder("REFUND-4001", "50.00");
                Directory.CreateDirectory(Path.Combine(till.Dir, "ZalreNoHistoryOrder"));
                // Today's history file gets one entry for this order. After the refund, Read must
                // give "", so the order has been taken out.
                till.Write(till.HistoryFile, "[{\"order_time\":\"2026-01-01T10:00:00\",\"out_trade_no\":\"REFUND-4001\",\"flow_no\":\"4001\",\"total_amount\":\"50.00\",\"pay_way\":\"WX\"}]");
                Assert.Equal(0, till.Run(Arg));
                Assert.Equal("1", till.Result("tradeflag"));
                Assert.Equal(tradeNo, till.Result("trade_no"));
                Assert.Equal("", till.Read(till.HistoryFile));
            }
        }

        [Fact]
        public void RefundAboveWhatWasPaidIsRefused()
        {
            using (var till = new Till(Ini, "flow_no=4002", "interface_type=1", "out_trade_no=REFUND-4002", "refund_amount=15.00", "pay_way=ALI"))
            {
                // 10.00 is paid and 15.00 is asked back, so the refund exceeds the payment and
                // must be refused with tradeflag 0.
                Till.PayOrder("REFUND-4002", "10.00");
                Assert.Equal(0, till.Run(Arg));
                Assert.Equal("0", till.Result("tradeflag"));
                Assert.Contains("退款失败:FAIL 退款总额超过支付金额", till.Log);
            }
        }

        /// <summary>
        /// Each row leaves out one of refund_amount and pay_way, and expects that parameter's
        /// message in the scenario's output.
        /// </summary>
        [Theory]
        [InlineData("refund_amount 参数为空！", "pay_way=ALI")]
        [InlineData("pay_way 参数为空！ALI或WX", "refund_amount=5.00")]
        public void RefundWithoutItsParametersShowsMessage(string message, string given)
        {
            using (var till = new Till(Ini, "flow_no=4003", "interface_type=1", "out_trade_no=REFUND-4003", given))
            {
                till.Drive("BarcodePayTests.ShowsMessageAndEnds", Arg);
                Assert.Contains(message, till.Output);
            }
        }

        [Fact]
        public void RefundOfNothingIsRefusedAndEscStillLeaves()
        {
            // A refund_amount of 0.00 is refused with a message. Escape must still close the
            // window and leave tradeflag 0.
            using (var till = new Till(Ini, "flow_no=4009", "interface_type=1", "out_trade_no=REFUND-4009", "refund_amount=0.00", "pay_way=ALI"))
            {
                till.Drive("TillCallTests.EscAfterRefusedRefund", Arg);
                Assert.Equal("0", till.Result("tradeflag"));
            }
        }

        static void EscAfterRefusedRefund(InApp app)
        {
            Assert.Equal("退货付款金额不能大于等于0", BarcodePayTests.Message(app));
            InApp.Press(app.Window<FrmMain>(), Keys.Escape);
            app.WaitForExit();
        }

        [Fact]
        public void QrTradeIsCreatedAndItsQueryWaitsForTheBuyer()
        {
            using (var till = new Till(Ini, "flow_no=4004", "interface_type=2"))
            {
                Assert.Equal(0, till.Run(Arg));
                Assert.Equal("1", till.Result("tradeflag"));
                string outTradeNo = till.Result("out_trade_no");
                // The prefix is softdog_id, branch_no and flow_no run together: 12345678 + 01 +
                // 4004.
                Assert.StartsWith("12345678014004", outTradeNo);
                Assert.Equal("STANDIN-QR:" + outTradeNo + ":" + till.Result("trade_no"), till.Result("qr_code"));

                // The input file is rewritten in full, so only the query's own lines remain,
                // keeping the out_trade_no just created.
                till.Write("RenriViaInput.ini", "[ZalreNo]\n" + Ini + "\ninterface_type=3\nout_trade_no=" + outTradeNo + "\n");
                Assert.Equal(0, till.Run(Arg));
                // Nobody has paid the new QR order yet, so the query gives tradeflag 0.
                Assert.Equal("0", till.Result("tradeflag"));
            }
        }

        [Fact]
        public void QueryOfPaidOrderGivesItsTradeNo()
        {
            using (var till = new Till(Ini, "flow_no=4005", "interface_type=3", "out_trade_no=QUERY-4005"))
            {
                string tradeNo = Till.PayOrder("QUERY-4005", "50.00");
                Assert.Equal(0, till.Run(Arg));
                Assert.Equal("1", till.Result("tradeflag"));
                Assert.Equal(tradeNo, till.Result("trade_no"));
            }
        }

        [Fact]
        public void QrImageDecodesToTheQrCode()
        {
            const string qrCode = "STANDIN-QR:QRIMG-4006:ST0001";
            // No flow_no is given; the image is named after out_trade_no alone.
            using (var till = new Till(Ini, "interface_type=4", "qr_code=" + qrCode, "out_trade_no=QRIMG-4006"))
            {
                Assert.Equal(0, till.Run(Arg));
                string image = Path.Combine(till.Dir, "ali_qrcode", "QRIMG-4006.jpg");
                Assert.True(File.Exists(image));
                // With --raw -q, zbarimg prints only the decoded data, which must equal the
                // qr_code that was given.
                var zbar = new ProcessStartInfo("zbarimg", "--raw -q \"" + image + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process p = Process.Start(zbar))
                {
                    Assert.Equal(qrCode, p.StandardOutput.ReadToEnd().Trim());
                }
            }
        }

        [Fact]
        public void PluginRefundEndsAtOnceUnpaid()
        {
            using (var till = new Till(Ini, "flow_no=4007", "interface_type=5"))
            {
                // Twenty seconds instead of sixty: the program must end promptly without talking
                // to any server.
                Assert.Equal(0, till.Run(Arg, 20));
                Assert.Equal("0", till.Result("tradeflag"));
                Assert.DoesNotContain("通讯开始", till.Log);
            }
        }

        [Theory]
        [InlineData("288888888888888888", "127.0.0.1", "10000", "1")]
        [InlineData("123", "127.0.0.1", "40004", "0")]
        [InlineData("288888888888888888", "127.0.0.3", "error", "0")]
        public void PayWithoutWindowWritesTheReply(string authCode, string server, string code, string tradeflag)
        {
            using (var till = new Till(Ini, "flow_no=4008", "interface_type=6", "auth_code=" + authCode))
            {
                Assert.Equal(0, till.Run("PAY001[sp]50.00[sp]" + server));
                Assert.Equal(code, till.Result("code"));
                Assert.Equal(tradeflag, till.Result("tradeflag"));
                // msg must be filled in every row, the failures included.
                Assert.NotEqual("", till.Result("msg"));
                if (code == "10000")
                {
                    Assert.StartsWith("ST", till.Result("trade_no"));
                }
                if (code == "40004")
                {
                    Assert.Equal("ACQ.PAYMENT_AUTH_CODE_INVALID", till.Result("sub_code"));
                    Assert.StartsWith("付款码无效", till.Result("sub_msg"));
                }
            }
        }
    }
}
