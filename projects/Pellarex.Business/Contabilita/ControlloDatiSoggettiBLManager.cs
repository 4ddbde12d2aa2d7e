/*
 * Drives a screen that checks counterparty data over a registration date range. TipoConto picks
 * the customer or supplier lookup for IdAnagrafica and locks that field when no account type is
 * chosen. Refresh reaches the server only when both dates are set, and choosing a row in
 * GridDettagli opens the related definitive prima nota card while keeping the window open.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class ControlloDatiSoggettiBLManager : UIManagerBase
    {
        #region Fields

        protected DataViewCommand mServerCommand = null;

        #endregion


        #region Properties

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public ComboControlDescriptor TipoDocumento { get; protected set; }
        public ListViewControlDescriptor GridDettagli { get; protected set; }
        public new ControlloDatiSoggettiBLEntity Entity
        {
            get { return mEntity as ControlloDatiSoggettiBLEntity; }
        }
        #endregion

        #region Constructors and Destructors
        #endregion


        #region Methods

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<DataViewCommand>();

            // The customer lookup is the default until TipoConto changes, and every browse is
            // prepared by UIUtility.BrowserStartAnagrafiche.
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = (args) =>
            {
                UIUtility.BrowserStartAnagrafiche(args);
            };

            GridDettagli.UserSelect = this.GridDettagli_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaControlli();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoConto":
                    // The view name is set before AbilitaControlli locks the field. For Nessuno
                    // the view name is left as it was.
                    ImpostaViewNameCliforTesta();
                    AbilitaControlli();
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    // DaDataRegistrazione and ADataRegistrazione must both be non-null dates. If
                    // either is missing, the user gets a message and nothing is sent to the
                    // server.
                    if(DBHelper.IsNullDate(Entity.DaDataRegistrazione) || DBHelper.IsNullDate(Entity.ADataRegistrazione))
                        ClientCommand.ShowUserMessage(new TextItem("Impostare la data di Inizio o di Fine elaborazione." , -1));  
                    else
                        RefreshDati();
                    break;
                case "GeneraFile":
                    ClientCommand.ShowWizard("GenerazioneFileBL");
                    break;
            }

        }

        private void ImpostaViewNameCliforTesta()
        {
            switch (Entity.TipoConto)
            {
                case TipoControparte.Cliente:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;
                case TipoControparte.Fornitore:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        private void AbilitaControlli()
        {
            // With TipoConto set to Nessuno the counterparty field is read-only and Controparte is
            // reset to 0, so no earlier counterparty stays in the filter.
            IdAnagrafica.IsReadOnly = Entity.TipoConto == TipoControparte.Nessuno;

            if (Entity.TipoConto == TipoControparte.Nessuno)
            {
                Entity.Controparte = 0;
            }
        }

        private void RefreshDati()
        {
            ResultEntity result = mServerCommand.ExecuteAction("Refresh", Entity);
        }

        private void GridDettagli_UserSelect(UserSelectArg arg)
        {
            // Keeps the window open after a selection, so further rows can be opened.
            arg.CloseWindow = false;
            global::System.Data.DataRow currentItem = arg.CurrentItem as System.Data.DataRow;

            if (currentItem == null)
            {
                return;
            }

            // The row must hold a non-null int IdPrimaNota, because Field<int> throws on DBNull.
            // The card name is built for a definitive prima nota of the document register.
            ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Documento), currentItem.Field<int>("IdPrimaNota"));
        }
        #endregion

    }
}
