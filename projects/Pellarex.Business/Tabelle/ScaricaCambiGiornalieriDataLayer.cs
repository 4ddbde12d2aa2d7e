/*
 * Fills in missing daily exchange rates in STDFixing for one date. ScaricaCambi first reads the
 * currencies flagged for update that have no rate against the user's base currency on that date,
 * and stops with a message if there are none. It then downloads the day's rates through
 * ScaricaCambiAsync and inserts one STDFixing row, with an id from the STDFixing counter, for each
 * currency whose ISO code appears in the download. Currencies absent from the download are skipped
 * without a message.
 */
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Globalization;
using System.Runtime.ExceptionServices;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;

namespace Pellarex.Tabelle
{
    public class ScaricaCambiGiornalieriDataLayer : DataLayerBase
    {
        protected ScaricaCambiGiornalieriDataLayer(string itemName) : base(itemName)
        {
        }

        public void ScaricaCambi(DateTime dataFixing, ResultEntity result)
        {
            // leggo quali sono le divise da aggiornare
            var divise = GetValuteDaAggiornare(dataFixing);
            // Both early exits add a message with code -1 to the caller's result and return
            // without writing to STDFixing.
            if (divise.Count() == 0)
            {
                result.MessageList.Add(new MessageItem("Non esistono valute da aggiornare per la data indicata", -1));
                return;
            }

            CambiBancaItalia cambiBancaItalia = ScaricaCambiBancaItalia(dataFixing);

            if (cambiBancaItalia.rates.Count == 0)
            {
                result.MessageList.Add(new MessageItem("Non ci sono cambi per la data indicata", -1));
                return;
            }

            Decimal fixingDal = 0;
            NumberStyles cambiStyle = NumberStyles.Number;

            // percorro la lista
            foreach (var riga in divise)
            {
                // Matches on ISO code; if several downloaded rows share a code, the first one is
                // used.
                var rigaFixing = cambiBancaItalia.rates.FirstOrDefault(a => a.isoCode == riga.CodiceIso);
                
                if (rigaFixing != null)
                {
                    // leggo il numero da assegnare
                    int idSysCounters = GetNextCounter("STDFixing");

                    // Parses with the invariant culture, so a dot is the decimal separator
                    // whatever the user's culture is.
                    Decimal.TryParse(rigaFixing.avgRate, cambiStyle, CultureInfo.InvariantCulture, out fixingDal);

                    // inserisco i fixing su STDFixing
                    InserisciFixing(idSysCounters, dataFixing, riga.Divisa, fixingDal);
                }
            }
        }

        /// <summary>
        /// Hands the async download to ThreadPoolHelper.QueueUserWorkItem and blocks on an
        /// auto-reset event, giving the synchronous caller a plain return value. The finally block
        /// sets the event whether the download succeeds or throws, so the wait ends in both cases.
        /// A captured exception is rethrown through ExceptionDispatchInfo, which keeps its original
        /// stack trace.
        /// </summary>
        private CambiBancaItalia ScaricaCambiBancaItalia(DateTime dataFixing)
        {
            CambiBancaItalia cambiBancaItalia = new CambiBancaItalia();

            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
            Exception errore = null;

            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    ScaricaCambiAsync scaricaCambiAsync = new ScaricaCambiAsync();

                    cambiBancaItalia = await scaricaCambiAsync.GetAllAsync(dataFixing);
                }
                catch (Exception ex)
                {
                    errore = ex;
                }
                finally
                {
                    ewh.Set();
                }
            });

            ewh.WaitOne();

            if (errore != null)
                ExceptionDispatchInfo.Capture(errore).Throw();

            return cambiBancaItalia;
        }

        private void InserisciFixing(int idSysCounters, DateTime dataFixing, string divisa, decimal fixing)
        {
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            // Rounds to the company's PrecisioneCambio decimal places before the insert; for
            // example 1.084567 with precision 4 becomes 1.0846.
            fixing = Math.Round(fixing, (int)parametriAzienda.PrecisioneCambio);

            string cmdtext = @"INSERT INTO STDFixing (IdFixing, CodDivisa1, CodDivisa2, DataFixing, Fixing) 
                            VALUES (@id, @divisaBase, @valuta, @dataFixing, @fixing)";

            DataParameters par = new DataParameters();

            par.Add(new DataParameter("@id", DataType.Int, idSysCounters));
            // CodDivisa1 is the user's base currency and CodDivisa2 is the downloaded currency,
            // the same pairing that GetValuteDaAggiornare joins on.
            par.Add(new DataParameter("@divisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));
            par.Add(new DataParameter("@valuta", DataType.String, divisa));
            par.Add(new DataParameter("@dataFixing", DataType.Date, dataFixing));
            par.Add(new DataParameter("@fixing", DataType.Decimal, fixing));

            DataDBFactory.DBCreate().ExecuteCommand(cmdtext, par);
        }

        /// <summary>
        /// The left join with the IdFixing = 0 test keeps only currencies that have no row for the
        /// base currency on that date, so currencies already inserted are not selected again.
        /// Currencies not flagged with AggiornaCambio and TassoInverso, those with an empty ISO
        /// code, and EUR are excluded.
        /// </summary>
        private List<RigaValuta> GetValuteDaAggiornare(DateTime dataRiferimento)
        {
            // Data una data leggo le valute che non hanno un tasso corrispondente
            string cmdtext = @"	SELECT CodDivisa, CodiceIso 
	                        FROM STDDivise
	                        Left Join STDFixing ON STDDivise.CodDivisa = STDFixing.CodDivisa2  AND CodDivisa1 = @CodDivisa AND DataFixing = @DataFixing
	                        WHERE STDDivise.AggiornaCambio = 1 AND TassoInverso = 1 And IsNull(CodiceIso , '') <> '' And IsNull(CodiceIso , '') <> 'EUR' 
                                AND IsNull(STDFixing.IdFixing,0) = 0";

            var par = new DataParameters();
            par.Add(new DataParameter("@CodDivisa", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));
            par.Add(new DataParameter("@DataFixing", DataType.Date, dataRiferimento));

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaValuta>>(cmdtext, par);
        }

    }

    /// <summary>
    /// The Column attributes map the query's CodiceIso and CodDivisa columns onto these properties
    /// for ExecuteRead&lt;List&lt;RigaValuta&gt;&gt;.
    /// </summary>
    public class RigaValuta
    {
        [EstroAF.Column(Name = "CodiceIso")]
        public string CodiceIso { get; set; }
        [EstroAF.Column(Name = "CodDivisa")]
        public string Divisa { get; set; }
    }

}
