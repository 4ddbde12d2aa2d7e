/*
 * Widget manager for lot availability. It asks the server to reload its entity when the document
 * or registration date, the card state, the article, the document id or the finished-product flag
 * changes, provided an article code is set. Both errors and warnings from the load are shown to
 * the user.
 */
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    public class LottiDettagliManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public LottiDettagliEntity Entity
        {
            get
            {
                return (LottiDettagliEntity)this.mEntity;
            }
        }

        protected override void OnInit()
        {
            mServerCommand = this.CreateCommand<WidgetCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// The base handler runs first for every property; only the listed ones also trigger a
        /// reload.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(LottiDettagliEntity.DataDocumento):
                case nameof(LottiDettagliEntity.DataRegistrazione):
                case nameof(LottiDettagliEntity.CardEntityState):
                case nameof(LottiDettagliEntity.Articolo):
                case nameof(LottiDettagliEntity.IdDocumento):
                case nameof(LottiDettagliEntity.ProdottoFinito):
                    ReadData();
                    break;
            }
        }
        private void ReadData()
        {
            // A null, empty or whitespace article skips the server call entirely, so a date change
            // without an article does nothing.
            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                mServerCommand.ExecuteAction("ReadData", Entity,
                result =>
                {
                    if (result.MessageList.HasErrors == true || result.MessageList.HasWarnings == true)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Disponibilità Lotto"), result.MessageList);
                    }
                });
            }
        }
    }
}
