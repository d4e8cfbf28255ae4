/*
 * Runs one payment-service request in the background while a borderless waiting window is shown,
 * and reports the outcome through trade_status, LabelReturnMsg and static fields on FrmMain before
 * the form closes. The constructor takes the request object and a trade type, and public settings
 * such as QueryThenCloseWin must be set before the form loads, because Load reads them. Load then
 * starts the one worker that matches the type: pay, refund, QR precreate or status query. Each
 * worker's completion handler parses the JSON reply on the UI thread. A pay whose outcome is
 * pending or uncertain switches _TradeType to payquery and enters a polling loop that ends when a
 * final status arrives or the cashier stops it with the cancel and OK buttons. A one-second timer
 * counts down and enables the cancel button, and the pay path keeps a last-order ini record and a
 * daily JSON history file on disk.
 */
using Newtonsoft.Json;
using PrivaTro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IO = System.IO;

namespace AliV2CR
{
    public partial class FrmWaitEvmetor : Form
    {
        /// <summary>
        /// Starts as WAIT_BUYER_PAY and is set to TRADE_SUCCESS only on the success paths of pay,
        /// query, refund and precreate, so callers can read any other value as "not completed".
        /// </summary>
        private alipayv2_trade_state _trade_status = alipayv2_trade_state.WAIT_BUYER_PAY;
        public alipayv2_trade_state trade_status
        {
            get
            {
                return _trade_status;
            }
        }

        /// <summary>
        /// Result text for the caller; some paths, such as a precreate with an error code, close
        /// without setting it, so it can still be null after the form closes.
        /// </summary>
        public string LabelReturnMsg { get; set; }

        DateTime dtiStart = DateTime.Now;
        /// <summary>
        /// 是否为手工取消交易
        /// </summary>
        public bool ManualCancel { get; set; }

        private ZalreNoInfo _copypay;

        private bool IsProc = false;
        /// <summary>
        /// 交易类型
        /// </summary>
        public MyTradeType _TradeType;

        /// <summary>
        /// 扫码方式，通过查询交易后获取
        /// </summary>
        public string _EvmetorMobilePayWay { get; set; }
        public string _ZalreNoChannel { get; set; }

        public bool QueryThenCloseWin { get; set; }

        /// <summary>
        /// Raw reply of the latest QueryCore call. It is cleared before each request, so a request
        /// that throws leaves it empty rather than holding an older reply.
        /// </summary>
        public string QueryRst = string.Empty;

        private string _queryingDetMsg = "";

        /// <summary>
        /// Field initializers have already run here, so countDown is 120 when it is copied into
        /// lblTick.
        /// </summary>
        public FrmWaitEvmetor(ZalreNoInfo copypay, MyTradeType tradeType)
        {
            InitializeComponent();
            _copypay = copypay;
            _TradeType = tradeType;
            lblTick.Text = countDown.ToString();

            // pay_way is compared with the enum member's name as a string; the ALI text lists
            // extra steps the customer may be doing, and the text is used for lblMsg once the form
            // is in query mode.
            if (copypay.pay_way == EvmetorMobilePayWay.ALI.ToString())
            {
                _queryingDetMsg = "顾客正在支付中，可能在进行如下操作，请耐心等待！\r\n1、输入密码\r\n2、绑定新银行卡\r\n3、选择开通蚂蚁花呗\r\n4、...\r\n请与顾客确认支付结果！";
            }
            else
            {
                _queryingDetMsg = "顾客正在支付中，可能在进行如下操作，请耐心等待！\r\n1、输入密码\r\n2、...\r\n请与顾客确认支付结果！";
            }
        }

        private string strRst;
        private void FrmWaitEvmetor_Load(object sender, EventArgs e)
        {
            // Only the exact value "1" maximizes the form; the panel is then re-centred because
            // maximizing changes Width and Height while pnlMain keeps its size.
            if (!string.IsNullOrEmpty(GParam.WindowMax) && GParam.WindowMax == "1")
            {
                this.WindowState = FormWindowState.Maximized;
                // Dividing by decimal 2 and formatting with F0 rounds the centring offset
                // instead of truncating it. For example, (1024 - 455) / 2 = 284.5 becomes 285,
                // because decimal formatting rounds half away from zero.
                int x = int.Parse(((this.Width - pnlMain.Width) / 2m).ToString("F0"));
                int y = int.Parse(((this.Height - pnlMain.Height) / 2m).ToString("F0"));
                this.pnlMain.Location = new Point(x, y);
            }

            if (_TradeType == MyTradeType.pay)
            {
                lblLoading.Text = "正在创建交易，请稍等";
                lblMsg.Visible = true;
            }

            if (_TradeType == MyTradeType.refund)
            {
                lblLoading.Text = "正在退款，请稍等";
                btnExit.Visible = false;
            }

            if (_TradeType == MyTradeType.precreate)
            {
                lblLoading.Text = "正在创建二维码交易，请稍等";
                btnExit.Visible = false;
            }

            // In QueryThenCloseWin mode the detailed waiting text is replaced at once and the
            // cancel button is hidden, since that mode closes itself after a single query.
            if (_TradeType == MyTradeType.payquery)
            {
                lblMsg.Text = _queryingDetMsg;
                lblMsg.Visible = true;
                if (QueryThenCloseWin)
                {
                    lblMsg.Text = "正在查询交易状态！";
                    lblLoading.Text = "正在查询交易状态！";
                    btnExit.Visible = false;
                }
            }

            // The timer starts before the worker, so the countdown runs during the first request;
            // a type other than these four starts no worker.
            timer1.Enabled = true;
            if (_TradeType == MyTradeType.pay)
            {
                bwTrans.RunWorkerAsync();
            }
            else if (_TradeType == MyTradeType.refund)
            {
                bwRefund.RunWorkerAsync();
            }
            else if (_TradeType == MyTradeType.precreate)
            {
                bwPrecreate.RunWorkerAsync();
            }
            else if (_TradeType == MyTradeType.payquery)
            {
                bwQuery.RunWorkerAsync();
            }
        }

