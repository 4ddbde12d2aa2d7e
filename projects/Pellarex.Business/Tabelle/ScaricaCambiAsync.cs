/*
 * Downloads the euro exchange rates for one reference date from the Bank of Italy daily rates REST
 * service and maps the JSON reply with Json.NET into CambiBancaItalia, which holds a results
 * header and one RigaCambiGiornalieri per currency.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pellarex.Tabelle
{
    public class ScaricaCambiAsync
    {
        /// <summary>
        /// A new HttpClient is created on each call and asks for JSON. A non-success status makes
        /// EnsureSuccessStatusCode throw HttpRequestException, which the catch rethrows unchanged,
        /// so no result is returned in that case.
        /// </summary>
        public async Task<CambiBancaItalia> GetAllAsync(DateTime dataFixing)
        {
            var client = new HttpClient();

            try
            {
                client.DefaultRequestHeaders.Add("Accept", "application/json");
                
                var stringaData = FormatDateToString(dataFixing);

                string uri = "https://tassidicambio.bancaditalia.it/terzevalute-wf-web/rest/v1.0/dailyRates?referenceDate=" + stringaData + "&currencyIsoCode=EUR";

                HttpResponseMessage response = await client.GetAsync(uri);

                response.EnsureSuccessStatusCode();

                var content = await response.Content.ReadAsStringAsync(); ;
                
                // avgRate stays text here; ScaricaCambiGiornalieriDataLayer parses it with the
                // invariant culture.
                CambiBancaItalia cambi = JsonConvert.DeserializeObject<CambiBancaItalia>(content);

                response.Dispose();

                return cambi;
            }
            catch (HttpRequestException)
            {
                throw;
            }

        }

        /// <summary>
        /// Pads the day and month to two digits to build the year-month-day form used in the query
        /// string; for example 5 March gives -03-05 after the year.
        /// </summary>
        private string FormatDateToString(DateTime data)
        {
            // Es: 2021-09-01
            var giorno = data.Day.ToString().Length == 2 ? data.Day.ToString() : "0" + data.Day.ToString();
            var mese = data.Month.ToString().Length == 2 ? data.Month.ToString() : "0" + data.Month.ToString();

            return data.Year.ToString() + "-" + mese + "-" + giorno;
        }
    }

    /// <summary>
    /// Property names match the JSON field names so Json.NET can bind them by name; rates and dates
    /// are kept as strings.
    /// </summary>
    public class RigaCambiGiornalieri
    {
        public string country { get; set; }
        public string currency { get; set; }
        public string isoCode { get; set; }
        public string uicCode { get; set; }
        public string avgRate { get; set; }
        public string exchangeConvention { get; set; }
        public string exchangeConventionCode { get; set; }
        public string referenceDate { get; set; }
    }

    public class CambioIntestazione
    {
        public int totalRecords { get; set; }
        public string timezoneReference { get; set; }
    }

    public class CambiBancaItalia
    {
        public CambioIntestazione resultsInfo { get; set; }
        public List<RigaCambiGiornalieri> rates { get; set; }
    }
}
