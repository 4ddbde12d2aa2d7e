/*
 * Widget manager for product delivery dates. It reloads its entity from the server when the
 * product or the anagrafica id changes, as long as a product code is set, and shows any load
 * errors to the user.
 */
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    public class ProdottoDateConsegnaManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public ProdottoDateConsegnaEntity Entity
        {
            get
            {
                return (ProdottoDateConsegnaEntity)this.mEntity;
            }
        }

        protected override void OnInit()
        {
            mServerCommand = this.CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(ProdottoDateConsegnaEntity.Prodotto):
                case nameof(ProdottoDateConsegnaEntity.IdAnagrafica):
                    ReadData();
                    break;
            }
        }

        /// <summary>
        /// Every action is allowed regardless of entity state, and the base class is not consulted.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            return true;
        }

        private void ReadData()
        {
            // With a blank product, a change to IdAnagrafica alone triggers no server call.
            if (!string.IsNullOrWhiteSpace(Entity.Prodotto))
            {
                mServerCommand.ExecuteAction("ReadData", Entity,
                result =>
                {
                    if (result.MessageList.HasErrors == true)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Widget Date Consegna"), result.MessageList);
                    }
                });
            }
        }
    }
}
