/*
 * Drives a quick-insert dialog for cost records through the full AnagraficaCosti engine. Read
 * looks up the default template, creates the engine and reads an entity either from the template
 * or blank. Action reads a fresh entity with the same engine, copies the three dialog fields onto
 * it and saves it. Saving runs the engine check first and writes inside a transaction, turning
 * failures into error messages on the result.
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
    public class QuickInsertAnagraficaCostiEngine : ModalEngineBase
    {
        /// <summary>
        /// Created only in Read; Action reuses this instance, so Read must have run on the same
        /// object before any save.
        /// </summary>
        AnagraficaCostiEngine engine;
        AnagraficaCostiEntity entity;

        protected QuickInsertAnagraficaCostiEngine(string itemName) : base(itemName)
        {
        }

        QuickInsertAnagraficaCostiEntity Entity
        {
            get { return mEntity as QuickInsertAnagraficaCostiEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
           
            // The template name must be known before choosing between the template read and the
            // plain read below.
            SetTemplateNameDefault();
            engine = CreateEngine<AnagraficaCostiEngine>("AnagraficaCosti");
            if (string.IsNullOrWhiteSpace(Entity.TemplateName))
            {
                entity = engine.ExecuteRead<AnagraficaCostiEntity>();
            }
            else
            {
                entity = engine.ExecuteReadFromTemplate<AnagraficaCostiEntity>(Entity.TemplateName);
            }
            return mEntity;
        }

        /// <summary>
        /// Gestisce se la card nella tipologia indicata è da attivare in sola lettura 
        /// </summary>
        protected void SetIsReadOnly()
        {
            CardEngineConfig config = GetCardEngineConfig("AnagraficaCosti");
            if (config.MirrorTableEngineConfig.ConfigEnabled && config.MirrorTableEngineConfig.IsSlave)
            {
                Entity.IsReadOnly = true;
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            base.Action(actionName);
            ResultEntity resultEntity = new ResultEntity();


            // A new entity is read on every save, so only the fields FillEntity copies come from
            // the dialog.
            if (string.IsNullOrWhiteSpace(Entity.TemplateName))
            {
                entity = engine.ExecuteRead<AnagraficaCostiEntity>();
            }
            else
            {
                entity = engine.ExecuteReadFromTemplate<AnagraficaCostiEntity>(Entity.TemplateName);
            }
            FillEntity(entity);
            SalvaAnagrafica(resultEntity);
            return resultEntity;
        }

        private void SetTemplateNameDefault()
        {
            DataDB _dataDb = DataDBFactory.DBCreate();
            StringBuilder _sb = new StringBuilder();
            _sb.Append("SELECT TemplateName ");
            _sb.Append("FROM SysTemplates ");
            _sb.Append("WHERE TemplateDefault = 1 ");

            _sb.Append("AND ItemName = 'AnagraficaCosti' ");
            Entity.TemplateName = _dataDb.ExecuteScalar<string>(_sb.ToString(), (DataParameters)null);
        }

        protected void SalvaAnagrafica(ResultEntity result)
        {

            MessageList _messageList = new MessageList();

            engine.ExecuteCheckEntity(_messageList);

            // Only errors from the engine check block the save; IsValidated is not tested here,
            // and no new id is returned.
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
                    // Guarded because Open or BeginTransaction may fail before a transaction
                    // exists.
                    if (_dataDB.IsTranctionActive)
                    {
                        _dataDB.RollbackTransaction();
                    }

                    // Duplicate primary key messages, in English or Italian, become an
                    // existing-code error; other messages pass through as they are.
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

        protected void FillEntity(AnagraficaCostiEntity entity)
        {
            // WarningOff is set on the engine entity before Costo, Descrizione and CostoUnitario
            // are copied.
            entity.WarningOff = true;
            entity.Costo = Entity.Costo;
            entity.Descrizione = Entity.Descrizione;
            entity.CostoUnitario = Entity.CostoUnitario;

        }
    }
}
