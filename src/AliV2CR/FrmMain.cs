/*
 * Runs one payment, refund, query or QR-code job per launch, chosen by the interface_type value in
 * the input ini file. The constructor resolves file paths, and FrmMain_Load reads the input
 * (decrypted text file, command-line string, ini, XML and goods JSON), validates it and sends
 * control either to the barcode panel or straight into a trade routine. Every trade routine copies
 * the static payinfo with ZalreNoUtil.MakeModel and hands the copy to FrmWaitEvmetor. The outcome
 * is kept in the static fields, and EnvExit writes those fields to the result ini before the
 * application exits. A second panel lists today's history orders for manual checking, and a
 * background worker checks for new versions and launches the updater.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using ThoughtWorks.QRCode.Codec;

using Newtonsoft.Json;
using PrivaTro;
using ZalreNo;

namespace AliV2CR
{
    public partial  class FrmMain : Form
    {
        /// <summary>
        /// Starts as true, so any exit path that never reaches a success branch writes tradeflag 0
        /// in EnvExit; only success branches set it to false before calling EnvExit.
        /// </summary>
        static public bool _isCancel = true;
        static public string _trade_no = string.Empty;
        static public string _out_trade_no = string.Empty;
        static public string _refund_id = string.Empty;
        /// <summary>
        /// These amount fields are strings because EnvExit and the query routines move them
        /// straight into ini text; "0" is the value before any trade fills them in.
        /// </summary>
        static public string _receipt_amount = "0";
        static public string _buyer_pay_amount = "0";
        static public string _send_pay_date = string.Empty;
        static public string _total_amount = "0";
        /// <summary>
        /// Filled from ZalreNoUtil.MobilePayWay for a scanned barcode, or from the grid's hidden
        /// pay_way column during a manual check, and written by EnvExit as mobile_pay_way when not
        /// empty.
        /// </summary>
        static public string _EvmetorMobilePayWay = "";

        /// <summary>
        /// Holds the raw server response text stored by CreateTrans.
        /// </summary>
        private string strRst = string.Empty;
        string reqExStr = "";
        string priKeyStrP1 = string.Empty;
        string priKeyStrP2 = string.Empty;
        string aliPubKeyStrP1 = string.Empty;
        string aliPubKeyStrP2 = string.Empty;
        /// <summary>
        /// Re-entry guard for Enter and Escape: btnOk_Click can open a modal dialog whose message
        /// loop still delivers key presses, so a second Enter or an Escape is ignored until the
        /// first payment attempt returns.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Static so that the static EnvExit can read out_trade_no and OrgTradeTime from it; it is
        /// created in the constructor and filled step by step in FrmMain_Load.
        /// </summary>
        public static PrivaTro.ZalreNoInfo payinfo;
        /// <summary>
        /// Replaced by a fresh copy of payinfo before each FrmWaitEvmetor dialog, so the dialog
        /// works on its own object while payinfo keeps the input values.
        /// </summary>
        private PrivaTro.ZalreNoInfo _copyPay = new PrivaTro.ZalreNoInfo();
        /// <summary>
        /// Set in btnOk_Click from the amount box: positive for a sale, negative for a refund,
        /// because the refund path prefixes the refund amount with a minus sign.
        /// </summary>
        private decimal _returnMoney = 0;

        public decimal ReturnMoney
        {
            get { return _returnMoney; }
        }
        string _strRefund = string.Empty;
        string _strPrecreate = string.Empty;

        /// <summary>
        /// Replaced in FrmMain_Load by the assembly file version, and used by bwCheckNew_DoWork as
        /// the local version when comparing against the server.
        /// </summary>
        string _appFileVer = "1.0.0.0";

        /// <summary>
        /// Builds the absolute paths of the input, result, txt, last-query and XML files under the
        /// startup folder before anything reads them. Any interface_type other than 0 hides and
        /// minimizes the window, because those modes run without cashier input.
        /// </summary>
        public FrmMain()
        {
            InitializeComponent();

            GLog.WLog("开始 -----------------------------");
            // These GParam paths are shared with the static EnvExit and with FrmMain_Load, so they
            // must be set before either of them runs.
            GParam.InputIniFullName = Path.Combine(Application.StartupPath, GParam.InputIniName);
            GParam.ResultIniFullName = Path.Combine(Application.StartupPath, GParam.ResultIniName);
            GParam.InputTXTFullName = Path.Combine(Application.StartupPath, GParam.InputTXTName);
            GParam.ZalreNoLastQueryOrderIniFname = Path.Combine(Application.StartupPath, GParam.ZalreNoLastQueryOrderIni);
            GParam.InputXmlFullName= Path.Combine(System.Windows.Forms.Application.StartupPath, GParam.InputXmlName);

            try
            {
                payinfo = new PrivaTro.ZalreNoInfo();
                lblUpdateMsg.Text = "";

                // A missing or non-numeric value falls back to 0, the interactive barcode-sale
                // mode.
                GParam.interface_type = SIString.TryInt( SIIniFile.GetLocalSysParam(GParam.IniSectionName, "interface_type", "0", GParam.InputIniFullName),0);

                if (GParam.interface_type != 0)
                {
                    Visible = false;
                    WindowState =FormWindowState.Minimized;
                }
                
                // A width of 390 shows only pnlMain; pnlQueryOrder sits at x = 407 in the designer
                // layout and stays out of view until btnGoQueryOrder_Click moves it onto pnlMain's
                // location.
                this.Size = new System.Drawing.Size(390, 415);
            }
            catch (Exception ex)
            {
                MU.ShowOK_top("FrmMain:" + ex.Message);
            }

            // Centres the form on the primary working area by hand. For example, a 1920×1040 area
            // and a 390×415 form give Left = (1920 − 390) / 2 = 765 and Top = (1040 − 415) / 2 =
            // 312.5, which is formatted with "F0" and parsed back as a whole number.
            this.StartPosition = FormStartPosition.Manual;
            this.Left = int.Parse(((decimal)(Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2).ToString("F0"));
            this.Top = int.Parse(((decimal)(Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2).ToString("F0"));
        }

        /// <summary>
        /// Reads and checks every input and then dispatches on interface_type. Modes 3, 4, 5 and 6
        /// finish by calling EnvExit. Mode 1 starts the refund at once, mode 2 starts the QR
        /// precreate flow, and mode 0 leaves the form waiting for a scanned barcode. Any exception
        /// logs the error, shows it only outside mode 0, and exits without going through EnvExit.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Needed before the update check, which compares _appFileVer against the server
            // version.
            _appFileVer = GetAppVer();

            this.Text = this.Text +" [程序："+ GetAppVer() + "]";
            GLog.WLog("FrmMain_Load   this.Text:" + this.Text);

            dgvMain.AutoGenerateColumns = false;
            

            try
            {
                // A result file left over from an earlier run is removed first, so the calling
                // program never reads a stale result. If it cannot be deleted, the method stops
                // through EnvExit; _isCancel is still true there, so the file is written with
                // tradeflag 0.
                if (File.Exists(GParam.ResultIniFullName))
                {
                    try
                    {
                        File.SetAttributes(GParam.ResultIniFullName, FileAttributes.Normal);

                        File.Delete(GParam.ResultIniFullName);
                    }
                    catch (Exception ex)
                    {
                        string errstr = "删除文件时异常，请手动删除此文件：" + GParam.ResultIniFullName +
                            " \r\n异常信息:" + ex.Message;
                        GLog.WLog(errstr);
                        MU.ShowOK_top(errstr);
                       
                        EnvExit();
                        return;
                    }
                }

                // Read before the mode-4 branch because the QR image file is named after
                // out_trade_no.
                payinfo.out_trade_no = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "out_trade_no", "", GParam.InputIniFullName);

                GParam.qr_code = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "qr_code", "", GParam.InputIniFullName);

                // Mode 4 only renders the given qr_code into a JPEG and reports success. It
                // returns before any input parsing or validation below.
                if (GParam.interface_type == 4)
                {   
                    //生成支付码
                    GenQrCodeFromUrl(GParam.qr_code, payinfo.out_trade_no);
                    _isCancel = false;
                    EnvExit();
                    return;
                }

                // The encrypted text file takes precedence over the command-line string; when
                // neither is present the run ends with a message.
                if (File.Exists(GParam.InputTXTFullName))
                {
                    GLog.WLog("存在：" + GParam.InputTXTName);

                    GParam.InputTXTcontent = File.ReadAllText(GParam.InputTXTFullName);

                    int nLen = 2048;
                    StringBuilder bufferU = new StringBuilder(nLen);

                    // Decrypts into a buffer of 2048 characters; an empty result is treated as a
                    // decryption failure.
                    RsaHelper.LibDataDecrypt(GParam.InputTXTcontent, bufferU, nLen);

                    string strUnEncry = bufferU.ToString();

                    if (string.IsNullOrEmpty(strUnEncry))
                    {
                        MU.ShowOK_top("解密失败");
                        Application.Exit();
                        return;
                    }

                    splitInput2016(strUnEncry);

                }
                else if (!string.IsNullOrEmpty(GParam.argsStr))
                {
                    // The command-line form supplies exactly three fields: id, amount and server
                    // address.
                    splitInput2014(GParam.argsStr);

                }
                else 
                {
                    // Neither the txt file nor GParam.argsStr supplied the id, amount or server,
                    // so nothing can proceed.
                    MU.ShowOK_top("输入参数为空！");
                    Application.Exit();
                    return;
                }

                // Logs the server address only when it differs from the built-in default host.
                if (payinfo.server_ip.Trim().ToLower() != "payapi.example")
                {
                    GLog.WLog("传入的server_ip:" + payinfo.server_ip);
                }

                // An optional RenriViaIP.txt beside the executable overrides whatever server
                // address came from the input. _zalreNoMainUrl is set after this step, so the
                // override also reaches it.
                string ftmpname = "RenriViaIP.txt";
                string fFullname = Path.Combine(Application.StartupPath, ftmpname);

                if (File.Exists(fFullname))
                {
                    GLog.WLog("存在文件:" + ftmpname);

                    payinfo.server_ip = File.ReadAllText(fFullname).Trim();

                    GLog.WLog(" server_ip被改为:" + payinfo.server_ip);
                }
                GParam._zalreNoMainUrl = payinfo.server_ip;

                payinfo.app_name = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "app_name", "", GParam.InputIniFullName);

                payinfo.order_title = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "order_title", "", GParam.InputIniFullName);

                payinfo.softdog_id = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "softdog_id", "", GParam.InputIniFullName);

                payinfo.flow_no = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "flow_no", "", GParam.InputIniFullName);

                payinfo.branch_no = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "branch_no", "", GParam.InputIniFullName);

                payinfo.evmetor_pay_store_id = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "evmetor_pay_store_id", "", GParam.InputIniFullName);

                payinfo.refund_amount = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "refund_amount", "", GParam.InputIniFullName);

                // The default is the total amount parsed just above, so with no
                // discountable_amount key the whole total counts as discountable and
                // undiscountable defaults to "0". This relies on splitInput2016 or splitInput2014
                // having run first.
                payinfo.discountable_amount = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "discountable_amount", payinfo.total_amount, GParam.InputIniFullName);

                payinfo.undiscountable_amount = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                   "undiscountable_amount", "0", GParam.InputIniFullName);

                // When the key is absent, the current time stands in as the original trade time.
                payinfo.OrgTradeTime = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "OrgTradeTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), GParam.InputIniFullName); 

                GParam._MainEscCfm = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "MainEscCfm", "", GParam.InputIniFullName);

                GParam.WindowMax = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "WindowMax", "1", GParam.InputIniFullName);

                GParam.ver_api_url = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "ver_api_url", GParam.ver_api_url, GParam.InputIniFullName);

                payinfo.pay_way = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "pay_way", "", GParam.InputIniFullName);

                //2018-08-01增加：增加GD商品文件传递功能
                GParam.goods_detail_encoding = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "goods_detail_encoding", "", GParam.InputIniFullName);

                // The goods file below is decoded with this encoding, so an empty setting becomes
                // UTF-8.
                if (string.IsNullOrEmpty(GParam.goods_detail_encoding))
                {
                    GParam.goods_detail_encoding = "UTF-8";
                }

                string gdName = "ZalreNoGd.txt";
                string gdFullName = Path.Combine(System.Windows.Forms.Application.StartupPath, gdName);
                // ZalreNoGd.txt is optional; when present it must hold a JSON array of
                // goods_detail items, and a parse failure ends the run instead of paying without
                // the detail.
                if (File.Exists(gdFullName))
                {
                    string gdContent = string.Empty; 
                    using (FileStream gdfs = new FileStream(gdFullName, FileMode.Open, FileAccess.Read)) 
                    {
                        using (StreamReader gdreader = new StreamReader(gdfs, Encoding.GetEncoding(GParam.goods_detail_encoding)))
                        {
                            gdContent = gdreader.ReadToEnd();
                        }
                    }
                    if (!string.IsNullOrEmpty(gdContent))
                    {
                        try
                        {
                            // A body such as "null" deserializes to null, which the next check
                            // reports as zero goods.
                            payinfo.goods_detail = JsonConvert.DeserializeObject<List<goods_detail>>(gdContent);
                            int gdCnt = 0;
                            if (payinfo.goods_detail != null)
                            {
                                gdCnt = payinfo.goods_detail.Count;
                            }
                            GLog.WLog("商品数量:" + gdCnt.ToString());
                        }
                        catch (Exception ex)
                        {
                            string errmsg = "转换商品明细时出错:" + ex.Message;
                            GLog.WLog("转换商品明细时出错:"+ex.Message + " StackTrace " + ex.StackTrace);
                            MU.ShowOK_top(errmsg);
                            Application.Exit();
                            return;
                        }
                    }
                    else 
                    {
                        GLog.WLog("商品文件内容为空");
                    }
                }
                else 
                {
                    GLog.WLog("无商品文件");
                }

                string strRanNoLen = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "random_no_len", "", GParam.InputIniFullName);
                // A missing or invalid random_no_len keeps the existing GParam.RandomNoLen, which
                // sets how many random digits MakeOutTradeNo appends.
                GParam.RandomNoLen = SIString.TryInt(strRanNoLen, GParam.RandomNoLen);

                //客户门店的固定付款码
                payinfo.auth_code = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "auth_code", "", GParam.InputIniFullName);

                //2015-04-12  是否要生成支付二维码图片
                GParam.gen_qrcode_img = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "gen_qrcode_img", "1", GParam.InputIniFullName);

                //2015-04-26 是否启用手工查询订单功能
                GParam.EnableQueryOrderBtn = SIIniFile.GetLocalSysParam(GParam.IniSectionName,
                    "EnableQueryOrderBtn", "0", GParam.InputIniFullName);

                //2015-04-15 加载应用程序名称文件
                if (File.Exists(GParam.InputXmlFullName))
                {
                    // The XML file can override app_name from the ini through the node
                    // <section>/app_name; a malformed file is ignored and the ini value stays.
                    try
                    {
                        XmlDocument xmlCfg = new XmlDocument();
                        xmlCfg.Load(GParam.InputXmlFullName);
                        XmlNode node = xmlCfg.SelectSingleNode(string.Format("{0}/app_name", GParam.IniSectionName));

                        if (node != null)
                        {
                            payinfo.app_name = node.InnerText;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // The manual-check button, and F2 in practice, only become useful when the ini
                // sets EnableQueryOrderBtn to "1"; by default the button stays hidden.
                if(GParam.EnableQueryOrderBtn=="1")
                {
                   btnGoQueryOrder.Visible=true;
                }



                // A value made only of spaces counts as missing, just like null or empty.
                if (string.IsNullOrEmpty(payinfo.evmetor_pay_id) || string.IsNullOrEmpty(payinfo.evmetor_pay_id.Trim()))
                {
                    MessageBox.Show("evmetor_pay_id参数为空！");
                    Application.Exit();
                    return;
                }

                if (string.IsNullOrEmpty(payinfo.evmetor_pay_store_id) || string.IsNullOrEmpty(payinfo.evmetor_pay_store_id.Trim()))
                {
                    MessageBox.Show("evmetor_pay_store_id参数为空！");
                    Application.Exit();
                    return;
                }

                string fname = Path.Combine(Application.StartupPath, "logPtn.txt");
                if (File.Exists(fname))
                {
                    GLog.WLog("id:" + payinfo.evmetor_pay_id);
                }

                GLog.WLog(string.Format("总金额total_amount {0} 可折扣discountable_amount {1} 不可折扣undiscountable_amount {2}  ",
                    payinfo.total_amount, payinfo.discountable_amount, payinfo.undiscountable_amount));

                // Zero, and any text that SIString.TryDec turns into 0, stops every mode that
                // reaches this point.
                if (SIString.TryDec(payinfo.total_amount) == 0)
                {
                    GLog.WLog("参数total_amount为0。");
                    MU.ShowOK_top("参数total_amount为0。");
                    Application.Exit();
                    return;
                }

                // In sale mode the two parts must be non-negative and add up exactly to the total.
                // For example, total 10.00 with discountable 7.50 and undiscountable 2.50 passes,
                // while 7.50 and 2.00 stops the run.
                if (GParam.interface_type == 0)
                {
                    if (SIString.TryDec(payinfo.discountable_amount) < 0 || SIString.TryDec(payinfo.undiscountable_amount) < 0)
                    {
                        string tmpstr = "discountable_amount 或 undiscountable_amount 不能小于0";
                        GLog.WLog(tmpstr);
                        MU.ShowOK_top(tmpstr);
                        Application.Exit();
                        return;
                    }

                    if (SIString.TryDec(payinfo.discountable_amount) + SIString.TryDec(payinfo.undiscountable_amount) != SIString.TryDec(payinfo.total_amount))
                    {
                        string tmpstr = "discountable_amount + undiscountable_amount 不等于 total_amount";
                        GLog.WLog(tmpstr);
                        MU.ShowOK_top(tmpstr);
                        Application.Exit();
                        return;
                    }
                }
                else if (GParam.interface_type == 1)
                {
                    // Refund mode needs the original out_trade_no, the refund amount and pay_way
                    // from the input.
                    if (string.IsNullOrEmpty(payinfo.out_trade_no))
                    {
                        string tmpstr = "out_trade_no  参数为空！";
                        GLog.WLog(tmpstr);
                        MU.ShowOK_top(tmpstr);
                        Application.Exit();
                        return;
                    }

                    if (string.IsNullOrEmpty(payinfo.refund_amount))
                    {
                        string tmpstr = "refund_amount 参数为空！";
                        GLog.WLog(tmpstr);
                        MU.ShowOK_top(tmpstr);
                        Application.Exit();
                        return;
                    }

                    if (string.IsNullOrEmpty(payinfo.pay_way))
                    {
                        string tmpstr = "pay_way 参数为空！ALI或WX";
                        GLog.WLog(tmpstr);
                        MU.ShowOK_top(tmpstr);
                        Application.Exit();
                        return;
                    }
                }

                if (GParam.interface_type == 0)
                {
                    // A last-query file holds an unfinished sale. It is offered again only when
                    // both flow number and amount match the current input, and it is deleted when
                    // they do not.
                    if (File.Exists(GParam.ZalreNoLastQueryOrderIniFname))
                    {
                        string tmpout = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "out_trade_no", "", GParam.ZalreNoLastQueryOrderIniFname);
                        string tmpflow = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "flow_no", "", GParam.ZalreNoLastQueryOrderIniFname);
                        string tmpMny = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "total_amount", "", GParam.ZalreNoLastQueryOrderIniFname);

                        GLog.WLog("有未完成的查询单据:flow_no:" + tmpflow + " 金额：" + tmpMny);

                        // Flow numbers are compared trimmed and case-insensitively, and amounts as
                        // decimals, so "0005 " with "12.5" matches a stored "0005" with "12.50".
                        if (tmpflow.Trim().ToLower() == payinfo.flow_no.Trim().ToLower() && SIString.TryDec(tmpMny) == SIString.TryDec(payinfo.total_amount))
                        {
                            GLog.WLog("当前传入的flow_no和金额与最后的查询单据匹配");

                            string dlgMsgStr = string.Format("有一笔未完成的{0}交易，商户单号{1},流水号{2},金额{3},是否继续查询交易状态来完成此单？\r\n是：继续查询交易状态，完成此单（建议）。\r\n否：进行新的{0}交易。"
                            , GParam._payWayName, tmpout, tmpflow, tmpMny);

                            DialogResult dlgrst = MU.ShowYNtop(dlgMsgStr);

                            GLog.WLog(string.Format("当前对话内容是：\r\n{0} \r\n收银员的选择是：{1}",
                                dlgMsgStr, dlgrst.ToString()));

                            // Answering No leaves the last-query file in place and goes on to a
                            // new sale with the current input.
                            if (dlgrst == DialogResult.Yes)
                            {
                                GLog.WLog("转入查询逻辑");

                                GParam.isLastOrderQuery = true;

                                payinfo.out_trade_no = tmpout;

                                // The query reuses the stored out_trade_no instead of generating a
                                // new one, so it looks up the unfinished trade.
                                _copyPay = ZalreNoUtil.MakeModel(payinfo);//轮询前要新建一个变量_copyPay

                                TopMost = false;
                                FrmWaitEvmetor frm = new FrmWaitEvmetor(_copyPay, MyTradeType.payquery);
                                frm.TopMost = true;
                                frm.ShowDialog();
                                TopMost = true;

                                if (frm.trade_status == TradeResult.AlipaySuccess)
                                {
                                    _isCancel = false;
                                    EnvExit();
                                    return;
                                }

                                // Without success or a manual cancel, the form stays open in sale
                                // mode and shows the query's message, so the cashier can still
                                // take a new payment.
                                if (!string.IsNullOrEmpty(frm.LabelReturnMsg))
                                {
                                    lblMessage.Visible = true;
                                    lblMessage.Text = frm.LabelReturnMsg;
                                }

                                if (frm.ManualCancel)
                                {
                                    _isCancel = true;
                                    EnvExit();
                                    return;
                                }
                            }

                        }
                        else
                        {
                            string strDelTmp = string.Format("传入的flow_no {0}和金额{1}与最后的查询单据对不上，准备删除：",
                                payinfo.flow_no ?? "", payinfo.total_amount ?? "");
                            GLog.WLog(strDelTmp + GParam.ZalreNoLastQueryOrderIniFname);

                            // A mismatching file belongs to a different sale, so it is deleted
                            // rather than offered again.
                            File.Delete(GParam.ZalreNoLastQueryOrderIniFname);
                        }

                    }

                    // Sale mode shows the total amount, which btnOk_Click reads back from this box
                    // as the amount to charge.
                    txtAmt.Text = payinfo.total_amount;
                }
                else if (GParam.interface_type == 1)
                {
                    // Refund mode needs no scanned code; the minus sign makes the amount negative
                    // so that btnOk_Click takes its refund branch. For example, refund_amount
                    // "3.00" becomes "-3.00" and passes the "< 0" check.
                    txtBarCode.Enabled = false;
                    txtAmt.Text ="-"+ payinfo.refund_amount;

                    // Starts the refund immediately with null sender and args, without waiting for
                    // a key press.
                    btnOk_Click(null, null);
                }
                else if (GParam.interface_type == 2)
                {
                    //预授权，生成支付二维码

                    ScanBarCodePay();
                }
                else if (GParam.interface_type == 3)
                {
                    //通用去查询订单

                    TransQuery();


                    // Mode 3 exits here whatever the query found; TransQuery has already set
                    // _isCancel to false only when the trade status was TRADE_SUCCESS.
                    EnvExit();
                    return;
                }
                else if (GParam.interface_type == 5)
                {
                    //插件版退单

                    EnvExit();
                    // Mode 5 writes the result file with the current state and ends without any
                    // trade call.
                    return;
                }
                else if (GParam.interface_type == 6)
                {
                    //只调用支付系统
                    CreatePayOnly();

                    // CreatePayOnly has already written code and msg into the result file, and
                    // EnvExit adds tradeflag and the other fields.
                    EnvExit();
                    return;
                }

            }
            catch (Exception ex)
            {
                // The message is shown only outside mode 0; in every mode the application exits
                // without writing a result through EnvExit.
                string fnState = "load:" + ex.Message;
                GLog.WLog(fnState);

                if (GParam.interface_type != 0)
                {
                    MU.ShowOK_top(fnState);
                }

                Application.Exit();
                return;
            }

        }

        /// <summary>
        /// After the form first appears, it maximizes and centres the payment panel when WindowMax
        /// is "1", which is also the ini default. It then keeps itself on top, brings the window
        /// with this title to the foreground and puts the cursor in the barcode box so a scanner
        /// can type straight into it.
        /// </summary>
        private void FrmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                // Maximizing first makes Width and Height the full window size. For example, a
                // 1920×1080 window and the 402×382 panel give a panel location of (759, 349).
                if (!string.IsNullOrEmpty(GParam.WindowMax) && GParam.WindowMax == "1")
                {
                    WindowState = FormWindowState.Maximized;

                    int newWth = int.Parse(((decimal)(this.Width - pnlMain.Width) / 2).ToString("F0"));
                    int newHgt = int.Parse(((decimal)(this.Height - pnlMain.Height) / 2).ToString("F0"));

                    pnlMain.Location = new Point(newWth, newHgt);
                }

               
                // Being topmost keeps the window in front of the calling program while it waits
                // for a scan.
                TopMost = true;
                IntPtr win = SINativeMethods.FindWindow(null, Text);
                SINativeMethods.SetForegroundWindow(win);

                txtBarCode.Focus();
            }
            catch (Exception ex)
            {
                GLog.WLog("FrmMain_Shown:" + ex.Message);

            }
        }

        /// <summary>
        /// KeyPreview is set in the designer, so this handler sees keys before the focused control
        /// does. F1 switches to payment, F2 to the manual-check panel, F3 checks the selected
        /// order, F6 checks for updates and Escape cancels; F4 and F5 do nothing.
        /// </summary>
        private void FrmMain_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // pnlBarcode reports not visible while its parent pnlMain is hidden, so Enter
                    // means pay on the payment panel and check order on the manual-check panel.
                    if (pnlBarcode.Visible)
                    {
                        // Enter in the amount box only moves focus to the barcode box. In refund
                        // mode the barcode box is disabled, so Enter goes straight on to pay.
                        if (txtAmt.Focused && txtBarCode.Enabled)
                        {
                            txtBarCode.Focus();
                            return;
                        }

                        // Enter pressed while a payment attempt is still running is dropped
                        // instead of starting a second one.
                        if (isBusy)
                        {
                            return;
                        }

                        isBusy = true;
                        btnOk_Click(sender, e);
                        isBusy = false;
                    }
                    else
                    {
                        //2015-05-02 手工查询订单 回车处理
                        CheckOrder();

                        // The grid handles Enter after this handler and moves the selection down
                        // one row, so an Up key is queued to bring it back. On the last row Enter
                        // does not move, so no Up is sent there.
                        if (dgvMain.Focused && dgvMain.Rows.Count > 0 && dgvMain.CurrentRow.Index!=dgvMain.Rows.Count-1)
                        {
                            SendKeys.Send("{Up}");
                        }
                    }
                    break;
                case Keys.F2:
                    btnGoQueryOrder_Click(null, null);
                    break;
                case Keys.F1:
                    btnGoPay_Click(null, null);
                    break;
                case Keys.F6:
                    lblCheckUpdate_LinkClicked(null,null);
                    break;
                case Keys.F3:
                    btnCheckOrder_Click(null, null);
                    break;
                case Keys.F4:
                    break;
                case Keys.F5:
                    break;
                case Keys.Escape:
                    GLog.WLog("主窗口ESC被按下");

                    // Escape is ignored while a payment attempt is running, and with MainEscCfm
                    // set to "1" it first asks for confirmation, with No as the default button.
                    if (isBusy)
                    {
                        return;
                    }

                    if (GParam._MainEscCfm == "1")
                    {
                        DialogResult msgrst = MessageBox.Show("是否退出？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (msgrst == DialogResult.No)
                        {
                            return;
                        }
                    }
                    btnEsc_Click(sender, e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cancelling records tradeflag 0 through EnvExit, which then ends the application.
        /// </summary>
        protected virtual void btnEsc_Click(object sender, EventArgs e)
        {
            _isCancel = true;

            this.DialogResult = DialogResult.Cancel;
            EnvExit();
        }
       
        /// <summary>
        /// Validates the barcode and amount, creates a new merchant order number and runs either a
        /// sale or a refund through FrmWaitEvmetor. A validation failure leaves the form open with
        /// the message shown and focus on the field in error. The call resets _curPayCliOperType to
        /// Common and clears isLastOrderQuery, so a later result is not reported as a manual check
        /// or a resumed query.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            lblMessage.Visible = false;
            GParam._curPayCliOperType = PayClientOperType.Common;
            GParam.isLastOrderQuery = false;

            bool isSalePay = true;//销售付款

            // Only mode 1 is a refund; every other mode that reaches here is treated as a sale.
            if (GParam.interface_type == 1)//退款付款
            {
                isSalePay = false;
            }
            // An empty barcode is allowed for refunds, which is why the check below only applies
            // to sales.
            string barcode = txtBarCode.Text.Trim();
            //销售收银条码可以手工输入
            if (isSalePay && string.IsNullOrEmpty(barcode))
            {
                lblMessage.Text = "手机条码不能为空！";
                lblMessage.Visible = true;
                txtBarCode.Focus();
                txtBarCode.SelectAll();
                return;
            }
            // Runs even for an empty refund barcode, so _EvmetorMobilePayWay gets whatever
            // MobilePayWay returns for "".
            _EvmetorMobilePayWay = ZalreNoUtil.MobilePayWay(barcode);

            // Read back from the text box, so a sale needs a positive amount and a refund, shown
            // with a leading minus, needs a negative one.
            _returnMoney = SIString.TryDec(txtAmt.Text.Trim());
            if (isSalePay && _returnMoney <= 0)
            {
                lblMessage.Text = "销售付款金额不能小于等于0";
                lblMessage.Visible = true;
                txtAmt.Focus();
                txtAmt.SelectAll();
                return;
            }
            // A refund amount of zero or more means the minus prefix did not produce a negative
            // number, so the refund is refused.
            if (!isSalePay && _returnMoney >= 0)
            {
                lblMessage.Text = "退货付款金额不能大于等于0";
                lblMessage.Visible = true;
                txtAmt.Focus();
                txtAmt.SelectAll();
                return;
            }
            try
            {
                //商户生成商户单号。根据开发包的外部订单号生成规则生成商户单号
                string outTradeNo = MakeOutTradeNo();
                // The scanned code becomes auth_code, replacing the fixed auth_code that may have
                // come from the ini.
                payinfo.auth_code = barcode;

                // A sale keeps the new number as its own out_trade_no; a refund keeps the original
                // out_trade_no from the input and uses the new number as out_request_no.
                if (isSalePay)//销售付款
                {
                    payinfo.out_trade_no = outTradeNo;
                }
                else//退货付款
                {
                    payinfo.out_request_no = outTradeNo;
                }
                _copyPay = ZalreNoUtil.MakeModel(payinfo);//轮询前要新建一个变量_copyPay

                if (isSalePay)
                {
                    BarCodePay(payinfo, _copyPay);
                }
                else
                {
                    BarCodeReturn(payinfo, _copyPay);
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("btnok:" + ex.Message);
                MU.ShowOK_top(ex.Message);
            }
        }

        /// <summary>
        /// Posts copyPay as JSON to the /PayServer/AlipayV2pay path on payinfo.server_ip and
        /// GParam.serverPort, and stores the raw response text in strRst for the caller.
        /// </summary>
        private void CreateTrans(PrivaTro.ZalreNoInfo copyPay)
        {
            GLog.WLog("进入CreateTrans");
            
            string postDataStr = JsonConvert.SerializeObject(copyPay);

            // The URL is plain http built from server_ip, so any override from RenriViaIP.txt
            // applies here too.
            string sStockURL = @"http://" + payinfo.server_ip + ":" + GParam.serverPort + "/PayServer/AlipayV2pay";

            GLog.WLog("创建交易，通讯开始");
            strRst = MU.HttpReq(sStockURL, postDataStr);
            GLog.WLog("创建交易，通讯结束:"+strRst);
        }

        /// <summary>
        /// Shows the modal wait dialog in pay mode. Success records tradeflag 1 and exits, and a
        /// manual cancel exits with tradeflag 0. Any other outcome returns to the form with the
        /// dialog's message shown, so the cashier can scan again.
        /// </summary>
        public void BarCodePay(PrivaTro.ZalreNoInfo payinfo, PrivaTro.ZalreNoInfo copyPay)
        {
            try
            {
                if (!string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    GLog.WLog(" 商户单号：" + payinfo.out_trade_no);
                }

                TopMost = false;
                // The dialog receives the _copyPay field; btnOk_Click passes that same object as
                // copyPay.
                FrmWaitEvmetor frm = new FrmWaitEvmetor(_copyPay, MyTradeType.pay);
                frm.TopMost = true;
                frm.ShowDialog();
                TopMost = true;

                if (frm.trade_status == TradeResult.AlipaySuccess)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }

                // A message from a failed attempt goes into the read-only red box under the
                // barcode panel.
                if (!string.IsNullOrEmpty(frm.LabelReturnMsg))
                {
                    lblMessage.Visible = true;
                    lblMessage.Text = frm.LabelReturnMsg;
                }

                // ManualCancel ends the whole run as cancelled, not just the dialog.
                if (frm.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("barcodepay:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the refund through the wait dialog. Unlike BarCodePay, it exits in every outcome
        /// that completes: tradeflag 1 on success, and tradeflag 0 on cancel or failure. Only an
        /// exception returns to the form.
        /// </summary>
        public void BarCodeReturn(PrivaTro.ZalreNoInfo payinfo, PrivaTro.ZalreNoInfo copyPay)
        {
            try
            {
                if (!string.IsNullOrEmpty(payinfo.out_request_no) && !string.IsNullOrEmpty(payinfo.trade_no))
                {
                    GLog.WLog("商户退款单号：" + payinfo.out_request_no + " trade_no：" + payinfo.trade_no);
                }

                TopMost = false;
                FrmWaitEvmetor frm = new FrmWaitEvmetor(_copyPay, MyTradeType.refund);
                frm.TopMost = true;
                frm.ShowDialog();
                TopMost = true;

                if (frm.trade_status == TradeResult.AlipaySuccess)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }

                if (!string.IsNullOrEmpty(frm.LabelReturnMsg))
                {
                    lblMessage.Visible = true;
                    lblMessage.Text = frm.LabelReturnMsg;
                }

                if (frm.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }

                // A refund that neither succeeded nor was cancelled still ends the run with
                // tradeflag 0, so there is no retry from the form.
                _isCancel = true;
                EnvExit();
                return;
            }
            catch (Exception ex)
            {
                GLog.WLog("barcodereturn:" + ex.Message);
            }
        }

        private void pbxCancel_Click(object sender, EventArgs e)
        {
            btnEsc_Click(sender, e);
        }

        /// <summary>
        /// Writes the result ini and ends the application; the finally block calls Application.Exit
        /// even when writing fails. The ini values come from static state: _isCancel, _trade_no,
        /// payinfo, GParam.qr_code, _total_amount, _EvmetorMobilePayWay and _curPayCliOperType.
        /// Optional values are written only when non-empty, while tradeflag and PayClientOperType
        /// are always attempted.
        /// </summary>
        public static void EnvExit()
        {
            try
            {

                try
                {
                    if (File.Exists(GParam.ResultIniFullName))
                    {
                        File.SetAttributes(GParam.ResultIniFullName, FileAttributes.Normal);
                    }

                    // Writes a timestamp and reads it back. For example, "143015123" written but
                    // "" read back means the file cannot be written, likely read-only, and the
                    // cashier is told to delete it.
                    string tmpDestTimeStmp = System.DateTime.Now.ToString("HHmmssfff");
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "checkTime", tmpDestTimeStmp, GParam.ResultIniFullName);

                    string tmpSourceTimeStmp= SIIniFile.GetLocalSysParam(GParam.IniSectionName, "checkTime", "", GParam.ResultIniFullName);

                    if (tmpDestTimeStmp != tmpSourceTimeStmp)
                    {
                        string errstr = "写入的时间点:" 
                            + tmpDestTimeStmp + "和读出来的时间点：" + tmpSourceTimeStmp + "不一致."
                            + "可能文件是只读的，请手动删除文件：" + GParam.ResultIniFullName;

                        GLog.WLog(errstr);
                        MU.ShowOK_top(errstr);
                    }

                    // tradeflag 1 means the trade completed and 0 means cancelled or failed,
                    // decided only by the static _isCancel.
                    if (_isCancel)
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "tradeflag", "0", GParam.ResultIniFullName);
                        GLog.WLog("tradeflag：0");
                    }
                    else
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "tradeflag", "1", GParam.ResultIniFullName);

                        // After writing the success flag, the code waits 150 ms and reads the flag
                        // back only to log what the file now holds.
                        Thread.Sleep(150);

                        string tmpflag= SIIniFile.GetLocalSysParam(GParam.IniSectionName, "tradeflag", "", GParam.ResultIniFullName);
                        GLog.WLog("tradeflag之后：" + tmpflag);
                    }


                    // Each optional key is written only when it has a value, so keys with empty
                    // values stay absent from the result file.
                    if (!string.IsNullOrEmpty(_trade_no))
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "trade_no", _trade_no, GParam.ResultIniFullName);
                    }

                    if (payinfo != null && !string.IsNullOrEmpty(payinfo.out_trade_no))
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "out_trade_no", payinfo.out_trade_no, GParam.ResultIniFullName);
                    }

                    if (!string.IsNullOrEmpty(GParam.qr_code))
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "qr_code", GParam.qr_code, GParam.ResultIniFullName);
                    }

                    if (!string.IsNullOrEmpty(_total_amount))
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "total_amount", _total_amount, GParam.ResultIniFullName);
                    }

                    if (!string.IsNullOrEmpty(_EvmetorMobilePayWay))
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "mobile_pay_way", _EvmetorMobilePayWay, GParam.ResultIniFullName);
                    }


                    // Records whether the result came from a normal payment (Common) or a manual
                    // check (QueryOrder); CheckOrder and btnOk_Click set this before their
                    // dialogs.
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "PayClientOperType", GParam._curPayCliOperType.ToString(), GParam.ResultIniFullName);

                    if (payinfo != null && !string.IsNullOrEmpty(payinfo.OrgTradeTime))
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "OrgTradeTime", payinfo.OrgTradeTime, GParam.ResultIniFullName);
                    }
                }
                catch (Exception ex)
                {
                    string errstr = "EnvExit时异常："
                        + ex.Message + "请手动删除文件：" + GParam.ResultIniFullName;

                    GLog.WLog(errstr);
                    MU.ShowOK_top(errstr);
                }
            }
            finally
            {
                // Application.Exit runs in finally, so even when writing the result fails the
                // process still ends.
                GLog.WLog("程序退出");

                Application.Exit();
            }
        }

        /// <summary>
        /// Swallows left-button presses on the title bar (WM_NCLBUTTONDOWN with HTCAPTION), so the
        /// window cannot be dragged; all other messages go through normally.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_NCLBUTTONDOWN = 0xA1;
            const int HTCAPTION = 2;
            if (m.Msg == WM_NCLBUTTONDOWN)
            {
                if (m.WParam.ToInt32() == HTCAPTION)
                {
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Renders qr_code as a QR image in byte mode, with fixed symbol version 8, error
        /// correction level M and scale 4. It saves the image as &lt;theFileName&gt;.jpg in an
        /// ali_qrcode folder under the startup path and overwrites any existing file. An empty
        /// qr_code writes nothing.
        /// </summary>
        public static void GenQrCodeFromUrl(string qr_code, string theFileName)
        {
            string fileName = theFileName + ".jpg";
            GLog.WLog("filename;" + fileName);
            string tmpFilePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "ali_qrcode");
            GLog.WLog("filepath;" + tmpFilePath);

            if (!string.IsNullOrEmpty(qr_code))
            {
                GLog.WLog("qr_code 不为空;");

                ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
                qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                qrCodeEncoder.QRCodeScale = 4;
                qrCodeEncoder.QRCodeVersion = 8;
                qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;

                System.Drawing.Image image = qrCodeEncoder.Encode(qr_code);

                try 
                {
                    // A failure to create the folder is ignored here; it then surfaces when the
                    // FileStream below tries to open the file.
                    if (!Directory.Exists(tmpFilePath))
                    {
                        Directory.CreateDirectory(tmpFilePath);
                    }
                }
                catch
                {
                }

                string fFullname = Path.Combine(tmpFilePath, fileName);

                GLog.WLog("fFullName;" + fFullname);

                System.IO.FileStream stream = new FileStream(fFullname, FileMode.Create, FileAccess.Write);

                image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg); 

                stream.Close();
                image.Dispose();
            }
        }

        /// <summary>
        /// Mode 2: creates a new out_trade_no and runs the wait dialog in precreate mode. Every
        /// outcome ends the run: success with tradeflag 1, and cancel, failure or exception with
        /// tradeflag 0.
        /// </summary>
        public void ScanBarCodePay()
        {
            try
            {
                //商户生成商户单号。根据开发包的外部订单号生成规则生成商户单号
                payinfo.out_trade_no = MakeOutTradeNo();

                _copyPay = ZalreNoUtil.MakeModel(payinfo);//轮询前要新建一个变量_copyPay

                TopMost = false;
                FrmWaitEvmetor frm = new FrmWaitEvmetor(_copyPay, MyTradeType.precreate);
                frm.TopMost = true;
                frm.ShowDialog();
                TopMost = true;

                if (frm.trade_status == TradeResult.AlipaySuccess)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }

                if (!string.IsNullOrEmpty(frm.LabelReturnMsg))
                {
                    lblMessage.Visible = true;
                    lblMessage.Text = frm.LabelReturnMsg;
                }

                if (frm.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }

                // No retry from the form: a precreate that did not succeed ends the run as
                // cancelled.
                _isCancel = true;
                EnvExit();
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user before the run ends; _isCancel is
                // untouched here, so it keeps whatever value it had.
                lblMessage.Text = "支付失败" + ex.Message;

                MU.ShowOK_top(lblMessage.Text);

                EnvExit();
                return;
            }

        }

        /// <summary>
        /// Builds the merchant order number as the softdog prefix plus branch_no, flow_no and
        /// RandomNoLen random digits. The prefix is the first 8 characters of softdog_id, or
        /// "00000000" when that is blank. For example, softdog "1234567890", branch "01", flow
        /// "0005" and 4 random digits give "12345678" + "01" + "0005" + "3821".
        /// </summary>
        public string MakeOutTradeNo()
        {
            Random r = new Random();
            string codeTmpAllotNo = payinfo.softdog_id;
            if (string.IsNullOrEmpty(codeTmpAllotNo) || string.IsNullOrEmpty(codeTmpAllotNo.Trim()))
            {
                codeTmpAllotNo = "00000000";
            }
            // IDs shorter than 8 characters are used as they are, so the prefix length is not
            // fixed.
            if (codeTmpAllotNo.Length > 8)
            {
                codeTmpAllotNo = codeTmpAllotNo.Substring(0, 8);
            }

            string codeTmpSingleNo = string.Empty;

            // Each pass appends one digit from 0 to 9, so RandomNoLen 0 gives no random part.
            for (int i = 1; i <= GParam.RandomNoLen; i++)
            {
                codeTmpSingleNo += r.Next(10);
            }
            return codeTmpAllotNo + payinfo.branch_no + payinfo.flow_no + codeTmpSingleNo;
        }

        /// <summary>
        /// 线下交易查询
        /// </summary>
        public void TransQuery()
        {
           
            // Mode 3: queries the trade once, without showing a dialog. It sets _trade_no, the
            // amounts and _isCancel = false only when the response code is "10000" and the status
            // is TRADE_SUCCESS; any other result leaves _isCancel true for the EnvExit call in
            // FrmMain_Load.
            GLog.WLog("TransQuery - out trade no:" + (payinfo.out_trade_no ?? "") + "  trade no:" + (payinfo.trade_no ?? ""));

            PrivaTro.ZalreNoInfo copypayinfo = ZalreNoUtil.MakeModel(payinfo);

            FrmWaitEvmetor frm=new FrmWaitEvmetor(copypayinfo,MyTradeType.payquery);

            // QueryCore runs on the dialog object without ShowDialog, and its raw JSON reply is
            // read from QueryRst.
            frm.QueryCore();
            AlipayV2QueryResult rst = JsonConvert.DeserializeObject<AlipayV2QueryResult>(frm.QueryRst);
            
            if (rst!=null && rst.alipay_trade_query_response != null)
            {
                alipay_trade_query_response res = rst.alipay_trade_query_response;

                if (!string.IsNullOrEmpty(res.code) && res.code.Trim().ToUpper() == "10000")
                {


                    // A blank trade_status is treated as WAIT_BUYER_PAY, which is not a success
                    // state, so the method returns without exiting.
                    string tmpStatus = "WAIT_BUYER_PAY";

                    if (!string.IsNullOrEmpty(res.trade_status) && !string.IsNullOrEmpty(res.trade_status.Trim()))
                    {
                        tmpStatus = res.trade_status.Trim().ToUpper();

                        GParam.trade_status = tmpStatus;

                        GLog.WLog("PayExpProc,trade_state:" + tmpStatus);
                    }

                    // GParam.trade_status has already been set from a non-blank status whatever
                    // its value; only TRADE_SUCCESS goes on to record the amounts and exit.
                    if (tmpStatus == "TRADE_SUCCESS")
                    {
                        if (!string.IsNullOrEmpty(res.trade_no))
                        {
                            _trade_no = res.trade_no;
                        }

                        _receipt_amount = res.receipt_amount.ToString();

                        _buyer_pay_amount = res.buyer_pay_amount.ToString();

                        _isCancel = false;
                        EnvExit();
                        return;
                    }

                }
            }
        }

        public static string GetAppVer()
        {
            string ver = "1.0.0.0";

            try
            {
                object[] objCustomAttrs = Assembly.GetExecutingAssembly().
                GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                if (objCustomAttrs.Length > 0)
                {
                    ver = ((AssemblyFileVersionAttribute)objCustomAttrs[0]).Version;
                }
            }
            catch
            {

            }

            return ver;
        }

        /// <summary>
        /// Mode 6: creates a new out_trade_no and sends a single pay request through
        /// FrmWaitEvmetor.CreateTrans, without showing any dialog. It copies code, msg, sub_code
        /// and sub_msg from the reply into the result ini when present; FrmMain_Load then calls
        /// EnvExit to add tradeflag and the remaining keys.
        /// </summary>
        private void CreatePayOnly()
        {
            try
            {

                payinfo.out_trade_no = MakeOutTradeNo();

                PrivaTro.ZalreNoInfo copypayinfo = ZalreNoUtil.MakeModel(payinfo);

                FrmWaitEvmetor frm = new FrmWaitEvmetor(copypayinfo, MyTradeType.pay);
                // The dialog object is used only for its CreateTrans call and is never shown.
                string returnvalue = frm.CreateTrans();


                AlipayV2PayResult payResult = JsonConvert.DeserializeObject<AlipayV2PayResult>(returnvalue);

                alipay_trade_pay_response rspPay = payResult.alipay_trade_pay_response;

                // These keys are written straight into the result file, separately from the keys
                // EnvExit writes later.
                if (!string.IsNullOrEmpty(rspPay.code))
                {
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "code", rspPay.code, GParam.ResultIniFullName);
                }
                if (!string.IsNullOrEmpty(rspPay.msg))
                {
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "msg", rspPay.msg, GParam.ResultIniFullName);
                }
                if (!string.IsNullOrEmpty(rspPay.sub_code))
                {
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "sub_code", rspPay.sub_code, GParam.ResultIniFullName);
                }
                if (!string.IsNullOrEmpty(rspPay.sub_msg))
                {
                    SIIniFile.SetLocalSysParam(GParam.IniSectionName, "sub_msg", rspPay.sub_msg, GParam.ResultIniFullName);
                }

                // Only code "10000" records trade_no and the amounts and clears _isCancel; any
                // other code leaves tradeflag 0 for EnvExit.
                if (rspPay.code.Trim().ToUpper() == "10000")
                {

                    if (!string.IsNullOrEmpty(rspPay.trade_no))
                    {
                        _trade_no = rspPay.trade_no;
                    }

                    _receipt_amount = rspPay.receipt_amount.ToString();

                    _buyer_pay_amount = rspPay.buyer_pay_amount.ToString();

                    _isCancel = false;
                }
                
            }
            catch (Exception ex)
            {
                // The code key starts as "error". It becomes "10003" only for a WebException whose
                // status is neither a connection failure nor a name-resolution failure; those two
                // statuses keep "error".
                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "code", "error", GParam.ResultIniFullName);

                if (ex is System.Net.WebException)
                {
                    System.Net.WebException webex = (System.Net.WebException)ex;

                    if (webex.Status != System.Net.WebExceptionStatus.ConnectFailure
                        && webex.Status != System.Net.WebExceptionStatus.NameResolutionFailure)
                    {
                        SIIniFile.SetLocalSysParam(GParam.IniSectionName, "code", "10003", GParam.ResultIniFullName);
                    }
                }

                SIIniFile.SetLocalSysParam(GParam.IniSectionName, "msg", ex.Message, GParam.ResultIniFullName);

                GLog.WLog("CreatePayOnly ex:" + MU.GED(ex));
            }
        }

        /// <summary>
        /// Parses the command-line form "id[sp]amount[sp]server", for example "X[sp]12.50[sp]host",
        /// into evmetor_pay_id, total_amount and server_ip.
        /// </summary>
        private void splitInput2014(string inputstr)
        {
            string[] input2014 = { "[sp]" };
            // With StringSplitOptions.None, empty fields are kept, so positions 0, 1 and 2 stay
            // aligned with id, amount and server.
            string[] vinput2014 = inputstr.Split(input2014, StringSplitOptions.None);

            payinfo.evmetor_pay_id = vinput2014[0];
            payinfo.total_amount = vinput2014[1];
            payinfo.server_ip = vinput2014[2];
            GParam._zalreNoMainUrl = payinfo.server_ip;
        }

        /// <summary>
        /// Parses the decrypted text one line at a time. Lines starting with app_id, total_amount,
        /// trade_no or server_ip, in any letter case, set the matching payinfo field through
        /// GetKValue. Other lines are ignored, and a repeated key keeps its last value.
        /// </summary>
        private void splitInput2016(string inputstr)
        {
            string[] splitstr = { "\n" };
            string[] vStr = inputstr.Split(splitstr, StringSplitOptions.None);
            foreach (string v2016 in vStr)
            {
                // Lines are matched by prefix only, so "app_id_x=1" would also set evmetor_pay_id.
                if (v2016.ToLower().StartsWith("app_id"))
                {
                    payinfo.evmetor_pay_id = GetKValue(v2016);
                }

                if (v2016.ToLower().StartsWith("total_amount"))
                {
                    payinfo.total_amount = GetKValue(v2016);
                }

                if (v2016.ToLower().StartsWith("trade_no"))
                {
                    payinfo.trade_no = GetKValue(v2016);
                }
                if (v2016.ToLower().StartsWith("server_ip"))
                {
                    payinfo.server_ip = GetKValue(v2016);
                }
            }
        }

        /// <summary>
        /// Returns the text after the last "=", for example "server_ip=a=b" gives "b" and
        /// "total_amount=12.5" gives "12.5". A blank line, a line without "=" or a line ending in
        /// "=" gives "".
        /// </summary>
        private string GetKValue(string kv)
        {
            string rst = string.Empty;

            if (string.IsNullOrEmpty(kv) || string.IsNullOrEmpty(kv.Trim()))
            {
                return rst;
            }
            else if (kv.Contains("="))
            {
                // When "=" is the last character, Substring would return an empty string anyway;
                // this returns the same value early.
                if (kv.Length == kv.LastIndexOf("=") + 1)
                {
                    return rst;
                }
                rst = kv.Substring(kv.LastIndexOf("=") + 1);
            }
            else
            {
                return rst;
            }

            return rst;
        }

        /// <summary>
        /// 切换到手工查询单据界按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoQueryOrder_Click(object sender, EventArgs e)
        {
           
            // Hides the payment panel and shows the manual-check panel at the payment panel's
            // position, then reloads today's history each time the panel is opened.
            pnlMain.Visible = false;

            pnlQueryOrder.Visible = true;
            // This placement matters because the designer puts pnlQueryOrder at x = 407, outside
            // the 390-pixel form width set in the constructor.
            pnlQueryOrder.Location = pnlMain.Location;

            LoadHistoryOrder();

            dgvMain.Focus();
        }


       /// <summary>
        /// 切换到支付界面的按钮
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void btnGoPay_Click(object sender, EventArgs e)
        {
            // Returns to the payment panel and clears the last message; the barcode box gets focus
            // so the next scan lands in it.
            pnlMain.Visible = true;
            pnlQueryOrder.Visible = false;
            txtBarCode.Focus();
            lblMessage.Text = "";
        }

        /// <summary>
        /// 执行核销动作
        /// </summary>
        private void CheckOrder()
        {
            // Marks the result as a manual check before anything else, so even an early return
            // leaves PayClientOperType set to QueryOrder.
            GParam._curPayCliOperType = PayClientOperType.QueryOrder;

            lblChkRst.Visible = false;
            try
            {
                // With no rows there is no CurrentRow to read, so the method stops with a message
                // instead.
                if (dgvMain.Rows.Count < 1)
                {
                    lblChkRst.Visible = true;
                    lblChkRst.Text = "无任何记录！";
                    return;
                }

                // Out trade number, order time, amount and pay_way all come from the selected grid
                // row. pay_way comes from the hidden column and also sets _EvmetorMobilePayWay for
                // the result file.
                payinfo.out_trade_no = dgvMain.CurrentRow.Cells["col_out_trade_no"].Value.ToString().Trim();
                // An order time that cannot be read falls back to now and is stored in "yyyy-MM-dd
                // HH:mm:ss" format.
                payinfo.OrgTradeTime = SIString.TryDateTime(dgvMain.CurrentRow.Cells["col_order_time"].Value, DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                payinfo.total_amount = dgvMain.CurrentRow.Cells["col_total_amount"].Value.ToString().Trim();
                _EvmetorMobilePayWay = dgvMain.CurrentRow.Cells["col_pay_way"].Value.ToString().Trim();
                payinfo.pay_way = _EvmetorMobilePayWay;

                if (string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    lblChkRst.Visible = true;
                    lblChkRst.Text = "商户单号不能为空！";
                    return;
                }
                GLog.WLog(string.Format("手工核销，商户单号：{0} ", payinfo.out_trade_no ?? ""));

                _copyPay = ZalreNoUtil.MakeModel(payinfo);//轮询前要新建一个变量_copyPay
                TopMost = false;
                FrmWaitEvmetor frm = new FrmWaitEvmetor(_copyPay, MyTradeType.payquery);
                frm.TopMost = true;
                // The wait dialog is told to close after its query; without success or a cancel,
                // the result appears in lblChkRst and the panel stays open for another row.
                frm.QueryThenCloseWin = true;
                frm.ShowDialog();
                TopMost = true;

                if (frm.trade_status == TradeResult.AlipaySuccess)
                {
                    _isCancel = false;
                    EnvExit();
                    return;
                }

                if (!string.IsNullOrEmpty(frm.LabelReturnMsg))
                {
                    lblChkRst.Visible = true;
                    lblChkRst.Text = frm.LabelReturnMsg;
                }

                // A manual cancel in the dialog ends the run with tradeflag 0, just as on the
                // payment panel.
                if (frm.ManualCancel)
                {
                    _isCancel = true;
                    EnvExit();
                    return;
                }
            }
            catch (Exception ex)
            {

                lblChkRst.Visible = true;
                lblChkRst.Text = ex.Message;
            }
        }

        /// <summary>
        /// Guards against starting the worker twice; it is set when a check starts and cleared in
        /// the completion handler's finally block.
        /// </summary>
        bool _checkUpdating = false;

        /// <summary>
        /// Starts the version check on bwCheckNew and disables the barcode box and the link until
        /// the worker completes, so no payment can start while an update may replace files.
        /// </summary>
        private void lblCheckUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_checkUpdating)
            {
                return;
            }

            _checkUpdating = true;
            txtBarCode.Enabled = false;
            lblCheckUpdate.Enabled = false;
            bwCheckNew.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. It asks ver_api_url for the client app code's newest version
        /// and, when the server version is higher and the user agrees, first upgrades the updater,
        /// then backs up and downloads the client zip. It sets e.Result to "1" only when the zip
        /// exists after the download. Every other outcome leaves e.Result null.
        /// </summary>
        private void bwCheckNew_DoWork(object sender, DoWorkEventArgs e)
        {
            GLog.WUpdateLog("------------------------------------------");
            ChangeLblMsg("正在检测是否有新版本");

            UpdateIn inPara = new UpdateIn();
            inPara.app_code = GParam._client_app_code;
            GLog.WUpdateLog("传出code：" + inPara.app_code);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.DefaultValueHandling = DefaultValueHandling.Ignore;

            string inParaStr = JsonConvert.SerializeObject(inPara, settings);

            // The 10 passed here goes to MU.HttpReq with the request; a failed call throws, and
            // the exception reaches the completed handler as e.Error.
            string rstSrvStr = MU.HttpReq(GParam.ver_api_url, inParaStr, 10);

            UpdateOut rstSrv = JsonConvert.DeserializeObject<UpdateOut>(rstSrvStr);

            // A null reply or code 0 means the server gave no usable version, so the check stops
            // without result.
            if (rstSrv == null || rstSrv.code == 0)
            {
                GLog.WUpdateLog("检查新版本时出错");
                if (rstSrv!=null && !string.IsNullOrEmpty(rstSrv.msg))
                {
                    GLog.WUpdateLog(rstSrv.msg);
                }
                return;
            }

            //检查当前应用程序的版本
            Version localVer = new Version(_appFileVer);

            //取服务器上的应用文件的版本
            Version serverVer = new Version(rstSrv.Version);

            GLog.WUpdateLog("服务器版本：" + rstSrv.Version + " 本地：" + _appFileVer);

            if (localVer >= serverVer)
            {
                // The "Load" argument only suppresses the up-to-date log line; RunWorkerAsync is
                // called here without an argument, so the line is logged.
                if (e.Argument == null || e.Argument.ToString()!="Load")
                {
                    GLog.WUpdateLog("已是最新版本，无需升级！服务器版本：" + rstSrv.Version);
                }
                return;
            }

            //进行应用程序升级
            DialogResult dlgrst = MU.ShowYNtop("已检测到新版本" + rstSrv.Version + "，是否升级？");

            // The updater is upgraded first because it is the program that later installs the
            // client package; if its download fails, the client upgrade is abandoned.
            if (dlgrst == DialogResult.Yes)
            {
                //先升级updater
                if (Upgrade_updater() == false)
                {
                    GLog.WUpdateLog("updater升级失败");
                    return;
                }

                //开始更新升级包,先备份相关文件
                string bakFileBasePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "updatebak");
                // Backups go into updatebak\yyyyMMdd, so several upgrades on one day overwrite the
                // same backup copy.
                string bakFilePath = Path.Combine(bakFileBasePath, DateTime.Today.ToString("yyyyMMdd"));
                if (!Directory.Exists(bakFilePath))
                {
                    Directory.CreateDirectory(bakFilePath);
                }
                List<string> flist = new List<string>();
                flist.Add(GParam._clientZipName);

                foreach (string fn in flist)
                {
                    string sf = Path.Combine(System.Windows.Forms.Application.StartupPath, fn);
                    string bf = Path.Combine(bakFilePath, fn);


                    try
                    {
                        if (File.Exists(bf))
                        {
                            File.SetAttributes(bf, FileAttributes.Normal);
                        }

                        if (File.Exists(sf))
                        {
                            File.Copy(sf, bf, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        GLog.WUpdateLog("备份：" + fn + " 时出错：" + ex.Message);
                    }
                }
                //下载最新的文件进行更替
                if (File.Exists(GParam._clientZipFullName))
                {
                    // The old zip is deleted before downloading, so its existence afterwards shows
                    // that the download produced a file.
                    File.Delete(GParam._clientZipFullName);
                }

                ChangeLblMsg("正在下载升级包");
                GLog.WUpdateLog("正在下载升级包");

                MU.DownLoadFile(rstSrv.URL, GParam._clientZipFullName);

                GLog.WUpdateLog("下载升级包完成:" + GParam._clientZipFullName);
                ChangeLblMsg("下载升级包完成");

                // No zip after the download means it failed; e.Result stays null and the completed
                // handler reports no new version.
                if (!File.Exists(GParam._clientZipFullName))
                {
                    string upt = "下载wxsf_client失败";
                    ChangeLblMsg(upt);
                    GLog.WUpdateLog(upt);
                    return;
                }

                // The UI steps (confirm, write the start arguments and launch the updater) have to
                // run in RunWorkerCompleted on the UI thread, which checks for this "1".
                e.Result = "1";//下面处理UI
            } 
        }

        /// <summary>
        /// Sets the update label from any thread, marshalling to the UI thread with Invoke when it
        /// is called from the worker.
        /// </summary>
        private void ChangeLblMsg(string msg)
        {
            if (lblUpdateMsg.InvokeRequired)
            {
                Invoke(new MethodInvoker(
                    delegate
                    {
                        lblUpdateMsg.Text = msg;
                    }
                ));
            }
            else
            {
                lblUpdateMsg.Text = msg;
            }
        }

        private bool Upgrade_updater()
        {
            string verDefine = "1.0.0.0";
            string upFile = GParam._updaterExeFullName;

            if (File.Exists(upFile))
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(upFile);
                verDefine = fvi.FileVersion;
            }

            UpdateIn inPara = new UpdateIn();
            inPara.app_code = GParam._updater_app_code;
            GLog.WUpdateLog("传出code：" + inPara.app_code);

            string inParaStr = JsonConvert.SerializeObject(inPara);

            string rstStr = MU.HttpReq(GParam.ver_api_url, inParaStr);

            UpdateOut rst = JsonConvert.DeserializeObject<UpdateOut>(rstStr);

            Version vLoc = new Version(verDefine);
            Version vSvr = new Version(rst.Version);

            string frName = rst.Version;
            string frURL = rst.URL;

            GLog.WUpdateLog("[update]接口返回版本:" + frName);

            // Returning true here lets the client upgrade go on with the existing updater.
            if (vLoc >= vSvr)
            {
                GLog.WUpdateLog("无需升级[updater] ");
                return true;
            }

            GLog.WUpdateLog("准备升级updater:" + verDefine + " server ver:" + frName);

            // Running updater processes are ended first so the unzip can replace their files.
            KillProcess(GParam._updaterProcessName);

            string bakPath = Application.StartupPath + "\\updatebak\\" + DateTime.Today.ToString("yyyyMMdd") + "\\";

            Application.DoEvents();

            //备份原始文件，以便回滚
            if (!Directory.Exists(bakPath))
            {
                Directory.CreateDirectory(bakPath);
            }
            List<string> flist = new List<string>();
            flist.Add(GParam._updaterZipName);
            foreach (string fn in flist)
            {
                string sf = string.Format("{0}\\{1}", Application.StartupPath, fn);
                string bf = string.Format("{0}\\{1}", bakPath, fn);
                try
                {
                    if (File.Exists(bf))
                    {
                        File.SetAttributes(bf, FileAttributes.Normal);
                    }
                    if (File.Exists(sf))
                    {
                        File.Copy(sf, bf, true);
                    }
                }
                catch
                {
                }
            }

            Application.DoEvents();

            if (File.Exists(GParam._updaterZipFullName))
            {
                File.Delete(GParam._updaterZipFullName);
            }

            //开始升级
            GLog.WUpdateLog("下载updater开始");

            MU.DownLoadFile(frURL, GParam._updaterZipFullName);

            GLog.WUpdateLog("下载updater结束");

            // Unzips over the startup folder, replacing the updater files in place.
            if (File.Exists(GParam._updaterZipFullName))
            {
                SICommonFun.UnZip(GParam._updaterZipFullName, Application.StartupPath);

                GLog.WUpdateLog("wxsf_update升级成功,old ver:" + verDefine + " server ver:" + frName);
            }
            else
            {
                GLog.WUpdateLog("下载wxsf_update失败,ver:" + verDefine + " server ver:" + frName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据程序名杀死进程
        /// </summary>
        /// <param name="procName">程序名称</param>
        private bool KillProcess(string procName)
        {
            try
            {
                int k = 0;
                Process[] procUpdater = Process.GetProcessesByName(procName);
                // Kills the first matching process, waits for it to exit and then lists the
                // processes again. It stops with true once none are left, or with false after the
                // tenth kill or on any exception.
                while (procUpdater.Length > 0)
                {
                    Application.DoEvents();

                    procUpdater[0].Kill();
                    procUpdater[0].WaitForExit();
                    procUpdater[0].Close();
                    procUpdater = Process.GetProcessesByName(procName);

                    k++;
                    // The tenth kill returns false even if it was the last process running.
                    if (k >= 10)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on the UI thread after the worker. It always re-enables the barcode box and the
        /// link and, in finally, clears _checkUpdating. When e.Result is "1" and the user agrees,
        /// it saves the start arguments, launches the updater and ends the process at once.
        /// </summary>
        private void bwCheckNew_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                try
                {
                    ChangeLblMsg("");
                    txtBarCode.Enabled = true;
                    lblCheckUpdate.Enabled = true;

                    txtBarCode.Focus();

                    //e.Result==null就是没有更新程序。
                    if (e.Error != null)
                    {
                        // Exceptions thrown in DoWork arrive here as e.Error instead of crashing
                        // the worker.
                        GLog.WUpdateLog("检查更新时出错：" + MU.GED(e.Error));
                        MessageBox.Show("检查更新时出错：" + e.Error.Message);
                        return;
                    }

                    // Anything other than "1" covers every path where no package was downloaded,
                    // including the user declining in DoWork.
                    if (e.Result == null || e.Result.ToString() != "1")
                    {
                        ChangeLblMsg("无新版本！");
                        GLog.WUpdateLog("无Result");
                        return;
                    }

                    DialogResult dlgrst = MU.ShowYNtop("升级包已下载完成，是否立即升级？");

                    if (dlgrst == DialogResult.No)
                    {
                        return;
                    }

                    if (File.Exists(GParam._clientZipFullName))
                    {
                        if (!File.Exists(GParam._updaterExeFullName))
                        {
                            GLog.WUpdateLog("缺少：" + GParam._updaterExeFullName);
                            ChangeLblMsg("缺少：" + GParam._updaterExeFullName);
                            return;
                        }

                        ChangeLblMsg("准备升级主程序");
                        GLog.WUpdateLog("准备启动updater来升级主程序");

                        //需要把当前启动参数保存到相应路径下
                        string xmlcontent=string.Format("\r\n<{0}>\r\n    <StartArguments>{1}</StartArguments>\r\n</{0}>\r\n"
         , "cfg", GParam.argsStr);

                        // Saves the current command-line arguments inside a <cfg><StartArguments>
                        // element in RenriViaUpdater.xml, so they are available after the upgrade.
                        string flName = Path.Combine(Application.StartupPath, "RenriViaUpdater.xml");
                        File.WriteAllText(flName, xmlcontent);

                        // The updater starts with the startup folder as its working directory, so
                        // it runs in the folder where the zip was downloaded.
                        Process.Start(new ProcessStartInfo()
                        {
                            FileName = GParam._updaterExeFullName, //要执行的程序  
                            WorkingDirectory = Application.StartupPath,
                        });

                        // The mutex is released before Environment.Exit ends the process
                        // immediately; this path skips EnvExit, so no result file is written.
                        Program.RelMutex();
                        Environment.Exit(0);
                    }
                }
                catch (Exception ex)
                {
                    GLog.WUpdateLog("bwCheckNew_RunWorkerCompleted:" + ex.Message);
                }
            }
            finally
            {
                // Runs on every path, including early returns, so a later F6 or click can start a
                // new check.
                _checkUpdating = false;
            }
        }

        /// <summary>
        /// 加载历史订单记录
        /// </summary>
        private void LoadHistoryOrder()
        {
            // Loads only today's history file,
            // ZalreNoHistoryOrder\ZalreNoHistoryOrder_yyyy-MM-dd.txt, which holds a JSON array of
            // history_order. It binds the list to the grid newest first; a missing or blank file
            // leaves the grid's current data unchanged.
            try
            {
                List<history_order> hlist = new List<history_order>();

                string subDir = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ZalreNoHistoryOrder");
                if (!System.IO.Directory.Exists(subDir))
                {
                    Directory.CreateDirectory(subDir);
                }

                // The file name uses today's date, so orders from earlier days never appear in the
                // list.
                string fn = "ZalreNoHistoryOrder_"+DateTime.Now.ToString("yyyy-MM-dd")+".txt";
                string fFullName = Path.Combine(subDir, fn) ;

                if (File.Exists(fFullName))
                {
                    string fContent = string.Empty; 
                    using (FileStream fs = new FileStream(fFullName, FileMode.Open, FileAccess.Read)) 
                    {
                        using (StreamReader reader = new StreamReader(fs))
                        {
                            fContent = reader.ReadToEnd();
                        }
                    }

                    if (!string.IsNullOrEmpty(fContent) && !string.IsNullOrEmpty(fContent.Trim()))
                    {
                        try
                        {
                            hlist = JsonConvert.DeserializeObject<List<history_order>>(fContent);

                            // Bound through a DataTable; AutoGenerateColumns was turned off in
                            // FrmMain_Load, so only the four designer columns show, matched by
                            // DataPropertyName.
                            dgvMain.DataSource = hlist.ToDataTable();
                            dgvMain.Sort(dgvMain.Columns["col_order_time"], System.ComponentModel.ListSortDirection.Descending);
                        }
                        catch (Exception ex)
                        {
                            GLog.WLog("WriteLastQueryOrderIni exDes:" + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("LoadHistoryOrder ex:" + ex.Message);
            }
        }

        /// <summary>
        /// Click handler for the core check button; F3 and Enter on the check panel reach the same
        /// CheckOrder.
        /// </summary>
        private void btnCheckOrder_Click(object sender, EventArgs e)
        {
            CheckOrder();
        }
    }
}
