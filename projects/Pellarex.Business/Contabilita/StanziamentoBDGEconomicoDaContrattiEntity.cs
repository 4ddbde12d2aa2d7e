/*
 * Holds the state of a wizard that generates economic budget allocations from contracts, moving
 * through the states Filtri, Selezione, Simulazione and Esito listed by GetEntityStates. Filter
 * and setting properties carry DataParameter groups and notify only on real changes. Budget
 * parameters are injected through SetParametriBudgetEconomico. Validation adds one rule on top of
 * the base check: in Filtri, a budget type is required unless IntegraSeGiaEsistente is set. Three
 * temporary tables hold the contract selection, the positive outcomes and the negative outcomes,
 * and WarningBloccanti records whether blocking warnings exist.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Rappresenta lo stanziamento da Contratti Master/Caratterizzazione di Budget Economico
    /// </summary>
    [DataContract]
    public class StanziamentoBDGEconomicoDaContrattiEntity : AbstractWizardEntity
    {
        #region Fields

        /// <summary>
        /// Stored as a short and Required on its property, but 0 until assigned.
        /// </summary>
        private short mEsercizio;
        private int mIdAnagrafica;
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        private string mContoContabile;
        /// <summary>
        /// When true, OnIsValid skips the TipoBudget check in the Filtri state.
        /// </summary>
        private bool mIntegraSeGiaEsistente;
        private string mDescrizione;
        /// <summary>
        /// None counts as unset during validation, but only while IntegraSeGiaEsistente is false.
        /// </summary>
        private TipoBudgetEconomico mTipoBudget;
        private bool mWarningBloccanti;
        /// <summary>
        /// The tables start null because the constructor does not create them, so code reading them
        /// must allow for null.
        /// </summary>
        private TempTable mSelezioneContratti;
        private TempTable mEsitoPositivo;
        /// <summary>
        /// Typed TempTable1N, unlike the two TempTable fields above it.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        #endregion

        #region Constructors

        /// <summary>
        ///  Inizializza una nuova istanza della classe <see cref="StanziamentoBDGEconomicoDaContrattiEntity"/>
        /// </summary>
        public StanziamentoBDGEconomicoDaContrattiEntity() : base()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// aggiunge validazioni custom
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            // procedo con la validazione base
            base.OnIsValid(messageList);

            // Applies only in the Filtri state. The literal must match the entry in
            // GetEntityStates exactly, since string == is ordinal and case-sensitive, so renaming
            // the state means changing both places. The base validation has already run, so its
            // messages come first in messageList.
            if (this.CurrentState == "Filtri" && !this.IntegraSeGiaEsistente)
            {
                // With CurrentState Filtri, IntegraSeGiaEsistente false and TipoBudget None,
                // exactly one message is added. With IntegraSeGiaEsistente true, the check is
                // skipped whatever TipoBudget holds.
                if (this.TipoBudget == TipoBudgetEconomico.None)
                {
                    // Adding to messageList is the only effect; nothing is thrown. The message
                    // carries the property name TipoBudget as its third argument.
                    messageList.Add(new MessageItem("Impostare il Tipo Budget", -1, "TipoBudget"));
                }
            }
        }

        /// <summary>
        ///  Estende la lista di stati
        /// </summary>
        /// <returns>Lista di stati</returns>
        protected override List<string> GetEntityStates()
        {
            // States are listed in wizard order. A new list is built on every call, so a caller
            // that changes it does not affect later calls.
            return new List<string>() { "Filtri", "Selezione", "Simulazione", "Esito" };
        }
        #endregion

        #region Filtri
        /// <summary>
        /// Ottiene o imposta l'esercizio di riferimento
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "Esercizio")]
        [Required]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// ottiene o imposta l'id dell'anagrafica selezionata nel wizard
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// ottiene o imposta il tipo di anagrafica 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "TipoAnagrafica")]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// ottiene o imposta il conto contabile 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "ContoContabile")]
        public string ContoContabile
        {
            get
            {
                return this.mContoContabile;
            }
            set
            {
                if (this.mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    this.mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Ottiene i parametri di Budget 
        /// </summary>
        [DataMember]
        public ParametriBDGEconomico ParametriBDGEconomico
        {
            // Uses a protected setter, so outside derived types the only way to set it is
            // SetParametriBudgetEconomico. Unlike the other properties, it raises no change
            // notification.
            get;
            protected set;
        }

        /// <summary>
        /// Imposta i parametri di Budget 
        /// </summary>
        public void SetParametriBudgetEconomico(ParametriBDGEconomico parametriBDGEconomico)
        {
            // Stores the reference as passed, null included, without any check or notification.
            this.ParametriBDGEconomico = parametriBDGEconomico;
        }
        #endregion

        #region Impostazioni
        /// <summary>
        /// Ottiene o imposta integra se gia esistente
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "IntegraSeGiaEsistente")]
        public bool IntegraSeGiaEsistente
        {
            get { return mIntegraSeGiaEsistente; }
            set
            {
                if (mIntegraSeGiaEsistente != value)
                {
                    RaiseNotifyPropertyChanging("IntegraSeGiaEsistente");
                    mIntegraSeGiaEsistente = value;
                    RaiseNotifyPropertyChanged("IntegraSeGiaEsistente");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il campo di ricerca in descrizione documento
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il tipo budget per l'integrazione
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "TipoBudget")]
        public TipoBudgetEconomico TipoBudget
        {
            get { return mTipoBudget; }
            set
            {
                // Setting TipoBudget back to None notifies, and it makes the Filtri validation
                // fail again unless IntegraSeGiaEsistente is true.
                if (mTipoBudget != value)
                {
                    RaiseNotifyPropertyChanging("TipoBudget");
                    mTipoBudget = value;
                    RaiseNotifyPropertyChanged("TipoBudget");
                }
            }
        }
        #endregion

        #region Analisi
        /// <summary>
        ///   dice se ci sono "warning" bloccanti
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                // Nothing in this class assigns the flag, so it stays false until set from
                // outside.
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta i contratti con lo stanziamento simulato
        /// </summary>
        [DataMember]
        public TempTable SelezioneContratti
        {
            get { return mSelezioneContratti; }
            set
            {
                // Assigning the table already stored raises no notification. A different table
                // replaces the old one and notifies.
                if (mSelezioneContratti != value)
                {
                    RaiseNotifyPropertyChanging("SelezioneContratti");
                    mSelezioneContratti = value;
                    RaiseNotifyPropertyChanged("SelezioneContratti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta IdContrattoMaster/IdBudget dello stanziamento per Esito positivo
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta IdContrattoMaster/Errore/Warning nel caso di esito negativo
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                // As with the other tables, only a real change fires the changing and changed
                // notifications around the write.
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion
    }
}
