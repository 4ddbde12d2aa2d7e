/*
 * Holds the state of a multi-step wizard for posting distinte of effetti to the accounts: filter
 * fields (dates, esercizio, causale, sezionale), four TempTables for input and outcome rows, and
 * the company accounting parameters. Every filter setter follows one pattern: it does nothing when
 * the value is unchanged, and otherwise raises changing, stores the value, then raises changed.
 * OnIsValid checks the required filters only while CurrentState is "Filtri", one of the five names
 * returned by GetEntityStates. SetParametriAziendaContabili must be called before
 * GestioneInfragruppo whenever the Infragruppo module is licensed, because that method then reads
 * the parameters.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneDistinteEffettiBaseEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Fields start at their CLR defaults (DateTime.MinValue, 0, null, false); nothing in this
        /// class applies the AppDate default named by the DynamicDate attributes.
        /// </summary>
        public ContabilizzazioneDistinteEffettiBaseEntity()
        {
        }

        #region Filtri

        /// <summary>
        /// OnIsValid reports a missing DataRegistrazione in the Filtri state whenever
        /// DBHelper.IsNullDate judges this field empty.
        /// </summary>
        private System.DateTime mDataRegistrazione;
        
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public System.DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }

            set
            {
                // The comparison comes first, so assigning the same value raises no events.
                // PropertyChanging fires while the old value is still stored, and PropertyChanged
                // fires after the new one is written.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        
        /// <summary>
        /// OnIsValid does not check Esercizio, so 0 or any other short value passes validation.
        /// </summary>
        private short mEsercizio;
        [DataMember]
        public short Esercizio
        {
            get
            {
                return this.mEsercizio;
            }

            set
            {
                if (this.mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    this.mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// DataDocumento has the same AppDate default as the other dates, but unlike
        /// DataRegistrazione and DataCompetenza, OnIsValid does not require it.
        /// </summary>
        private System.DateTime mDataDocumento;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public System.DateTime DataDocumento
        {
            get
            {
                return this.mDataDocumento;
            }

            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        private System.DateTime mDataCompetenza;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public System.DateTime DataCompetenza
        {
            get
            {
                return this.mDataCompetenza;
            }

            set
            {
                if (this.mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        /// <summary>
        /// OnIsValid checks this with IsNullOrWhiteSpace, so a null, empty or spaces-only causale
        /// gives the same error.
        /// </summary>
        private string mCausaleContabile;
        /// <summary>
        /// Causale contabile da applicare alla prima nota.
        /// </summary>
        [DataMember]
        public string CausaleContabile
        {
            get
            {
                return this.mCausaleContabile;
            }

            set
            {
                if (this.mCausaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleContabile");
                    this.mCausaleContabile = value;
                    this.RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }

        /// <summary>
        /// The same blank check as CausaleContabile applies here, with its own message.
        /// </summary>
        private string mSezionaleContabile;
         /// <summary>
        /// Sezionale Contabile da applicare alla prima nota
        /// </summary>
        [DataMember]
          public string SezionaleContabile
        {
            get
            {
                return this.mSezionaleContabile;
            }

            set
            {
                if (this.mSezionaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleContabile");
                    this.mSezionaleContabile = value;
                    this.RaiseNotifyPropertyChanged("SezionaleContabile");
                }
            }
        }

        /// <summary>
        /// A plain flag with the usual change notification; no code in this class reads it.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }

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
        /// Elenco documenti da contabilizzare.
        /// </summary>
        private TempTable mDocumentiDaContabilizzare;
        /// <summary>
        /// No TempTable is created in this class, so this property and the three that follow stay
        /// null until a caller assigns them.
        /// </summary>
        [DataMember]
        public TempTable DocumentiDaContabilizzare
        {
            get
            {
                return this.mDocumentiDaContabilizzare;
            }

            set
            {
                if (this.mDocumentiDaContabilizzare != value)
                {
                    this.RaiseNotifyPropertyChanging("DocumentiDaContabilizzare");
                    this.mDocumentiDaContabilizzare = value;
                    this.RaiseNotifyPropertyChanged("DocumentiDaContabilizzare");
                }
            }
        }


        private TempTable mPrimeNoteDaContabilizzare;
        [DataMember]
        public TempTable PrimeNoteDaContabilizzare
        {
            get
            {
                return this.mPrimeNoteDaContabilizzare;
            }

            set
            {
                if (this.mPrimeNoteDaContabilizzare != value)
                {
                    this.RaiseNotifyPropertyChanging("PrimeNoteDaContabilizzare");
                    this.mPrimeNoteDaContabilizzare = value;
                    this.RaiseNotifyPropertyChanged("PrimeNoteDaContabilizzare");
                }
            }
        }

        private TempTable mContabilizzate;
        [DataMember]
        public TempTable Contabilizzate
        {
            get
            {
                return this.mContabilizzate;
            }

            set
            {
                if (this.mContabilizzate != value)
                {
                    this.RaiseNotifyPropertyChanging("Contabilizzate");
                    this.mContabilizzate = value;
                    this.RaiseNotifyPropertyChanged("Contabilizzate");
                }
            }
        }

         /// <summary>
         /// EsitoNegativo is the only one of the four tables typed TempTable1N; the others are
         /// plain TempTable.
         /// </summary>
         private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get
            {
                return this.mEsitoNegativo;
            }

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

        #endregion

        /// <summary>
        /// Serialized with the entity, but only derived classes or SetParametriAziendaContabili can
        /// assign it; GestioneInfragruppo reads its GestisciPrimeNoteInfragruppo flag.
        /// </summary>
        [DataMember]
        public ParametriAziendaContabili ParametriAziendaEDI { get; protected set; }

        /// <summary>
        /// Public setter for the parameters. Call it before GestioneInfragruppo when the
        /// Infragruppo module is licensed, since that method reads this property.
        /// </summary>
        public void SetParametriAziendaContabili(ParametriAziendaContabili parametriAziendaContabili)
        {
            this.ParametriAziendaEDI = parametriAziendaContabili;
        }

        /// <summary>
        /// Base validation runs first, so its messages come before these. Each missing field then
        /// adds its own Error message, tagged with the property name and with -1 as the second
        /// argument.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // In any other state, such as Selezione or Esito, none of these checks run, so the
            // filters are enforced only on the first step.
            if (this.CurrentState == "Filtri")
            {
                if (DBHelper.IsNullDate(this.DataRegistrazione))
                {
                    messageList.Add(new MessageItem("Compilare la Data Registrazione", -1, "DataRegistrazione", MessageType.Error));
                }

                if (DBHelper.IsNullDate(this.DataCompetenza))
                {
                    messageList.Add(new MessageItem("Compilare la Data Competenza", -1, "DataCompetenza", MessageType.Error));
                }

                if (string.IsNullOrWhiteSpace(this.CausaleContabile))
                {
                    messageList.Add(new MessageItem("Compilare la Causale Contabile", -1, "CausaleContabile", MessageType.Error));
                }

                if (string.IsNullOrWhiteSpace(this.SezionaleContabile))
                {
                    messageList.Add(new MessageItem("Compilare il Sezionale Contabile", -1, "SezionaleContabile", MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Returns the five state names in this order. "Filtri" must stay spelled exactly as
        /// OnIsValid here and in ContabilizzazioneInsolutiDaFileEntity compare it.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Returns true only when the license check for ModuliGestionali.Infragruppo and the
        /// GestisciPrimeNoteInfragruppo parameter are both true. Because &amp;&amp; short-circuits,
        /// an unlicensed module never reads ParametriAziendaEDI, so the parameters may still be
        /// null in that case.
        /// </summary>
        public bool GestioneInfragruppo()
        {
            return LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && this.ParametriAziendaEDI.GestisciPrimeNoteInfragruppo;
        }
    }
}
