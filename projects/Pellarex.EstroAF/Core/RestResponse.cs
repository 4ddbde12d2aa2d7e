/*
 * Holds an HTTP status code with the response body as text, as bytes, or both.
 */
namespace Pellarex.EstroAF.Core
{
public class RestResponse
{
    public System.Net.HttpStatusCode StatusCode { get; set; }
    public string Response { get; set; }
    public byte[] BinaryResponse { get; set; }
}
}
