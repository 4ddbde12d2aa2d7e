/*
 * Carries the state of a four-step wizard over participations: GetEntityStates lists the steps
 * Filtri, Selezione, Simulazione and Esito, and OnIsValid checks input only while CurrentState is
 * Filtri. The entity holds the chosen companies and the period used as filters, the selectable
 * participations, two lists of excluded ones, and positive and negative outcome tables.
 * Consolidation parameters come in from outside through SetParametriConsolidati and have to be in
 * place before SetCausale copies the cancellation causal code from them into Causale. Property
 * setters notify only on a real change, judged by value for strings and bools and by reference for
 * tables and lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// KnownType registers these types with the data contract serializer, so instances of them
    /// reachable through the entity's members can be deserialized even where a member's declared
    /// type does not name them.
    /// </summary>
    [KnownType(typeof(CaratteristicheConto))]
    [KnownType(typeof(NaturaConto))]
    [KnownType(typeof(RigaPartecipazione))]
    [DataContract]
    public class EliminazionePartecipazioniEntity
                    : AbstractWizardEntity

    {
        #region override

        protected override void OnIsValid(MessageList messageList)
        {
            // The state is matched with ==, an exact and case-sensitive comparison, so this
            // literal has to equal the Filtri entry returned by GetEntityStates. In every other
            // state this override adds no messages, so an empty Periodo passes there.
            if (CurrentState == "Filtri")
            {
                // Mandatory
                if (string.IsNullOrWhiteSpace(Periodo))
                {
                    // A Periodo of null, "" or "   " all produce this error. The message is
                    // appended to the caller's list rather than thrown, so checking goes on and
                    // the caller decides what to do.
                    messageList.Add(new MessageItem("Periodo è un campo richiesto", -1, MessageType.Error,
                        Periodo));
                }
            }
        }

        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so changes a caller makes to the returned list do
            // not carry over to the next call.
            return new List<string>(new[] { "Filtri", "Selezione", "Simulazione", "Esito" });
        }

        #endregion

        #region Entity Properties

        #region Aziende

        /// <summary>
        /// Lista di aziende selezionate per la cancellazione delle partecipazioni
        /// </summary>
        [DataMember]
        public TempTable Aziende
        {
            get { return mAziende; }
            set
            {
                // Identity, not content, decides whether to notify: assigning a different
                // TempTable with the same rows raises both events, while adding rows to the
                // current instance raises none.
                if (!ReferenceEquals(mAziende, value))
                {
                    RaiseNotifyPropertyChanging("Aziende");
                    mAziende = value;
                    RaiseNotifyPropertyChanged("Aziende");
                }
            }
        }
        private TempTable mAziende;

        #endregion
        #region Causale

        /// <summary>
        /// Causale delle partecipazioni
        /// </summary>
        [DataMember]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                // SetCausale normally fills this, but the public setter lets any caller overwrite
                // it, including after SetCausale has run.
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }
        private string mCausale;

        #endregion
        #region Periodo

        /// <summary>
        /// Periodo delle partecipazioni
        /// </summary>
        [DataMember]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        private string mPeriodo;

        #endregion
        #region WarningBloccanti

        /// <summary>
        /// Indica se ci sono warning bloccanti e quindi si potrebbe generare esito negativo.
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                // Only a flip between true and false notifies; repeating the current value is
                // ignored.
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        private bool mWarningBloccanti;

        #endregion
        #region SelezionePartecipazioni

        /// <summary>
        /// Lista di partecipazioni risultanti dalle aziende richieste che possono essere eliminate 
        /// </summary>
        [DataMember]
        public TempTable1N SelezionePartecipazioni
        {
            get { return mSelezionePartecipazioni; }
            set
            {
                // As with Aziende, only replacing the TempTable1N instance notifies; edits to its
                // rows do not.
                if (!ReferenceEquals(mSelezionePartecipazioni, value))
                {
                    RaiseNotifyPropertyChanging("SelezionePartecipazioni");
                    mSelezionePartecipazioni = value;
                    RaiseNotifyPropertyChanged("SelezionePartecipazioni");
                }
            }
        }
        private TempTable1N mSelezionePartecipazioni;

        #endregion
        #region PartecipazioniGiaElaborate

        /// <summary>
        /// Lista di partecipazioni non selezionabili perchè già elaborate dal confronto con il periodo richiesto
        /// </summary>
        [DataMember]
        public List<TestaPartecipazione> PartecipazioniGiaElaborate
        {
            get { return mPartecipazioniGiaElaborate; }
            set
            {
                // The list starts as null until assigned. Calling Add or Remove on the current
                // list does not notify; only assigning a different list does.
                if (!ReferenceEquals(mPartecipazioniGiaElaborate, value))
                {
                    RaiseNotifyPropertyChanging("PartecipazioniGiaElaborate");
                    mPartecipazioniGiaElaborate = value;
                    RaiseNotifyPropertyChanged("PartecipazioniGiaElaborate");
                }
            }
        }
        private List<TestaPartecipazione> mPartecipazioniGiaElaborate;

        #endregion
        #region PartecipazioniSuccessive

        /// <summary>
        /// Lista delle partecipazioni che hanno periodi successivi a quelli richiesti
        /// </summary>
        [DataMember]
        public List<TestaPartecipazione> PartecipazioniSuccessive
        {
            get { return mPartecipazioniSuccessive; }
            set
            {
                // Same rule as PartecipazioniGiaElaborate: null until assigned, and only a new
                // list instance raises the events.
                if (!ReferenceEquals(mPartecipazioniSuccessive, value))
                {
                    RaiseNotifyPropertyChanging("PartecipazioniSuccessive");
                    mPartecipazioniSuccessive = value;
                    RaiseNotifyPropertyChanged("PartecipazioniSuccessive");
                }
            }
        }
        private List<TestaPartecipazione> mPartecipazioniSuccessive;

        #endregion

        #region EsitoPositivo

        /// <summary>
        /// Lista di record delle partecipazioni cancellate
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                // Reference comparison again: reassigning the same TempTable raises nothing, even
                // if its rows were changed in the meantime.
                if (!ReferenceEquals(mEsitoPositivo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        private TempTable mEsitoPositivo;

        #endregion
        #region EsitoNegativo

        /// <summary>
        /// Lista di warning che impediscono l'eliminazione delle partecipazioni richieste, il processo si interrompe.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                // EsitoNegativo is a separate table from EsitoPositivo; the entity itself does not
                // keep the two from being filled at the same time.
                if (!ReferenceEquals(mEsitoNegativo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        private TempTable1N mEsitoNegativo;

        #endregion
        #endregion


        /// <summary>
        /// The setter is protected, so code outside the class hierarchy can set this only through
        /// SetParametriConsolidati. It has no notification, unlike the properties above.
        /// </summary>
        [DataMember]
        public Pellarex.Common.ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI { get; protected set; }


        /// <summary>
        /// Passare i parametri aggiuntivi di consolidati al di fuori dei parametri azienda di AF
        /// </summary>
        /// <param name="parametriAziendaConsolidati"></param>
        public void SetParametriConsolidati(Pellarex.Common.ParametriAziendaConsolidati parametriAziendaConsolidati)
        {
            // Stores the argument without checking it and without raising property notifications.
            ParametriAziendaConsolidatiEDI = parametriAziendaConsolidati;
        }


        /// <summary>
        /// Inizializza la causale
        /// </summary>
        public void SetCausale()
        {
            // This reads the stored parameters, so SetParametriConsolidati has to run first. When
            // IsValid is false, Causale is left unchanged rather than cleared, so a value from an
            // earlier call or assignment remains.
            if (ParametriAziendaConsolidatiEDI.IsValid)
            {
                Causale = ParametriAziendaConsolidatiEDI.CausaleCancPartecipazioni;
            }
        }
    }
}
