/*
 * Reads the list of card items for selection with a single keyed command sent through the injected
 * command receiver.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class SelectCardService : ISelectCardService
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public SelectCardService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        public List<CardItemEntity> Read()
        {
            // Sends an empty parameter array and casts the reply to a list of CardItemEntity; a
            // null reply is returned as null.
            return (List<CardItemEntity>)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_CardServiceRead",
                Params = new object[] { }
            });
        }
    }
}
