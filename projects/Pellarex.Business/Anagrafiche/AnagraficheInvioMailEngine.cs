/*
 * Builds the grid of e-mail template assignments for one customer, supplier or lead. It combines
 * the rows already saved with one suggested row for each template and each known address not yet
 * saved. Read loads the templates, then, when ReadData is set, runs one SQL read for the saved
 * rows and one per address source. Each source query subtracts the saved rows with EXCEPT.
 * PreparaSqlEccezioni and GetTablename supply the shared SQL for the saved rows and switch between
 * the CRM tables for leads and the STD tables otherwise. Create1N finally hands templates and rows
 * to the entity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class AnagraficheInvioMailEngine : ModalEngineBase
    {
        protected AnagraficheInvioMailEngine(string itemName)
            : base(itemName) { }

        protected AnagraficheInvioMailEntity Entity
        {
            get { return mEntity as AnagraficheInvioMailEntity; }
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// The template list is always loaded, even when ReadData is false and the row list stays
        /// empty.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            var anagraficheInvioMailParam = (AnagraficheInvioMailParam)param;

            DataDB pdb = DataDBFactory.DBCreate();

            // All templates whose ItemName is not "Root" are offered, ordered by item and template
            // name.
            var templateEntityList = pdb.ExecuteRead<List<ModelliInvioMail>>("SELECT * FROM SysMailTemplate WHERE ItemName <> @ItemName ORDER BY ItemName, TemplateName", new DataParameter("ItemName", DataType.String, "Root"));
            List<RigaAnagraficheInvioMail> rigaAnagraficheEntityList = null;
            // All queries below share the single @IdAnagrafica parameter in dpAnagrafica. They all
            // read the same record.
            if (anagraficheInvioMailParam.ReadData)
            {
                var dpAnagrafica = new DataParameter("IdAnagrafica", DataType.Decimal, anagraficheInvioMailParam.IdAnagrafica);
                // The saved rows, with their IdRiga and TipoInvioMail, seed the result list.
                var sb = PreparaSqlEccezioni(anagraficheInvioMailParam, false);
                rigaAnagraficheEntityList = pdb.ExecuteRead<List<RigaAnagraficheInvioMail>>(sb.ToString(), dpAnagrafica);

                // The same saved-row query without IdRiga and TipoInvioMail, so that its eight
                // columns line up in order with the candidate queries for EXCEPT.
                var sbEcc = PreparaSqlEccezioni(anagraficheInvioMailParam, true);


                // TipoIndirizzo 1 is the record's main e-mail. The record is paired with every
                // template through the CROSS JOIN, and blank addresses are skipped. Each pair
                // already saved is removed by EXCEPT. For example, an address with three
                // templates, one of them already saved, adds two candidates.
                sb = new StringBuilder();
                sb.Append("SELECT ");
                sb.Append(" IdAnagrafica = A.IdAnagrafica, ");
                sb.Append(" IdTemplate = MT.IdTemplate, ");
                sb.Append(" TipoIndirizzo = 1, ");
                sb.Append(" TipoRiferimento = NULL, ");
                sb.Append(" Descrizione = NULL, ");
                sb.Append(" IdRiferimento = 0, ");
                sb.Append(" IdIndirizzo = 0, ");
                sb.Append(" EMail = A.E_mail ");
                sb.AppendFormat("FROM {0} A ", anagraficheInvioMailParam.TipoAnagrafica == TipoAnagrafica.Lead ? "CRMAnagrafiche" : "STDAnagrafiche");
                sb.Append(" CROSS JOIN SysMailTemplate MT ");
                sb.Append("WHERE IdAnagrafica = @IdAnagrafica ");
                sb.Append(" AND ISNULL(A.E_Mail, '') <> '' ");
                // EXCEPT treats two NULLs as equal and returns distinct rows. This lets the NULL
                // TipoRiferimento and Descrizione of these candidates match saved rows whose joins
                // found nothing.
                sb.Append("EXCEPT ");
                sb.Append(sbEcc.ToString());
                var rigaListAnagr = pdb.ExecuteRead<List<RigaAnagraficheInvioMail>>(sb.ToString(), dpAnagrafica);
                rigaAnagraficheEntityList.AddRange(rigaListAnagr);

                // TipoIndirizzo 2 reads the e-mails of the record's addresses in STDAnagIndirizzi.
                // Leads have no such query, so they get no type 2 candidates.
                if (anagraficheInvioMailParam.TipoAnagrafica != TipoAnagrafica.Lead)
                {
                    sb = new StringBuilder();
                    sb.Append("SELECT ");
                    sb.Append("IdAnagrafica = AI.IdAnagrafica,  ");
                    sb.Append("IdTemplate = MT.IdTemplate, ");
                    sb.Append("TipoIndirizzo = 2, ");
                    sb.Append("TipoRiferimento = NULL, ");
                    sb.Append("Descrizione = NULL, ");
                    sb.Append("IdRiferimento = 0, ");
                    sb.Append("IdIndirizzo = AI.IdIndirizzo, ");
                    sb.Append("EMail = AI.E_mail ");
                    sb.Append("FROM STDAnagIndirizzi AI ");
                    sb.Append("CROSS JOIN SysMailTemplate MT ");
                    sb.Append("WHERE IdAnagrafica = @IdAnagrafica ");
                    sb.Append("AND ISNULL(AI.E_Mail, '') <> '' ");
                    sb.Append("EXCEPT ");
                    sb.Append(sbEcc.ToString());
                    var rigaListInd = pdb.ExecuteRead<List<RigaAnagraficheInvioMail>>(sb.ToString(), dpAnagrafica);
                    rigaAnagraficheEntityList.AddRange(rigaListInd);
                }

                // TipoIndirizzo 3 reads the reference contacts' Mail with its reference-type
                // description. The LEFT JOIN keeps contacts whose type has no STDTipiRiferimenti
                // row.
                sb = new StringBuilder();
                sb.Append("SELECT ");
                sb.Append(" IdAnagrafica = AR.IdAnagrafica, ");
                sb.Append(" IdTemplate = MT.IdTemplate, ");
                sb.Append(" TipoIndirizzo = 3, ");
                sb.Append(" TipoRiferimento = AR.TipoRiferimento, ");
                sb.Append(" Descrizione = TR.Descrizione, ");
                sb.Append(" IdRiferimento = AR.IdRiferimento, ");
                sb.Append(" IdIndirizzo = 0, ");
                sb.Append(" EMail = AR.Mail ");
                sb.AppendFormat("FROM {0} AR ", anagraficheInvioMailParam.TipoAnagrafica == TipoAnagrafica.Lead ? "CRMAnagRiferimenti" : "STDAnagRiferimenti");
                sb.Append(" LEFT JOIN STDTipiRiferimenti TR ");
                sb.Append("  ON AR.TipoRiferimento = TR.TipoRiferimento ");
                sb.Append(" CROSS JOIN SysMailTemplate MT ");
                sb.Append("WHERE AR.IdAnagrafica = @IdAnagrafica ");
                sb.Append(" AND ISNULL(AR.Mail, '') <> '' ");
                sb.Append("EXCEPT ");
                sb.Append(sbEcc.ToString());
                var rigaListRif = pdb.ExecuteRead<List<RigaAnagraficheInvioMail>>(sb.ToString(), dpAnagrafica);
                rigaAnagraficheEntityList.AddRange(rigaListRif);

                // TipoIndirizzo 4 offers the record's certified (PEC) address from E_mailPec.
                sb = new StringBuilder();
                sb.Append("SELECT ");
                sb.Append(" IdAnagrafica = A.IdAnagrafica, ");
                sb.Append(" IdTemplate = MT.IdTemplate, ");
                sb.Append(" TipoIndirizzo = 4, ");
                sb.Append(" TipoRiferimento = NULL, ");
                sb.Append(" Descrizione = NULL, ");
                sb.Append(" IdRiferimento = 0, ");
                sb.Append(" IdIndirizzo = 0, ");
                sb.Append(" EMail = A.E_mailPec ");
                sb.AppendFormat("FROM {0} A ", anagraficheInvioMailParam.TipoAnagrafica == TipoAnagrafica.Lead ? "CRMAnagrafiche" : "STDAnagrafiche");
                sb.Append(" CROSS JOIN SysMailTemplate MT ");
                sb.Append("WHERE IdAnagrafica = @IdAnagrafica ");
                sb.Append(" AND ISNULL(A.E_mailPec, '') <> '' ");
                sb.Append("EXCEPT ");
                sb.Append(sbEcc.ToString());
                var rigaListPec = pdb.ExecuteRead<List<RigaAnagraficheInvioMail>>(sb.ToString(), dpAnagrafica);
                rigaAnagraficheEntityList.AddRange(rigaListPec);
            }
            else
            {
                rigaAnagraficheEntityList = new List<RigaAnagraficheInvioMail>();
            }

            // Saved and suggested rows are mixed in one list. Ordering by address type, then
            // e-mail, groups them by source before Create1N links them to the templates.
            Entity.Create1N(templateEntityList, rigaAnagraficheEntityList.OrderBy(a=>a.TipoIndirizzo).ThenBy(a=>a.EMail).ToList());
            return mEntity;

        }

        private StringBuilder PreparaSqlEccezioni(AnagraficheInvioMailParam anagraficheInvioMailParam, bool perExcept)
        {
            var sb = new StringBuilder();
            //Recupero degli esistenti in tabella
            sb.Append("SELECT ");
            sb.Append("ATR.IdAnagrafica, ");
            sb.Append("ATR.IdTemplate, ");
            if (!perExcept)
            {
                sb.Append("ATR.IdRiga, ");
                sb.Append("ATR.TipoInvioMail, ");
            }
            sb.Append("ATR.TipoIndirizzo, ");
            sb.Append("AR.TipoRiferimento, ");
            sb.Append("Descrizione = TR.Descrizione, ");
            sb.Append("ATR.IdRiferimento, ");
            sb.Append("ATR.IdIndirizzo, ");
            sb.Append("EMail = CASE ");
            sb.Append(" WHEN ATR.TipoIndirizzo = 0 THEN NULL ");
            sb.Append(" WHEN ATR.TipoIndirizzo = 1 THEN A.E_mail ");
            sb.Append(" WHEN ATR.TipoIndirizzo = 2 THEN AI.E_mail ");
            sb.Append(" WHEN ATR.TipoIndirizzo = 3 THEN AR.Mail ");
            sb.Append(" WHEN ATR.TipoIndirizzo = 4 THEN A.E_mailPec ");
            sb.Append("END ");
            sb.AppendFormat("FROM {0} ATR ", GetTablename(anagraficheInvioMailParam));
            sb.AppendFormat("LEFT JOIN {0} A ON (ATR.IdAnagrafica = A.IdAnagrafica) ", anagraficheInvioMailParam.TipoAnagrafica == TipoAnagrafica.Lead ? "CRMAnagrafiche" : "STDAnagrafiche");
            sb.AppendFormat("LEFT JOIN {0} AR ON (ATR.IdAnagrafica = AR.IdAnagrafica AND ATR.IdRiferimento = AR.IdRiferimento) ", anagraficheInvioMailParam.TipoAnagrafica == TipoAnagrafica.Lead ? "CRMAnagRiferimenti" : "STDAnagRiferimenti");
            sb.Append("LEFT JOIN STDAnagIndirizzi AI ON (ATR.IdAnagrafica = AI.IdAnagrafica AND ATR.IdIndirizzo = AI.IdIndirizzo) ");
            sb.Append("LEFT JOIN STDTipiRiferimenti TR ON AR.TipoRiferimento = TR.TipoRiferimento ");
            sb.Append("WHERE ATR.IdAnagrafica = @IdAnagrafica ");
            return sb;
        }

        /// <summary>
        /// Picks the table of saved assignment rows: the CRM table for leads, the STD table for all
        /// other record types.
        /// </summary>
        private object GetTablename(AnagraficheInvioMailParam anagraficheInvioMailParamEntity)
        {
            if (anagraficheInvioMailParamEntity.TipoAnagrafica == TipoAnagrafica.Lead)
                return "CRMAnagraficheMailTemplateRighe";

            return "STDAnagraficheMailTemplateRighe";
        }
    }
}
