using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// CodConto, TipoConto and mServerCommand are inherited from PianoDeiContiManager.
    /// </summary>
    public class PianoDeiContiAnaliticoManager : PianoDeiContiManager
    {
        /// <summary>
        /// Entità gestita
        /// </summary>
        public PianoDeiContiAnaliticoEntity Entity
        {
            get { return (PianoDeiContiAnaliticoEntity)mEntity; }
        }

        #region Dichiarazione di proprietà
        /// <summary>
        /// Descrizione
        /// </summary>
        public TextControlDescriptor Descrizione { get; protected set; }
        /// <summary>
        /// Data fine validità
        /// </summary>
        public DateControlDescriptor FineValidita { get; protected set; }
        /// <summary>
        /// Se il conto è personalizzato o meno
        /// </summary>
        public RadiolistControlDescriptor TipologiaContoAnalitico { get; protected set; }
        #endregion

        public override void OnInit()
        {
            base.OnInit();
            // This runs after base.OnInit, so the analytic mask replaces whatever mask the base
            // set on CodConto.
            CodConto.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Description, end date and account type choice are editable only for an analytic-only
            // account.
            Descrizione.IsReadOnly = !Entity.SoloAnalitico;
            FineValidita.IsReadOnly = !Entity.SoloAnalitico;
            TipologiaContoAnalitico.IsReadOnly = !Entity.SoloAnalitico;            
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if(e.Property == "Conto")
            {
                OnDataChanged_Conto();
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Modify")
            {
                OnAfterAction_Modify();
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if(action == "ImportazioneConti")
            {
                ClientCommand.ShowActionView("ImportazioneContiAnalitici");
            }
        }

        private void OnDataChanged_Conto()
        {
            //Completo il conto eventualmente troncato
            CompletaConto(CurrentUserContext.MaskContoAnalitica(UserContext.Current));

            // Everything is unlocked first. The fields are locked again below only when the code
            // matches a ledger account under a fixed plan.
            Descrizione.IsReadOnly = false;
            FineValidita.IsReadOnly = false;
            TipoConto.IsReadOnly = false;

            //Trovo il conto analitico associato (puo esitere gia oppure il campo SoloAnalitico viene settato dentro al metodo SetPianoDeiContiAnalitico)
            Entity.SetPianoDeiContiAnalitico(AlbeTorCommon.GetPianoDeiContiAnalitico(mServerCommand.AlbeTor, Entity.Conto), true);

            //Eventuali messaggi
            if (!Entity.MessaggiErroreConto.IsEmpty)
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione!",-1), Entity.MessaggiErroreConto);
            }

            //Se se vengo scelto un conto derivato (SoloAnalitico = True) non c'è da richiedere nient'altro e i campi rimangono editabili
            //Se viene scelto un conto PianoDeiConti pero bisogna verificare se è abilitato anche il PianoDeiContiAnalitico
            if (Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.SpecificoPerAnalitica)
            {
                // Under a fixed plan, the account is analytic-only exactly when no valid
                // simplified ledger account exists for the code. A ledger account that is found
                // overwrites description, end date and type, and locks them.
                PianoDeiContiSemplificato semplificato = AlbeTorCommon.GetPianoDeiContiSemplificato(this.mServerCommand.AlbeTor, Entity.Conto);
                //il conto analitico lo consento solo se il conto non esiste (NB il conto semplificato torna sempre perchè passo comunque come parametro aggiuntivo addanalitico = true)
                Entity.SoloAnalitico = !semplificato.IsValid;
                
                //Se ho trovato un conto devo bloccare i campi del controllo (sovrascrivendone il contenuto)
                //fino a che non tolgo il check al conto analitico
                TipologiaContoAnalitico.IsReadOnly = !Entity.SoloAnalitico;
                if (!Entity.SoloAnalitico) //a questo punto il check viene esclusivamente determinato dal conto analitico stesso
                {                                       
                    Entity.Descrizione = semplificato.Descrizione;
                    Entity.FineValidita = semplificato.FineValidita;
                    Entity.TipoConto = semplificato.TipoContoContabile;

                    //Forzo lo stato e visualizzo anche un msg di info
                    Descrizione.IsReadOnly = true;
                    FineValidita.IsReadOnly = true;
                    TipoConto.IsReadOnly = true;
                    ShowContoContabileMsg();
                }
            }

            // Only analytic-only accounts go on to AbilitaControlli.
            if(Entity.SoloAnalitico)
                AbilitaControlli();
        }

        private void OnAfterAction_Modify()
        {
            //Se siamo in modifica e il conto è assoggettato al piano contabile devo bloccare comunque i campi
            if (Entity.EntityState != CardEntityState.Added 
                && Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.SpecificoPerAnalitica
                && !Entity.SoloAnalitico)
            {
                // After Modify, a ledger-backed account under a fixed plan has its fields locked
                // again. This includes TipoConto, which OnDataLoaded leaves alone.
                Descrizione.IsReadOnly = true;
                FineValidita.IsReadOnly = true;
                TipoConto.IsReadOnly = true;
                ShowContoContabileMsg();                
            }
        }

        /// <summary>
        /// Visualizza il messaggio visualizzato nel momento eri associa il conto analitico al conto contabile.
        /// </summary>
        private void ShowContoContabileMsg()
        {
            // {0} is filled with the account code.
            MessageList msg = new MessageList()
            {
                new MessageItem("Il conto {0} è anche contabile", -1, MessageType.Warning, Entity.Conto)
            };

            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msg);
        }
    }
}
