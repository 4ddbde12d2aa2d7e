/*
 * Runs the card form for a VAT settlement on top of UIManagerBase. It decides which actions are
 * enabled, carries them out, and switches fields between editable and read-only after Insert,
 * Modify and Save. A recalculation fetches values from the server through mServerCommand's AlbeTor
 * and loads them into the entity. It then shows any messages the server returned and locks the
 * computed fields when the values are definitive. OnInit must run before any step that uses
 * mServerCommand. The virtual methods let subclasses change how data is fetched, how the payment
 * card is prefilled and how the year field is locked.
 */
using System;
using System.Collections.Generic;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Contabilita;

using System.Linq;

namespace Pellarex.Contabilita
{
    public class LiquidazioneIvaBaseManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; every parameter and settlement lookup in this class goes through its
        /// AlbeTor.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Set only in the Modify branch and cleared on unlock, so it is false until Modify runs.
        /// That keeps SbloccaDefinitivo disabled and leaves RicalcolaIva possible on a freshly
        /// loaded card.
        /// </summary>
        private bool mPeriodoDefinitivo;

        public LiquidazioneIvaBaseManager()
        {
            ;
        }

        /// <summary>
        /// Explicit cast of the base entity, so it throws InvalidCastException if mEntity holds any
        /// other type.
        /// </summary>
        public LiquidazioneIvaEntity Entity
        {
            get
            {
                return (LiquidazioneIvaEntity)mEntity;
            }
        }

        public ControlDescriptor Anno { get; protected set; }
        /// <summary>
        /// Locked after Insert, and locked or unlocked from ValoriDefinitivi after Modify and after
        /// every recalculation; they are used without a null check.
        /// </summary>
        public ControlDescriptor ValoriNonModificabili { get; protected set; }
        public ControlDescriptor ValoriNonModificabiliAnnoPrec { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The activity detail section only makes sense when activities are settled separately,
            // so it is hidden otherwise.
            if (!Entity.GestioneAttivitaSeparate)
            {
                DynamicContainers.HiddenContainers.Add("DettaglioAttivita");
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "VersamentoIva":
                    return Entity.IdVersamento != 0;
                case "SbloccaDefinitivo":
                    // Unlocking needs a card with no pending changes whose period was found
                    // definitive.
                    return Entity.EntityState == CardEntityState.None && mPeriodoDefinitivo;
                case "RicalcolaIva":
                    {
                        if (Entity.EntityState == CardEntityState.None ||
                            Entity.EntityState == CardEntityState.Added)
                        {
                            // Both keys are needed for the server query; for example Periodo 3
                            // with Anno 0 falls through to false.
                            if (Entity.Periodo != 0 && Entity.Anno != 0)
                                return !mPeriodoDefinitivo;
                        }
                        return false;
                    }
                case "DettaglioAcquisti":
                case "DettaglioVendite":
                    return Entity.EntityState != CardEntityState.Added;
                // Always disabled for this card, whatever the base would allow.
                case "SaveTemplate":
                case "Duplicate":
                    return false;
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "DettaglioAcquisti":
                    ApriDettaglioLiquidazione(TipoRegistro.Acquisti);
                    break;
                case "DettaglioVendite":
                    ApriDettaglioLiquidazione(TipoRegistro.Vendite);
                    break;
                case "VersamentoIva":
                    ClientCommand.ShowCard("VersamentoIva", Entity.IdVersamento);
                    break;
                case "SbloccaDefinitivo":
                    OnActionSbloccaDefinitivo();
                    break;
                case "RicalcolaIva":
                    if (Entity.Periodo == 0)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("E' necessario inserire un periodo"), UserMessageButton.OK);
                    }
                    else
                    {
                        //prima di ricalcolare i valori, controllo che tutti i sezionali IVA non speciali abbiano un codice attività assegnato
                        int cnt = AlbeTorCommon.GetSezionali(mServerCommand.AlbeTor, Entity.Anno).Where(a => string.IsNullOrWhiteSpace(a.CodAttivita)).Count();
                        // Short-circuit order means the activity-code question is asked only when
                        // activities are separate and at least one sezionale has a blank code.
                        // Only an explicit No stops here, whereas the next question needs an
                        // explicit Yes.
                        if (!Entity.GestioneAttivitaSeparate || cnt <= 0 ||
                            ClientCommand.ShowUserMessage(new TextItem("Non sono stati associati i Codici Attività ai Sezionali Iva per l'anno {0}. Si desidera continuare?", -1, Entity.Anno.ToString()), UserMessageButton.YesNo) != UserMessageResult.No)
                        {
                            if (ClientCommand.ShowUserMessage(new TextItem("Effettuando i ricalcoli vengono persi i dati non salvati. Si desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                            {
                                // Clearing the flag first means RicalcolaLiquidazione unlocks the
                                // computed fields when it copies ValoriDefinitivi into their
                                // read-only state.
                                Entity.ValoriDefinitivi = false;
                                RicalcolaLiquidazione(TipoCalcoloLiquidazione.Dinamico);
                            }
                        }
                    }
                    break;
            }
        }

