namespace ZalreNo
{
    /// <summary>
    /// Version-check request.
    /// </summary>
    public class UpdateIn
    {
        public string app_code { get; set; }
    }
}
