/*
 * Loads one contact of a registry record into a modal entity and writes the edited contact fields
 * back. Read copies the identifiers from the parameter entity. LeggiRiferimento then picks a query
 * by TipoAnagrafica ("Clienti", "Fornitori", "Leads", "Liberi" or "Agenti"), and the first
 * returned row fills the contact fields. CheckEntity adds an error when every name, phone and mail
 * field is blank. The "Ok" action runs AggiornaAnagrafica, which builds an UPDATE against the
 * table for the same TipoAnagrafica and runs it in a transaction. Both the read and the update
 * depend on TipoAnagrafica, IdAnagrafica and IdRiferimento having been set by Read.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    public class InformazioniAggiuntiveRubricaAziendaleEngine : ModalEngineBase
    {
        protected InformazioniAggiuntiveRubricaAziendaleEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity through an as cast, so it is null whenever mEntity holds a
        /// different entity type.
        /// </summary>
        InformazioniAggiuntiveRubricaAziendaleEntity Entity
        {
            get { return mEntity as InformazioniAggiuntiveRubricaAziendaleEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The phone formatting flag comes from the company parameters and is set whether or
            // not param carries the identifiers below.
            ParametriAziendaConti _parametriAzienda = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.UtilizzaFormattazioneCampiTelefonici = _parametriAzienda.UtilizzaFormattazioneCampiTelefonici;

            // Identifiers and read-only state are copied only when param is this specific
            // parameter type; otherwise the entity keeps what base.Read produced and no contact is
            // loaded.
            InformazioniAggiuntiveRubricaAziendaleParamEntity _param = param as InformazioniAggiuntiveRubricaAziendaleParamEntity;
            if (_param != null)
            {
                Entity.TipoAnagrafica = _param.TipoAnagrafica;
                Entity.IdAnagrafica = _param.IdAnagrafica;
                Entity.IdRiferimento = _param.IdRiferimento;
                Entity.IsReadOnly = _param.IsReadOnly;

                // LeggiRiferimento reads TipoAnagrafica, IdAnagrafica and IdRiferimento from the
                // entity, so the assignments above must come first. Only the first row is used,
                // and with no rows the contact fields stay as base.Read left them.
                DataTable _dt = LeggiRiferimento();
                if (_dt.Rows.Count > 0)
                {
                    Entity.Cognome = _dt.Rows[0].GetField<string>("Cognome");
                    Entity.Nome = _dt.Rows[0].GetField<string>("Nome");
                    Entity.Telefono1 = _dt.Rows[0].GetField<string>("Telefono1");
                    Entity.Telefono2 = _dt.Rows[0].GetField<string>("Telefono2");
                    Entity.Fax = _dt.Rows[0].GetField<string>("Fax");
                    Entity.Cellulare = _dt.Rows[0].GetField<string>("Cellulare");
                    Entity.Mail = _dt.Rows[0].GetField<string>("Mail");
                    Entity.RagioneSociale = _dt.Rows[0].GetField<string>("RagioneSociale");
                    // The Liberi and Agenti queries in LeggiRiferimento select no TipoRiferimento
                    // column, so it is read only for the joined-table types.
                    if (Entity.TipoAnagrafica != "Liberi" && Entity.TipoAnagrafica != "Agenti")
                    {
                        Entity.TipoRiferimento = _dt.Rows[0].GetField<string>("TipoRiferimento");

                    }
                }
            }



            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);

            // An error is added only when all seven contact fields are null, empty or whitespace;
            // a single filled field, such as Mail alone, is enough to pass.
            if (string.IsNullOrWhiteSpace(Entity.Cognome) && string.IsNullOrWhiteSpace(Entity.Nome) && string.IsNullOrWhiteSpace(Entity.Telefono1) && string.IsNullOrWhiteSpace(Entity.Telefono2)
                && string.IsNullOrWhiteSpace(Entity.Fax) && string.IsNullOrWhiteSpace(Entity.Cellulare) && string.IsNullOrWhiteSpace(Entity.Mail))
            {
                messageList.Add(new MessageItem("Indirizzi Riga {0}: Mancano dati essenziali per l'identificazione del Riferimento, controllare che siano valorizzati: Cognome, Nome, Telefono 1", -1, MessageType.Error));
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();

            // Any other action name returns an empty ResultEntity without touching the database.
            if (actionName == "Ok")
            {
                AggiornaAnagrafica(resultEntity);
            }
            return resultEntity;
        }

        /// <summary>
        /// Builds one UPDATE whose table, columns and key depend on TipoAnagrafica and runs it in
        /// its own transaction. A failure ends up as an error message in resultEntity, not as an
        /// exception.
        /// </summary>
        private void AggiornaAnagrafica(ResultEntity resultEntity)
        {
            string _tableName = string.Empty;
            StringBuilder _sb = new StringBuilder();
            DataDB _dataDB = DataDBFactory.DBCreate();
            DataParameters _dataPar = new DataParameters();
            // All parameters are added up front, but the Agenti statement does not reference
            // @Cognome or @Nome, so those values are not written for agents.
            _dataPar.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            _dataPar.Add(new DataParameter("@Cognome", DataType.String, Entity.Cognome));
            _dataPar.Add(new DataParameter("@Nome", DataType.String, Entity.Nome));
            _dataPar.Add(new DataParameter("@Mail", DataType.String, Entity.Mail));
            _dataPar.Add(new DataParameter("@Telefono", DataType.String, Entity.Telefono1));
            _dataPar.Add(new DataParameter("@Telefono2", DataType.String, Entity.Telefono2));
            _dataPar.Add(new DataParameter("@Fax", DataType.String, Entity.Fax));
            _dataPar.Add(new DataParameter("@Cellulare", DataType.String, Entity.Cellulare));
            // RagioneSociale is bound and updated only for Liberi records.
            if (Entity.TipoAnagrafica == "Liberi")
            {
                _dataPar.Add(new DataParameter("@RagioneSociale", DataType.String, Entity.RagioneSociale));
            }

            // Clienti and Fornitori share STDAnagRiferimenti, and Leads use CRMAnagRiferimenti.
            // Liberi update their own row in STDAnagraficheLibere, and Agenti update the main
            // STDAnagrafiche row.
            switch (Entity.TipoAnagrafica)
            {
                case "Clienti":
                case "Fornitori": _tableName = "STDAnagRiferimenti"; break;
                case "Leads": _tableName = "CRMAnagRiferimenti"; break;
                case "Liberi": _tableName = "STDAnagraficheLibere"; break;
                case "Agenti": _tableName = "STDAnagrafiche"; break;

            }

            if (Entity.TipoAnagrafica != "Agenti")
            {
                _sb.AppendFormat("UPDATE {0} SET Cognome = @Cognome, Nome = @Nome, Mail = @Mail, Telefono1 = @Telefono, ", _tableName);
                _sb.Append("Telefono2 = @Telefono2, Fax = @Fax, Cellulare = @Cellulare ");
                if (Entity.TipoAnagrafica == "Liberi")
                {
                    _sb.Append(", RagioneSociale = @RagioneSociale ");
                    // Free records are keyed by IdAnagraficaLibera alone, with the IdAnagrafica
                    // value bound to it.
                    _sb.Append("WHERE IdAnagraficaLibera = @IdAnagrafica ");
                }
                else
                {
                    // Contact rows in the referent tables need both the owner id and IdRiferimento
                    // to target a single contact.
                    _dataPar.Add(new DataParameter("@IdRiferimento", DataType.Int, Entity.IdRiferimento));
                    _sb.Append("WHERE IdAnagrafica = @IdAnagrafica AND IdRiferimento = @IdRiferimento ");
                }
            }
            else
            {
                // Agent rows use different column names, so Mail maps to E_Mail, Telefono1 to
                // Telefono and Cellulare to Portatile.
                _sb.AppendFormat("UPDATE {0} SET E_Mail = @Mail, Telefono = @Telefono, ", _tableName);
                _sb.Append("Telefono2 = @Telefono2, Fax = @Fax, Portatile = @Cellulare ");
                _sb.Append("WHERE IdAnagrafica = @IdAnagrafica ");
            }

            try
            {
                _dataDB.Open();
                _dataDB.BeginTransaction();

                _dataDB.ExecuteCommand(_sb.ToString(), _dataPar);

                _dataDB.CommitTransaction();
            }
            catch (Exception e)
            {
                // On failure the transaction is rolled back and the exception text is returned as
                // an error message; Close in finally runs on both paths.
                _dataDB.RollbackTransaction();
                resultEntity.MessageList.Add(new MessageItem(e.Message, -1, MessageType.Error));
            }
            finally
            {
                _dataDB.Close();
            }
        }

        /// <summary>
        /// Builds a SELECT for the current TipoAnagrafica that returns the contact fields under the
        /// column names Read expects, and fills a new DataTable with the result.
        /// </summary>
        private DataTable LeggiRiferimento()
        {
            DataParameters _dataPar = new DataParameters();
            _dataPar.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));

            StringBuilder sb = new StringBuilder();
            string _tableAnag = string.Empty;
            string _tableRiferimenti = string.Empty;
            // For Clienti, Fornitori and Leads only the two table names are chosen here, and the
            // joined query is built below. Liberi and Agenti write their whole query here and
            // leave _tableAnag empty, so the join is skipped.
            switch (Entity.TipoAnagrafica)
            {
                case "Clienti":
                case "Fornitori":
                    _tableAnag = "STDAnagrafiche";
                    _tableRiferimenti = "STDAnagRiferimenti";
                    break;
                case "Leads": _tableAnag = "CRMAnagrafiche"; _tableRiferimenti = "CRMAnagRiferimenti"; break;
                case "Liberi":
                    sb.Append("SELECT DISTINCT PkValue = IdAnagraficaLibera, RagioneSociale, Cognome, Nome, Telefono1, Telefono2, Fax, Cellulare, Mail ");
                    sb.Append("FROM STDAnagraficheLibere ");
                    sb.Append("WHERE IdAnagraficaLibera = @IdAnagrafica ");
                    break;
                case "Agenti":
                    // Agents have no separate contact row, so the owner's own phone and mail
                    // columns are aliased to the contact names, and Cognome and Nome come back as
                    // empty strings.
                    sb.Append("SELECT DISTINCT A.RagioneSociale, Cognome = '', Nome = '', Mail = A.E_mail, Telefono1 = A.Telefono, A.Fax, A.Telefono2, Cellulare = A.Portatile ");
                    sb.Append("FROM STDAnagrafiche A ");
                    sb.Append("WHERE IdAnagrafica = @IdAnagrafica ");
                    break;
            }

            if (!string.IsNullOrEmpty(_tableAnag))
            {
                sb.Append("SELECT DISTINCT A.RagioneSociale, R.Cognome, R.Nome, R.Mail, R.Cognome, R.Nome, R.Telefono1, R.Telefono2, R.Fax, R.Cellulare, R.Mail, R.TipoRiferimento ");
                sb.AppendFormat("FROM {0} A ", _tableAnag);
                sb.AppendFormat("INNER JOIN {0} R ON A.IdAnagrafica = R.IdAnagrafica ", _tableRiferimenti);
                // @IdRiferimento is bound only for the joined query, which selects one contact of
                // one owner.
                _dataPar.Add(new DataParameter("@IdRiferimento", DataType.Int, Entity.IdRiferimento));
                sb.Append("WHERE R.IdAnagrafica = @IdAnagrafica AND R.IdRiferimento = @IdRiferimento ");
            }

            DataDB _dataDB = DataDBFactory.DBCreate();
            DataTable _dt = new DataTable();

            _dataDB.ExecuteRead(_dt, sb.ToString(), _dataPar);

            return _dt;
        }
    }
}
