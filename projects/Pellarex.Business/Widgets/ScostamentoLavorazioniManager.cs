/*
 * Widget manager for processing deviations. It asks the server to recompute its entity after the
 * data loads and whenever any of the four planned or actual totals for cost and time changes, and
 * it shows load errors to the user.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex;

namespace Pellarex.Widgets
{
    public class ScostamentoLavorazioniManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public ScostamentoLavorazioniEntity Entity
        {
            get
            {
                return (ScostamentoLavorazioniEntity)this.mEntity;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<WidgetCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base load so that the request carries the loaded entity.
            ReadData();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(ScostamentoLavorazioniEntity.TotaleCostiPreventivo):
                case nameof(ScostamentoLavorazioniEntity.TotaleTempoPreventivo):
                case nameof(ScostamentoLavorazioniEntity.TotaleCostiConsuntivo):
                case nameof(ScostamentoLavorazioniEntity.TotaleTempoConsuntivo):
                    ReadData();
                    break;

            }
        }

        
        /// <summary>
        /// No guard is applied, so every trigger calls the server whatever the entity holds; only
        /// errors from the result are shown.
        /// </summary>
        private void ReadData()
        {

            mServerCommand.ExecuteAction("ReadData", Entity,
                result =>
                {


                    if (result.MessageList.HasErrors == true)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Widget Totali"), result.MessageList);
                    }
                });
        }
    }
}
