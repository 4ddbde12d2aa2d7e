/*
 * Serializable state for a four-step wizard entity. It holds a causal code, a required period, a
 * flag for blocking warnings, temporary tables for account selection, two quote tables and the
 * positive and negative outcomes, plus the company consolidation parameters. Properties follow the
 * notify-on-change pattern: they raise changing then changed only when the value differs.
 * SetParametriConsolidati must be called before SetCausale, because SetCausale reads the stored
 * parameters to fill Causale.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class ScrittureAmmortamentiEntity : AbstractWizardEntity
    {

        /// <summary>
        /// Causale carries no [Required] mark and is the one property this class fills by itself,
        /// through SetCausale.
        /// </summary>
        private string mCausale;
        [DataMember]
        public string Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }


        /// <summary>
        /// Periodo is the only property marked [Required] here, while OnIsValid adds no checks of
        /// its own.
        /// </summary>
        private string mPeriodo;
        [DataMember]
        [Required]
        public string Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        private bool mWarningBloccanti;
        [DataMember]
        public bool WarningBloccanti
        {
            get { return this.mWarningBloccanti; }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// SelezioneContiAmmortamento is a TempTable1N, like EsitoNegativo, while the two quote
        /// tables and EsitoPositivo are TempTable. All of them start null.
        /// </summary>
        private TempTable1N mSelezioneContiAmmortamento;
        [DataMember]
        public TempTable1N SelezioneContiAmmortamento
        {
            get { return this.mSelezioneContiAmmortamento; }
            set
            {
                if (this.mSelezioneContiAmmortamento != value)
                {
                    this.RaiseNotifyPropertyChanging("SelezioneContiAmmortamento");
                    this.mSelezioneContiAmmortamento = value;
                    this.RaiseNotifyPropertyChanged("SelezioneContiAmmortamento");
                }
            }
        }

        /// <summary>
        /// DeterminazioneQuoteScrittureTeste and DeterminazioneQuoteScrittureRighe are two
        /// independent tables, and nothing in this class links their rows.
        /// </summary>
        private TempTable mDeterminazioneQuoteScrittureTeste;
        [DataMember]
        public TempTable DeterminazioneQuoteScrittureTeste
        {
            get { return this.mDeterminazioneQuoteScrittureTeste; }
            set
            {
                if (this.mDeterminazioneQuoteScrittureTeste != value)
                {
                    this.RaiseNotifyPropertyChanging("DeterminazioneQuoteScrittureTeste");
                    this.mDeterminazioneQuoteScrittureTeste = value;
                    this.RaiseNotifyPropertyChanged("DeterminazioneQuoteScrittureTeste");
                }
            }
        }

        private TempTable mDeterminazioneQuoteScrittureRighe;
        [DataMember]
        public TempTable DeterminazioneQuoteScrittureRighe
        {
            get { return this.mDeterminazioneQuoteScrittureRighe; }
            set
            {
                if (this.mDeterminazioneQuoteScrittureRighe != value)
                {
                    this.RaiseNotifyPropertyChanging("DeterminazioneQuoteScrittureRighe");
                    this.mDeterminazioneQuoteScrittureRighe = value;
                    this.RaiseNotifyPropertyChanged("DeterminazioneQuoteScrittureRighe");
                }
            }
        }

        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
            set
            {
                if (this.mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Parametri aziendali dei consolidati, impostati tramite SetParametriConsolidati.
        /// </summary>
        [DataMember]
        public ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI { get; protected set; }

        /// <summary>
        /// Imposta i parametri aziendali dei consolidati.
        /// </summary>
        /// <param name="parametriAziendaConsolidati">entità di parametri con cui effettuare l'operazione</param>
        public void SetParametriConsolidati(ParametriAziendaConsolidati parametriAziendaConsolidati)
        {
            // Stores the parameters as given, without a change notification. SetCausale depends on
            // this call having been made first.
            this.ParametriAziendaConsolidatiEDI = parametriAziendaConsolidati;
        }

        /// <summary>
        /// Copies CausaleAmmortamento from the parameters into Causale only when the parameters
        /// report IsValid; otherwise Causale keeps its previous value. If SetParametriConsolidati
        /// was never called, the property is null and reading IsValid throws a
        /// NullReferenceException. The copy goes through the Causale setter, so a value equal to
        /// the current one raises no notification.
        /// </summary>
        public void SetCausale()
        {
            if (this.ParametriAziendaConsolidatiEDI.IsValid)
            {
                this.Causale = this.ParametriAziendaConsolidatiEDI.CausaleAmmortamento;
            }
        }

        /// <summary>
        /// OnIsValid contributes no messages, so the entity has no validation rules of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Returns a new list on each call with four states: Filtri, Selezione, Simulazione, Esito.
        /// Unlike ImportazioneBilanciEntity, there is no ListaControllo step between Simulazione
        /// and Esito.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "Esito" });
        }
    }
}
