/*
 * Holds the values that RigaDocumentoAcquisto adds on top of RigaDocumentoOperativo:
 * external-phase identifiers, flags, cespite codes, percentages, dates and durations, plus its own
 * override of ImportoNettoRigaVB. Each value sits in a private field behind a property whose
 * setter compares the incoming value with the field and, only when they differ, calls
 * RaiseNotifyPropertyChanging, assigns, then calls RaiseNotifyPropertyChanged. Column attributes
 * name the storage column for each property, and DataMember attributes give the short names used
 * when serializing. The class is abstract, so only derived row types can be created.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// With DataContractSerializer only members tagged DataMember travel in the serialized form,
    /// and the namespace string is part of the contract, so changing it breaks exchange with any
    /// peer that expects the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaDocumentoAcquisto : RigaDocumentoOperativo
    {
        /// <summary>
        /// Until a setter or loader fills them, every backing field holds the CLR default: 0 for
        /// numbers, false for flags, null for strings, the first-zero enum value, and
        /// DateTime.MinValue for dates.
        /// </summary>
        private int mSequenza;
        private int mIdDocFaseEsterna;
        private int mIdRigaFaseEsterna;
        private bool mResoTerzista;
        private bool mReverseCharge;
        private string mCodiceCespite;
        private decimal mCostoStorico;
        private decimal mCostoStoricoVB;
        private string mCategoriaCespite;
        private string mClasseCespite;
        private string mSottoClasseCespite;
        private decimal mPercentualeCivilisticaCespite;
        private decimal mPercentualeFiscaleCespite;
        private decimal mPercentualeDeducibileCespite;
        private DateTime mDataInizioVitaUtileCespite;
        private DateTime mDataFineVitaUtileCespite;
        private short mDurataVitaUtileCespite;
        private bool mAbilitaAmmCivilistico;
        private bool mManutenzioneOrdinaria;
        private short mDurataConcessione;
        private decimal mContributoConcedente;
        private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
        private TipoRigaParcella mTipoRigaParcella;
        private string mCodArtIvaAlMargine;
        private string mDepositoDefault;
        private decimal mImportoNettoRigaVB;

        /// <summary>
        /// Sequenza carries a Column but no DataMember, so it is stored but left out of the data
        /// contract; after deserialization the field keeps its default of 0, because
        /// DataContractSerializer does not run constructors or field initializers.
        /// </summary>
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get { return mSequenza; }
            set
            {
                // The equality guard means that assigning the value already held raises no
                // notifications at all, so listeners only hear about real changes.
                if (mSequenza != value)
                {
                    // Changing fires before the field is written, so a handler still reads the old
                    // value; Changed fires after, so it reads the new one. The literal must match
                    // the property name exactly, or listeners receive a name that no longer exists
                    // after a rename.
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        /// <summary>
        /// IdDocFaseEsterna and IdRigaFaseEsterna are set independently, and no check keeps them
        /// consistent with each other. Both map to columns whose names differ from the property
        /// names ("IdDocFaseExt", "IdRigaFaseExt").
        /// </summary>
        [NoTemplate()]
        [Column(Name = "IdDocFaseExt")]
        [DataMember(Name = "RA26")]
        public int IdDocFaseEsterna
        {
            get { return mIdDocFaseEsterna; }
            set
            {
                if (mIdDocFaseEsterna != value)
                {
                    RaiseNotifyPropertyChanging("IdDocFaseEsterna");
                    mIdDocFaseEsterna = value;
                    RaiseNotifyPropertyChanged("IdDocFaseEsterna");
                }
            }
        }

        [NoTemplate()]
        [Column(Name = "IdRigaFaseExt")]
        [DataMember(Name = "RA27")]
        public int IdRigaFaseEsterna
        {
            get { return mIdRigaFaseEsterna; }
            set
            {
                if (mIdRigaFaseEsterna != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaFaseEsterna");
                    mIdRigaFaseEsterna = value;
                    RaiseNotifyPropertyChanged("IdRigaFaseEsterna");
                }
            }
        }

        /// <summary>
        /// The flag is stored and serialized as RA25; setting it here has no effect on any other
        /// property of the row.
        /// </summary>
        [Column(Name = "ResoTerzista")]
        [DataMember(Name = "RA25")]
        public bool ResoTerzista
        {
            get { return mResoTerzista; }
            set
            {
                if (mResoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("ResoTerzista");
                    mResoTerzista = value;
                    RaiseNotifyPropertyChanged("ResoTerzista");
                }
            }
        }

        /// <summary>
        /// Like the other flags it defaults to false, and it changes nothing else in this class
        /// when toggled.
        /// </summary>
        [Column(Name = "ReverseCharge")]
        [DataMember(Name = "RA6")]
        public bool ReverseCharge
        {
            get { return mReverseCharge; }
            set
            {
                if (mReverseCharge != value)
                {
                    RaiseNotifyPropertyChanging("ReverseCharge");
                    mReverseCharge = value;
                    RaiseNotifyPropertyChanged("ReverseCharge");
                }
            }
        }

        /// <summary>
        /// For strings, != compares contents ordinally, so null and "" count as different: going
        /// from null to "" raises both notifications and stores "". A change of letter case also
        /// counts as a change.
        /// </summary>
        [Column(Name = "CodCespite")]
        [DataMember(Name = "RA7")]
        [NoTemplate()]
        public string CodiceCespite
        {
            get { return mCodiceCespite; }
            set
            {
                if (mCodiceCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCespite");
                    mCodiceCespite = value;
                    RaiseNotifyPropertyChanged("CodiceCespite");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: if the field holds 10.0m, assigning 10.00m compares
        /// equal, so nothing is stored or raised and the field keeps scale 1.
        /// </summary>
        [Column(Name = "CostoStorico")]
        [DataMember(Name = "RA8")]
        public decimal CostoStorico
        {
            get { return mCostoStorico; }
            set
            {
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }

        /// <summary>
        /// CostoStoricoVB is a separate field; setting CostoStorico does not update it and the
        /// reverse also holds, so callers must keep the two in step themselves.
        /// </summary>
        [Column(Name = "CostoStoricoVB")]
        [DataMember(Name = "RA9")]
        public decimal CostoStoricoVB
        {
            get { return mCostoStoricoVB; }
            set
            {
                if (mCostoStoricoVB != value)
                {
                    RaiseNotifyPropertyChanging("CostoStoricoVB");
                    mCostoStoricoVB = value;
                    RaiseNotifyPropertyChanged("CostoStoricoVB");
                }
            }
        }

        /// <summary>
        /// CategoriaCespite, ClasseCespite and SottoClasseCespite are three independent codes; no
        /// setter here checks that a sub-class belongs to its class or category.
        /// </summary>
        [Column(Name = "CodCategoria")]
        [DataMember(Name = "RA10")]
        public string CategoriaCespite
        {
            get { return mCategoriaCespite; }
            set
            {
                if (mCategoriaCespite != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCespite");
                    mCategoriaCespite = value;
                    RaiseNotifyPropertyChanged("CategoriaCespite");
                }
            }
        }

        [Column(Name = "CodClasseCespite")]
        [DataMember(Name = "RA11")]
        public string ClasseCespite
        {
            get { return mClasseCespite; }
            set
            {
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }

        [Column(Name = "CodSottoClasseCespite")]
        [DataMember(Name = "RA12")]
        public string SottoClasseCespite
        {
            get { return mSottoClasseCespite; }
            set
            {
                if (mSottoClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasseCespite");
                    mSottoClasseCespite = value;
                    RaiseNotifyPropertyChanged("SottoClasseCespite");
                }
            }
        }

        /// <summary>
        /// The percentages are plain decimals with no range check, so negative values or values
        /// above 100 are accepted and stored as given.
        /// </summary>
        [Column(Name = "PercCivilistica")]
        [DataMember(Name = "RA13")]
        public decimal PercentualeCivilisticaCespite
        {
            get { return mPercentualeCivilisticaCespite; }
            set
            {
                if (mPercentualeCivilisticaCespite != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCivilisticaCespite");
                    mPercentualeCivilisticaCespite = value;
                    RaiseNotifyPropertyChanged("PercentualeCivilisticaCespite");
                }
            }
        }

        [Column(Name = "PercFiscale")]
        [DataMember(Name = "RA14")]
        public decimal PercentualeFiscaleCespite
        {
            get { return mPercentualeFiscaleCespite; }
            set
            {
                if (mPercentualeFiscaleCespite != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscaleCespite");
                    mPercentualeFiscaleCespite = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscaleCespite");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the two percentages above, serialized as RA15 and stored in
        /// PercDeducibileCespite.
        /// </summary>
        [Column(Name = "PercDeducibileCespite")]
        [DataMember(Name = "RA15")]
        public decimal PercentualeDeducibileCespite
        {
            get { return mPercentualeDeducibileCespite; }
            set
            {
                if (mPercentualeDeducibileCespite != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeDeducibileCespite");
                    mPercentualeDeducibileCespite = value;
                    RaiseNotifyPropertyChanged("PercentualeDeducibileCespite");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares only Ticks and ignores Kind, so an assignment that differs
        /// from the field only in Kind (Local against Utc with the same ticks) is treated as no
        /// change and is not stored.
        /// </summary>
        [Column(Name = "DataInizioVitaUtile")]
        [DataMember(Name = "RA16")]
        public DateTime DataInizioVitaUtileCespite
        {
            get { return mDataInizioVitaUtileCespite; }
            set
            {
                if (mDataInizioVitaUtileCespite != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioVitaUtileCespite");
                    mDataInizioVitaUtileCespite = value;
                    RaiseNotifyPropertyChanged("DataInizioVitaUtileCespite");
                }
            }
        }

        /// <summary>
        /// The end date is not checked against DataInizioVitaUtileCespite or
        /// DurataVitaUtileCespite; the three values are set independently and may disagree.
        /// </summary>
        [Column(Name = "DataFineVitaUtile")]
        [DataMember(Name = "RA17")]
        public DateTime DataFineVitaUtileCespite
        {
            get { return mDataFineVitaUtileCespite; }
            set
            {
                if (mDataFineVitaUtileCespite != value)
                {
                    RaiseNotifyPropertyChanging("DataFineVitaUtileCespite");
                    mDataFineVitaUtileCespite = value;
                    RaiseNotifyPropertyChanged("DataFineVitaUtileCespite");
                }
            }
        }

        /// <summary>
        /// A short holds -32768 to 32767; callers that narrow an int into this property must stay
        /// inside that range, because an unchecked cast wraps silently.
        /// </summary>
        [Column(Name = "DurataVitaUtile")]
        [DataMember(Name = "RA18")]
        public short DurataVitaUtileCespite
        {
            get { return mDurataVitaUtileCespite; }
            set
            {
                if (mDurataVitaUtileCespite != value)
                {
                    RaiseNotifyPropertyChanging("DurataVitaUtileCespite");
                    mDurataVitaUtileCespite = value;
                    RaiseNotifyPropertyChanged("DurataVitaUtileCespite");
                }
            }
        }

        /// <summary>
        /// Defaults to false; toggling it only raises this property's own notifications.
        /// </summary>
        [Column(Name = "AbilitaAmmCivilistico")]
        [DataMember(Name = "RA19")]
        public bool AbilitaAmmCivilistico
        {
            get { return mAbilitaAmmCivilistico; }
            set
            {
                if (mAbilitaAmmCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaAmmCivilistico");
                    mAbilitaAmmCivilistico = value;
                    RaiseNotifyPropertyChanged("AbilitaAmmCivilistico");
                }
            }
        }

        [Column(Name = "ManutenzioneOrdinaria")]
        [DataMember(Name = "RA20")]
        public bool ManutenzioneOrdinaria
        {
            get { return mManutenzioneOrdinaria; }
            set
            {
                if (mManutenzioneOrdinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneOrdinaria");
                    mManutenzioneOrdinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneOrdinaria");
                }
            }
        }

        /// <summary>
        /// Another short duration with the same range limit; it is independent of
        /// DurataVitaUtileCespite.
        /// </summary>
        [Column(Name = "DurataConcessione")]
        [DataMember(Name = "RA21")]
        public short DurataConcessione
        {
            get { return mDurataConcessione; }
            set
            {
                if (mDurataConcessione != value)
                {
                    RaiseNotifyPropertyChanging("DurataConcessione");
                    mDurataConcessione = value;
                    RaiseNotifyPropertyChanged("DurataConcessione");
                }
            }
        }

        /// <summary>
        /// Stored as given, with no sign or range check and no link to CostoStorico.
        /// </summary>
        [Column(Name = "ContributoConcedente")]
        [DataMember(Name = "RA22")]
        public decimal ContributoConcedente
        {
            get { return mContributoConcedente; }
            set
            {
                if (mContributoConcedente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoConcedente");
                    mContributoConcedente = value;
                    RaiseNotifyPropertyChanged("ContributoConcedente");
                }
            }
        }

        /// <summary>
        /// The property is named TipoAmmortamento but maps to the column "TipoAcquisizione", so
        /// storage-level queries must use the column name. Enum equality compares the underlying
        /// number, and undefined numeric values are accepted without error.
        /// </summary>
        [Column(Name = "TipoAcquisizione")]
        [DataMember(Name = "RA23")]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get { return mTipoAmmortamento; }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }

        /// <summary>
        /// The property shares its name with its enum type TipoRigaParcella; inside this class the
        /// name refers to the property unless the type is meant.
        /// </summary>
        [Column(Name = "TipoRigaParcella")]
        [DataMember(Name = "RA24")]
        public TipoRigaParcella TipoRigaParcella
        {
            get { return mTipoRigaParcella; }
            set
            {
                if (mTipoRigaParcella != value)
                {
                    RaiseNotifyPropertyChanging("TipoRigaParcella");
                    mTipoRigaParcella = value;
                    RaiseNotifyPropertyChanged("TipoRigaParcella");
                }
            }
        }

        /// <summary>
        /// As with the other strings, null and "" are distinct values here, and any change in
        /// letter case raises notifications.
        /// </summary>
        [Column(Name = "CodArtIvaAlMargine")]
        [DataMember(Name = "RA28")]
        public string CodArtIvaAlMargine
        {
            get { return mCodArtIvaAlMargine; }
            set
            {
                if (mCodArtIvaAlMargine != value)
                {
                    RaiseNotifyPropertyChanging("CodArtIvaAlMargine");
                    mCodArtIvaAlMargine = value;
                    RaiseNotifyPropertyChanged("CodArtIvaAlMargine");
                }
            }
        }

        /// <summary>
        /// The property name DepositoDefault maps to the column "CodDepDefault", so renaming the
        /// property does not rename the stored column.
        /// </summary>
        [Column(Name = "CodDepDefault")]
        [DataMember(Name = "RA29")]
        public string DepositoDefault
        {
            get { return mDepositoDefault; }
            set
            {
                if (mDepositoDefault != value)
                {
                    RaiseNotifyPropertyChanging("DepositoDefault");
                    mDepositoDefault = value;
                    RaiseNotifyPropertyChanged("DepositoDefault");
                }
            }
        }

        /// <summary>
        /// This override gives the row its own backing field; through virtual dispatch, any code
        /// that reads or writes ImportoNettoRigaVB via a RigaDocumentoOperativo reference reaches
        /// this field, not any storage the base class may keep. Its serialized name is RO16, unlike
        /// the RA names used above.
        /// </summary>
        [DataMember(Name = "RO16")]
        [Column(Name = "ImportoNettoRigaVB")]
        public override decimal ImportoNettoRigaVB
        {
            get { return mImportoNettoRigaVB; }
            set
            {
                // Same guard as the other setters: an equal decimal (scale ignored) leaves the
                // field and its scale unchanged and raises nothing.
                if (mImportoNettoRigaVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoNettoRigaVB");
                    mImportoNettoRigaVB = value;
                    RaiseNotifyPropertyChanged("ImportoNettoRigaVB");
                }
            }
        }
    }
}
