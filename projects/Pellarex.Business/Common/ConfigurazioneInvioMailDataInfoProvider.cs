/*
 * Builds the mail-sending settings for one template and one registry record, running up to three
 * queries on a single database handle. The template header is read first. Next come the exception
 * rows for the record, from a table chosen by the tipoAnagrafica parameter. Only when there are
 * none does it read the template's generic rows. Every query binds from the same Parameters
 * collection, so it must carry IdTemplate and tipoAnagrafica, plus IdAnagrafica for the exception
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class ConfigurazioneInvioMailDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ConfigurazioneInvioMail);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ConfigurazioneInvioMail result = null;
            DataDB DB = DataDBFactory.DBCreate();

            StringBuilder sbQuery = new StringBuilder();
            string tabellaRigheMail = "";

            // This value is used only to pick the table for the exception rows below; it never
            // appears as a SQL parameter.
            TipoAnagrafica tipoAnagrafica = (TipoAnagrafica)Parameters.FindByName("tipoAnagrafica").Value;

            // ISNULL turns missing addresses into empty strings, so the four address fields
            // receive text instead of database nulls.
            sbQuery.Append("SELECT ISNULL(IndirizzoReplyTo,'') As IndirizzoReplyTo, ISNULL(IndirizzoTo,'') As IndirizzoTo, ISNULL(IndirizzoCc,'') As IndirizzoCc, ISNULL(IndirizzoBcc,'') As IndirizzoBcc, UsaMailAnagrafica, DescrizioneMittente " +
                           "FROM SysMailTemplate " +
                           "WHERE IdTemplate = @IdTemplate");

            result = DB.ExecuteRead<ConfigurazioneInvioMail>(sbQuery.ToString(), Parameters);

            // CRM records have their own rows table; every other TipoAnagrafica value uses the
            // standard one.
            if (tipoAnagrafica == TipoAnagrafica.CRM)
            {
                tabellaRigheMail = "CRMAnagraficheMailTemplateRighe";
            }
            else
            {
                tabellaRigheMail = "STDAnagraficheMailTemplateRighe";
            }

            sbQuery.Clear();
            sbQuery.Append("SELECT ");
            sbQuery.Append("ATR.TipoInvioMail, ");
            // TipoIndirizzo picks the address source for each row: 1 the record's E_mail, 2 the
            // E_mail of the linked address, 3 the contact's Mail, 4 the record's E_mailPec. 0 or
            // any other value gives NULL.
            sbQuery.Append("EMail = CASE ");
            sbQuery.Append(" WHEN ATR.TipoIndirizzo = 0 THEN NULL ");
            sbQuery.Append(" WHEN ATR.TipoIndirizzo = 1 THEN A.E_mail ");
            sbQuery.Append(" WHEN ATR.TipoIndirizzo = 2 THEN AI.E_mail ");
            sbQuery.Append(" WHEN ATR.TipoIndirizzo = 3 THEN AR.Mail ");
            sbQuery.Append(" WHEN ATR.TipoIndirizzo = 4 THEN A.E_mailPec ");
            sbQuery.Append("END ");
            sbQuery.AppendFormat("FROM {0} ATR ", tabellaRigheMail);
            sbQuery.Append("LEFT JOIN STDAnagrafiche A ON (ATR.IdAnagrafica = A.IdAnagrafica) ");
            sbQuery.Append("LEFT JOIN STDAnagRiferimenti AR ON (ATR.IdAnagrafica = AR.IdAnagrafica AND ATR.IdRiferimento = AR.IdRiferimento) ");
            sbQuery.Append("LEFT JOIN STDAnagIndirizzi AI ON (ATR.IdAnagrafica = AI.IdAnagrafica AND ATR.IdIndirizzo = AI.IdIndirizzo) ");
            sbQuery.Append("LEFT JOIN STDTipiRiferimenti TR ON AR.TipoRiferimento = TR.TipoRiferimento ");
            sbQuery.Append("WHERE ATR.IdAnagrafica = @IdAnagrafica ");
            // ISNULL on AR.Disattivo keeps rows with no matching contact, where the left join
            // yields NULL, and drops rows whose contact is flagged inactive.
            sbQuery.Append(" AND IdTemplate = @IdTemplate AND ISNULL(AR.Disattivo,0) = 0");

            result.RigheEccezioneAnagrafica = DB.ExecuteRead<List<RigaEccezioneAnagrafica>>(sbQuery.ToString(), Parameters);

            // When exception rows exist, RigheTipoInvio is not read, so the rows that apply come
            // only from the record's own table.
            if (result.RigheEccezioneAnagrafica.Count == 0)
            {
                // Nel caso non ci siano eccezioni per la determinata anagrafica leggo la tabella delle righe generica
                sbQuery.Clear();
                sbQuery.Append("SELECT TipoIndirizzo, TipoInvioMail, TipoRiferimento\r\n" +
                               "FROM SysMailTemplateRighe \r\n" +
                               "WHERE IdTemplate = @IdTemplate");
                result.RigheTipoInvio = DB.ExecuteRead<List<RigaTipoInvio>>(sbQuery.ToString(), Parameters);
            }
            return result;
        }
        #endregion
    }
}
