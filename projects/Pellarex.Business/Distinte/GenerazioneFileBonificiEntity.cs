/*
 * Holds the state of a five-step wizard that filters "distinte", selects rows and writes transfer
 * files. It also keeps the outcome tables and a copy of company data. CurrentState is compared
 * with the step names from GetEntityStates, and OnIsValid uses it to decide when PercorsoFile must
 * be filled in. Each property with a backing field raises a changing notice before the assignment
 * and a changed notice after it, and skips both when the new value equals the old one. The company
 * and split-payment fields are filled in bulk by the two Set methods at the end.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Exposed as a data contract, so only members marked DataMember are serialized. Properties
    /// that also carry DataParameter(Group = "Filtri") form the filter group of the first step.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class GenerazioneFileBonificiEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Two bools start as true instead of the default false, so a fresh wizard has both flags
        /// switched on until the user turns them off.
        /// </summary>
        public GenerazioneFileBonificiEntity()
        {
            ListaControllo = true;
            WarningBloccanti = true;
        }

        /// <summary>
        /// The five names must match the case labels in OnIsValid character for character, because
        /// CurrentState is compared against them as plain strings. If "Filtri" is renamed here but
        /// not there, the file-name check for that step silently stops firing.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>{ "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
        }

        /// <summary>
        /// Base validation runs first and the step checks append to the same list. Only "Filtri"
        /// and "ListaControllo" add messages here, so the Selezione, Simulazione and Esito steps
        /// pass this method unchanged.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            switch (CurrentState)
            {
                case "Filtri":
                    // IsNullOrWhiteSpace rejects null, "" and "   " alike. The message carries
                    // nameof(PercorsoFile), which binds the error to that property, while the
                    // ListaControllo message below carries no property name.
                    if (string.IsNullOrWhiteSpace(PercorsoFile))
                        messageList.Add(new MessageItem("Impostare il nome del file", -1, MessageType.Error, nameof(PercorsoFile)));
                    break;

                case "ListaControllo":
                    // The same file-name rule is checked again at the ListaControllo step, because
                    // the path may have been cleared after the Filtri step was passed.
                    if (string.IsNullOrWhiteSpace(PercorsoFile))
                        messageList.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                    break;
            }
        }

        #region proprietà
        private bool mBonificoEstero;
        [DataMember]
        public bool BonificoEstero
        {
            get { return mBonificoEstero; }
            set
            {
                // Every value-typed and string property follows this order: changing notice,
                // assignment, changed notice. Setting the current value again raises nothing, so
                // listeners see only real changes.
                if (mBonificoEstero != value)
                {
                    RaiseNotifyPropertyChanging(nameof(BonificoEstero));
                    mBonificoEstero = value;
                    RaiseNotifyPropertyChanged(nameof(BonificoEstero));
                }
            }
        }

        private TipoIncassoRID mTipoIncasso;
        [DataMember]
        public TipoIncassoRID TipoIncasso
        {
            get { return mTipoIncasso; }
            set
            {
                if (mTipoIncasso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoIncasso));
                    mTipoIncasso = value;
                    RaiseNotifyPropertyChanged(nameof(TipoIncasso));
                }
            }
        }

        private TipoFileGenerazioneAmmistrazione mTipoDistintaContabilizzare;
        [DataMember]
        public TipoFileGenerazioneAmmistrazione TipoDistintaContabilizzare
        {
            get { return mTipoDistintaContabilizzare; }
            set
            {
                if (mTipoDistintaContabilizzare != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDistintaContabilizzare));
                    mTipoDistintaContabilizzare = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDistintaContabilizzare));
                }
            }
        }

        /// <summary>
        /// DynamicDate defaults this filter to the first day of the month and AllaDataDistinta
        /// below to the last day. A wizard opened in March therefore starts with the range from 1
        /// March to 31 March.
        /// </summary>
        private DateTime mDallaDataDistinta;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DallaDataDistinta
        {
            get { return mDallaDataDistinta; }
            set
            {
                if (mDallaDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DallaDataDistinta));
                    mDallaDataDistinta = value;
                    RaiseNotifyPropertyChanged(nameof(DallaDataDistinta));
                }
            }
        }

        private DateTime mAllaDataDistinta;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime AllaDataDistinta
        {
            get { return mAllaDataDistinta; }
            set
            {
                if (mAllaDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AllaDataDistinta));
                    mAllaDataDistinta = value;
                    RaiseNotifyPropertyChanged(nameof(AllaDataDistinta));
                }
            }
        }

        private int mBancaDitta;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(BancaDitta));
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged(nameof(BancaDitta));
                }
            }
        }

        /// <summary>
        /// Limited to 15 characters by StringLen. Unlike the date and bank filters, this property
        /// and AlNumeroDistinta carry no DataParameter group.
        /// </summary>
        private string mDalNumeroDistinta;
        [DataMember]
        [StringLen(15)]
        public string DalNumeroDistinta
        {
            get { return mDalNumeroDistinta; }
            set
            {
                if (mDalNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DalNumeroDistinta));
                    mDalNumeroDistinta = value;
                    RaiseNotifyPropertyChanged(nameof(DalNumeroDistinta));
                }
            }
        }

        private string mAlNumeroDistinta;
        [DataMember]
        [StringLen(15)]
        public string AlNumeroDistinta
        {
            get { return mAlNumeroDistinta; }
            set
            {
                if (mAlNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AlNumeroDistinta));
                    mAlNumeroDistinta = value;
                    RaiseNotifyPropertyChanged(nameof(AlNumeroDistinta));
                }
            }
        }

        private bool mFileDaGenerare;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool FileDaGenerare
        {
            get { return mFileDaGenerare; }
            set
            {
                if (mFileDaGenerare != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FileDaGenerare));
                    mFileDaGenerare = value;
                    RaiseNotifyPropertyChanged(nameof(FileDaGenerare));
                }
            }
        }

        private TempTable mDaGenerareFile;
        [DataMember]
        public TempTable DaGenerareFile
        {
            get { return mDaGenerareFile; }
            set
            {
                // Compared by reference, not by content. Assigning a new TempTable with identical
                // rows still notifies, while adding or removing rows in the current instance
                // raises nothing from this property.
                if (!ReferenceEquals(mDaGenerareFile, value))
                {
                    RaiseNotifyPropertyChanging(nameof(DaGenerareFile));
                    mDaGenerareFile = value;
                    RaiseNotifyPropertyChanged(nameof(DaGenerareFile));
                }
            }
        }

        /// <summary>
        /// Starts as true from the constructor.
        /// </summary>
        private bool mListaControllo;
        [DataMember]
        public bool ListaControllo
        {
            get { return mListaControllo; }
            set
            {
                if (mListaControllo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ListaControllo));
                    mListaControllo = value;
                    RaiseNotifyPropertyChanged(nameof(ListaControllo));
                }
            }
        }

        /// <summary>
        /// Starts as true from the constructor.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(WarningBloccanti));
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged(nameof(WarningBloccanti));
                }
            }
        }

        /// <summary>
        /// A plain auto-property, so replacing the sequence raises no change notification, unlike
        /// every other property of this class.
        /// </summary>
        [DataMember]
        public IEnumerable<AbstractGenerazioneFile> FileDaScrivere { get; set; }

        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (!ReferenceEquals(mEsitoPositivo, value))
                {
                    RaiseNotifyPropertyChanging(nameof(EsitoPositivo));
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged(nameof(EsitoPositivo));
                }
            }
        }

        /// <summary>
        /// Typed TempTable1N, while EsitoPositivo is a plain TempTable. The setter uses the same
        /// reference comparison as the other tables.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (!ReferenceEquals(mEsitoNegativo, value))
                {
                    RaiseNotifyPropertyChanging(nameof(EsitoNegativo));
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged(nameof(EsitoNegativo));
                }
            }
        }

        /// <summary>
        /// The only property that OnIsValid checks, and it is checked in two steps.
        /// </summary>
        private string mPercorsoFile;
        [DataMember]
        public string PercorsoFile
        {
            get { return mPercorsoFile; }
            set
            {
                if (mPercorsoFile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercorsoFile));
                    mPercorsoFile = value;
                    RaiseNotifyPropertyChanged(nameof(PercorsoFile));
                }
            }
        }

        /// <summary>
        /// This field and the six company fields after it are filled together by
        /// SetParametriAzienda.
        /// </summary>
        private string mRagioneSocialeAzienda;
        [DataMember]
        public string RagioneSocialeAzienda
        {
            get { return mRagioneSocialeAzienda; }
            set
            {
                if (mRagioneSocialeAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSocialeAzienda));
                    mRagioneSocialeAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSocialeAzienda));
                }
            }
        }

        private string mPartitaIvaAzienda;
        [DataMember]
        public string PartitaIvaAzienda
        {
            get { return mPartitaIvaAzienda; }
            set
            {
                if (mPartitaIvaAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PartitaIvaAzienda));
                    mPartitaIvaAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(PartitaIvaAzienda));
                }
            }
        }

        private string mCodiceFiscaleAzienda;
        [DataMember]
        public string CodiceFiscaleAzienda
        {
            get { return mCodiceFiscaleAzienda; }
            set
            {
                if (mCodiceFiscaleAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceFiscaleAzienda));
                    mCodiceFiscaleAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceFiscaleAzienda));
                }
            }
        }

        private string mIndirizzoAzienda;
        [DataMember]
        public string IndirizzoAzienda
        {
            get { return mIndirizzoAzienda; }
            set
            {
                if (mIndirizzoAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IndirizzoAzienda));
                    mIndirizzoAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(IndirizzoAzienda));
                }
            }
        }

        private string mCAPAzienda;
        [DataMember]
        public string CAPAzienda
        {
            get { return mCAPAzienda; }
            set
            {
                if (mCAPAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CAPAzienda));
                    mCAPAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(CAPAzienda));
                }
            }
        }

        private string mCittaAzienda;
        [DataMember]
        public string CittaAzienda
        {
            get { return mCittaAzienda; }
            set
            {
                if (mCittaAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CittaAzienda));
                    mCittaAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(CittaAzienda));
                }
            }
        }

        private string mProvinciaAzienda;
        [DataMember]
        public string ProvinciaAzienda
        {
            get { return mProvinciaAzienda; }
            set
            {
                if (mProvinciaAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ProvinciaAzienda));
                    mProvinciaAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(ProvinciaAzienda));
                }
            }
        }

        /// <summary>
        /// The three split-payment fields are filled together by SetParametriAziebndaContabili.
        /// </summary>
        private bool mAziendaSoggettaSplitPayment;
        [DataMember]
        public bool AziendaSoggettaSplitPayment
        {
            get { return mAziendaSoggettaSplitPayment; }
            set
            {
                if (mAziendaSoggettaSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AziendaSoggettaSplitPayment));
                    mAziendaSoggettaSplitPayment = value;
                    RaiseNotifyPropertyChanged(nameof(AziendaSoggettaSplitPayment));
                }
            }
        }

        private DateTime mDataInizioSplitPayment;
        [DataMember]
        public DateTime DataInizioSplitPayment
        {
            get { return mDataInizioSplitPayment; }
            set
            {
                if (mDataInizioSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataInizioSplitPayment));
                    mDataInizioSplitPayment = value;
                    RaiseNotifyPropertyChanged(nameof(DataInizioSplitPayment));
                }
            }
        }

        /// <summary>
        /// Derived rather than copied. It is true only when the accounting parameters choose
        /// MezzoModelloF24 for passive split payment.
        /// </summary>
        private bool mGirocontoAutoSplitPayment;
        [DataMember]
        public bool GirocontoAutoSplitPayment
        {
            get { return mGirocontoAutoSplitPayment; }
            set
            {
                if (mGirocontoAutoSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GirocontoAutoSplitPayment));
                    mGirocontoAutoSplitPayment = value;
                    RaiseNotifyPropertyChanged(nameof(GirocontoAutoSplitPayment));
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies two values as they are and reduces the split-payment handling to a bool. For
        /// example, GestioneSplitPaymentPassivo equal to MezzoModelloF24 gives true, and any other
        /// value gives false. Each assignment goes through its setter, so only the values that
        /// actually change raise notifications. A null argument throws on the first line before any
        /// field is touched.
        /// </summary>
        public void SetParametriAziebndaContabili(ParametriAziendaContabili parametriAzienda)
        {
            AziendaSoggettaSplitPayment = parametriAzienda.AziendaSplitPayment;
            DataInizioSplitPayment = parametriAzienda.DataInizioSplitPayment;
            GirocontoAutoSplitPayment = parametriAzienda.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.MezzoModelloF24;

        }

        /// <summary>
        /// Copies seven company fields one by one through their setters. A null argument throws
        /// before anything is copied. If an exception occurs partway through, the fields assigned
        /// before it keep their new values.
        /// </summary>
        public void SetParametriAzienda(ParametriAzienda parametriAzienda)
        {
            RagioneSocialeAzienda = parametriAzienda.RagioneSociale;
            PartitaIvaAzienda = parametriAzienda.PartitaIva;
            CodiceFiscaleAzienda = parametriAzienda.CodiceFiscale;
            IndirizzoAzienda = parametriAzienda.Indirizzo;
            CittaAzienda = parametriAzienda.Citta;
            CAPAzienda = parametriAzienda.Cap;
            ProvinciaAzienda = parametriAzienda.Provincia;
        }
    }
}