        private string _preMsg = "顾客需要在手机上输入密码（或因余额不足，需要绑定新银行卡或选择蚂蚁花呗\r\n来支付），请提醒顾客。\r\n绑定或开通耗时较长，请耐心等待！正在查询交易";
        /// <summary>
        /// Keeps the starting value of countDown so timer1_Tick can work out elapsed seconds as
        /// _flagCountDown minus countDown.
        /// </summary>
        private int _flagCountDown = 120;
        private int countDown = 120;

        /// <summary>
        /// Fires every second (Interval 1000). The cancel button is enabled once enough seconds
        /// have passed: with countDown at 57, 120 - 57 = 63, which reaches the pay threshold; for
        /// payquery it is reached at 105. countDown stops at 0, so after 120 ticks the elapsed
        /// value stays at 120.
        /// </summary>
        public void timer1_Tick(object sender, EventArgs e)
        {
            countDown--;
            if (countDown <= 0)
            {
                countDown = 0;
            }
            // A tick that is already queued can arrive after the form is disposed; the check keeps
            // it from writing to the labels.
            if (this.IsDisposed == false)
            {
                DisplayLblMsg();
            }

            int countdownflag = 63;
            // _TradeType can change from pay to payquery while the timer runs, so the threshold
            // can drop from 63 to 15 mid-countdown; if 15 seconds have already passed, the next
            // tick enables the button.
            if (_TradeType == MyTradeType.payquery)
            {
                countdownflag = 15;
            }
            if (Math.Abs(_flagCountDown) - Math.Abs(countDown) >= countdownflag)
            {
                //超时后出现取消按扭
                if (btnExit.Enabled == false)
                {
                    btnExit.Enabled = true;
                    btnExit.Focus();
                }
            }
        }

        private void DisplayLblMsg()
        {
            lblTick.Text = countDown.ToString();
            if (_TradeType == MyTradeType.payquery)
            {
                // queryCount is incremented at the start of each bwQuery run, so the label shows
                // how many query rounds have been started.
                this.lblLoading.Text = "正在查询交易状态(" + this.queryCount.ToString() + "次)";
                this.lblLoading.Visible = true;
            }
        }

        /// <summary>
        /// KeyPreview is set on the form, so these keys reach this handler before the focused
        /// button; Escape and Alt+F4 are marked handled and other keys pass through.
        /// </summary>
        private void FrmWaitEvmetor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                return;
            }
            if (e.Alt && e.KeyCode == Keys.F4)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Used both by the polling worker on a background thread and by btnOK_Click on the UI
        /// thread, where it blocks until the reply comes back. Exceptions from the request or from
        /// deserializing are not caught here.
        /// </summary>
        public PrivaTro.ZalreNoRetInfo QueryCore()
        {
            // Clears auth_code on the shared _copypay object itself, so every later serialization
            // of it in this form also carries a null auth_code.
            _copypay.auth_code = null;
            var jsonObj = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Include
            };

