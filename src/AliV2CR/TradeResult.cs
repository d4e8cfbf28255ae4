namespace AliV2CR
{
    /// <summary>
    /// The trade state a finished payment dialog reports.
    /// </summary>
    public static class TradeResult
    {
        public const alipayv2_trade_state AlipaySuccess = alipayv2_trade_state.TRADE_SUCCESS;
    }
}
