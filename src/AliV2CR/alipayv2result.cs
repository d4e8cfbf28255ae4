/*
 * Data classes shaped like the responses of the Alipay trade pay and cancel calls. Each wrapper
 * holds the response object, the sign string and a sign-check flag, and the pay response carries
 * codes, messages, the trade number and amounts.
 */
using System;

namespace AliV2CR
{
    public class AlipayV2PayResult
    {
        public alipay_trade_pay_response alipay_trade_pay_response { get; set; }
        public string sign { get; set; }

        /// <summary>
        /// Starts as true, so a result counts as verified unless something sets it to false.
        /// </summary>
        private bool _checkSignSuccess = true;
        /// <summary>
        /// 2015-8-12 09:45:52---签名验证是否成功
        /// </summary>
        public bool CheckSignSuccess 
        {
            get { return _checkSignSuccess; }
            set { _checkSignSuccess = value; }        
        }
    }

    [Serializable]
    public class AlipayV2CancelResult
    {
        public alipay_trade_cancel_response alipay_trade_cancel_response { get; set; }
        public string sign { get; set; }

        private bool _checkSignSuccess = true;
        /// <summary>
        /// 2015-8-12 09:45:52---签名验证是否成功
        /// </summary>
        public bool CheckSignSuccess
        {
            get { return _checkSignSuccess; }
            set { _checkSignSuccess = value; }
        }
    }

    public class alipay_trade_pay_response
    {
        public string code { get; set; }
        public string msg { get; set; }
        public string sub_code { get; set; }
        public string sub_msg { get; set; }
        public string trade_no { get; set; }
        /// <summary>
        /// The amounts are decimal rather than nullable, so an absent amount stays 0.
        /// </summary>
        public decimal receipt_amount { get; set; }
        public decimal buyer_pay_amount { get; set; }
    }

    [Serializable]
    public class alipay_trade_cancel_response
    {
    }
}
