using System;

namespace ZalreNo
{
    /// <summary>
    /// One order of today's history file, listed for manual verification.
    /// </summary>
    public class history_order
    {
        public DateTime order_time { get; set; }
        public string out_trade_no { get; set; }
        public string flow_no { get; set; }
        public string total_amount { get; set; }
        public string pay_way { get; set; }
    }
}