            string strJson = JsonConvert.SerializeObject(_copypay, jsonObj);
            string strMainUrl = GParam._zalreNoMainUrl;
            this.QueryRst = string.Empty;
            GLog.WLog("查询交易开始");
            DateTime dtStart = DateTime.Now;
            string strUrl = "http://" + strMainUrl + ":" + GParam._zalreNoPort + "/zalreno/tradequery";
            this.QueryRst = MU.HttpReq(strUrl, strJson);
            DateTime dtEnd = DateTime.Now;
            double timetrade = (dtEnd - dtStart).TotalSeconds;
            string timeInfo = " 耗时：" + timetrade.ToString("N2") + "秒";
            GLog.WLog("查询交易结束：" + timeInfo + " 。" + this.QueryRst);
            // Six seconds matches the wait named in lblMsg; a slow call is only logged and does
            // not change the flow.
            if (timetrade >= 6)
            {
                GLog.WLog("通讯耗时超过6秒" + timeInfo);
            }
            return JsonConvert.DeserializeObject<ZalreNoRetInfo>(this.QueryRst);
        }

        #region  交易处理PAY
        private void bwTrans_DoWork(object sender, DoWorkEventArgs e)
        {
            // The last-order record is written with an empty status before the request starts.
            // DelLast removes it only when an outcome is final, so while the outcome is pending or
            // uncertain the record stays on disk.
            WriteLastQueryOrderIni("");
            CreateTrans();
        }

        /// <summary>
        /// Runs on the UI thread after CreateTrans. It ends in one of three ways: close with a
        /// final result, switch to the query loop (WAIT_BUYER_PAY), or go to PayExpProc when the
        /// request may have reached the server but its result is unknown.
        /// </summary>
        private void bwTrans_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Exception ex = e.Error;
                string strException = string.Format("异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                if (ex.InnerException != null)
                {
                    strException += string.Format("InnerException异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.InnerException.GetType().Name, ex.InnerException.Message, ex.InnerException.StackTrace);
                }
                GLog.WLog("付款时异常：" + strException);
                if (ex is System.Net.WebException)
                {
                    System.Net.WebException webex = (System.Net.WebException)ex;
                    GLog.WLog("付款时Web异常：" + webex.Message);
                    GLog.WLog("付款时Web异常,Status：" + webex.Status.ToString());
                    // ConnectFailure and NameResolutionFailure mean no connection was made, so the
                    // trade cannot have been created and the form fails at once. Any other web
                    // status, such as a timeout, may come after the server has taken the payment,
                    // so the status is queried instead.
                    if (webex.Status != System.Net.WebExceptionStatus.ConnectFailure && webex.Status != System.Net.WebExceptionStatus.NameResolutionFailure)
                    {
                        GLog.WLog("准备异常处理");
                        PayExpProc();
                    }
                    else
                    {
                        DelLast();
                        LabelReturnMsg = "支付失败：无法连接服务器，请检查网络连接！";
                        GLog.WLog("bwTrans_RunWorkerCompleted:" + LabelReturnMsg);
                        this.Close();
                    }
                    return;
                }
                DelLast();
                LabelReturnMsg = "支付失败" + ex.Message;
                GLog.WLog("bwTrans_RunWorkerCompleted:" + LabelReturnMsg);
                this.Close();
                return;
            }
            else
            {
                ZalreNoRetInfo retinfo = null;
                try
                {
                    // A null strRst makes DeserializeObject throw and goes to the catch, while an
                    // empty string deserializes to null and goes to the "cannot connect" branch
                    // below.
                    retinfo = JsonConvert.DeserializeObject<ZalreNoRetInfo>(this.strRst);
                }
                catch (Exception ex)
                {
                    string strconvmsg = "支付失败:无法接收服务器消息。" + ex.Message;
                    if (!string.IsNullOrEmpty(this.strRst))
                    {
                        strconvmsg = strconvmsg + "RST:" + this.strRst;
                    }
                    LabelReturnMsg = strconvmsg;
                    GLog.WLog("bwTrans_RunWorkerCompleted:" + LabelReturnMsg);
                    GLog.WLog(strconvmsg);
                    PayExpProc();//特殊处理
                    return;
                }
                if (retinfo != null)
                {
                    if (!string.IsNullOrEmpty(retinfo.code)
                        &&
                        retinfo.code.Trim().ToUpper() == ZalreNoReturnCode.SUCCESS.ToString()
                        )
                    {
                        DelLast();
                        // An empty trade_no keeps the value already in FrmMain._trade_no, while
                        // total_amount and pay_way are copied over unconditionally.
                        if (!string.IsNullOrEmpty(retinfo.trade_no))
                        {
                            FrmMain._trade_no = retinfo.trade_no;
                        }
                        FrmMain._total_amount = retinfo.total_amount;
                        this._trade_status = alipayv2_trade_state.TRADE_SUCCESS;
                        FrmMain._EvmetorMobilePayWay = retinfo.pay_way;
                        this.Close();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(retinfo.code)
                            &&
                            retinfo.code.Trim().ToUpper() == ZalreNoReturnCode.WAIT_BUYER_PAY.ToString()
                            )
                        {
                            GLog.WLog("需要查询的交易，顾客需要在手机端确认付款才能交易成功，code:" + retinfo.code);
                            // From here on the form behaves as a query: the timer uses the
                            // 15-second threshold and shows the query count. bwTrans has already
                            // finished, so bwQuery is idle and can start.
                            _TradeType = MyTradeType.payquery;
                            lblMsg.Text = _queryingDetMsg;
                            lblMsg.Visible = true;
                            bwQuery.RunWorkerAsync();
                        }
                        else
                        {
                            // A reply that carries the connection-closed text is treated like an
                            // uncertain network error and is queried rather than reported as a
                            // failure.
                            if (!string.IsNullOrEmpty(retinfo.msg)
                                &&
                                retinfo.msg.Contains("基础连接已经关闭")
                                )
                            {
                                GLog.WLog("服务端返回的特殊错误需要查询交易状态. msg:" + retinfo.msg);
                                PayExpProc();//特殊处理
                                return;
                            }
                            DelLast();
                            // The merchant order number is added so the cashier can match the
                            // failure with the order.
                            string strrmsg = "支付失败:" + retinfo.code + " " + retinfo.msg;
                            if (!string.IsNullOrEmpty(this._copypay.out_trade_no))
                            {
                                strrmsg = strrmsg + Environment.NewLine + " 商户单号:" + this._copypay.out_trade_no;
                            }
                            this.LabelReturnMsg = strrmsg;
                            GLog.WLog("bwTrans_RunWorkerCompleted:" + LabelReturnMsg);
                            GLog.WLog(strrmsg);
                            this.Close();
                        }
                    }
                }
                else
                {
                    DelLast();
                    LabelReturnMsg = "支付失败:未能连接到服务。";
                    GLog.WLog("bwTrans_RunWorkerCompleted:" + LabelReturnMsg);
                    this.Close();
                }
            }
        }

        /// <summary>
        /// The reply is stored in strRst for bwTrans_RunWorkerCompleted as well as returned; an
        /// exception from the request becomes e.Error in that handler.
        /// </summary>
        public string CreateTrans()
        {
            var jsonObj = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Include
            };
            string strJson = JsonConvert.SerializeObject(_copypay, jsonObj);

            string strMainUrl = GParam._zalreNoMainUrl;
            string strUrl = "http://" + strMainUrl + ":" + GParam._zalreNoPort + "/zalreno/tradepay";
            GLog.WLog("创建交易，通讯开始");
            DateTime dtStart = DateTime.Now;
            this.strRst = MU.HttpReq(strUrl, strJson, 63);
            DateTime dtEnd = DateTime.Now;
            double timetrade = (dtEnd - dtStart).TotalSeconds;
            string timeInfo = " 耗时：" + timetrade.ToString("N2") + "秒";
            GLog.WLog("创建交易，通讯结束:" + timeInfo + " 。" + this.strRst);

            if (timetrade >= 6)
            {
                GLog.WLog("通讯耗时超过6秒" + timeInfo);
            }
            return this.strRst;
        }

        /// <summary>
        /// 付款交易查询处理
        /// </summary>
        private void PayExpProc()
        {
            // DelLast is not called here, so the last-order record stays on disk while the result
            // is unknown.
            lblMsg.Visible = true;
            lblMsg.Text = "创建交易时出现网络异常，请查看客户手机是否已付款。\r\n正在查询交易状态，请稍候";
            _TradeType = MyTradeType.payquery;
            bwQuery.RunWorkerAsync();
        }


        #endregion

        #region  交易处理Query
        /// <summary>
        /// Counts query rounds since the form opened, including the rounds started after a pay
        /// switches to payquery.
        /// </summary>
        private int queryCount = 0;
        /// <summary>
        /// Each run queries once and then bwQuery_RunWorkerCompleted starts the next one. That
        /// makes a polling loop of about one query every 5 s plus the request time. It ends only
        /// when QueryRstProc closes the form, or on _exit, _stopQueryBw or QueryThenCloseWin.
        /// </summary>
        private void bwQuery_DoWork(object sender, DoWorkEventArgs e)
        {
            queryCount++;
            if (QueryThenCloseWin == false)
            {
                // In QueryThenCloseWin mode the single query runs at once; otherwise each round
                // waits five seconds before asking.
                System.Threading.Thread.Sleep(5000);
            }
            // Reset so that a QueryCore that throws cannot leave the previous round's reply to be
            // processed again.
            _queryretinfo = null;
            _queryretinfo = QueryCore();
        }

        /// <summary>
        /// Written by bwQuery_DoWork on the worker thread and read in bwQuery_RunWorkerCompleted on
        /// the UI thread after that run has finished.
        /// </summary>
        ZalreNoRetInfo _queryretinfo;

        private void bwQuery_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception here leaves _queryretinfo null. QueryRstProc then returns false, so the
            // loop carries on and tries again next round.
            if (e.Error != null)
            {
                Exception ex = e.Error;
                GLog.WLog("查询交易状态时异常:" + MU.GED(ex));
            }
            // True means QueryRstProc has already closed the form with a final result, so nothing
            // else may run.
            if (QueryRstProc(_queryretinfo) == true)
            {
                return;
            }
            if (_exit)
            {
                GLog.WLog("query 收到退出命令");
                // Setting DialogResult closes the form when it is shown modally; the loop is not
                // restarted.
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            // Set by the first cancel click: polling stops, but the form stays open so the cashier
            // can press OK to query by hand or cancel again.
            if (_stopQueryBw == true)
            {
                GLog.WLog("_stopQueryBw:" + _stopQueryBw.ToString());
                return;
            }
            if (QueryThenCloseWin == true)
            {
                GLog.WLog("QueryThenCloseWin:" + QueryThenCloseWin.ToString());
                this.Close();
                return;
            }
            GLog.WLog("已查询次数：" + queryCount.ToString());
            // IsBusy is already false inside RunWorkerCompleted, so the same worker can be
            // restarted for the next round.
            bwQuery.RunWorkerAsync();
        }
        #endregion

        private void FrmWaitEvmetor_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Stopping the timer here keeps ticks from updating labels while the form closes.
                timer1.Enabled = false;
            }
            catch (Exception ex)
            {
                GLog.WLog("FrmWaitEvmetor_FormClosing ex:" + ex.Message);
            }
        }

        #region  交易处理Refund
        /// <summary>
        /// Holds the refund reply for the completion handler; it stays empty if the request throws.
        /// </summary>
        string _strRefund = "";
        private void bwRefund_DoWork(object sender, DoWorkEventArgs e)
        {
            var jsonObj = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Include
            };
            string strJson = JsonConvert.SerializeObject(_copypay, jsonObj);
            string strMainUrl = GParam._zalreNoMainUrl;
            string strUrl = "http://" + strMainUrl + ":" + GParam._zalreNoPort + "/zalreno/traderefund";
            GLog.WLog("退款开始");
            DateTime dtStart = DateTime.Now;
            _strRefund = MU.HttpReq(strUrl, strJson, 63);
            DateTime dtEnd = DateTime.Now;
            double timetrade = (dtEnd - dtStart).TotalSeconds;
            string timeInfo = " 耗时：" + timetrade.ToString("N2") + "秒";
            GLog.WLog("退款结束：" + timeInfo + " 。" + _strRefund);
            if (timetrade >= 6)
            {
                GLog.WLog("通讯耗时超过6秒" + timeInfo);
            }
        }
        /// <summary>
        /// Any error or unparsable reply closes the form with trade_status still WAIT_BUYER_PAY,
        /// which callers read as a failed refund.
        /// </summary>
        private void bwRefund_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Exception ex = e.Error;
                MU.ShowOK_top(ex.Message);
                LabelReturnMsg = "退款失败:" + ex.Message;
                GLog.WLog(ex.Message);
                this.Close();

                return;
            }

            ZalreNoRetInfo retinfo = null;
            try
            {
                retinfo = JsonConvert.DeserializeObject<ZalreNoRetInfo>(this._strRefund);
            }
            catch (Exception ex)
            {
                GLog.WLog(this._strRefund);
                MU.ShowOK_top(ex.Message);
                this.Close();
                return;
            }
            if (retinfo != null)
            {
                if (!string.IsNullOrEmpty(retinfo.code)
                    &&
                    retinfo.code.Trim().ToUpper() == ZalreNoReturnCode.SUCCESS.ToString()
                    )
                {
                    _trade_status = alipayv2_trade_state.TRADE_SUCCESS;
                    this._ZalreNoChannel = retinfo.evmetor_pay_channel;
                    if (!string.IsNullOrEmpty(retinfo.trade_no))
                    {
                        FrmMain._trade_no = retinfo.trade_no;
                    }
                    // The history entry is looked up by FrmMain.payinfo.out_trade_no, not by the
                    // number in _copypay.
                    DelHisOrder(FrmMain.payinfo.out_trade_no);
                    this.Close();
                    return;
                }
                else
                {
                    // code and msg are null-coalesced so a partial reply still gives a readable
                    // message.
                    string strrmsg = "退款失败:" + (retinfo.code ?? "") + " " + (retinfo.msg ?? "");
                    this.LabelReturnMsg = strrmsg;
                    GLog.WLog(strrmsg);
                }
            }
            else
            {
                LabelReturnMsg = "退款失败:未能连接到服务。";
            }
            // Reached on an error code or a null reply; the failure text is left in
            // LabelReturnMsg.
            this.Close();
        }
        #endregion

        #region  交易处理Precreate

        string _strPrecreate = "";
        private void bwPrecreate_DoWork(object sender, DoWorkEventArgs e)
        {
            GLog.WLog("创建二维码开始");
            // Serialized with default settings and no timeout argument, unlike the pay and refund
            // requests.
            string strJson = JsonConvert.SerializeObject(_copypay);

            string strMainUrl = GParam._zalreNoMainUrl;
            string strUrl = "http://" + strMainUrl + ":" + GParam._zalreNoPort + "/zalreno/AlipayV2precreate";
            _strPrecreate = MU.HttpReq(strUrl, strJson);

            GLog.WLog("创建二维码结束：" + _strPrecreate);
        }

        private void bwPrecreate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Exception ex = e.Error;
                MU.ShowOK_top(ex.Message);
                this.Close();
                return;
            }
            AlipayV2PrecreateResult retinfo = null;
            try
            {
                retinfo = JsonConvert.DeserializeObject<AlipayV2PrecreateResult>(this._strPrecreate);
                if (retinfo != null && retinfo.alipay_trade_precreate_response != null)
                {
                    alipay_trade_precreate_response resinfo = retinfo.alipay_trade_precreate_response;
                    // The precreate response signals success with the code "10000", unlike the
                    // SUCCESS code used by the other calls; only then are qr_code and trade_no
                    // published.
                    if (!string.IsNullOrEmpty(resinfo.code) && resinfo.code.Trim().ToUpper() == "10000")
                    {
                        if (!string.IsNullOrEmpty(resinfo.trade_no))
                        {
                            FrmMain._trade_no = resinfo.trade_no;
                        }
                        GParam.qr_code = resinfo.qr_code;
                        FrmMain._isCancel = false;
                        _trade_status = alipayv2_trade_state.TRADE_SUCCESS;
                        this.Close();
                        return;
                    }
                    else
                    {
                        string strrmsg = "支付失败:" + (resinfo.code ?? "") + " " + (resinfo.msg ?? "");
                        if (!string.IsNullOrEmpty(resinfo.sub_code))
                        {
                            strrmsg = strrmsg + " " + resinfo.sub_code;
                        }
                        // For this sub_code a hint is appended that the merchant may not have
                        // signed the required service.
                        if (!string.IsNullOrEmpty(resinfo.sub_code) && resinfo.sub_code.ToUpper() == "ACQ.ACCESS_FORBIDDEN")
                        {
                            strrmsg += " (可能是未签约当面付2.0，请检查)";
                        }
                        if (!string.IsNullOrEmpty(resinfo.sub_msg))
                        {
                            strrmsg = strrmsg + " " + resinfo.sub_msg;
                        }
                        MU.ShowOK_top(strrmsg);
                    }
                }
                else
                {
                    this.LabelReturnMsg = "支付失败:未能连接到服务。";
                    MU.ShowOK_top(LabelReturnMsg);
                }
                // Every non-success path inside the try ends here, after its message has been
                // passed to MU.ShowOK_top.
                this.Close();
            }
            catch (Exception ex)
            {
                GLog.WLog(_strPrecreate);
                MU.ShowOK_top(ex.Message);
                this.Close();
            }
        }
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="tradeStatus"></param>
        public void WriteLastQueryOrderIni(string tradeStatus)
        {
            // Four keys describing FrmMain.payinfo are written to the last-order ini file that
            // DelLast deletes; the history list below is written separately.
            SIIniFile.SetLocalSysParam(GParam.IniSectionName,
              "trade_status", tradeStatus,
              GParam.ZalreNoLastQueryOrderIniFname);
            SIIniFile.SetLocalSysParam(GParam.IniSectionName,
              "out_trade_no", FrmMain.payinfo.out_trade_no,
              GParam.ZalreNoLastQueryOrderIniFname);
            SIIniFile.SetLocalSysParam(GParam.IniSectionName,
              "flow_no", FrmMain.payinfo.flow_no,
              GParam.ZalreNoLastQueryOrderIniFname);
            SIIniFile.SetLocalSysParam(GParam.IniSectionName,
               "total_amount", FrmMain.payinfo.total_amount,
               GParam.ZalreNoLastQueryOrderIniFname);

            try
            {
                var payinfo = FrmMain.payinfo;
                // The pay way is derived from the auth code of FrmMain.payinfo and stored with the
                // history entry.
                string payway = ZalreNo.ZalreNoUtil.MobilePayWay(payinfo.auth_code);
                ZalreNo.history_order hisOrder = new ZalreNo.history_order();
                hisOrder.order_time = DateTime.Now;
                hisOrder.out_trade_no = payinfo.out_trade_no;
                hisOrder.flow_no = payinfo.flow_no;
                hisOrder.total_amount = payinfo.total_amount;
                hisOrder.pay_way = payway;

                List<ZalreNo.history_order> lsthisOrder = new List<ZalreNo.history_order>();

                string pub_path = IO.Path.Combine(Application.StartupPath, "ZalreNoHistoryOrder");
                if (!IO.Directory.Exists(pub_path))
                {
                    IO.Directory.CreateDirectory(pub_path);
                }

                // One history file per day, named by the current date in yyyy-MM-dd form;
                // DelHisOrder rebuilds the same name.
                string fileName = "ZalreNoHistoryOrder_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                string path = IO.Path.Combine(pub_path, fileName);

                if (IO.File.Exists(path))
                {
                    string strRst = "";
                    using (IO.FileStream fs = new IO.FileStream(path, IO.FileMode.Open, IO.FileAccess.Read))
                    using (IO.StreamReader sr = new IO.StreamReader(fs))
                    {
                        strRst = sr.ReadToEnd();
                    }
                    // An empty or whitespace-only file is treated as an empty list.
                    if (string.IsNullOrEmpty(strRst) || string.IsNullOrEmpty(strRst.Trim()))
                    {
                        lsthisOrder.Add(hisOrder);
                    }
                    else
                    {
                        try
                        {
                            // If the file holds the JSON literal null, the list is null and Add
                            // throws; so does the Add of the catch below, and the outer catch
                            // logs it without writing the file.
                            lsthisOrder = JsonConvert.DeserializeObject<List<ZalreNo.history_order>>(strRst);
                            lsthisOrder.Add(hisOrder);
                        }
                        catch (Exception exDes)
                        {
                            // If the file is not valid JSON, lsthisOrder is still the new empty
                            // list, so the file is rewritten with only the new entry and its
                            // earlier contents are dropped.
                            lsthisOrder.Add(hisOrder);
                            GLog.WLog("WriteLastQueryOrderIni exDes:" + exDes.Message);
                        }
                    }
                }
                else
                {
                    lsthisOrder.Add(hisOrder);
                }

                string str = JsonConvert.SerializeObject(lsthisOrder);

                // FileMode.Create truncates the file, so the whole list is written again on each
                // call.
                using (IO.FileStream fs = new IO.FileStream(path, IO.FileMode.Create, IO.FileAccess.Write))
                using (IO.StreamWriter sw = new IO.StreamWriter(fs))
                {
                    sw.Write(str);
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("WriteLastQueryOrderIni:" + ex.Message);
            }
        }

        #region ButtonEvents

        /// <summary>
        /// 是否已手工取消交易
        /// </summary>
        private bool _exit = false;
        /// <summary>
        /// Two-step cancel. The first click stops polling and asks the cashier to confirm the
        /// customer's state; a second click while btnOK is visible leaves with Cancel.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            GLog.WLog("点击了退出");
            if (btnOK.Visible == true)
            {
                // _exit also stops a query round that was already running when the first click
                // came, in its completion handler.
                _exit = true;
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            btnOK.Visible = true;
            btnOK.Focus();
            lblMsg.Text = "顾客正在支付中，请按以下的场景选择：\r\n\r\n1、如果确认顾客交易支付成功，请选择确定键，将继续查询\r\n当前交易。\r\n\r\n2、如果确认顾客取消了当前支付交易，请选择取消键，将\r\n回到结算界面，请再次按支付宝付款或改用其它方式付款。\r\n";
            timer1.Enabled = false;
            lblTick.Visible = false;
            // A query round already running still finishes, and its QueryRstProc can still close
            // the form with a result.
            _stopQueryBw = true;
        }

        /// <summary>
        /// Number of OK presses that found no final result, shown in lblLoading.
        /// </summary>
        private int _btnClick = 0;
        /// <summary>
        /// Runs one query on the UI thread and blocks the window until the reply comes back; an
        /// exception is logged and counts as no result.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            ZalreNoRetInfo retinfo = null;
            try
            {
                retinfo = QueryCore();
            }
            catch (Exception ex)
            {
                GLog.WLog("btnOK_Click:" + MU.GED(ex));
            }
            if (QueryRstProc(retinfo) == true)
            {
                return;
            }
            _btnClick++;
            lblLoading.Text = string.Format("没有查到支付成功交易{0}次，可继续按确定查询支付交易", _btnClick.ToString());
            lblLoading.ForeColor = Color.Red;
        }
        #endregion

        /// <summary>
        /// Removes the last-order ini file once a pay outcome is final. A missing file or a delete
        /// error is ignored, so calling it more than once is harmless.
        /// </summary>
        private void DelLast()
        {
            try
            {
                GLog.WLog("删除最后查询单据");
                IO.File.Delete(GParam.ZalreNoLastQueryOrderIniFname);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns true only after it has closed the form with a final result. It returns false for
        /// a null reply, for WAIT_BUYER_PAY, and for other statuses unless this is a last-order
        /// query or a QueryOrder operation, so the caller keeps polling or lets the cashier press
        /// OK again.
        /// </summary>
        private bool QueryRstProc(ZalreNoRetInfo retinfo)
        {
            string strTradeStatus = "";
            if (retinfo != null)
            {
                if (!string.IsNullOrEmpty(retinfo.code)
                    &&
                    retinfo.code.Trim().ToUpper() == ZalreNoReturnCode.SUCCESS.ToString()
                    )
                {
                    // A blank trade_status leaves strTradeStatus empty, which matches none of the
                    // statuses and falls to the final branch.
                    if (!string.IsNullOrEmpty(retinfo.trade_status) && !string.IsNullOrEmpty(retinfo.trade_status.Trim()))
                    {
                        strTradeStatus = retinfo.trade_status.Trim().ToUpper();
                    }
                    if (strTradeStatus == ZalreNoTradeStatus.TRADE_SUCCESS.ToString())
                    {
                        DelLast();
                        timer1.Enabled = false;
                        _trade_status = alipayv2_trade_state.TRADE_SUCCESS;
                        if (!string.IsNullOrEmpty(retinfo.trade_no))
                        {
                            FrmMain._trade_no = retinfo.trade_no;
                        }
                        FrmMain._total_amount = retinfo.total_amount;
                        this.LabelReturnMsg = "支付成功！";
                        this.Close();
                        return true;
                    }
                    else
                    {
                        if (strTradeStatus == ZalreNoTradeStatus.WAIT_BUYER_PAY.ToString())
                        {
                            // "mm:ss" gives minutes and seconds only, for example "07:42 ...", so
                            // the text shows that polling is still going on.
                            LabelReturnMsg = DateTime.Now.ToString("mm:ss") + " 用户支付中……";
                        }
                        else
                        {

                            // Outside these two modes any other status, such as closed, is not
                            // final here and polling goes on.
                            if (GParam.isLastOrderQuery
                                ||
                                GParam._curPayCliOperType == PayClientOperType.QueryOrder
                                )
                            {
                                LabelReturnMsg = "交易失败！";
                                this.Close();
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // A non-success code from the server ends the query with code and msg joined
                    // without a separator; an empty code ends it as an unknown result.
                    if (!string.IsNullOrEmpty(retinfo.code))
                    {
                        string rstStr = retinfo.code;
                        if (!string.IsNullOrEmpty(retinfo.msg))
                        {
                            rstStr += retinfo.msg;
                        }
                        this.LabelReturnMsg = rstStr;
                        this.Close();
                        return true;
                    }
                    else
                    {
                        this.LabelReturnMsg = "未知结果！";
                        this.Close();
                        return true;
                    }
                }
            }
            else
            {
                // A missing reply is logged and gives false, so the loop or the OK button can try
                // again.
                LabelReturnMsg = "没有拿返回结果！";
                GLog.WLog(LabelReturnMsg);
            }
            return false;
        }

        /// <summary>
        /// Only today's history file is searched, so an order recorded on an earlier date is left
        /// as it is.
        /// </summary>
        public void DelHisOrder(string out_trade_no)
        {
            try
            {
                List<ZalreNo.history_order> lsthisOrder = new List<ZalreNo.history_order>();
                string pub_path = IO.Path.Combine(Application.StartupPath, "ZalreNoHistoryOrder");
                string fileName = "ZalreNoHistoryOrder_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                string path = IO.Path.Combine(pub_path, fileName);
                if (IO.File.Exists(path))
                {
                    string strRst = "";
                    using (IO.FileStream fs = new IO.FileStream(path, IO.FileMode.Open, IO.FileAccess.Read))
                    using (IO.StreamReader sr = new IO.StreamReader(fs))
                    {
                        strRst = sr.ReadToEnd();
                    }
                    if (!string.IsNullOrEmpty(strRst) && !string.IsNullOrEmpty(strRst.Trim()))
                    {
                        try
                        {
                            lsthisOrder = JsonConvert.DeserializeObject<List<ZalreNo.history_order>>(strRst);
                            if (lsthisOrder != null && lsthisOrder.Count > 0)
                            {
                                bool isfound = false;
                                // Searches from the end and removes only the first match, so with
                                // duplicate order numbers the latest entry goes and earlier ones
                                // stay.
                                for (int i = lsthisOrder.Count - 1; i >= 0; i--)
                                {
                                    if (lsthisOrder[i].out_trade_no.Trim() == out_trade_no.Trim())
                                    {
                                        isfound = true;
                                        lsthisOrder.RemoveAt(i);
                                        break;
                                    }
                                }
                                if (isfound == true)
                                {
                                    // When the last entry is removed the file is written as an
                                    // empty string, which WriteLastQueryOrderIni later reads as an
                                    // empty list.
                                    string str = "";
                                    if (lsthisOrder != null && lsthisOrder.Count > 0)
                                    {
                                        str = JsonConvert.SerializeObject(lsthisOrder);
                                    }

                                    using (IO.FileStream fs = new IO.FileStream(path, IO.FileMode.Create, IO.FileAccess.Write))
                                    using (IO.StreamWriter sw = new IO.StreamWriter(fs))
                                    {
                                        sw.Write(str);
                                    }
                                    GLog.WLog("DelHisOrder 商户单号从历史列表中移除:" + out_trade_no);
                                }
                            }
                        }
                        catch (Exception exDes)
                        {
                            GLog.WLog("DelHisOrder exDes:" + exDes.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("DelHisOrder:" + ex.Message);
            }
        }

        /// <summary>
        /// Set on the first cancel click and not reset, so once set, later query rounds in this
        /// form do not restart the loop.
        /// </summary>
        private bool _stopQueryBw = false;
    }



}
