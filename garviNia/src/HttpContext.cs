namespace garviNia
{
    /// <summary>
    /// One request received by the HttpHost: its body, or for a GET its query string without '?'.
    /// </summary>
    public class HttpContext
    {
        public string HttpBody { get; set; }
    }
}
