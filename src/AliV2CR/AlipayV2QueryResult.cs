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
        /// Property name matches the JSON key of the query reply; alipay_trade_query_response's
        /// shape is defined elsewhere.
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
}
