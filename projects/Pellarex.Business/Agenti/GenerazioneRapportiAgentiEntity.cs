/*
 * Holds the inputs, settings and results of a multi-step wizard that generates agent reports:
 * filter values, report options, and the tables produced by the simulation and final run. Every
 * property setter stores its value only when it differs from the current one, raising a changing
 * notification before the assignment and a changed notification after it. Value-typed and string
 * properties compare by value, while the table properties compare by reference. The constructor
 * sets the option defaults. OnIsValid checks one required date depending on CurrentState, and
 * GetEntityStates supplies the wizard's state names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    /// <summary>
    /// The DataContract namespace qualifies the serialized form; only members marked DataMember
    /// take part in it, which here is every public property.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GenerazioneRapportiAgentiEntity : AbstractWizardEntity
    {
        #region Campi

        /// <summary>
        /// Backing fields for the properties below. They are read and written only through those
        /// properties, so every change goes through the notification pair.
        /// </summary>
        private bool mConsideraRischio;
        private DateTime mDataRiferimento;
        private int mAgente;
        private string mCategoriaAgente;
        private TipoPeriodicitaIntrastat mPeriodicita;
        private int mGiorniScostamento;
        /// <summary>
        /// Result tables filled by later wizard steps: the report rows, the simulation rows, the
        /// outcome and the negative-outcome rows. Each one stays null until assigned.
        /// </summary>
        private TempTable1N mRapportiAgenti;
        private bool mStampaDefinitiva;
        private bool mStampaDocumenti;
        private bool mWarningBloccanti;
        private DateTime mDataRapporti;
        private AbstractPagedData1N mRapportiAgentiSimulazione;
        private TempTable mEsito;
        private AbstractPagedData1N mEsitoNegativo;

        #endregion

        #region Costruttori
        
        /// <summary>
        /// Only WarningBloccanti actually changes here, from false to true, so only it raises
        /// notifications. The other two setters receive false, which bool fields already hold, so
        /// their equality checks skip both the assignment and the events.
        /// </summary>
        public GenerazioneRapportiAgentiEntity()
        {
            WarningBloccanti = true;
            StampaDocumenti = false;
            StampaDefinitiva = false;
        }
        
        #endregion
        
        #region Proprietà
        
        [DataMember]
        public bool ConsideraRischio
        {
            get { return mConsideraRischio; }
            set
            {
                // Same pattern in every setter: assigning the current value again is a no-op that
                // raises no events, so listeners see only real changes.
                if (mConsideraRischio != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRischio");
                    mConsideraRischio = value;
                    RaiseNotifyPropertyChanged("ConsideraRischio");
                }
            }
        }
        
        /// <summary>
        /// Required and the AppDate dynamic default are declared here through attributes.
        /// Separately, OnIsValid rejects a null date for this property while the wizard is in the
        /// "Filtri" state.
        /// </summary>
        [Required()]
        [DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
        [DataMember]
        public DateTime DataRiferimento
        {
            get { return mDataRiferimento; }
            set
            {
                if (mDataRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("DataRiferimento");
                    mDataRiferimento = value;
                    RaiseNotifyPropertyChanged("DataRiferimento");
                }
            }
        }
        
        [DataMember]
        public int Agente
        {
            get { return mAgente; }
            set
            {
                if (mAgente != value)
                {
                    RaiseNotifyPropertyChanging("Agente");
                    mAgente = value;
                    RaiseNotifyPropertyChanged("Agente");
                }
            }
        }
        
        /// <summary>
        /// StringLen(10) declares a length of ten characters for the agent category code.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string CategoriaAgente
        {
            get { return mCategoriaAgente; }
            set
            {
                if (mCategoriaAgente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaAgente");
                    mCategoriaAgente = value;
                    RaiseNotifyPropertyChanged("CategoriaAgente");
                }
            }
        }
        
        [DataMember]
        public TipoPeriodicitaIntrastat Periodicita
        {
            get { return mPeriodicita; }
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }
        
        [DataMember]
        public int GiorniScostamento
        {
            get { return mGiorniScostamento; }
            set
            {
                if (mGiorniScostamento != value)
                {
                    RaiseNotifyPropertyChanging("GiorniScostamento");
                    mGiorniScostamento = value;
                    RaiseNotifyPropertyChanged("GiorniScostamento");
                }
            }
        }
        
        [DataMember]
        public TempTable1N RapportiAgenti
        {
            get { return mRapportiAgenti; }
            set
            {
                // This is a reference comparison, so assigning a different table instance with
                // identical content still raises both notifications. Re-assigning the same
                // instance raises neither.
                if (!object.ReferenceEquals(mRapportiAgenti, value))
                {
                    RaiseNotifyPropertyChanging("RapportiAgenti");
                    mRapportiAgenti = value;
                    RaiseNotifyPropertyChanged("RapportiAgenti");
                }
            }
        }
        
        [DataMember]
        public bool StampaDefinitiva
        {
            get { return mStampaDefinitiva; }
            set
            {
                if (mStampaDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("StampaDefinitiva");
                    mStampaDefinitiva = value;
                    RaiseNotifyPropertyChanged("StampaDefinitiva");
                }
            }
        }
        
        /// <summary>
        /// Only StampaDocumenti, WarningBloccanti and DataRapporti in this class carry a Column
        /// name in addition to DataMember.
        /// </summary>
        [DataMember]
        [Column(Name = "StampaDocumenti")]
        public bool StampaDocumenti
        {
            get { return mStampaDocumenti; }
            set
            {
                if (mStampaDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("StampaDocumenti");
                    mStampaDocumenti = value;
                    RaiseNotifyPropertyChanged("StampaDocumenti");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "WarningBloccanti")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        
        /// <summary>
        /// Required with the AppDate dynamic default, like DataRiferimento. OnIsValid checks this
        /// date only when CurrentState is "Impostazioni".
        /// </summary>
        [Column(Name = "DataRapporti")]
        [Required()]
        [DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
        [DataMember]
        public DateTime DataRapporti
        {
            get { return mDataRapporti; }
            set
            {
                if (mDataRapporti != value)
                {
                    RaiseNotifyPropertyChanging("DataRapporti");
                    mDataRapporti = value;
                    RaiseNotifyPropertyChanged("DataRapporti");
                }
            }
        }
        
        /// <summary>
        /// Paged data rather than a TempTable1N, and it also uses reference equality in its setter.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N RapportiAgentiSimulazione
        {
            get { return mRapportiAgentiSimulazione; }
            set
            {
                if (!object.ReferenceEquals(mRapportiAgentiSimulazione, value))
                {
                    RaiseNotifyPropertyChanging("RapportiAgentiSimulazione");
                    mRapportiAgentiSimulazione = value;
                    RaiseNotifyPropertyChanged("RapportiAgentiSimulazione");
                }
            }
        }
        
        /// <summary>
        /// Esito is a plain TempTable, while the negative outcome below is paged data. The two
        /// outcome sets are therefore exposed through different types.
        /// </summary>
        [DataMember]
        public TempTable Esito
        {
            get { return mEsito; }
            set
            {
                if (!object.ReferenceEquals(mEsito, value))
                {
                    RaiseNotifyPropertyChanging("Esito");
                    mEsito = value;
                    RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
        
        [DataMember]
        public AbstractPagedData1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (!object.ReferenceEquals(mEsitoNegativo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        
        #endregion
        
        #region Override
        
        /// <summary>
        /// Adds at most one error per call, chosen by the current wizard state name. States other
        /// than "Filtri" and "Impostazioni" add nothing, so validation passes for them as far as
        /// this method is concerned.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            switch (CurrentState)
            {
                case "Filtri":
                    // DBHelper.IsNullDate decides what counts as an unset date. The check does not
                    // compare against DateTime.MinValue itself.
                    if (DBHelper.IsNullDate(DataRiferimento))
                    {
                        // The last argument names the property, which ties the error to
                        // DataRiferimento rather than to the entity as a whole.
                        messageList.Add(new MessageItem("Impostare la Data di Riferimento per la generazione dei rapporti.", -1, MessageType.Error , "DataRiferimento"));
                        // Returning here ends the method. Since nothing follows the switch, this
                        // has the same effect as the break below.
                        return;
                    }
                    break;
                case "Impostazioni":
                    // Example: when CurrentState is "Impostazioni" and DataRapporti is a null
                    // date, one Error message tied to DataRapporti is added. DataRiferimento is
                    // not checked in this state.
                    if (DBHelper.IsNullDate(DataRapporti))
                    {
                        messageList.Add(new MessageItem("Impostare la Data dei Rapporti per la generazione dei rapporti.", -1, MessageType.Error, "DataRapporti"));
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Builds a new list on each call with five state names in this fixed order, from "Filtri"
        /// through to "Esito". Callers can modify the returned list without affecting later calls.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            List<string> list = new List<string>();
            list.Add("Filtri");
            list.Add("DettaglioDocumenti");
            list.Add("Simulazione");
            list.Add("ListaControllo");
            list.Add("Esito");
            return list;
        }
        
        #endregion
    }
}
