using System.Reflection;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The service engines (202) as the application server's WSEngine creates them from their type name: the company start-up import and the electronic-invoice receipts.</summary>
    public class ServiziTests
    {
        /// <summary>A private step of an engine, called as the engine itself calls it.</summary>
        private static object Call(object engine, string method, params object[] args)
        {
            try
            {
                // The method is found by the runtime types of the arguments, so the
                // name-and-object GetDecimal and the JProperty one are told apart.
                return engine.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, System.Array.ConvertAll(args, a => a.GetType()), null).Invoke(engine, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrown so that a failing step surfaces its own exception rather than the
                // reflection wrapper.
                throw e.InnerException;
            }
        }

        [Fact]
        public void The_start_up_import_reads_a_json_number_with_a_fraction_as_it_is_and_italian_text_as_italian()
        {
            var engine = TypeHelper.CreateNonPublic("Pellarex.Servizi.StartUpAzienda, Pellarex.Business", null);
            var cespite = JObject.Parse("{\"CostoStorico\": 12.5, \"QuotaPersa\": \"1.234,56\"}");
            var riga = JObject.Parse("{\"Quantita\": 2.75}");

            Assert.Equal(12.5m, (decimal)Call(engine, "GetDecimal", "CostoStorico", cespite));
            // A JSON number is read as it is, 12.5; a text with Italian separators, "1.234,56", is
            // read as 1234.56.
            Assert.Equal(1234.56m, (decimal)Call(engine, "GetDecimal", "QuotaPersa", cespite));
            Assert.Equal(2.75m, (decimal)Call(engine, "GetDecimal", riga.Property("Quantita")));
        }

        [Fact]
        public void A_delivered_invoice_stays_sent_until_the_public_body_gives_its_outcome()
        {
            var engine = TypeHelper.CreateNonPublic("Pellarex.Servizi.TelematicoDigitale, Pellarex.Business", null);

            // A delivery receipt with no error code leaves the invoice sent; the same receipt with
            // code EC02 marks it refused.
            Assert.Equal((int)StatoDocumentoPA.Inviato, (int)Call(engine, "GetStatoDocumento", "RC", "", 2));
            Assert.Equal((int)StatoDocumentoPA.Rifiutato, (int)Call(engine, "GetStatoDocumento", "RC", "EC02", 2));
        }
    }
}
