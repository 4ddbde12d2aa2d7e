/*
 * Drives a quick-insert dialog for production phases through the AnagraficaFasi engine. Read takes
 * the phase type from the tipoLavorazione parameter and looks up the default template. It then
 * reads an engine entity to seed the dialog's base unit of measure and sets read-only mode for
 * mirror slaves. Action creates the engine again, reads a fresh entity and copies the dialog
 * fields onto it. It then saves the entity with the engine check followed by a transactional
 * update.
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
    public class QuickInsertAnagraficaLavorazioniEngine : ModalEngineBase
    {
        AnagraficaFasiEngine engine;
        AnagraficaFasiEntity entity;

        protected QuickInsertAnagraficaLavorazioniEngine(string itemName) : base(itemName)
        {
        }

        QuickInsertAnagraficaLavorazioniEntity Entity
        {
            get { return mEntity as QuickInsertAnagraficaLavorazioniEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The parameter collection must supply tipoLavorazione as a TipoFaseProduzione value.
            TipoFaseProduzione tipoLavorazione = (TipoFaseProduzione)param.Parameters["tipoLavorazione"].Value;

            SetTemplateNameDefault();
            engine = CreateEngine<AnagraficaFasiEngine>("AnagraficaFasi");
            if (string.IsNullOrWhiteSpace(Entity.TemplateName))
            {
                entity = engine.ExecuteRead<AnagraficaFasiEntity>();
            }
            else
            {
                entity = engine.ExecuteReadFromTemplate<AnagraficaFasiEntity>(Entity.TemplateName);
            }

            // The entity read here only seeds the dialog with the base unit from the template or
            // the plain read.
            Entity.UnitaMisuraBase = entity.UnitaMisuraBase;

            Entity.TipoFase = tipoLavorazione;
            SetIsReadOnly();
            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            base.Action(actionName);
            ResultEntity resultEntity = new ResultEntity();

            // Engine and entity are rebuilt on every save, so the save takes nothing from Read
            // except Entity.TemplateName and the dialog fields.
            engine = CreateEngine<AnagraficaFasiEngine>("AnagraficaFasi");
            if (string.IsNullOrWhiteSpace(Entity.TemplateName))
            {
                entity = engine.ExecuteRead<AnagraficaFasiEntity>();
            }
            else
            {
                entity = engine.ExecuteReadFromTemplate<AnagraficaFasiEntity>(Entity.TemplateName);
            }
            FillEntity(entity);
            SalvaAnagrafica(resultEntity);
            return resultEntity;
        }

        /// <summary>
        /// Gestisce se la card nella tipologia indicata è da attivare in sola lettura 
        /// </summary>
        protected void SetIsReadOnly()
        {

            string cardName = "AnagraficaFasi";
            CardEngineConfig config = GetCardEngineConfig(cardName);
            // The dialog becomes read-only only when the AnagraficaFasi mirror configuration is
            // enabled and this side is the slave.
            if (config.MirrorTableEngineConfig.ConfigEnabled && config.MirrorTableEngineConfig.IsSlave)
            {
                Entity.IsReadOnly = true;
            }
        }

       
        private void SetTemplateNameDefault()
        {

            DataDB _dataDb = DataDBFactory.DBCreate();
            StringBuilder _sb = new StringBuilder();
            _sb.Append("SELECT TemplateName ");
            _sb.Append("FROM SysTemplates ");
            _sb.Append("WHERE TemplateDefault = 1 ");

            _sb.Append("AND ItemName = 'AnagraficaFasi' ");
             Entity.TemplateName = _dataDb.ExecuteScalar<string>(_sb.ToString(), (DataParameters)null);
        }

        protected void SalvaAnagrafica(ResultEntity result)
        {

            MessageList _messageList = new MessageList();

            engine.ExecuteCheckEntity(_messageList);

            // Only errors from the engine check block the save; on success no id and no check
            // messages are returned.
            if (!_messageList.HasErrors)//se è tutto a posto
            {
                DataDB _dataDB = DataDBFactory.DBCreate();

                try
                {
                    _dataDB.Open();
                    _dataDB.BeginTransaction();

                    engine.ExecuteUpdate(_dataDB);

                    _dataDB.CommitTransaction();


                }
                catch (Exception exc)
                {
                    // Guarded because Open or BeginTransaction may throw before a transaction is
                    // active.
                    if (_dataDB.IsTranctionActive)
                    {
                        _dataDB.RollbackTransaction();
                    }

                    // A duplicate primary key, detected from English or Italian message text,
                    // becomes an existing-code error; other messages pass through unchanged.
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

                    result.MessageList.Add(_messageList);

                }
            }
            else //non salvo
            {
                result.MessageList.Add(_messageList);
            }

        }

        protected void FillEntity(AnagraficaFasiEntity entity)
        {
            entity.WarningOff = true;
            // The dialog's Codice becomes the phase code Fase.
            entity.Fase = Entity.Codice;
            entity.Descrizione = Entity.Descrizione;
            entity.TipoFase = Entity.TipoFase;
            entity.UnitaMisuraBase = Entity.UnitaMisuraBase;
            // Sales and purchase units are both set to the base unit, so a quick-inserted phase
            // uses one unit of measure throughout.
            entity.UnitaMisuraVendite = Entity.UnitaMisuraBase;
            entity.UnitaMisuraAcquisti = Entity.UnitaMisuraBase;
        }
    }
}
