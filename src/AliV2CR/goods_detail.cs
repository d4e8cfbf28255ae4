namespace AliV2CR
{
    /// <summary>
    /// One goods line of an order, as read from ZalreNoGd.txt and sent with the pay request.
    /// </summary>
    public class goods_detail
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public int quantity { get; set; }
        public decimal price { get; set; }
    }
}
