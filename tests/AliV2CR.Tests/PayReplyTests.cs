/*
 * Checks the wait dialog against pay replies that are not a plain answer: one case replies with
 * something that is not JSON to the pay call but answers the follow-up query, and the other has no
 * server to reach at all.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace AliV2CR.Tests
{
    /// <summary>How the wait dialog handles pay replies other than a plain answer.</summary>
    public class PayReplyTests
    {
        /// <summary>
        /// Shares the window-showing input lines from PayWindowTests, so both tests go through the
        /// pay window.
        /// </summary>
        const string Ini = PayWindowTests.Ini;

        [Fact]
        public void UnreadablePayReplyIsFollowedByAQuery()
        {
            // The listener is declared first, so it is disposed after the till. Disposing it makes
            // GetContext throw, and that ends the serving thread.
            using (var listener = new HttpListener())
            using (var till = new Till(Ini, "flow_no=3001"))
            {
                // A server on another loopback address whose pay reply is no JSON; its order is paid.
                listener.Prefixes.Add("http://127.0.0.2:18111/");
                listener.Start();
                // The background thread answers requests one at a time until the listener stops.
                // Being a background thread, it cannot keep the test process alive.
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch (Exception) { return; }
                        // Only a path ending in tradequery gets the paid-order JSON. Every other
                        // request, the pay call included, gets the HTML body.
                        bool query = ctx.Request.Url.AbsolutePath.EndsWith("tradequery");
                        byte[] body = Encoding.UTF8.GetBytes(query
                            ? "{\"code\":\"SUCCESS\",\"trade_status\":\"TRADE_SUCCESS\",\"trade_no\":\"ODD-1\",\"total_amount\":\"25.00\"}"
                            : "<html>busy</html>");
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                till.Write(".barcode", "288888888888888888");
                till.Drive("BarcodePayTests.ScanAndWaitForExit", "PAY001[sp]25.00[sp]127.0.0.2");
                Assert.Equal("1", till.Result("tradeflag"));
                // ODD-1 can only have come from the query reply, which proves the unreadable pay
                // reply led to a query.
                Assert.Equal("ODD-1", till.Result("trade_no"));
            }
        }

        [Fact]
        public void UnreachableServerFailsThePayment()
        {
            using (var till = new Till(Ini, "flow_no=3002"))
            {
                // The cannot-connect message is expected, so nothing is meant to answer on
                // 127.0.0.3.
                till.Drive("PayReplyTests.PayWithoutServer", "PAY001[sp]25.00[sp]127.0.0.3");
                // Read gives "" for a missing file as well as an empty one. Either way, no order
                // is left recorded for a later query.
                Assert.Equal("", till.Read(GParam.ZalreNoLastQueryOrderIni));
            }
        }

        static void PayWithoutServer(InApp app)
        {
            Assert.Equal("支付失败：无法连接服务器，请检查网络连接！", BarcodePayTests.MessageAfterScan(app, "288888888888888888"));
        }
    }
}
