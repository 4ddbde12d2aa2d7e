using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Enum usata per decidere la frase di conferma da scrivere (definita nell' UIParameter corrispondente)
    /// </summary>
    public enum TipoConferma
    {
        NumeraDocumento = 0,
        RegistraDocumentoTransitorio = 1,
        RegistraDocumentoDefinitivo = 2,
        StampaDocumento = 3
    }

    /// <summary>
    /// Logica wizard della contabilizzazione di Emissione IVA per cassa
    /// </summary>
    public class CruscottoIvaPerCassaManager: UIManagerBase
    {
        #region Membri
        private const string ANAGRAFICHE = "Anagrafiche";
        protected WizardCommand mServerCommand;
        #endregion

        #region Proprieta
        /// <summary>
        /// Controllo che visualizza nella pagina 'ListaDocumentiDaModificare' la lista dei 
        /// documenti da cui verranno prelevate le righe da contabilizzare.
        /// L'utente potrà apportare delle modifiche che si ripercuoteranno sulla contabilizzazione.
        /// </summary>
        public ListViewControlDescriptor DocumentiDaModificare { get; protected set; }
        /// <summary>
        /// Controllo che visualizza nella pagina 'ListaRigheDocumentoDaFiltrare' la lista delle righe
        /// prelevate dai documenti e da cui l'utente potrà filtrare le righe da contabilizzare
        /// </summary>
        public GridControlDescriptor DocumentiDaAggiornare { get; protected set; }
        /// <summary>
        /// O.R. che visualizza nella pagina 'ScritturaPrimaNota' l'esito della contabilizzazione
        /// </summary>
        public OperationResultControlDescriptor EsitoContabilizzazione { get; protected set; }
        /// <summary>
        /// Il codice dell'anagrafica
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        /// <summary>
        /// Il tipo anagrafica da utilizzare per contabilizzare
        /// </summary>
        public ComboControlDescriptor TipoAnagrafica { get; protected set; }
        /// <summary>
        /// Il tipo di registro Iva
        /// </summary>
        public ComboControlDescriptor TipoRegistroIva { get; protected set; }
        /// <summary>
        /// Il tipo operazione
        /// </summary>
        public ComboControlDescriptor TipoOperazione { get; protected set; }

        #endregion

     
        /// <summary>
        /// Entita' associabile al manager.
        /// </summary>
        public CruscottoIvaPerCassaEntity Entity
        {
            get { return (CruscottoIvaPerCassaEntity)mEntity; }
        }

        #region Metodi pubblici
        /// <summary>
        /// Consente di definire il manager, in termini di entita', controller e controlli gestiti
        /// </summary>
        public override void OnInit()
        {
            // The command is created here, in OnInit.
            mServerCommand = CreateCommand<WizardCommand>();
            DocumentiDaAggiornare.BeforeDataEdit = DocumentiDaAggiornare_BeforeDataEdit;
            IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;
            // This starts on the generic, read-only view until a TipoConto is chosen. This
            // overload leaves Entity.IdAnagrafica untouched.
            GestisciIdAnagrafica();
        }
        #endregion

        #region Eventi Entity
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            GestisciVisualizzazioneColonne();
            // The NonGestito values are hidden, so the user cannot pick them in these combos.
            TipoRegistroIva.HiddenValues.Add(Pellarex.Enum.TipoRegistro.Nessuno);
            TipoOperazione.HiddenValues.Add(TipologiaOperazione.NonIndicato);
        }

        /// <summary>
        /// Al cambiare del tipo conto o del tipo registro Iva setta della istanza corrente i corretti valori di gestione anagrafica.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch(e.Property)
            {
                case "TipoOperazione":
                    GestisciVisualizzazioneColonne();
                    break;
                case "TipoConto":
                    OnDataChangedTipoConto();
                    break;
                case "TipoRegistroIva":
                    OnDataChangedTipoRegistroIva();
                    break;
            }
        }
        #endregion

        #region Eventi Presenter
        protected override bool OnAllowAction(string action)
        {
            // Esito is final: going back or jumping ahead is refused. From ListaControllo, moving
            // forward is allowed only when there are no negative rows, and a null EsitoNegativo
            // counts as none. Every other case is allowed.
            switch(action)
            {
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    switch(Entity.CurrentState)
                    {
                        case "Esito":
                            return false;
                        case "ListaControllo":
                            return Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty;
                    }
                    break;
                case "NextPhase":
                    if(Entity.CurrentState == "ListaControllo")
                    {
                        return Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty;
                    }
                    break;
            }
            return true;
        }

        protected override void OnAfterAction(string action)
        {
            if(Entity.CurrentState == "Esito")
            {
                // The negative pane is shown only when the outcome holds negative rows.
                EsitoContabilizzazione.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
            }
        }
        #endregion

        #region Gestione colonne visualizzazione
        /// <summary>
        /// Nasconde la colonna DataMaturazioneIva quando il tipo operazione è 'A pagare'.
        /// </summary>
        private void GestisciVisualizzazioneColonne()
        {
            // The list is cleared first so the hidden set depends only on the current type. This
            // also drops any other hidden column on this list.
            DocumentiDaModificare.HiddenColumns.Clear();
            if(Entity.TipoOperazione == TipologiaOperazione.APagare)
            {
                DocumentiDaModificare.HiddenColumns.Add("DataMaturazioneIva");
            }
        }
        #endregion

        #region Gestione visualizzazione IdAnagrafica
        private void DocumentiDaAggiornare_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // In this grid only DataMaturazioneIva can be edited. Any other property cancels the
            // edit with a message.
            if(arg.Property != "DataMaturazioneIva")
            {
                arg.CancelMessage = new TextItem("Campo non editabile");
            }
        }

        private void GestisciIdAnagrafica()
        {
            IdAnagrafica.ViewName = ANAGRAFICHE;
            IdAnagrafica.IsReadOnly = true;
        }

        private void GestisciIdAnagrafica(string viewName, bool isReadOnly)
        {
            IdAnagrafica.ViewName = viewName;
            IdAnagrafica.IsReadOnly = isReadOnly;
            // The id is reset on every view change, so an id picked from the previous list never
            // stays selected.
            Entity.IdAnagrafica = 0;
        }

        /// <summary>
        /// Setta il valore di IdAnagrafica come codice non editabile da tabella in funzione del tipo conto selezionato.
        /// </summary>
        private void OnDataChangedTipoConto()
        {
            // Any TipoConto other than Cliente or Fornitore falls back to the generic, read-only
            // view.
            var viewName = ANAGRAFICHE;
            var isReadOnly = true;
            switch(Entity.TipoConto)
            {
                case TipoAnagraficaOperativa.Cliente:
                    viewName = "AnagraficaClienti";
                    isReadOnly = false;
                    // This handler and OnDataChangedTipoRegistroIva set each other's property.
                    // Keep the pairs Cliente/Emesse and Fornitore/Acquisti the same in both
                    // switches so the values settle.
                    Entity.TipoRegistroIva = Pellarex.Enum.TipoRegistro.Vendite;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    viewName = "AnagraficaFornitori";
                    isReadOnly = false;
                    Entity.TipoRegistroIva = Pellarex.Enum.TipoRegistro.Acquisti;
                    break;
            }
            GestisciIdAnagrafica(viewName, isReadOnly);
        }

        /// <summary>
        /// Setta il valore di IdAnagrafica come codice non editabile da tabella in funzione del tipo registro selezionato.
        /// </summary>
        private void OnDataChangedTipoRegistroIva()
        {
            switch(Entity.TipoRegistroIva)
            {
                case Pellarex.Enum.TipoRegistro.Acquisti:
                    Entity.TipoConto = TipoAnagraficaOperativa.Fornitore;
                    break;
                case Pellarex.Enum.TipoRegistro.Vendite:
                    Entity.TipoConto = TipoAnagraficaOperativa.Cliente;
                    break;
            }
            // This always runs, even for a register with no matching conto, so the view and the id
            // are reset every time.
            OnDataChangedTipoConto();
        }
        #endregion
    }
}
