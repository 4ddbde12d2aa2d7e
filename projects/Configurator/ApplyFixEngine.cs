/*
 * Runs the ApplyFix action of a modal screen. Once a DB source name is present, that name goes to
 * DBSourceDataLayer.ApplySqlFixAndExtensionsSql, and its ResultEntity is returned.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Configurator
{
    public class ApplyFixEngine : ModalEngineBase
    {
        #region Singleton

        ApplyFixEngine(string itemName) : base(itemName) { }

        #endregion Singleton

        #region Properties

        ApplyFixEntity Entity
        {
            get
            {
                return (ApplyFixEntity)mEntity;
            }
        }

        #endregion Properties

        #region Action

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            // The DataDB returned by DBCreate is not kept, and the call runs before the action
            // name is tested.
            DataDBFactory.DBCreate();

            if (actionName == "ApplyFix")
            {
                result = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer").ApplySqlFixAndExtensionsSql(Entity.DBSource);
            }
            else
            {
                // Any action name other than ApplyFix throws, so callers may only send that name.
                throw new NotImplementedException();
            }

            return result;
        }


        protected override void CheckEntity(MessageList messageList)
        {

           // A null or empty DBSource only adds an error to messageList; nothing is thrown here.
           if (string.IsNullOrEmpty(Entity.DBSource))
            {
                messageList.Add(new MessageItem("Definire l'azienda da aggiornare", -1, MessageType.Error));
                
            }
        }
        #endregion Actions
    }
}
