/*
 * Runs a quick-insert dialog for a new asset. Read prefills category and amortisation type from a
 * blank or template-based AnagraficaCespiti record, and Action copies the dialog's code,
 * description, type and category onto a freshly read record and saves it through
 * AnagraficaCespitiEngine. The engine and entity fields carry that record between FillEntity and
 * SalvaAnagrafica, so SalvaAnagrafica works only after engine has been assigned. Save failures
 * come back as error messages in the ResultEntity, not as exceptions.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Cespiti
{
    public class QuickInsertAnagraficaCespitiEngine : ModalEngineBase
    {
        AnagraficaCespitiEngine engine = null;
        AnagraficaCespitiEntity entity = null;
        protected QuickInsertAnagraficaCespitiEngine(string itemName) : base(itemName) { }

        private QuickInsertAnagraficaCespitiEntity Entity { get { return this.mEntity as QuickInsertAnagraficaCespitiEntity; } }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // Runs before the branch below, so the default template for AnagraficaCespiti in
            // SysTemplates decides how the record is read.
            SetTemplateNameDefault();
            engine = CreateEngine<AnagraficaCespitiEngine>("AnagraficaCespiti");

            // With no default template name the record is read plain; otherwise it starts from the
            // template's values.
            if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                entity = engine.ExecuteRead<AnagraficaCespitiEntity>();
            else
                entity = engine.ExecuteReadFromTemplate<AnagraficaCespitiEntity>(Entity.TemplateName);

            Entity.Categoria = entity.Categoria;
            Entity.TipoAmmortamento = entity.TipoAmmortamento;
            
            return mEntity;
        }
        protected override ResultEntity Action(string actionName)
        {
            base.Action(actionName);
            ResultEntity crResult = new ResultEntity();

            // A new engine and record are read rather than reusing those from Read, so the save
            // starts from the current template defaults.
            engine = CreateEngine<AnagraficaCespitiEngine>("AnagraficaCespiti");

            if (string.IsNullOrWhiteSpace(Entity.TemplateName))
                entity = engine.ExecuteRead<AnagraficaCespitiEntity>();
            else
                entity = engine.ExecuteReadFromTemplate<AnagraficaCespitiEntity>(Entity.TemplateName);

            FillEntity(entity);
            SalvaAnagrafica(crResult);
            return crResult;
        }

        private void SetTemplateNameDefault()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            query.Append("SELECT TemplateName ");
            query.Append("FROM SysTemplates ");
            query.Append("WHERE TemplateDefault = 1 ");
            query.Append("AND ItemName = 'AnagraficaCespiti' ");
            Entity.TemplateName = db.ExecuteScalar<string>(query.ToString(), (DataParameters)null);
        }
        /// <summary>
        /// Validates through the engine first; only a check without errors opens a transaction.
        /// Messages from a passing check are not added to the result.
        /// </summary>
        protected void SalvaAnagrafica(ResultEntity result)
        {
            MessageList messageList = new MessageList();
            engine.ExecuteCheckEntity(messageList);
            if (!messageList.HasErrors)
            {
                DataDB dB = DataDBFactory.DBCreate();
                try
                {
                    dB.Open();
                    dB.BeginTransaction();
                    engine.ExecuteUpdate(dB);
                    dB.CommitTransaction();
                }
                catch (Exception exc)
                {
                    if (dB.IsTranctionActive)
                    {
                        dB.RollbackTransaction();
                    }
                    // A duplicate primary key is recognised by matching the upper-cased message
                    // against English and Italian wording and reported as "Codice già esistente";
                    // any other error passes its raw message through.
                    if (exc.Message.ToString().ToUpper().Contains("PRIMARY KEY")
                        && (exc.Message.ToString().ToUpper().Contains("CANNOT INSERT DUPLICATE KEY") || exc.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA")))
                    {
                        messageList.Add(new MessageItem("{0}", -1, MessageType.Error, "Codice già esistente"));
                    }
                    else
                    {
                        messageList.Add(new MessageItem("{0}", -1, MessageType.Error, exc.Message.ToString()));
                    }
                    result.MessageList.Add(messageList);
                }
            }
            else
            {
                result.MessageList.Add(messageList);
            }
        }

        protected void FillEntity(AnagraficaCespitiEntity entity)
        {
            entity.WarningOff = true;
            // Only these fields are overwritten; everything else keeps the values from the blank
            // or template read.
            entity.CodiceCespite = Entity.Codice;
            entity.Descrizione = Entity.Descrizione;
            entity.TipoAmmortamento = Entity.TipoAmmortamento;
            entity.Categoria = Entity.Categoria;
        }
    }
}