        private void ApriDettaglioLiquidazione(TipoRegistro tipoRegistro)
        {
            DettaglioLiquidazioneParamEntity param = new DettaglioLiquidazioneParamEntity();
            param.Periodo = Entity.Periodo;
            param.Anno = Entity.Anno;
            param.TipoLiquidazioneIva = Entity.TipoLiquidazioneIva;
            param.TipoRegistro = tipoRegistro;
            // The modal's result is not used; the dialog is for viewing only.
            ClientCommand.ShowModal<ResultEntity>("DettaglioLiquidazione", null, null, param, false);
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                case "Insert":
                    // A new card starts with computed values locked and the year editable, since
                    // the year drives the parameter lookup.
                    ValoriNonModificabili.IsReadOnly = true;
                    ValoriNonModificabiliAnnoPrec.IsReadOnly = true;
                    Anno.IsReadOnly = false;
                    break;
                case "Modify":
                case "Save":
                    // Modify and Save share a case label but take separate branches.
                    if (action == "Modify")
                    {
                        if (Entity.ValoriDefinitivi)
                        {
                            // Any pending server messages are shown before the fields are locked.
                            CheckMessaggiLiquidazione();
                        }
                        ValoriNonModificabili.IsReadOnly = Entity.ValoriDefinitivi;
                        ValoriNonModificabiliAnnoPrec.IsReadOnly = Entity.ValoriDefinitivi;
                        mPeriodoDefinitivo = Entity.ValoriDefinitivi;
                        GestisciControlDescriptor();
                    }
                    else
                    {
                        // Offers the payment card only for a definitive, payable settlement above
                        // the threshold with no payment yet linked. The card receives whatever
                        // ApriMascheraVersamenti returns.
                        if (GestisciAbilitazionePulsanteVersamento() &&
                            Entity.IdVersamento == 0 &&
                            ClientCommand.ShowUserMessage(new TextItem("Vuoi compilare i dati del Versamento?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            ImpostazioniLiquidazione param = ApriMascheraVersamenti();
                            ClientCommand.ShowCard("VersamentoIva", null, param);
                        }
                    }
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Anno":
                    OnDataChangedAnno();
                    break;
                case "RiportoPeriodoPrecedenteVisualizzato":
                    // The displayed carry-over is stored with inverted sign, so entering 150
                    // stores -150.
                    Entity.RiportoPeriodoPrecedente = -Entity.RiportoPeriodoPrecedenteVisualizzato;
                    break;
                case "Totale":
                    // The displayed totals drop the sign, so a Totale of -200 shows as 200.
                    Entity.TotaleVisualizzato = Math.Abs(Entity.Totale);
                    break;
                case "TotaleParziale":
                    Entity.TotaleParzialeVisualizzato = Math.Abs(Entity.TotaleParziale);
                    break;
            }
        }

        protected void CheckMessaggiLiquidazione()
        {
            if (!Entity.Messaggi.IsEmpty)
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), Entity.Messaggi);
            }
            // The list is replaced after each call, so the same messages are never shown twice.
            Entity.Messaggi = new MessageList();
        }

        protected void GetParametriIva()
        {
            ParametriIva parIva = AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno);
            // On valid parameters only the previous-year credit is copied and the method stops.
            if (parIva.IsValid)
            {
                Entity.CreditoAnnoPrecedente = parIva.CreditoAnnoPrecedente;
                return;//<< ============= RETURN
            }
            MessageList msgList = new MessageList();
            string txt = "Non esistono i parametri iva per l'anno selezionato";
            // The message is tied to the Anno field so the user is pointed at the year.
            msgList.Add(new MessageItem(txt, -1, "Anno"));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msgList);
            // The year is reset to zero and reopened so the user must pick a year that has
            // parameters.
            Entity.Anno = 0;
            Anno.IsReadOnly = false;
        }

        protected virtual LiquidazioneIva GetLiquidazioneIva(TipoCalcoloLiquidazione tipoCalcolo)
        {
            return AlbeTorContabilita.GetLiquidazioneIva(mServerCommand.AlbeTor, Entity.Anno, Entity.TipoLiquidazioneIva, Entity.Periodo, tipoCalcolo);
        }

        protected virtual List<LiquidazioneIvaAttivita> GetLiquidazioneIvaAttivita(TipoCalcoloLiquidazione tipoCalcolo)
        {
            return AlbeTorContabilita.GetLiquidazioneIvaAttivita(mServerCommand.AlbeTor, Entity.Anno, Entity.TipoLiquidazioneIva, Entity.Periodo, tipoCalcolo);
        }

        protected virtual ImpostazioniLiquidazione ApriMascheraVersamenti()
        {
            // The base returns null, so the payment card opens without settings unless a subclass
            // overrides this.
            return null;
        }

        protected virtual void RicalcolaLiquidazione(TipoCalcoloLiquidazione tipoCalcolo)
        {
            // The main values are loaded first. Per-activity values follow only when activities
            // are separate and both keys are set. After that come the year lock, the messages, the
            // field locks and finally the amount labels.
            Entity.SetLiquidazioneIva(GetLiquidazioneIva(tipoCalcolo));

            if (Entity.GestioneAttivitaSeparate && Entity.Periodo != 0 && Entity.Anno != 0)
            {
                Entity.SetLiquidazioneIvaAttivita(GetLiquidazioneIvaAttivita(tipoCalcolo));
            }
            GestisciControlDescriptor();
            CheckMessaggiLiquidazione();
            ValoriNonModificabili.IsReadOnly = Entity.ValoriDefinitivi;
            ValoriNonModificabiliAnnoPrec.IsReadOnly = Entity.ValoriDefinitivi;
            Entity.AggiornaLabelImporti();
        }

        protected virtual void GestisciControlDescriptor()
        {
            // Only an unchanged existing card locks the year; nothing here unlocks it again.
            if (Entity.EntityState == CardEntityState.None)
            {
                Anno.IsReadOnly = true;
            }
        }

        protected virtual void OnDataChangedAnno()
        {
            // A zero year means the field was cleared, so no parameter lookup is made.
            if (Entity.Anno != 0)
            {
                GetParametriIva();
            }
        }

        protected virtual void OnActionSbloccaDefinitivo()
        {
            TextItem mex;
            // The warning also mentions deleting linked accounting entries when automatic entries
            // are enabled.
            if (AlbeTorCommon.GetParametriAziendaContabili(mServerCommand.AlbeTor).AbilitaRegAutomatiche)
            {
                mex = new TextItem("Verrà riabilitato il calcolo della liquidazione e verranno cancellate eventuali registrazioni contabili collegate. Si desidera continuare?");
            }
            else
            {
                mex = new TextItem("Verrà riabilitato il calcolo della liquidazione. Si desidera continuare?");
            }

            if (ClientCommand.ShowUserMessage(mex, UserMessageButton.YesNo) == UserMessageResult.Yes)
            {
                // Both flags are cleared before recalculating, so the fields unlock and the recalc
                // action becomes available again. The request to delete the linked entry is set
                // only after the recalculation.
                Entity.ValoriDefinitivi = false;
                mPeriodoDefinitivo = false;
                RicalcolaLiquidazione(TipoCalcoloLiquidazione.Dinamico);

                // Devo cancellare eventuale registrazione creata se i valori della liquidazione sono definitivi
                Entity.CancellaRegistrazione = true;
            }
        }

        private bool GestisciAbilitazionePulsanteVersamento()
        {
            // A credit or a non-definitive settlement never triggers a payment.
            if (Entity.LiquidazioneACredito || !Entity.ValoriDefinitivi)
            {
                return false;
            }

            // Strictly greater: with a threshold of 30, an amount of 30 returns false and 31
            // returns true.
            return Entity.Liquidazione > Entity.ImportoSogliaMinima;
        }
    }
}
