using System;

namespace PrivaTro
{
    /// <summary>
    /// The pay server's reply to a pay, query or refund request.
    /// </summary>
    [Serializable]
    public class ZalreNoRetInfo
    {
        public string code { get; set; }
        public string msg { get; set; }
        public string trade_no { get; set; }
        public string total_amount { get; set; }
        public string pay_way { get; set; }
        public string trade_status { get; set; }
        public string evmetor_pay_channel { get; set; }
    }
}
