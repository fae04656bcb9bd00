namespace AuthmanLite
{
    /// <summary>
    /// An error that the page's AuthmanLite module reports.
    /// </summary>
    public class AMLError
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
