using Newtonsoft.Json;
using System;
using System.Security.Cryptography;

namespace AliV2CR
{
    /// <summary>
    /// 查询订单返回
    /// </summary>
    [Serializable]
    public class AlipayV2QueryResult
    {
        /// <summary>
        /// Property name matches the JSON key of the query reply.
        /// </summary>
        public alipay_trade_query_response alipay_trade_query_response { get; set; }
        public string sign { get; set; }

        /// <summary>
        /// Defaults to true, so a reply counts as verified until explicitly set false.
        /// </summary>
        private bool _checkSignSuccess = true;
        public bool CheckSignSuccess
        {
            get { return _checkSignSuccess; }
            set { _checkSignSuccess = value; }
        }
    }

    /// <summary>
    /// Class name mirrors the JSON key of the query reply.
    /// </summary>
    [Serializable]
    public class alipay_trade_query_response
    {
        public string code { get; set; }
        public string trade_status { get; set; }
        public string trade_no { get; set; }
        public decimal receipt_amount { get; set; }
        public decimal buyer_pay_amount { get; set; }
    }
}
