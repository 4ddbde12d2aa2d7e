/*
 * Carries an HTTP response's outcome as plain settable properties, with the raw body text kept
 * beside a parsed JSON array.
 */
using Newtonsoft.Json.Linq;
using System.Net;

namespace Pellarex.Servizi
{
	public class FluidaResult
	{
		public bool IsSuccessStatusCode { get; set; }
		public string Body { get; set; }
		public HttpStatusCode StatusCode { get; set; }
		public string ReasonPhrase { get; set; }
		/// <summary>
		/// Nothing here keeps this in step with Body.
		/// </summary>
		public JArray jArray { get; set; }
	}
}
