/*
 * Drives the dialog that confirms an advance slip (distinta anticipi). OnInit binds the lookup
 * controls to their views and filters. OnDataLoaded locks or hides the slip operations according
 * to the slip state and the transitional-account flag, then fills the registration data and the
 * extinguishing-date option. OnDataChanged reruns the same fill steps when either registration
 * flag changes. The entity is shared state: these methods read its flags and write registration
 * fields and flags back into it. Ok sends the entity to the server through the modal command
 * created in OnInit, so OnInit must run before any action.
 */
using System;
using Pellarex.EstroAF;



namespace Pellarex.Contabilita
{
    
    public class ConfermaDistintaAnticipiManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; Confirm uses it to run the server-side "Confirm" action.
        /// </summary>
        protected ModalCommand mServerCommand;
        
        public ConfermaDistintaAnticipiManager()
        {
        }

        public CodeControlDescriptor CausaleContabile { get; protected set; }
        public CodeControlDescriptor CodProprietaPNC { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public ChecklistControlDescriptor OperazioniDistinta { get; protected set; }
        public ChecklistControlDescriptor DateEstinzione { get; protected set; }
        public ControlDescriptor DatiRegistrazione { get; protected set; }


        public ConfermaDistintaAnticipiEntity Entity
        {
            // Returns null if the loaded entity is of another type, and every member below that
            // dereferences Entity would then throw NullReferenceException.
            get { return mEntity as ConfermaDistintaAnticipiEntity; }
        }
        /// <summary>
        /// Inizializzazione dei controlli
        /// </summary>
        public override void OnInit()
        {

            mServerCommand = CreateCommand<ModalCommand>();

            //properietà del controllo Proprietà prime note
            CodProprietaPNC.ViewName = "ProprietaPrimeNoteCont";

            //properietà del controllo Sezionali
            Sezionale.ViewName = "SezionaliContabili";
            Sezionale.BrowserFilter = new Action<BrowserFilterArg>(Sezionale_BrowserFilter);

            //properietà del controllo Causale Contabile
            CausaleContabile.ViewName = "CausaliContabili";
            CausaleContabile.BrowserFilter = new Action<BrowserFilterArg>(CausaleContabile_BrowserFilter);
        }

        private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", (string)null, DataType.Int, Operator.Equal, 0));
        }

        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // Reads CodiceEsercizio when the browser opens, not at init, so the filter follows the
            // entity's current exercise; the value is cast to int to match the DataType.Int
            // parameter.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", (string)null, DataType.Int, Operator.Equal, (int)Entity.CodiceEsercizio));
        }

        
        /// <summary>
        /// Order matters: AbilitaControlliRegistrazioniApertura can force both registration flags
        /// to true, and the two steps after it read those flags to fill the registration fields and
        /// decide the extinguishing-date option.
        /// </summary>
        protected override void  OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaOpzioni();
            ImpostacampiReadOnly();
            AbilitaControlliRegistrazioniApertura();
            ImpostaDatiRegistrazioni();
            AbilitaAggiornamentoDateEstinzione();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only the two registration flags trigger work; each change re-derives, from the new
            // flag values, the enabled state of the registration section, the registration fields
            // and the extinguishing-date option.
            switch (e.Property)
            {
                case "RegistraDocumentoTransitorio":
                case "RegistraDocumentoDefinitivo":
                    AbilitaSezioneRegistrazioni();
                    ImpostaDatiRegistrazioni();
                    AbilitaAggiornamentoDateEstinzione();
                    break;
            }
        }
        protected override void OnAction(string action)
        {

            switch (action)
            {
                case "Ok":
                    {
                        // Result is set before Confirm runs the server action; base.OnAction is
                        // called after the switch for both Ok and Cancel, while Cancel only clears
                        // Result.
                        Entity.Result = this.Entity;
                        Confirm();
                        break;
                    }
                case "Cancel":
                    {
                        Entity.Result = null;
                        break;
                    }
            }
            base.OnAction(action);
        }
        /// <summary>
        /// Serve ad abilitare la factory per l'aggiornamento delle date di estinzione
        /// </summary>
        private void AbilitaAggiornamentoDateEstinzione()
        {
            // Date editing and AggiornaDataEstinzione go together: both are on only for total
            // extinguishing with at least one registration flag set; a partial extinguishing keeps
            // the dates read-only whatever the flags.
            if (Entity.TipoEstinzione == Enum.TipoEstinzioneAnticipi.Totale && (Entity.RegistraDocumentoDefinitivo || Entity.RegistraDocumentoTransitorio))
            {
                DateEstinzione.IsReadOnly = false;
                Entity.AggiornaDataEstinzione = true;
            }
            else
            {
                DateEstinzione.IsReadOnly = true;
                Entity.AggiornaDataEstinzione = false;
            }
        }

        /// <summary>
        /// Inizializzazione delle registrazioni
        /// </summary>
        private void ImpostaDatiRegistrazioni()
        {
            //Se non ho una registrazione transitoria e entrambe le registrazioni sono false reinizializzo i dati
            if (!Entity.DocumentoRegistratoTransitorio && !Entity.RegistraDocumentoDefinitivo)
            {
                // Clears every registration field when no transitional registration exists and the
                // definitive flag is off; the three blocks run in sequence, so a later block
                // overwrites what an earlier one wrote.
                Entity.DataRegistrazione = DBHelper.NullDateValue;
                Entity.DataDocumento = DBHelper.NullDateValue;
                Entity.DataCompetenzaContabile = DBHelper.NullDateValue;
                Entity.Causale = string.Empty;
                Entity.CodProprietaRegistrazioni = string.Empty;
                Entity.SezionaleRegistrazioni = string.Empty;
                Entity.Commento = string.Empty;
            }

            //se la distinta è senza registrazioni definitive e con registrazioni transitorie allora aggiorno con i dati trovati nelle registrazioni transitorie
            if (Entity.RegistraDocumentoTransitorio)
            {
                // A transitional registration takes every value, dates included, from
                // Impostazioni; e.g. ticking only RegistraDocumentoTransitorio with nothing
                // registered yet ends with the Impostazioni values, because the next block's inner
                // test fails.
                Entity.DataRegistrazione = Entity.Impostazioni.DataRegistrazione;
                Entity.DataDocumento = Entity.Impostazioni.DataDocumento;
                Entity.DataCompetenzaContabile = Entity.Impostazioni.DataCompetenza;
                Entity.Causale = Entity.Impostazioni.Causale;
                Entity.CodProprietaRegistrazioni = Entity.Impostazioni.CodProprietaRegistrazioni;
                Entity.SezionaleRegistrazioni = Entity.Impostazioni.SezionaleRegistrazioni;
                Entity.Commento = Entity.Impostazioni.Commento;
            }

            //se la distinta è senza registrazioni definitive e non ho azioni transitorie utilizzo i dati dalla ConfermaDistintaAnticipiEntity
            if (Entity.RegistraDocumentoDefinitivo && Entity.RegistraDocumentoDefinitivo)
            {
                // Entered when the definitive flag is set and either a transitional registration
                // already exists or the transitional flag is off. The three dates become the
                // application date and the comment is built from the slip; slip 12 gives "Anticipo
                // Distinta 12 del " followed by its short date in the current culture. These
                // values replace any copied from Impostazioni above.
                if (Entity.DocumentoRegistratoTransitorio || !Entity.RegistraDocumentoTransitorio)
                {
                    Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                    Entity.DataDocumento = UserContext.Current.DataApplicazione;
                    Entity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
                    Entity.Causale = Entity.Impostazioni.Causale;
                    Entity.CodProprietaRegistrazioni = Entity.Impostazioni.CodProprietaRegistrazioni;
                    Entity.SezionaleRegistrazioni = Entity.Impostazioni.SezionaleRegistrazioni;
                    Entity.Commento = "Anticipo Distinta " + Entity.NumeroDistinta + " del " + Entity.DataDistinta.ToShortDateString();
                }
            }
        }

        /// <summary>
        /// Serve ad impostare i campi in load non editabili a seconda dello stato della distinta
        /// </summary>
        private void ImpostacampiReadOnly()
        {
            // NumeraDocumento is read-only in every state. The switch then locks flags by slip
            // state: Aperta locks the definitive flag only with the transitional account;
            // Collegata locks the transitional flag; Transitoria locks the definitive flag, and
            // also the transitional one with the transitional account; Definitiva and Annullata
            // lock both.
            OperazioniDistinta.ReadonlyValues.Add("NumeraDocumento");
            switch (Entity.StatoDistinta)
            {
                case Enum.StatoDistinteAnticipi.Aperta:
                    if (Entity.UsaContoTransitorio)
                    {
                        OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoDefinitivo");
                    }
                    else
                    {
                        OperazioniDistinta.ReadonlyValues.Remove("RegistraDocumentoDefinitivo");
                    }
                    break;
                case Enum.StatoDistinteAnticipi.Collegata:
                    OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoTransitorio");
                    break;
                case Enum.StatoDistinteAnticipi.Transitoria:
                    if (Entity.UsaContoTransitorio)
                    {
                        OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoTransitorio");
                    }
                    OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoDefinitivo");
                    break;
                case Enum.StatoDistinteAnticipi.Definitiva:
                case Enum.StatoDistinteAnticipi.Annullata:
                    OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoTransitorio");
                    OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoDefinitivo");
                    break;
            }
        }

        /// <summary>
        /// Serve a settare la visibilità dei controlli a seconda dell'uso del conto transitorio
        /// </summary>
        private void ImpostaVisibilitaOpzioni()
        {
            // Without the transitional account the transitional option is hidden, not just
            // read-only.
            if (!Entity.UsaContoTransitorio)
            {
                OperazioniDistinta.HiddenValues.Add("RegistraDocumentoTransitorio");
            }
        }

        private void AbilitaControlliRegistrazioniApertura()
        {
            // An existing transitional registration forces both flags on and locks the
            // transitional one, so ImpostaDatiRegistrazioni then ends in its definitive branch
            // with application-date values.
            if (Entity.DocumentoRegistratoTransitorio)
            {
                OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoTransitorio");
                Entity.RegistraDocumentoTransitorio = true;
                Entity.RegistraDocumentoDefinitivo = true;
            }

            // An existing definitive registration forces only the transitional flag on and locks
            // it; the definitive flag keeps its loaded value.
            if (Entity.DocumentoRegistratoDefinitivo)
            {
                OperazioniDistinta.ReadonlyValues.Add("RegistraDocumentoTransitorio");
                Entity.RegistraDocumentoTransitorio = true;
            }

            AbilitaSezioneRegistrazioni();
        }

        private void AbilitaSezioneRegistrazioni()
        {
            // The four registration controls are editable when at least one registration flag is
            // set and read-only when both are off.
            var enable = Entity.RegistraDocumentoTransitorio || Entity.RegistraDocumentoDefinitivo;
            CausaleContabile.IsReadOnly = !enable;
            Sezionale.IsReadOnly = !enable;
            CodProprietaPNC.IsReadOnly = !enable;
            DatiRegistrazione.IsReadOnly = !enable;
        }

        /// <summary>
        /// Esegue la conferma della distinta sul server
        /// </summary>
        private ResultEntity Confirm()
        {
            // Runs the server-side "Confirm" action with the whole entity, then sets Result to the
            // entity; the returned ResultEntity goes back to the caller.
            var result = mServerCommand.ExecuteAction("Confirm", Entity);
            Entity.Result = Entity;
            return result;
        }


    }
}
