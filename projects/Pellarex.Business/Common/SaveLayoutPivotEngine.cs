/*
 * Saves a pivot layout chosen in a modal dialog as a new row of SysPivotDataQueryDefinition. Read
 * copies the item name and layout XML from the incoming parameter and stamps the current user.
 * CheckEntity then warns when the same item, user and layout name already has a layout, or when
 * this layout is flagged as default and a default already exists. Action runs the insert only for
 * "Ok" and returns a success message. Read must run before the check and the save, since all three
 * steps work on the same Entity.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using System;
    using System.Collections.Generic;

    public class SaveLayoutPivotEngine : ModalEngineBase
    {
        protected SaveLayoutPivotEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view over the base class entity; the direct cast throws InvalidCastException if
        /// mEntity holds another type.
        /// </summary>
        protected SaveLayoutPivotEntity Entity => (SaveLayoutPivotEntity)mEntity;

        protected override AbstractModalEntity Read(
          GenericParamEntity param)
        {
            // The base read runs first so mEntity exists before the fields below are set on it; a
            // null param leaves the entity as the base read produced it.
            base.Read(param);
            if (param != null)
            {
                LayoutPivotParamEntity paramEntity = param as LayoutPivotParamEntity;
                Entity.ItemName = paramEntity.ItemName;
                Entity.LayoutXML = paramEntity.LayoutXML;
                // The owner comes from the logged-in user, not from param, so the duplicate checks
                // and the insert are scoped to that user.
                Entity.UserName = UserContext.Current.User;
            }
            return mEntity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
            ControllaDati(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            // Any other action name returns null without writing anything.
            if (actionName == "Ok")
            {
                SalvaLayout();
                return RiempiResultSalvataggio();
            }
            return null;
        }

        private void ControllaDati(
          MessageList messageList)
        {
            // A valid layout for this item, user and layout name counts as a duplicate; the
            // default check in the else branch is then skipped, so at most one warning is added.
            if (((EntityDataInfoBase)AlbeTorCommon.GetLayoutPivot((EDIAbstractFactoryBase)base.AlbeTor, Entity.ItemName, Entity.UserName, Entity.LayoutName)).IsValid)
            {
                messageList.Add(new MessageItem("Esiste già uno schema con lo stesso nome", -1, MessageType.Warning));
            }
            else
            {
                // Reached only for a new name: returns silently unless this layout is flagged as
                // default and a default already exists for the same item and user.
                if (!Entity.Predefinito || !((EntityDataInfoBase)AlbeTorCommon.GetLayoutPivotPredefinito((EDIAbstractFactoryBase)base.AlbeTor, Entity.ItemName, Entity.UserName)).IsValid)
                    return;
                messageList.Add(new MessageItem("Esiste già uno schema definito come Predefinito", -1, MessageType.Warning));
            }
        }

        private void SalvaLayout()
        {
            // Inserts a new row every time; values are passed as named parameters rather than
            // built into the SQL text.
            string sql = "INSERT INTO SysPivotDataQueryDefinition (ItemName, UserName, PivotSettings, LayoutName, IsDefault, DateModified) \r\n                            VALUES (@itemName, @userName, @pivotSettings, @layoutName, @isDefault, @dateModified)";
            DataParameters sqlParam = new DataParameters();
            sqlParam.Add(new DataParameter("@itemName", DataType.String, Entity.ItemName));
            sqlParam.Add(new DataParameter("@userName", DataType.String, Entity.UserName));
            sqlParam.Add(new DataParameter("@pivotSettings", DataType.String, Entity.LayoutXML));
            sqlParam.Add(new DataParameter("@layoutName", DataType.String, Entity.LayoutName));
            sqlParam.Add(new DataParameter("@isDefault", DataType.Boolean, Entity.Predefinito));
            // DateModified takes the local clock at the moment of saving.
            sqlParam.Add(new DataParameter("@dateModified", DataType.Date, DateTime.Now));
            DataDBFactory.DBCreate().ExecuteCommand(sql, sqlParam);
        }

        private ResultEntity RiempiResultSalvataggio()
        {
            MessageList messageList = new MessageList();
            messageList.Add(new MessageItem("Salvataggio effettuato con successo", -1, MessageType.Info));
            return new ResultEntity()
            {
                MessageList = {
                    (IEnumerable<MessageItem>)messageList
                }
            };
        }
    }
}
