/*
 * Defines the objects that the precreate reply's JSON is mapped onto. Class and property names
 * copy the JSON keys, including their lowercase underscores, so the keys bind by name.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;

namespace AliV2CR
{
    /// <summary>
    /// 创建订单的返回数据
    /// </summary>
    [Serializable]
    public class AlipayV2PrecreateResult
    {
        /// <summary>
        /// Holds the object under the reply's top-level key, and remains null if that key is
        /// absent.
        /// </summary>
        public alipay_trade_precreate_response alipay_trade_precreate_response { get; set; }
        public string sign { get; set; }

        /// <summary>
        /// Starts as true, so a reply counts as signature-valid until some caller sets it to false.
        /// </summary>
        private bool _checkSignSuccess = true;
        public bool CheckSignSuccess
        {
            get { return _checkSignSuccess; }
            set { _checkSignSuccess = value; }
        }
    }

    [Serializable]
    public class alipay_trade_precreate_response
    {
        /// <summary>
        /// These carry the reply's status and error details.
        /// </summary>
        public string code { get; set; }
        public string msg { get; set; }
        public string sub_code { get; set; }
        public string sub_msg { get; set; }

        /// <summary>
        /// 买家支付宝账号
        /// </summary>
        public string buyer_logon_id { get; set; }
        /// <summary>
        /// 买家实付金额，单位为元，两位小数。该金额代表该笔交易买家实际支付的金额，不包含商户折扣等金额
        /// </summary>
        public decimal buyer_pay_amount { get; set; }
        /// <summary>
        /// 交易中可给用户开具发票的金额
        /// </summary>
        public decimal invoice_amount { get; set; }
        /// <summary>
        /// 买家在支付宝的用户id
        /// </summary>
        public string open_id { get; set; }
        /// <summary>
        /// 商户订单号
        /// </summary>
        public string out_trade_no { get; set; }
        /// <summary>
        /// 积分支付的金额，单位为元，两位小数。该金额代表该笔交易中用户使用积分支付的金额，比如集分宝或者支付宝实际扣除的积分换算的金额
        /// </summary>
        public decimal point_amount { get; set; }
        /// <summary>
        /// 实收金额，单位为元，两位小数。该金额为本笔交易，商户账户能够实际收到的金额
        /// </summary>
        public decimal receipt_amount { get; set; }
        /// <summary>
        /// 交易的订单金额，单位为元，两位小数。该参数的值为支付时传入的total_amount
        /// </summary>
        public decimal total_amount { get; set; }
        /// <summary>
        /// 支付宝交易号
        /// </summary>
        public string trade_no { get; set; }

        /// <summary>
        /// Holds the text to render as the customer's QR code. It stays null when the reply carries
        /// none.
        /// </summary>
        public string qr_code { get; set; }
    }


}
