/*
 * Drives a quick-insert dialog that creates a customer, supplier, lead, agent or carrier record
 * through the full registry engine of that type. Read looks up the default template for the chosen
 * TipoAnagrafica and passes it to CreaEntity, which builds the type-specific engine and entity.
 * Read also switches to read-only mode when the card is a mirror slave. Action builds a fresh
 * entity the same way, FillEntity copies the dialog fields onto it, and SalvaAnagrafica validates
 * and saves it in a transaction. The engine and entity fields are shared between these steps, so
 * each save depends on CreaEntity having run just before.
 */
using System;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    public class QuickInsertAnagraficaControparteEngine : ModalEngineBase
    {
        /// <summary>
        /// Registry engine and entity for the current type: set by CreaEntity and consumed by
        /// FillEntity and SalvaAnagrafica.
        /// </summary>
        AnagraficaEngine engine;
        AnagraficaEntity entity;

        protected QuickInsertAnagraficaControparteEngine(string itemName) : base(itemName)
        {
        }

        QuickInsertAnagraficaControparteEntity Entity
        {
            get { return mEntity as QuickInsertAnagraficaControparteEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The parameter collection must hold a tipoAnagrafica value that can be cast to
            // TipoAnagrafica.
            TipoAnagrafica tipoAnagrafica = (TipoAnagrafica)param.Parameters["tipoAnagrafica"].Value;

            // Must precede CreaEntity, which chooses between a blank read and a template read
            // based on Entity.TemplateName.
            SetTemplateNameDefault(tipoAnagrafica);
            CreaEntity(tipoAnagrafica);
            ParametriAziendaConti _parametriAzienda = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.UtilizzaFormattazioneCampiTelefonici = _parametriAzienda.UtilizzaFormattazioneCampiTelefonici;
            // TipoAnagrafica is taken from the created registry entity and later drives
            // SetIsReadOnly, Action and FillEntity, so SetIsReadOnly must run after this
            // assignment.
            Entity.TipoAnagrafica = entity.TipoAnagrafica;

            if (tipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                // Only suppliers read the Terzista parameter, so it needs to be present just for
                // that type.
                Entity.Terzista = (bool)param.Parameters["Terzista"].Value;
            }

            SetIsReadOnly();


            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // The base result is discarded; a new ResultEntity collects only the save outcome, and
            // actionName is not checked here.
            base.Action(actionName);
            ResultEntity resultEntity = new ResultEntity();
            // A fresh registry entity is created on every save, so nothing carries over from the
            // entity read in Read except what FillEntity copies from the dialog.
            CreaEntity(Entity.TipoAnagrafica);
            FillEntity(entity);
            SalvaAnagrafica(resultEntity);
            return resultEntity;
        }

        /// <summary>
        /// Gestisce se la card nella tipologia indicata è da attivare in sola lettura 
        /// </summary>
        protected void SetIsReadOnly()
        {

            // Card names match the ItemName values in SetTemplateNameDefault and the names given
            // to CreateEngine; a type outside the five cases leaves cardName empty.
            string cardName = string.Empty;
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    cardName = "AnagraficaClienti";
                    break;
                case TipoAnagrafica.Fornitore:
                    cardName = "AnagraficaFornitori";
                    break;
                case TipoAnagrafica.Lead:
                    cardName = "AnagraficaLeads";
                    break;
                case TipoAnagrafica.Agente:
                    cardName = "AnagraficaAgenti";
                    break;
                case TipoAnagrafica.Vettore:
                    cardName = "AnagraficaVettori";
                    break;
            }

            CardEngineConfig config = GetCardEngineConfig(cardName);
            // The dialog becomes read-only only when mirror-table configuration is enabled and
            // this installation is the slave side.
            if (config.MirrorTableEngineConfig.ConfigEnabled && config.MirrorTableEngineConfig.IsSlave)
            {
                Entity.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Each case creates the matching registry engine and reads a new entity: from the default
        /// template when Entity.TemplateName is set, otherwise with a plain read. A type with no
        /// case leaves engine and entity as they were.
        /// </summary>
        protected void CreaEntity(TipoAnagrafica tipoAnagrafica)
        {
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    engine = CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
                        if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                        {
                            entity = engine.ExecuteRead<AnagraficaClientiEntity>();
                        }
                        else
                        {
                            entity = engine.ExecuteReadFromTemplate<AnagraficaClientiEntity>(Entity.TemplateName);
                        }
                    break;
                case TipoAnagrafica.Fornitore:
                    engine = CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori");
                    if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                    {
                        entity = engine.ExecuteRead<AnagraficaFornitoriEntity>();
                    }
                    else
                    {
                        entity = engine.ExecuteReadFromTemplate<AnagraficaFornitoriEntity>(Entity.TemplateName);
                    }
                    break;
                case TipoAnagrafica.Lead:
                    engine = CreateEngine<AnagraficaLeadsEngine>("AnagraficaLeads");
                        if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                        {
                            entity = engine.ExecuteRead<AnagraficaLeadsEntity>();
                        }
                        else
                        {
                            entity = engine.ExecuteReadFromTemplate<AnagraficaLeadsEntity>(Entity.TemplateName);
                        }
                    break;
                case TipoAnagrafica.Agente:
                    engine = CreateEngine<AnagraficaAgentiEngine>("AnagraficaAgenti");
                        if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                        {
                            entity = engine.ExecuteRead<AnagraficaAgentiEntity>();
                        }
                        else
                        {
                            entity = engine.ExecuteReadFromTemplate<AnagraficaAgentiEntity>(Entity.TemplateName);
                        }
                    break;
                case TipoAnagrafica.Vettore:
                    engine = CreateEngine<AnagraficaVettoriEngine>("AnagraficaVettori");
                        if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                        {
                            entity = engine.ExecuteRead<AnagraficaVettoriEntity>();
                        }
                        else
                        {
                            entity = engine.ExecuteReadFromTemplate<AnagraficaVettoriEntity>(Entity.TemplateName);
                        }
                    break;
            }
        }

        private void SetTemplateNameDefault(TipoAnagrafica tipoAnagrafica)
        {

            DataDB _dataDb = DataDBFactory.DBCreate();
            StringBuilder _sb = new StringBuilder();
            _sb.Append("SELECT TemplateName ");
            _sb.Append("FROM SysTemplates ");
            _sb.Append("WHERE TemplateDefault = 1 ");
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    _sb.Append("AND ItemName = 'AnagraficaClienti' ");
                    break;
                case TipoAnagrafica.Fornitore:
                    _sb.Append("AND ItemName = 'AnagraficaFornitori' ");
                    break;
                case TipoAnagrafica.Lead:
                    _sb.Append("AND ItemName = 'AnagraficaLeads' ");
                    break;
                case TipoAnagrafica.Agente:
                    _sb.Append("AND ItemName = 'AnagraficaAgenti' ");
                    break;
                case TipoAnagrafica.Vettore:
                    _sb.Append("AND ItemName = 'AnagraficaVettori' ");
                    break;
            }
            // The ItemName filter is a literal chosen by the switch, so no parameters are passed.
            // The result decides between template and plain read in CreaEntity.
            Entity.TemplateName = _dataDb.ExecuteScalar<string>(_sb.ToString(), (DataParameters)null);
        }

        /// <summary>
        /// Saves only when the registry entity is validated and the engine check reports no errors.
        /// Otherwise the check messages are returned, and on success they are not attached to
        /// result.
        /// </summary>
        protected void SalvaAnagrafica(ResultEntity result)
        {

            MessageList _messageList = new MessageList();

            engine.ExecuteCheckEntity(_messageList);

            if (entity.IsValidated && !_messageList.HasErrors)//se è tutto a posto
            {
                DataDB _dataDB = DataDBFactory.DBCreate();

                try
                {
                    // The update runs in a dedicated transaction that is committed only when
                    // ExecuteUpdate completes without an exception.
                    _dataDB.Open();
                    _dataDB.BeginTransaction();

                    engine.ExecuteUpdate(_dataDB);

                    _dataDB.CommitTransaction();

                    // IdAnagrafica is read from the entity after the update and returned in
                    // result.Data only on success.
                    result.Data.Add("IdAnagrafica", entity.IdAnagrafica);
                }
                catch (Exception exc)
                {
                    // Rollback is guarded because the exception may come from Open or
                    // BeginTransaction before any transaction exists.
                    if (_dataDB.IsTranctionActive)
                    {
                        _dataDB.RollbackTransaction();
                    }

                    // A duplicate primary key is recognised from the upper-cased message text in
                    // English or Italian and reported as an existing code; any other error passes
                    // its message through.
                    if (exc.Message.ToString().ToUpper().Contains("PRIMARY KEY") &&
                        (exc.Message.ToString().ToUpper().Contains("CANNOT INSERT DUPLICATE KEY") ||
                         exc.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA")))
                    {
                        _messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new[] { "Codice già esistente" }));

                    }
                    else
                    {
                        _messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new[] { exc.Message.ToString() }));
                    }

                    // The failure message is attached together with any messages the check already
                    // produced.
                    result.MessageList.Add(_messageList);

                }
            }
            else //non salvo
            {
                result.MessageList.Add(_messageList);
            }

        }

        /// <summary>
        /// The parameter shadows the field of the same name; Action passes the field itself.
        /// </summary>
        protected void FillEntity(AnagraficaEntity entity)
        {
            // WarningOff is set before copying, and the fields up to E_mail are copied for every
            // type.
            entity.WarningOff = true;
            entity.RagioneSociale = Entity.RagioneSociale;
            entity.RagioneSociale2 = Entity.RagioneSociale2;
            entity.PartitaIva = Entity.PartitaIva;
            entity.CodiceFiscale = Entity.CodiceFiscale;
            entity.Indirizzo = Entity.Indirizzo;
            entity.Cap = Entity.Cap;
            entity.Citta = Entity.Citta;
            entity.Provincia = Entity.Provincia;
            entity.Nazione = Entity.Nazione;
            entity.Telefono = Entity.Telefono;
            entity.Telefono2 = Entity.Telefono2;
            entity.Portatile = Entity.Portatile;
            entity.Fax = Entity.Fax;
            entity.Internet = Entity.Internet;
            entity.E_mail = Entity.E_mail;
            // Only customers, suppliers and leads get extra fields; agents and carriers receive
            // just the shared ones.
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    ((AnagraficaClientiEntity)entity).E_mailPec = Entity.E_mailPec;
                    ((AnagraficaClientiEntity)entity).E_mailPecFatturazioneEl = Entity.E_mailPecFatturazioneEl;
                    ((AnagraficaClientiEntity)entity).AltriDati.EscludiDaInvioMail = Entity.EscludiDaInvioMail;
                    break;
                case TipoAnagrafica.Fornitore:
                    ((AnagraficaFornitoriEntity)entity).E_mailPec = Entity.E_mailPec;
                    ((AnagraficaFornitoriEntity)entity).AltriDati.EscludiDaInvioMail = Entity.EscludiDaInvioMail;
                    // Subcontractor data is copied only when the flag is true, so an unchecked box
                    // leaves the values already on the entity in place.
                    if (Entity.Terzista == true)
                    {
                        ((AnagraficaFornitoriEntity)entity).AltriDati.Terzista = Entity.Terzista;
                        ((AnagraficaFornitoriEntity)entity).AltriDati.DepositoTerzista = Entity.DepositoTerzista;
                        ((AnagraficaFornitoriEntity)entity).AltriDati.DepositoAzienda = Entity.DepositoAzienda;
                    }
                    break;
                case TipoAnagrafica.Lead:
                    ((AnagraficaLeadsEntity)entity).E_mailPec = Entity.E_mailPec;
                    ((AnagraficaLeadsEntity)entity).AltriDati.EscludiDaInvioMail = Entity.EscludiDaInvioMail;
                    break;
            }

        }
    }
}
