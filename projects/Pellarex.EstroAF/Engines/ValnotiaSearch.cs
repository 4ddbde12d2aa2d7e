/*
 * Wraps two JSON REST calls: CreateToken posts RagioneSociale, PartitaIVA and Email to obtain a
 * token, and Search posts that Token with PartitaIVA and RicercaPartitaIVA to fetch a
 * ValnotiaSearchDataResult. Each call validates its input, builds a fresh HttpClient and blocks on
 * the response. ThrowRestExceptionIfNeeded then turns non-success statuses into exceptions before
 * the body is deserialized. The classes below are the request and response shapes.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Pellarex.EstroAF.Engines
{
    public class ValnotiaSearchProxy
    {
        public ValnotiaSearchCreateTokenResult CreateToken(ValnotiaSearchCreateTokenInput input)
        {
            // The checks run before any network call, so bad input fails with
            // ArgumentNullException or ArgumentException without sending a request.
            if (input == null) throw new ArgumentNullException("input");
            if (string.IsNullOrEmpty(input.RagioneSociale)) throw new ArgumentException("Indicare RagioneSociale");
            if (string.IsNullOrEmpty(input.PartitaIVA)) throw new ArgumentException("Indicare PartitaIVA");
            if (string.IsNullOrEmpty(input.Email)) throw new ArgumentException("Indicare Email");

            var client = this.GetHttpClient();

            var request = Pellarex.EstroAF.Core.HttpClientHelper.CreateJsonContent(input, null);
            // The relative path resolves against the client's BaseAddress. .Result blocks the
            // calling thread until the response arrives or the timeout ends.
            var response = client.PostAsync("api/zs-ra-auth", request).Result;
            // This must run before deserializing, so an error body is never read as a result.
            this.ThrowRestExceptionIfNeeded(response);
            return Pellarex.EstroAF.Core.HttpClientHelper.Get<ValnotiaSearchCreateTokenResult>(response);
        }

        public ValnotiaSearchResult Search(ValnotiaSearchInput input)
        {
            if (input == null) throw new ArgumentNullException("input");
            if (string.IsNullOrEmpty(input.Token)) throw new ArgumentException("Indicare CodiceAutorizzazione");
            if (string.IsNullOrEmpty(input.PartitaIVA)) throw new ArgumentException("Indicare PartitaIvaRichiedente");
            if (string.IsNullOrEmpty(input.RicercaPartitaIVA)) throw new ArgumentException("Indicare PartitaIvaDaCercare");

            var client = this.GetHttpClient();
            var request = Pellarex.EstroAF.Core.HttpClientHelper.CreateJsonContent(input, null);
            // Same flow as CreateToken, against the search endpoint.
            var response = client.PostAsync("api/zs-ra", request).Result;
            this.ThrowRestExceptionIfNeeded(response);
            return Pellarex.EstroAF.Core.HttpClientHelper.Get<ValnotiaSearchResult>(response);
        }

        private HttpClient GetHttpClient()
        {
            // A new client is created per call, with a 30-second timeout and a fixed custom header
            // on every request.
            return new HttpClient()
            {
                Timeout = TimeSpan.FromMilliseconds(30000),
                BaseAddress = new Uri(this.GetServerUrl()),
                DefaultRequestHeaders =
                {
                  { "X-VISION-ZCHSRC", "VISION" }
                }
            };
        }

        private string GetServerUrl()
        {
            return "https://registry-gateway.example/";
        }

        private void ThrowRestExceptionIfNeeded(HttpResponseMessage response)
        {
            // The exception is prepared up front so each branch can throw it with the status code
            // and, when known, the request method and URI in its Data.
            var ex = new Exception("REST StatusCode: " + response.StatusCode);
            if (response.RequestMessage != null)
            {
                ex.Data.Add("Method", response.RequestMessage.Method.Method);
                if (response.RequestMessage.RequestUri != null) ex.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
            }

            // Unauthorized is thrown without reading the body.
            if (response.StatusCode == HttpStatusCode.Unauthorized) throw ex;

            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                //dobbiamo leggere il messaggio di errore "puntuale" dal content
                string content = response.Content.ReadAsStringAsync().Result;
                ex.Data.Add("response", content);
                throw ex;
            }

            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // Server errors throw a new exception whose message is the response content,
                // keeping the status details as the inner exception.
                throw new Exception(Pellarex.EstroAF.Core.HttpClientHelper.GetResponseContent(response), ex);
            }

            // Only 200 and 202 return normally; for example, 204 or 404 throws the prepared
            // exception.
            if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Accepted)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Serialized as the JSON body of CreateToken; all three values are required.
    /// </summary>
    public class ValnotiaSearchCreateTokenInput
    {
        public string RagioneSociale { get; set; }

        public string PartitaIVA { get; set; }

        public string Email { get; set; }
    }

    /// <summary>
    /// Read from the CreateToken response; Token feeds ValnotiaSearchInput.Token.
    /// </summary>
    public class ValnotiaSearchCreateTokenResult
    {
        public bool Success { get; set; }

        public string Token { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Serialized as the JSON body of Search; all three values are required.
    /// </summary>
    public class ValnotiaSearchInput
    {
        public string Token { get; set; }

        public string PartitaIVA { get; set; }

        public string RicercaPartitaIVA { get; set; }
    }

    /// <summary>
    /// Read from the Search response; Result carries the found record.
    /// </summary>
    public class ValnotiaSearchResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public ValnotiaSearchDataResult Result { get; set; }
    }

    public class ValnotiaSearchDataResult
    {
        public string Indirizzo { get; set; }

        public string Cap { get; set; }

        public string RagioneSociale { get; set; }

        public string CodiceFiscale { get; set; }

        public string Regione { get; set; }

        public string Localita { get; set; }

        public string PartitaIVA { get; set; }

        public string Prov { get; set; }

        public string CRifNumber { get; set; }

        public string Pec { get; set; }

        public string StatoAttivita { get; set; }
    }
}
