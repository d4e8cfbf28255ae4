/*
 * Builds order numbers, prepares an outgoing request model and picks the wallet type from an auth
 * code. MakeModel joins six sensitive fields and passes them through RsaHelper. It then returns a
 * copy with those fields cleared and the results placed in request_data and version.
 */
using AliV2CR;
using PrivaTro;
using System;
using System.Text;

namespace ZalreNo
{
    public class ZalreNoUtil
    {
        // One generator for all calls, so numbers made within the same clock tick still differ.
        private static readonly Random rdm = new Random();

        //2014-1-2 16:28:43 生成out_trade_no
        //思迅支付标识(ZalreNoId后8位)+年月日时分秒+随机数
        public static string MakeOutTradeNo(string zalreNoId)
        {
            // Keeps only the last 8 characters, and uses shorter ids whole. Example: "ABCDEFGHIJ"
            // becomes "CDEFGHIJ"; adding 12 date-time digits and 3 random digits gives 23
            // characters.
            if (zalreNoId.Length > 8)
            {
                zalreNoId = zalreNoId.Substring(zalreNoId.Length - 8, 8);
            }

            string dtStr = DateTime.Now.ToString("yyMMddHHmmss");
            string rdomNo = string.Empty;

            for (int i = 1; i <= GParam._randomNoLen; i++)
            {
                rdomNo += rdm.Next(10);
            }
            return zalreNoId + dtStr + rdomNo;
        }

        public static ZalreNoInfo MakeModel(ZalreNoInfo payinfo)
        {
            ZalreNoInfo retModel = payinfo.ShallowCopy();
            StringBuilder libversion = new StringBuilder(2000);
            string splitstr = "[sp]";
            // Fields are joined with the [sp] marker; null text fields become empty and null
            // amounts become "0".
            string tobuffer = payinfo.evmetor_pay_id + splitstr + (payinfo.auth_code ?? "") + splitstr + (payinfo.out_trade_no ?? "") + splitstr + (payinfo.trade_no ?? "") + splitstr + (payinfo.total_amount ?? "0") + splitstr + (payinfo.refund_amount ?? "0");
            RsaHelper.LibVersion(libversion, 2000);
            retModel.version = libversion.ToString();
            // The same builder is passed again, and whatever it holds after this call is what
            // request_data receives.
            RsaHelper.RsaEncrypt(tobuffer, libversion, 2000);
            retModel.request_data = libversion.ToString();
            retModel.evmetor_pay_id = null;
            retModel.auth_code = null;
            retModel.out_trade_no = null;
            retModel.trade_no = null;
            retModel.total_amount = null;
            retModel.refund_amount = null;
            return retModel;
        }

        public static string MobilePayWay(string auth_code) 
        {
            // Codes starting with 1 map to WX and codes starting with 2 or 3 map to ALI. Anything
            // else, including an empty string, also falls back to ALI.
            if (auth_code.StartsWith("1"))
            {
                return EvmetorMobilePayWay.WX.ToString() ;
            }

            if (auth_code.StartsWith("2") || auth_code.StartsWith("3"))
            {
                return EvmetorMobilePayWay.ALI.ToString();
            }

            return EvmetorMobilePayWay.ALI.ToString();
        }
}//class end
}
