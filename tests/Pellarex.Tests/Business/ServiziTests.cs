/*
 * Runs private steps of service engines created from their type strings, calling them through
 * Call. Each test feeds one step a hand-built input (JSON values, a receipt code, or an action's
 * parameters) and checks the value or WSResult it produces.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Servizi;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The service engines (202) as the application server's WSEngine creates them from their type name: the company start-up import, the electronic-invoice receipts and the online services' password update.</summary>
    public class ServiziTests
    {
        /// <summary>A private step of an engine, called as the engine itself calls it.</summary>
        private static object Call(object engine, string method, params object[] args)
        {
            try
            {
                // The method is matched by the runtime types of the arguments, so overloads such
                // as the two GetDecimal forms each resolve. No argument may be null, because its
                // type is read.
                return engine.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, System.Array.ConvertAll(args, a => a.GetType()), null).Invoke(engine, args);
            }
            catch (TargetInvocationException e)
            {
                // The engine's own exception is rethrown instead of the reflection wrapper.
                throw e.InnerException;
            }
        }

        [Fact]
        public void The_start_up_import_reads_a_json_number_with_a_fraction_as_it_is_and_italian_text_as_italian()
        {
            var engine = TypeHelper.CreateNonPublic("Pellarex.Servizi.StartUpAzienda, Pellarex.Business", null);
            var cespite = JObject.Parse("{\"CostoStorico\": 12.5, \"QuotaPersa\": \"1.234,56\"}");
            var riga = JObject.Parse("{\"Quantita\": 2.75}");

            // A JSON number is taken as it is, 12.5.
            Assert.Equal(12.5m, (decimal)Call(engine, "GetDecimal", "CostoStorico", cespite));
            // Text such as "1.234,56" is read with a dot for thousands and a comma for decimals,
            // giving 1234.56.
            Assert.Equal(1234.56m, (decimal)Call(engine, "GetDecimal", "QuotaPersa", cespite));
            // The overload taking a JProperty reads 2.75 as well.
            Assert.Equal(2.75m, (decimal)Call(engine, "GetDecimal", riga.Property("Quantita")));
        }

        [Fact]
        public void A_delivered_invoice_stays_sent_until_the_public_body_gives_its_outcome()
        {
            var engine = TypeHelper.CreateNonPublic("Pellarex.Servizi.TelematicoDigitale, Pellarex.Business", null);

            // A delivery receipt with no error code leaves the document sent. With the error code,
            // it becomes refused.
            Assert.Equal((int)StatoDocumentoPA.Inviato, (int)Call(engine, "GetStatoDocumento", "RC", "", 2));
            Assert.Equal((int)StatoDocumentoPA.Rifiutato, (int)Call(engine, "GetStatoDocumento", "RC", "EC02", 2));
        }

        // The online services send back the statement GenerateNewPassword gave them; one on another table is not run.
        [Fact]
        public void A_password_update_for_a_table_other_than_the_agents_or_contacts_is_answered_with_a_message()
        {
            using (new ServerUserContext("mario"))
            {
                var engine = (IWSCustomEngine)TypeHelper.CreateNonPublic("Pellarex.Servizi.ServiziOnline, Pellarex.Business", null);
                var parameters = new DataParameters();
                parameters.Add("Action", DataType.Int, (int)RDPAction.SetUserPassword);
                parameters.Add("Pwd", DataType.String, "c2VjcmV0");
                parameters.Add("User", DataType.String, "mario@example.it");
                // The statement names no agents or contacts table, so it is not run.
                parameters.Add("SqlUpdate", DataType.String, "SELECT 1");

                WSResult result = engine.ExecuteAction(parameters);

                // The call still reports success, and the refusal travels as a message inside the
                // JSON.
                Assert.True(result.Success);
                Assert.Contains("password non aggiornata", result.JSonObject);
            }
        }
    }
}
