/*
 * Loads the mail data of one entity: its name, main and certified e-mail, and its contact rows.
 * The tipoAnagrafica parameter chooses between the CRM tables and the standard tables. Each branch
 * first reads a header row into MailAnagrafica, then fills its list properties with further
 * queries on the same DataDB. Every query is bound to the same Parameters, which must carry
 * @IdAnagrafica.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class MailAnagraficaEntityDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(MailAnagrafica);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            MailAnagrafica datiMail = null;
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = Parameters;
            // One builder is reused for every query, so it is cleared before each new statement.
            StringBuilder query = new StringBuilder();
            //Se il tipo anagrafica è di tipo CRM allora effettuo la query specifica dalle tabelle CRM
            if ((TipoAnagrafica)par.FindByName("tipoAnagrafica").Value == TipoAnagrafica.CRM)
            {
                query.Append("SELECT RagioneSociale, E_mail, E_mailPec FROM CRMAnagrafiche WHERE IdAnagrafica = @IdAnagrafica");
                datiMail = db.ExecuteRead<MailAnagrafica>(query.ToString(),
                                                          Parameters);
                // Without Clear the second SELECT would be appended to the first statement's text.
                query.Clear();
                query.Append("SELECT TipoRiferimento, Mail FROM CRMAnagRiferimenti WHERE IdAnagrafica = @IdAnagrafica");
                // The CRM branch fills only RigheMailRiferimenti, so RigheMailIndirizzi keeps
                // whatever the entity gives it by default.
                datiMail.RigheMailRiferimenti = db.ExecuteRead<List<RigaMailRiferimenti>>(query.ToString(), 
                                                                                          Parameters);
            }
            else
            {
                // The LEFT JOIN keeps entities that have no client row, so Nome and Cognome may be
                // empty while RagioneSociale and the e-mails are still returned.
                query.Append("SELECT A.RagioneSociale, C.Nome, C.Cognome, A.E_mail, A.E_mailPec FROM STDAnagrafiche A LEFT JOIN STDAnagraficaClienti C ON A.IdAnagrafica = C.IdAnagrafica WHERE A.IdAnagrafica = @IdAnagrafica");
                datiMail = db.ExecuteRead<MailAnagrafica>(query.ToString(), 
                                                          Parameters);
                query.Clear();
                query.Append("SELECT IdIndirizzo, TipoIndirizzo, E_mail FROM STDAnagIndirizzi WHERE IdAnagrafica = @IdAnagrafica");
                // Each address row carries its id and type, so a caller can tell which address an
                // e-mail belongs to.
                datiMail.RigheMailIndirizzi = db.ExecuteRead<List<RigaMailIndirizzi>>(query.ToString(), 
                                                                                      Parameters);
                query.Clear();
                // Only active contacts (Disattivo = 0) are kept here. The CRM contacts query has
                // no such filter.
                query.Append("SELECT TipoRiferimento, Mail FROM STDAnagRiferimenti WHERE IdAnagrafica = @IdAnagrafica AND Disattivo = 0");
                datiMail.RigheMailRiferimenti = db.ExecuteRead<List<RigaMailRiferimenti>>(query.ToString(), 
                                                                                          Parameters);
            }

            return datiMail;
        }
        #endregion
    }
}
