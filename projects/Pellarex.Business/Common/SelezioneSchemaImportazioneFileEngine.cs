/*
 * Modal engine for choosing a file-import schema; it checks that the schema suits the file's
 * extension. The check in ControllaDati runs both during entity validation through CheckEntity and
 * on request through the "ControllaDati" action, and each time it adds its messages to the given
 * MessageList. When the schema is valid, its file type is also copied onto the entity.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class SelezioneSchemaImportazioneFileEngine : ModalEngineBase
    {
        protected SelezioneSchemaImportazioneFileEngine(string itemName)
            : base(itemName)
        { }
      
        protected override AbstractModalEntity Read(EstroAF.GenericParamEntity param)
        {
            return base.Read(param);
        }


        protected SelezioneSchemaImportazioneFileEntity Entity
        {
            get { return mEntity as SelezioneSchemaImportazioneFileEntity; }
        }
    
        /// <summary>
        /// The base checks run first, then the schema and extension check adds its own messages to
        /// the same list.
        /// </summary>
        protected override void CheckEntity(EstroAF.MessageList messageList)
        {
 	        base.CheckEntity(messageList);

            ControllaDati(messageList);
        }



        #region Action

        protected override ResultEntity Action(string actionName)
        {            
            ResultEntity Result = new ResultEntity();
            // This replaces the ResultEntity created on the line above.
            Result = base.Action(actionName);            

            // The base action's result is kept, and the messages from ControllaDati are added to it.
            if (Result == null)
                Result = new ResultEntity();


            // The name is compared exactly, so only "ControllaDati" adds check messages; any other
            // action returns the base result, or an empty one.
            if (actionName == "ControllaDati")
            {
                ControllaDati(Result.MessageList);
            }
                        
            return Result;
        }

        private void ControllaDati(EstroAF.MessageList messageList)
        {
            // The schema is looked up by the code selected on the entity; an invalid result means
            // no usable schema was chosen.
            SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(this.AlbeTor, Entity.SchemaImportazione);

            if (schemaImportazione.IsValid)
            {
                // The file type is stored before the extension check, so it stays set even when
                // the extension is rejected.
                Entity.TipoFile = schemaImportazione.TipoFile;

                // Both sides are upper-cased, so the match ignores case: a Txt schema accepts .txt
                // or .cls (".TXT" passes, ".csv" fails), an Xml schema accepts only .xml, and
                // other file types are not checked here.
                if ((schemaImportazione.TipoFile == Pellarex.Enum.TipoEstensioneFileImportazione.Txt && Entity.Estensione.ToUpper() != ".txt".ToUpper() && Entity.Estensione.ToUpper() != ".cls".ToUpper()) ||
                    (schemaImportazione.TipoFile == Pellarex.Enum.TipoEstensioneFileImportazione.Xml && Entity.Estensione.ToUpper() != ".xml".ToUpper()))
                {
                    messageList.Add(new MessageItem("Lo schema selezionato non è adatto al tipo di file indicato"));
                    return;
                }
            }
            else
            {
                // With no valid schema, the only message added is the request to select one.
                messageList.Add(new MessageItem("Selezionare uno schema di importazione"));
                return;
            }
        }

        #endregion
    }
}
