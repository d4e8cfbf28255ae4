using System.Windows.Forms;

namespace AliV2CR
{
    /// <summary>
    /// 交易的结果状态
    /// </summary>
    public enum alipayv2_trade_state
    {
        //TRADE_SUCCESS，指交易成功
        //WAIT_BUYER_PAY指交易等买家付款
        //TRADE_CLOSED指未付款交易超时关闭，或支付完成后全额退款
        //TRADE_FINISHED指交易结束，不可退款
        TRADE_SUCCESS,
        /// <summary>
        /// No explicit values: TRADE_SUCCESS is 0 and this is 1; reordering changes stored numbers.
        /// </summary>
        WAIT_BUYER_PAY,
        TRADE_CLOSED,
        TRADE_FINISHED
    }

    /// <summary>
    /// 交易状态
    /// </summary>
    public enum ZalreNoTradeStatus
    {
        /// <summary>
        /// Explicit values are part of the contract; changing them changes numeric results seen by
        /// callers.
        /// </summary>
        TRADE_SUCCESS = 0,//成功
        TRADE_FAIL = 1,//失败
        WAIT_BUYER_PAY = 2,//等待用户支付，实际判断支付成功的情况下，和成功一样处理
        PROCESSING = 3,//处理中
    }

    /// <summary>
    /// 支付结果编码  目前给外部bat返回的事件
    /// </summary>
    public enum ZalreNoReturnCode
    {
        /// <summary>
        /// Numbers are returned to the external caller, so they must stay fixed.
        /// </summary>
        SUCCESS = 0,
        FAIL = 1,
        WAIT_BUYER_PAY = 2,//等待确认支付状态
    }

    public enum PayClientOperType
    {
        /// <summary>
        /// Values 0 and 1 are fixed explicitly; keep them stable.
        /// </summary>
        Common = 0,//统一弹窗去提示 用户去支付 && 轮询支付状态
        QueryOrder = 1,//只弹窗提示用户去支付，轮询
    }

    public enum MyTradeType
    {
        /// <summary>
        /// Member names are lowercase, so ToString yields lowercase text.
        /// </summary>
        pay,//支付
        refund,//退款
        payquery,//查单
        precreate //扫码状态查询跳转使用
    }

    /// <summary>
    /// 主动支付使用的二维码类型，支付宝还是微信支付
    /// </summary>
    public enum EvmetorMobilePayWay
    {
        ALI,
        WX
    }
    
}
