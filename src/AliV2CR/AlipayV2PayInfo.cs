/*
 * A plain mutable holder for a payment request's fields, all of them string auto-properties except
 * a goods list and two integer flags. It has no validation or defaults beyond the language's own,
 * so unset strings stay null. ShallowCopy lets a caller duplicate a filled-in instance and then
 * change a few fields.
 */
using System.Collections.Generic;

namespace AliV2CR
{
    public class AlipayV2PayInfo
    {

        public string out_trade_no { get; set; }
        public string auth_code { get; set; }
        public string total_amount { get; set; }
        public string subject { get; set; }

        public string app_id { get; set; }
        public string store_id { get; set; }
        public string seller_id { get; set; }
        public string terminal_id { get; set; }

        public string discountable_amount { get; set; }
        public string undiscountable_amount { get; set; }

        public string trade_no { get; set; }
        public string privite_key_str { get; set; }
        public string privite_key_str_p2 { get; set; }
        public string alipay_publick_key_str { get; set; }
        public string alipay_publick_key_str_p2 { get; set; }

        public string version { get; set; }
        public string request_data { get; set; }
        public string server_ip { get; set; }
        public string app_name { get; set; }
        public string softdog_id { get; set; }

        public string sell_way { get; set; }

        public string flow_no { get; set; }
        public string branch_no { get; set; }

        public string refund_amount { get; set; }
        public string out_request_no { get; set; }
        public string alipay_store_id { get; set; }
        public string operator_id { get; set; }

        /*PRO*/
        public string body { get; set; }
        /// <summary>
        /// The property has the same name as its type, so C# resolves each use of goods_detail here
        /// as either the type or the member, depending on context.
        /// </summary>
        public List<goods_detail> goods_detail { get; set; }
        public string time_expire { get; set; }

        /// <summary>
        /// These are ints, not bools, so they start at 0 and can hold any integer.
        /// </summary>
        public int is_isv_auth { get; set; }
        public int use_sandbox { get; set; }
        public string app_auth_token { get; set; }

        /// <summary>
        /// Strings are immutable, so copies diverge safely once reassigned, but the goods_detail
        /// list is shared: adding an item through the copy also changes the original.
        /// </summary>
        public AlipayV2PayInfo ShallowCopy()
        {
            return (AlipayV2PayInfo)this.MemberwiseClone();
        }
    }
}
