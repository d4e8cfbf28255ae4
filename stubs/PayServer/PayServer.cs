// Stand-in for the pay server (http://<server>:18111/zalreno/...) and the version server
// (port 18110) that the pay client talks to. It recovers request_data through the stand-in
// cipher library, keeps its orders in memory and answers by these rules:
// - tradepay: a 16 to 24 digit payment code, an amount above 0 and a new out_trade_no; up to
//   1000.00 paid at once, above that the buyer confirms on the phone and the order turns paid
//   BuyerConfirmDelay later.
// - tradequery: the state of a known order.
// - traderefund: refunds of a paid order, together no more than was paid, each out_request_no once.
// - AlipayV2precreate: a QR trade that waits for the buyer (nobody scans here).
// - Version/GetVer: the highest <app_code>_<version>.zip of the packages folder, served by GET.
// Start: mono PayServer.exe [packages folder]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PayServer
{
    public class PayServer
    {
        public static readonly TimeSpan BuyerConfirmDelay = TimeSpan.FromSeconds(20);
        const decimal ConfirmAbove = 1000m;

        class Order
        {
            public string TradeNo;
            public decimal Amount;
            public string PayWay;
            public DateTime PaidAt;
            public decimal Refunded;
            public bool Paid { get { return DateTime.Now >= PaidAt; } }
        }

        readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        readonly HashSet<string> refundNos = new HashSet<string>();
        readonly string packagesDir;
        int tradeCount;

        [DllImport("LibBarcodePay2.dll")]
        static extern bool LibDataDecrypt(string lpszCipherText, StringBuilder sb, int dwDataSize);

        public PayServer(string packagesDir)
        {
            this.packagesDir = packagesDir;
        }

        static void Main(string[] args)
        {
            new PayServer(args.Length > 0 ? args[0] : "packages").Start();
            Console.WriteLine("pay server on 127.0.0.1:18111, version server on 127.0.0.1:18110");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            Listen("http://127.0.0.1:18111/", Pay);
            Listen("http://127.0.0.1:18110/", VersionServer);
        }

        void Listen(string prefix, Func<HttpListenerContext, object> answer)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch (Exception) { return; }
                    try
                    {
                        object reply = answer(ctx);
                        if (reply != null)
                        {
                            Send(ctx, "application/json;charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply)));
                        }
                    }
                    catch (Exception ex)
                    {
                        ctx.Response.StatusCode = 500;
                        Send(ctx, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                    }
                }
            }) { IsBackground = true }.Start();
        }

        static void Send(HttpListenerContext ctx, string type, byte[] body)
        {
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        static JObject ReadBody(HttpListenerContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        }

        static string Money(decimal amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        object Pay(HttpListenerContext ctx)
        {
            JObject request = ReadBody(ctx);
            var data = new StringBuilder(2048);
            if (!LibDataDecrypt((string)request["request_data"] ?? "", data, 2048))
            {
                return new { code = "FAIL", msg = "request_data 解密失败" };
            }
            // pay id, auth_code, out_trade_no, trade_no, total_amount, refund_amount
            string[] f = data.ToString().Split(new[] { "[sp]" }, StringSplitOptions.None);
            if (f.Length < 6)
            {
                return new { code = "FAIL", msg = "request_data 格式不对" };
            }
            decimal amount, refund;
            decimal.TryParse(f[4], NumberStyles.Number, CultureInfo.InvariantCulture, out amount);
            decimal.TryParse(f[5], NumberStyles.Number, CultureInfo.InvariantCulture, out refund);
            lock (orders)
            {
                switch (ctx.Request.Url.AbsolutePath.ToLowerInvariant())
                {
                    case "/zalreno/tradepay": return TradePay(f[1], f[2], amount);
                    case "/zalreno/tradequery": return TradeQuery(f[2]);
                    case "/zalreno/traderefund": return TradeRefund(f[2], refund, (string)request["out_request_no"]);
                    case "/zalreno/alipayv2precreate": return Precreate(f[2], amount);
                }
            }
            ctx.Response.StatusCode = 404;
            return new { code = "FAIL", msg = "no such call" };
        }

        Order NewOrder(string outTradeNo, decimal amount, string payWay, DateTime paidAt)
        {
            var order = new Order
            {
                TradeNo = "ST" + DateTime.Now.ToString("yyyyMMddHHmmss") + (++tradeCount).ToString("D4"),
                Amount = amount,
                PayWay = payWay,
                PaidAt = paidAt
            };
            orders[outTradeNo] = order;
            return order;
        }

        object TradePay(string authCode, string outTradeNo, decimal amount)
        {
            string why = null, subCode = null;
            if (authCode.Length < 16 || authCode.Length > 24 || !authCode.All(char.IsDigit))
            {
                why = "付款码无效，应为16到24位数字"; subCode = "ACQ.PAYMENT_AUTH_CODE_INVALID";
            }
            else if (amount <= 0)
            {
                why = "金额必须大于0"; subCode = "ACQ.INVALID_PARAMETER";
            }
            else if (string.IsNullOrEmpty(outTradeNo) || orders.ContainsKey(outTradeNo))
            {
                why = "商户单号重复: " + outTradeNo; subCode = "ACQ.TRADE_HAS_EXIST";
            }
            if (why != null)
            {
                return new
                {
                    code = "FAIL", msg = why,
                    alipay_trade_pay_response = new { code = "40004", msg = "Business Failed", sub_code = subCode, sub_msg = why }
                };
            }
            bool confirm = amount > ConfirmAbove;
            Order order = NewOrder(outTradeNo, amount, authCode.StartsWith("1") ? "WX" : "ALI",
                confirm ? DateTime.Now + BuyerConfirmDelay : DateTime.Now);
            string state = confirm ? "WAIT_BUYER_PAY" : "TRADE_SUCCESS";
            return new
            {
                code = confirm ? "WAIT_BUYER_PAY" : "SUCCESS",
                msg = confirm ? "等待用户付款" : "支付成功",
                trade_status = state, trade_no = order.TradeNo, total_amount = Money(amount), pay_way = order.PayWay,
                alipay_trade_pay_response = new
                {
                    code = confirm ? "10003" : "10000", msg = confirm ? "等待用户付款" : "Success",
                    trade_no = order.TradeNo, receipt_amount = confirm ? 0 : amount, buyer_pay_amount = confirm ? 0 : amount
                }
            };
        }

        object TradeQuery(string outTradeNo)
        {
            Order order;
            if (!orders.TryGetValue(outTradeNo, out order))
            {
                string why = "订单不存在: " + outTradeNo;
                return new
                {
                    code = "FAIL", msg = why,
                    alipay_trade_query_response = new { code = "40004", msg = "Business Failed", sub_code = "ACQ.TRADE_NOT_EXIST", sub_msg = why }
                };
            }
            string state = order.Paid ? "TRADE_SUCCESS" : "WAIT_BUYER_PAY";
            decimal received = order.Paid ? order.Amount : 0;
            return new
            {
                code = "SUCCESS", msg = "查询成功",
                trade_status = state, trade_no = order.TradeNo, total_amount = Money(order.Amount), pay_way = order.PayWay,
                alipay_trade_query_response = new
                {
                    code = "10000", msg = "Success", trade_status = state, trade_no = order.TradeNo,
                    receipt_amount = received, buyer_pay_amount = received
                }
            };
        }

        object TradeRefund(string outTradeNo, decimal refund, string outRequestNo)
        {
            Order order;
            string why = null;
            if (!orders.TryGetValue(outTradeNo, out order) || !order.Paid)
            {
                why = "原订单不存在或未支付: " + outTradeNo;
            }
            else if (refund <= 0)
            {
                why = "退款金额必须大于0";
            }
            else if (order.Refunded + refund > order.Amount)
            {
                why = "退款总额超过支付金额，可退: " + Money(order.Amount - order.Refunded);
            }
            else if (string.IsNullOrEmpty(outRequestNo) || refundNos.Contains(outRequestNo))
            {
                why = "退款单号重复: " + outRequestNo;
            }
            if (why != null)
            {
                return new { code = "FAIL", msg = why };
            }
            order.Refunded += refund;
            refundNos.Add(outRequestNo);
            return new { code = "SUCCESS", msg = "退款成功", trade_no = order.TradeNo, evmetor_pay_channel = order.PayWay };
        }

        object Precreate(string outTradeNo, decimal amount)
        {
            string why = string.IsNullOrEmpty(outTradeNo) || orders.ContainsKey(outTradeNo) ? "商户单号重复: " + outTradeNo
                : amount <= 0 ? "金额必须大于0" : null;
            if (why != null)
            {
                return new
                {
                    alipay_trade_precreate_response = new { code = "40004", msg = "Business Failed", sub_code = "ACQ.INVALID_PARAMETER", sub_msg = why }
                };
            }
            // In this stub, DateTime.MaxValue as the paid time keeps the order unpaid for every
            // later query. A real Alipay QR trade turns paid once the buyer pays.
            Order order = NewOrder(outTradeNo, amount, "ALI", DateTime.MaxValue);
            return new
            {
                alipay_trade_precreate_response = new
                {
                    code = "10000", msg = "Success", out_trade_no = outTradeNo, trade_no = order.TradeNo,
                    qr_code = "STANDIN-QR:" + outTradeNo + ":" + order.TradeNo
                }
            };
        }

        object VersionServer(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (ctx.Request.HttpMethod == "GET" && path.StartsWith("/Version/Download/"))
            {
                string file = Path.Combine(packagesDir, Path.GetFileName(Uri.UnescapeDataString(path)));
                if (File.Exists(file))
                {
                    Send(ctx, "application/zip", File.ReadAllBytes(file));
                    return null;
                }
            }
            else if (path == "/Version/GetVer")
            {
                string appCode = (string)ReadBody(ctx)["app_code"] ?? "";
                var found = new List<Tuple<Version, string>>();
                foreach (string file in Directory.Exists(packagesDir) ? Directory.GetFiles(packagesDir, "*.zip") : new string[0])
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    int cut = name.LastIndexOf('_');
                    Version version;
                    if (cut > 0 && name.Substring(0, cut) == appCode && System.Version.TryParse(name.Substring(cut + 1), out version))
                    {
                        found.Add(Tuple.Create(version, Path.GetFileName(file)));
                    }
                }
                if (found.Count == 0)
                {
                    return new { code = 0, msg = "没有此应用的升级包: " + appCode };
                }
                found.Sort();
                return new
                {
                    code = 1, msg = "", app_code = appCode,
                    Version = found.Last().Item1.ToString(), MinVersion = found.First().Item1.ToString(),
                    URL = ctx.Request.Url.GetLeftPart(UriPartial.Authority) + "/Version/Download/" + Uri.EscapeDataString(found.Last().Item2)
                };
            }
            ctx.Response.StatusCode = 404;
            return new { code = 0, msg = "not found" };
        }
    }
}
