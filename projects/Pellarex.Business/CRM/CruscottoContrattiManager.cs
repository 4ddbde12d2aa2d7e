/*
 * Drives a contracts dashboard. OnInit creates the server command and configures the customer and
 * contract-type code controls and the filter bars of three lists. OnDataLoaded copies the customer
 * and expiry range from the opening parameters and hides unused discount columns. OnAction routes
 * menu commands. Refresh first passes through OnBeforeAction, which asks for confirmation when
 * both expiry bounds are empty, and then sends the whole Entity to the server. The other actions
 * open the card for the selected list row, or open a related dashboard with the current customer
 * and date range.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM
{
    public class CruscottoContrattiManager : UIManagerBase
    {
        /// <summary>
        /// Created once in OnInit and reused by OnAction for the server-side Refresh, so OnInit
        /// must run before any Refresh.
        /// </summary>
        protected DataViewCommand mServerCommand;

        /// <summary>
        /// Typed view of the base-class entity; the cast assumes the view is bound to a
        /// CruscottoContrattiEntity.
        /// </summary>
        public CruscottoContrattiEntity Entity { get { return (CruscottoContrattiEntity)mEntity; } }

        public CruscottoContrattiManager()
        {
        }

        public CodeControlDescriptor IdAnagrafica { get; set; }
        
        public CodeControlDescriptor TipologiaContratto { get; protected set; }
        
        public ListViewControlDescriptor DettaglioTesteContratti { get; set; }

        public ListViewControlDescriptor DettaglioOrdiniFatturazione { get; set; }

        public ListViewControlDescriptor DettaglioTesteContrattiInScadenza { get; set; }

        /// <summary>
        /// Every descriptor touched here is dereferenced without a null check, so all of them must
        /// be assigned before this runs.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<DataViewCommand>();

            IdAnagrafica.ViewName = "AnagraficaClienti";

            IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;

            TipologiaContratto.ViewName = "TipologieContratti";

            DettaglioTesteContratti.AllowFilterBar    = true;
            DettaglioOrdiniFatturazione.AllowFilterBar = true;
            DettaglioTesteContrattiInScadenza.AllowFilterBar = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Parameters are applied only when the view was opened with one. They are read as the
            // same type the CruscottoGestioneAssistenza action below sends, so customer and
            // start/end dates land in the expiry range.
            if (ClientParam != null)
            {
                ParametriAperturaCruscottoGestioneAssistenza param = ClientParam as ParametriAperturaCruscottoGestioneAssistenza;
                Entity.IdAnagrafica = param.IdAnagrafica;
                Entity.DataScadenzaDa = param.DataInizio;
                Entity.DataScadenzaA = param.DataFine;
            }
            // Runs after base loading, so Entity.NumeroSconti comes from the loaded entity when
            // the columns are set.
            ImpostaVisibilitaColonneDocumento();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string prop = e.Property;
        }

        /// <summary>
        /// Only Refresh gets the extra check; every other action goes straight to the base
        /// validation.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Refresh")
            {
                //concesso agganciare il refresh a un msg di avviso dal momento che si chiamanuovamente il view
                if (DBHelper.IsNullDate(Entity.DataScadenzaDa) && DBHelper.IsNullDate(Entity.DataScadenzaA))
                {
                    MessageList result = new MessageList();
                    if (ClientCommand.ShowUserMessage(new TextItem("Non sono state impostate le date di scadenza. Nella sezione In Scadenza verranno " +
                    "visualizzati tutti i Contratti."
                    + "\nSi desidera continuare?"), UserMessageButton.YesNoCancel) == UserMessageResult.No)
                    {
                        result.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                    }
                    return result;
                }
                return base.OnBeforeAction(action);
            }
            return base.OnBeforeAction(action);
        }
        
        /// <summary>
        /// Dispatches by action name; names not listed fall through with no effect.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    // The full entity, including customer and expiry range, is the action payload.
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;
                case "CMVisualizzaContratto":
                    VisualizzaContratto(false);
                    break;
                case "CMVisualizzaContrattoInScadenza":
                    VisualizzaContratto(true);
                    break;
                case "CMVisualizzaOrdiniFatturazione":
                    VisualizzaOrdineFatturazione();
                    break;
                // Opens the customer dashboard with TipoAnagrafica fixed to Cliente; the expiry
                // range becomes its DataInizio/DataFine.
                case "CruscottoCliente":
                    ParametriAperturaCruscottoAttivitaOpportunita parametriCruscottoCliente = new ParametriAperturaCruscottoAttivitaOpportunita();
                    parametriCruscottoCliente.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
                    parametriCruscottoCliente.IdAnagrafica = Entity.IdAnagrafica;
                    parametriCruscottoCliente.DataInizio = Entity.DataScadenzaDa;
                    parametriCruscottoCliente.DataFine = Entity.DataScadenzaA;
                    ClientCommand.ShowDataView("CruscottoCliente", null, parametriCruscottoCliente, null);
                    break;
                case "CruscottoGestioneAssistenza":
                    ParametriAperturaCruscottoGestioneAssistenza parametriCruscottoAssistenza = new ParametriAperturaCruscottoGestioneAssistenza();
                    parametriCruscottoAssistenza.IdAnagrafica = Entity.IdAnagrafica;
                    parametriCruscottoAssistenza.DataInizio = Entity.DataScadenzaDa;
                    parametriCruscottoAssistenza.DataFine = Entity.DataScadenzaA;
                    ClientCommand.ShowDataView("CruscottoGestioneAssistenza", null, parametriCruscottoAssistenza, null);
                    break;
            }
        }

        /// <summary>
        /// Hides Sconto1 to Sconto4 on the billing-order list, then shows the first NumeroSconti
        /// again. Example: NumeroSconti = 2 leaves Sconto3 and Sconto4 hidden; 0 or less keeps all
        /// four hidden.
        /// </summary>
        private void ImpostaVisibilitaColonneDocumento()
        {
            // Imposto tutte le colonne nascoste
            for (int key = 1; key <= 4; key++)
                DettaglioOrdiniFatturazione.HiddenColumns.Add("Sconto" + key.ToString());

            // Mostro le colonne sconti in chiaro visualizzando 
            // tutte le colonne dettaglio fino al numero massimo di sconti di testata
            for (int key = 1; key <= Entity.NumeroSconti; key++)
                DettaglioOrdiniFatturazione.HiddenColumns.Remove("Sconto" + key.ToString());
        }

        #region Metodi Privati Per Azioni

        /// <summary>
        /// fromScadenza picks which contracts list supplies the selected row. With no selection, or
        /// a row of another type, the cast yields null and no card opens.
        /// </summary>
        private void VisualizzaContratto(bool fromScadenza)
        {
            TestaContrattoCruscottoContratti currentItem = null;

            if (fromScadenza)
                currentItem = DettaglioTesteContrattiInScadenza.CurrentItem as TestaContrattoCruscottoContratti;
            else
                currentItem = DettaglioTesteContratti.CurrentItem as TestaContrattoCruscottoContratti;

            if (currentItem != null)
            {
                ClientCommand.ShowCard("Contratti", currentItem.IdDocumento);
            }
        }

        /// <summary>
        /// Opens the OrdiniCliente card for the selected billing-order row's IdDocumento; with no
        /// matching selection nothing happens.
        /// </summary>
        private void VisualizzaOrdineFatturazione()
        {
            RigaOrdineFatturazioneCruscottoContratti currentItem = DettaglioOrdiniFatturazione.CurrentItem as RigaOrdineFatturazioneCruscottoContratti;
            if (currentItem != null)
            {
                ClientCommand.ShowCard("OrdiniCliente", currentItem.IdDocumento);
            }
        }

        #endregion
    }
}
