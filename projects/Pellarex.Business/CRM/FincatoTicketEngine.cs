/*
 * Prints tickets as a report and prepares the e-mail that goes with them. GetHeaderSelection turns
 * each active filter into a header line. These filters are the ticket number range, the customer
 * and the start-date range. GetFillMailProvider fills the {NumeroDocumento} and {DataDocumento}
 * substitutions from the provider's InfoDocumento, falling back to empty strings when it is null.
 */
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Analitica;



namespace Pellarex.CRM
{
    public class FincatoTicketEngine : InvioMailBaseReportEngine
    {
        protected FincatoTicketEngine(string itemName) : base(itemName)
        {

        }

        protected FincatoTicketEntity Entity => mEntity as FincatoTicketEntity;

        /// <summary>
        /// Returns the formulas built by the base engine.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            var parameters = base.GetFormulas();

            //recupero la configurazione parametri azienda
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            return parameters;
        }
                
        protected override IFillMailProvider GetFillMailProvider()
        {
            PelderoMailProvider provider = new PelderoMailProvider();
            //fill common values
            FillInternalMailProvider(provider);            
            
            return provider;
        }

        /// <summary>
        /// InfoDocumento is not assigned here, so the substitutions depend on what
        /// InitInvioMailProvider sets.
        /// </summary>
        protected virtual void FillInternalMailProvider(PelderoMailProvider mailProvider)
        {            
            //fill common values
            InitInvioMailProvider(mailProvider);

            //parametri aggiuntivi
            mailProvider.AlbeTor = AlbeTor;

            //sostituzioni base
            mailProvider.SubstituteList.Add("{NumeroDocumento}", mailProvider.InfoDocumento == null ? string.Empty : mailProvider.InfoDocumento.NumeroDocumento);            
            // Same fixed dd/MM/yyyy date format as the contract engine.
            mailProvider.SubstituteList.Add("{DataDocumento}", mailProvider.InfoDocumento == null ? string.Empty : mailProvider.InfoDocumento.DataDocumento.ToString("dd/MM/yyyy"));
        }        

        /// <summary>
        /// Appends one line per filter only when it is set: numbers and the customer id must be
        /// positive, and dates must not be the null date according to DBHelper.IsNullDate.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            var result = base.GetHeaderSelection();

            // Example: DaNumeroTicket = 15 adds "Da Numero Ticket:{0}" with value "15".
            if (Entity.DaNumeroTicket > 0)
            {
                result.Add(new TextItem("Da Numero Ticket:{0}", -1, Entity.DaNumeroTicket.ToString()));
            }

            if (Entity.ANumeroTicket > 0)
            {
                result.Add(new TextItem("A Numero Ticket:{0}", -1, Entity.ANumeroTicket.ToString()));
            }

            if (Entity.IdAnagrafica > 0)
            {
                // Looks up the customer by id to show its RagioneSociale instead of the raw
                // number.
                var anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                result.Add(new TextItem("Utente: {0}", -1, anagrafica.RagioneSociale));
            }

            if (!DBHelper.IsNullDate(Entity.DaDataTicket))
            {
                result.Add(new TextItem("Da Data Inizio:{0}", -1, Entity.DaDataTicket.ToShortDateString()));
            }

            if (!DBHelper.IsNullDate(Entity.ADataTicket))
            {
                result.Add(new TextItem("A Data Inizio:{0}", -1, Entity.ADataTicket.ToShortDateString()));
            }

            return result;
        }        
    }
}
