/*
 * Reads the modal menu items, saves one item at a time, and asks for a modal to be shown, all by
 * sending keyed commands through the injected command receiver.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Designer;


namespace Pellarex.EstroAF.Designer
{
    public class ModalItemService : IModalEditor
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public ModalItemService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        public List<MenuItemEntity> Read()
        {
            // No Params are set here, so the command carries whatever default UICommand gives that
            // property.
            return (List<MenuItemEntity>)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ReadModalItems"
            });
        }

        /// <summary>
        /// Saves a single item per call; the receiver's reply is cast to ResultEntity.
        /// </summary>
        public Pellarex.EstroAF.ResultEntity Update(MenuItemEntity item)
        {
            return (Pellarex.EstroAF.ResultEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_UpdateModalItem",
                Params = new object[] { item }
            });
        }

        public void ShowModal(string itemName)
        {
            // The value Execute returns is discarded, so the caller gets no result or status from
            // this request.
            mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ShowModal",
                Params = new object[] { itemName }
            });
        }
    }
}
