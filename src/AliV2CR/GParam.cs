/*
 * Holds process-wide static settings and shared per-transaction state, which the rest of the
 * program reads and writes directly without any locking. This covers ini and input file names,
 * update package names and paths, the server port and timeout, and fields such as qr_code and
 * trade_status that keep the latest results. Flags are kept as the strings "0" and "1". A small
 * extension turns a list of objects into a DataTable by reflecting over the element type's public
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace AliV2CR
{
    //2015-7-8 10:11:29
    public class GParam
    {
        //1`````属性成员
        public static string argsStr { get; set; }
        //2015-7-1 10:32:31
        public static string InputIniName = "RenriViaInput.ini";
        public static string ResultIniName = "RenriViaResult.ini";
        public static string IniSectionName = "ZalreNo";
        //2015-7-29 17:59:59---支付查询成功最后一次支付订单
        public static string ZalreNoLastQueryOrderIni = "ZalreNoLastQueryOrder.ini";
        //2015-7-1 10:32:31
        public static string InputIniFullName { get; set; }
        /// <summary>
        /// The full-name properties have no default and stay null until something assigns them.
        /// </summary>
        public static string ResultIniFullName { get; set; }
        //2015-7-29 17:59:39
        public static string ZalreNoLastQueryOrderIniFname { get; set; }

        //2015-8-2 13:55:25---随机码位数，默认为3---使用在生成out_trade_no
        public static int _randomNoLen = 3;
        /// <summary>
        /// Wraps the public field _randomNoLen, which MakeOutTradeNo reads directly, so setting
        /// either one changes how many random digits are appended to out_trade_no.
        /// </summary>
        public static int RandomNoLen 
        {
            get { return _randomNoLen; }
            set { _randomNoLen = value; }
        }

        public static int httpTimeOut = 28;

        private static string _gen_qrcode_img = "1";
        public static string gen_qrcode_img
        {
            get { return _gen_qrcode_img; }
            set { _gen_qrcode_img = value; }
        }

        //2`````输入/输出```````开始`````````````````````
        //2015-7-1 10:33:13
        public static string InputTXTName = "AliV2Input.txt";
        public static string InputTXTFullName { get; set; }
        public static string InputTXTcontent { get; set; }
        /// <summary>
        /// Separate from _zalreNoPort, so changing one does not change the other.
        /// </summary>
        public static string serverPort = "18111";
        //2015-7-8 10:15:53
        public static string _payWayName = "思迅支付";
        public static string _MainEscCfm = "0";
        //2015-7-8 18:43:23
        public static string InputXmlName = "AliV2Input.xml";
        public static string InputXmlFullName { get; set; }
        //___输入/输出```````结束`````````````````````

        public static PayClientOperType _curPayCliOperType = PayClientOperType.Common;

        //2016-4-26 17:28:35---标识，是否启用查询订单按钮
        //2016-4-29 10:34:26---默认不启用
        public static string EnableQueryOrderBtn = "0";

        public static string WindowMax = "0";

        public static string _zalreNoMainUrl = "";
        public static string _zalreNoPort = "18111";
        //2014-10-24 16:43:01
        public static string _client_app_code = "RenriVia";
        //2014-10-24 16:43:24
        public static string _clientZipName = "RenriVia.zip";
        /// <summary>
        /// Computed once during static initialization from Application.StartupPath and the name
        /// above. It gets that name because field initializers run in declaration order, so
        /// _clientZipName is already set. Reassigning _clientZipName later does not update this
        /// path.
        /// </summary>
        public static string _clientZipFullName = Path.Combine(Application.StartupPath, _clientZipName);

        public static string _updaterExeName = "RenriViaUpdater.exe";
        /// <summary>
        /// Uses the same pattern: built once at type initialization from the updater name declared
        /// just above.
        /// </summary>
        public static string _updaterExeFullName = Path.Combine(Application.StartupPath, _updaterExeName);

        public static string _updaterProcessName = "RenriViaUpdater";

        public static string _updaterZipName = "RenriViaupdater.zip";
        public static string _updaterZipFullName = Path.Combine(Application.StartupPath, _updaterZipName);
        public static string _updater_app_code = "renriVia_updater";
        public static string ver_api_url = "http://update.example:18110/Version/GetVer";

        //2015-7-23 15:56:07
        public static string goods_detail_encoding = "UTF-8";

        /// <summary>
        /// This and the result properties below are thin wrappers over private static fields with
        /// no checks, so each holds whatever the last caller stored, shared by all callers.
        /// </summary>
        private static string _qrcode_image_url;
        //2016-6-30 14:17:48---二维码图片地址
        public static string qrcode_image_url 
        {
            get { return _qrcode_image_url; }
            set { _qrcode_image_url = value; }
        }

        private static string _qr_code;//二维码字串
        public static string qr_code
        {
            get { return _qr_code; }
            set { _qr_code = value; }
        }

        private static int _interface_type;//接口类型
        public static int interface_type
        {
            get { return _interface_type; }
            set { _interface_type = value; }
        }

        private static string _trade_status;//支付状态
        public static string trade_status
        {
            get { return _trade_status; }
            set { _trade_status = value; }
        }

        //撤销失败信息
        private static string _cancel_err_msg;
        public static string cancel_err_msg
        {
            get { return _cancel_err_msg; }
            set { _cancel_err_msg = value; }
        }

        public static bool isLastOrderQuery = false;
    }

    //2016-6-30 17:50:05---扩展
    public static class DataTableExtensions
    {
        /// <summary>
        /// One column per public property of T, typed by PropertyType (a nullable one by its
        /// underlying type, with null as DBNull), in GetProperties order. An empty list gives
        /// columns with no rows.
        /// </summary>
        public static DataTable ToDataTable<T>(this List<T> list)
        {
            DataTable dt = new DataTable();

            // Keeps the properties in the same order the columns were added, so each row is filled
            // from the same list that defined the columns.
            List<PropertyInfo> pList = new List<System.Reflection.PropertyInfo>();

            Type type = typeof(T);
            // GetUnderlyingType returns null for a non-nullable type, so the ?? falls back to the
            // declared type; for example, an int? property gives an int column.
            Array.ForEach<PropertyInfo>(type.GetProperties(), p => { pList.Add(p); dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType); });

            foreach (var item in list)
            {
                DataRow dr = dt.NewRow();
                pList.ForEach(p => { dr[p.Name] = p.GetValue(item, null) ?? DBNull.Value; });
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
