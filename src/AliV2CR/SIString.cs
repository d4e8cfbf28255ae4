using System;

namespace AliV2CR
{
    /// <summary>
    /// Lenient conversions of input text: what is no number or date gives the fallback.
    /// </summary>
    public static class SIString
    {
        public static int TryInt(string value, int fallback)
        {
            int result;
            return int.TryParse(value, out result) ? result : fallback;
        }

        public static decimal TryDec(string value)
        {
            decimal result;
            return decimal.TryParse(value, out result) ? result : 0;
        }

        public static DateTime TryDateTime(object value, DateTime fallback)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            return value != null && DateTime.TryParse(value.ToString(), out result) ? result : fallback;
        }
    }
}
