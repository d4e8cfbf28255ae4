/*
 * Serializable request model carrying the fields a payment call may need. These include
 * identifiers, amounts, the auth code, order and refund numbers, terminal and store details, a
 * goods list and version data. A few properties start with defaults instead of null. ShallowCopy
 * lets callers build a modified request without changing the original's fields.
 */
using AliV2CR;
using System;
using System.Collections.Generic;

namespace PrivaTro
{
    [Serializable]
    //2015-2-4 13:20:28---思迅支付类
    public class ZalreNoInfo
    {
        //2015-1-5 13:50:41---思迅支付标识
        public string evmetor_pay_id { get; set; }
        //2015-1-5 13:50:46---思迅支付门店标识
        public string evmetor_pay_store_id { get; set; }
        //2015-1-8 09:30:37---加密key
        public string md5key { get; set; }        
        //2014-11-4 09:40:45---总金额
        public string total_amount { get; set; }
        //2014-11-4 09:40:49---退款金额
        public string refund_amount { get; set; }

        /// <summary>
        /// Starts as empty rather than null, as do out_trade_no and out_request_no below; is_reg
        /// starts as "1".
        /// </summary>
        private string _notify_url = "";
        //2014-12-13 17:53:29
        public string notify_url
        {
            get { return _notify_url; }
            set { _notify_url = value; }
        }
        //2015-1-13 09:08:01
        private string _order_no = string.Empty;
        /// <summary>
        /// Backed by _order_no, and out_request_no by _refund_no, so the field names and property
        /// names differ.
        /// </summary>
        public string out_trade_no
        {
            get { return _order_no; }
            set { _order_no = value; }
        }

        public string trade_no { get; set; }
        public string auth_code { get; set; }
        public string note { get; set; }

        private string _refund_no = string.Empty;
        public string out_request_no
        {
            get { return _refund_no; }
            set { _refund_no = value; }
        }

        public string trade_name { get; set; } 
        public string sub_mer { get; set; }
        public string term_no { get; set; }
        public string trade_describle { get; set; } 
        public string extra_info { get; set; } 

        private string _expire = "121";
        /// <summary>
        /// 2015-1-29 12:13:45---系统订单超时时间（单位：分钟）,(微信最大时间限制为120)
        /// </summary>
        public string expire
        {
            get { return _expire; }
            set { _expire = value; }
        }

        public string discountable_amount { get; set; } 
        public string undiscountable_amount { get; set; } 
        public string device_info { get; set; } 
        public string OrgTradeTime { get; set; }
        public string pay_way { get; set; }
        public string MerCode { get; set; }
        public string Account { get; set; }
        public string ali_chanel { get; set; }
        public string wx_chanel { get; set; }
        public string ips_key { get; set; }
        public string order_title { get; set; }
        public List<goods_detail> goods_detail { get; set; }
        public string app_name { get; set; }
        public string softdog_id { get; set; }
        public string version { get; set; }
        public string request_data { get; set; }
        public string branch_no { get; set; }
        public string app_ver { get; set; }
        public string payc_ver { get; set; }

        private string _is_reg = "1";
        public string is_reg 
        {
            get { return _is_reg; }
            set { _is_reg = value; }
        }

        public string spbill_create_ip { get; set; }
        public string server_ip { get; set; }  
        public string flow_no { get; set; }

        /// <summary>
        /// MemberwiseClone copies each field as it is, so the copy shares the same goods_detail
        /// list. Setting a string property on the copy leaves the original unchanged, which
        /// MakeModel relies on when it clears fields of its copy.
        /// </summary>
        public ZalreNoInfo ShallowCopy()
        {
            return (ZalreNoInfo)this.MemberwiseClone();
        }
    }
}
