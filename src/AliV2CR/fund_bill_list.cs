/*
 * Holds one funding channel name and its amount, both kept as strings.
 */
namespace AliV2CR
{
    public class fund_bill_list
    {
        public string fund_channel { get; set; }
        public string amount { get; set; }
    }
}
