using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Manager per la gestione delle CondizioniPagamentoManager
    /// </summary>
    public class CondizioniPagamentoManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        /// <summary>
        /// Descrittore del Codice della popup
        /// </summary>
        public CodeControlDescriptor CodContoIncassi { get; protected set; }

        /// <summary>
        /// Descrittore del Codice della popup
        /// </summary>
        public CodeControlDescriptor DivisaSpeseIncasso { get; protected set; }

        /// <summary>
        /// Grid delle righe pagamento
        /// </summary>
        public GridControlDescriptor RighePagamento { get; protected set; }

        /// <summary>
        /// Pulsante per la scelta del metodo di calcolo delle rate
        /// </summary>
        public ControlDescriptor RateCostanti { get; protected set; }

        /// <summary>
        /// Pulsante per la scelta del pagamento anticipato
        /// </summary>
        public ControlDescriptor PagamentoAnticipato { get; protected set; }

        /// <summary>
        /// Numero delle rate
        /// </summary>
        public ControlDescriptor NrRate { get; protected set; }

        /// <summary>
        /// Chiusura automatica delle scadenze
        /// </summary>
        public ControlDescriptor ChiusuraAutomatica { get; protected set; }

        /// <summary>
        /// Codice Servizio
        /// </summary>
        public CodeControlDescriptor CodServizio { get; protected set; }

        public CondizioniPagamentoManager()
            : base()
        {
        }

        /// <summary>
        /// Entity gestito
        /// </summary>
        public CondizioniPagamentoEntity Entity
        {
            // This is a direct cast, so a loaded entity of another type throws
            // InvalidCastException instead of returning null.
            get { return (CondizioniPagamentoEntity)mEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();

            // The collection account lookup lists only sub-accounts, masked with the user's
            // account mask.
            CodContoIncassi.ViewName = "PianoDeiContiSoloSottoconti";
            CodContoIncassi.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContoIncassi.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
            DivisaSpeseIncasso.ViewName = "Divise";
            CodServizio.ViewName = "ServiziSpedizione";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Order matters here. ImpostaRateCostanti may force RateCostanti to true before
            // ImpostaVisibilitaColonne reads it. ImpostaRateAttive may clear
            // ChiusuraAutomaticaScadenze after ImpostaChiusuraAutomatica has run, and it reapplies
            // that rule itself.
            ImpostaChiusuraAutomatica();
            ImpostaRateCostanti();
            ImpostaVisibilitaColonne();
            ImpostaPagamentoAnticipato();
            ImpostaRateAttive();
            CodServizio.IsReadOnly = !Entity.Contrassegno;

            //metto il formatinfo delle spese incasso uguale a quello della valuta.
            FormatInfoList["ValutaSpeseIncasso"] = FormatInfoList["Valuta"].Clone() as FormatInfo;
            FormatInfoList["ValutaSpeseIncasso"] = Entity.CambioEDI.ValutaDocumento.FormatInfoValuta;

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "RateCostanti":
                    ImpostaVisibilitaColonne();
                    // Switching the calculation method resets the per-instalment percentages. The
                    // PercentualeRata column is shown only when instalments are not constant.
                    Entity.AzzeraPercentualeRata();
                    break;
                case "DivisaSpeseIncasso":
                    // The exchange is read again for the new currency at the application date.
                    // Only the symbol of the collection-expense format is updated.
                    Entity.CambioEDI = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.DivisaSpeseIncasso, UserContext.Current.DataApplicazione);                    
                    FormatInfoList["ValutaSpeseIncasso"].Symbol = Entity.CambioEDI.ValutaDocumento.Simbolo;
                    break;                    
                case "ChiusuraAutomaticaScadenze":
                    ImpostaChiusuraAutomatica();
                    break;
                case "NumeroRate":
                    // With 0 or 1 instalment, constant instalments are forced and advance payment
                    // becomes editable. With more instalments, advance payment is cleared and
                    // locked.
                    ImpostaRateCostanti();
                    ImpostaPagamentoAnticipato();
                    break;
                case "PagamentoAnticipato":
                    ImpostaRateAttive();
                    break;
                case "Contrassegno":
                    CodServizio.IsReadOnly = !Entity.Contrassegno;
                    // Without cash on delivery, the shipping service is locked and also reset to
                    // 0.
                    if (!Entity.Contrassegno)
                    {
                        Entity.IdServizio = 0;
                    }
                        
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Imposta lo stato dei bottoni relativi al calcolo delle rate
        /// (se le rate sono costanti si abilita il bottone della simulazione,
        /// se le rate non sono costanti allora il bottone delle rate costanti viene forzato e 
        /// viene disabilitato).
        /// </summary>
        private void ImpostaRateCostanti()
        {
            // With 0 or 1 instalment there is nothing to distribute, so constant instalments are
            // forced and the choice is locked.
            if (Entity.NumeroRate > 1)
            {
                RateCostanti.IsReadOnly = false;
            }
            else
            {
                Entity.RateCostanti = true;
                RateCostanti.IsReadOnly = true;
            }
        }
        protected override void OnAction(string action)
        {
            if (action == "Simulate")
            {
                // Zero instalments cannot be simulated. The user gets a message and no dialog
                // opens.
                if (Entity.NumeroRate == 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Inserire il numero rate"));
                    return;
                }

                RicalcolaRateEntity ent = ClientCommand.ShowModal<RicalcolaRateEntity>("RicalcolaRateKey");

                // Nothing is recalculated when the modal returns null.
                if (ent != null)
                {
                    Entity.RicalcolaRate(ent.Giorni, ent.FineMese, ent.TipologiaPagamento, ent.DescrizioneTipologiaPagamento);                    
                }
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "Simulate")
            {
                // Simulation is allowed only on a new or duplicated card with at least two
                // instalments.
                return (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Duplicate) && Entity.NumeroRate > 1;
            }
            return true;
        }

        /// <summary>
        /// Imposta la visibilità della colonna delle rate in base al tipo di caoclo che si sta facendo
        /// </summary>
        private void ImpostaVisibilitaColonne()
        {
            if (Entity.RateCostanti)
                RighePagamento.HiddenColumns.Add("PercentualeRata");
            else
                RighePagamento.HiddenColumns.Remove("PercentualeRata");
        }

        /// <summary>
        /// Imposta la chiusura automatica 
        /// </summary>
        private void ImpostaChiusuraAutomatica()
        {
            // Without automatic closing, the collection account is locked and also cleared, so no
            // account is left over from an earlier setting.
            if (!Entity.ChiusuraAutomaticaScadenze)
            {
                Entity.ContoIncassi = String.Empty;
            }
            CodContoIncassi.IsReadOnly = !Entity.ChiusuraAutomaticaScadenze;
        }

        /// <summary>
        /// Imposta il pagamento anticipato
        /// </summary>
        private void ImpostaPagamentoAnticipato()
        {
            // Advance payment is allowed only with at most one instalment.
            if (Entity.NumeroRate > 1)
            {
                PagamentoAnticipato.IsReadOnly = true;
                Entity.PagamentoAnticipato = false;
            }
            else
            {
                PagamentoAnticipato.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Imposta le rate attive (azioni necessarie se è spuntato PagamentoAnticipato)
        /// </summary>
        private void ImpostaRateAttive()
        {
            ChiusuraAutomatica.IsReadOnly = Entity.PagamentoAnticipato;

            if (Entity.PagamentoAnticipato)
            {
                // With advance payment and 0 or 1 instalment, the count is locked. With more
                // instalments it stays editable.
                if (Entity.NumeroRate == 0 || Entity.NumeroRate == 1)
                {
                    NrRate.IsReadOnly = true;
                }
                else
                {
                    NrRate.IsReadOnly = false;
                }

                // Advance payment always turns automatic closing off. ImpostaChiusuraAutomatica is
                // called directly so the account is cleared and its field locked at once.
                Entity.ChiusuraAutomaticaScadenze = false;
                ImpostaChiusuraAutomatica();
            }
            else
            {
                NrRate.IsReadOnly = false;
            }
        }       
    }
}
