/*
 * Defines three data-contract entities that hold values and run no queries. The first two are row
 * types for a timesheet header and its lines, whose properties map to columns by name through
 * Column attributes. CruscottoOperativoCdcEntity holds the filter values for a cost-centre
 * dashboard, most of them tagged as Refresh-group parameters, and carries the paged result in
 * MovimentiAnaliticiCDC. Every property with a backing field assigns only when the new value
 * differs, and raises a changing notification before the assignment and a changed notification
 * after it. The one piece of logic is OnIsValid, which fills a missing end of each date range from
 * the other end and then reports ranges whose start falls after their end.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    #region TestaTimeSheetCruscottoOperativoCommessa
    // ----------------------------------------------------------------------
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaTimeSheetCruscottoOperativoCommessa : AbstractTempTableItem
    {
        /// <summary>
        /// Uses the same column name, IdTimesheet, as
        /// RigaTimeSheetCruscottoOperativoCommessa.IdTimesheet, so a header and its lines carry the
        /// value under one column name.
        /// </summary>
        private Int32 mIdTimesheet;
        [DataMember]
        [Column(Name = "IdTimesheet") ]
        public Int32 IdTimesheet
        {
            get
            {
                return mIdTimesheet;
            }

            set
            {
                // Assigning the value the field already holds does nothing, so listeners see no
                // notification pair; for example, setting 7 when the field is already 7 raises
                // neither event.
                if (mIdTimesheet != value)
                {
                    // Changing is raised while the old value is still in the field and Changed
                    // only after the new one is stored, so a handler reading the property gets the
                    // old value in the first event and the new one in the second.
                    RaiseNotifyPropertyChanging("IdTimesheet");
                    mIdTimesheet = value;
                    RaiseNotifyPropertyChanged("IdTimesheet");
                }
            }
        }

        private Int32 mIdMovCommessa;
        [DataMember]
        [Column(Name = "IdMovCommessa") ]
        public Int32 IdMovCommessa
        {
            get
            {
                return mIdMovCommessa;
            }

            set
            {
                if (mIdMovCommessa != value)
                {
                    RaiseNotifyPropertyChanging("IdMovCommessa");
                    mIdMovCommessa = value;
                    RaiseNotifyPropertyChanged("IdMovCommessa");
                }
            }
        }

        /// <summary>
        /// Until assigned this is default(DateTime), DateTime.MinValue, because the setter is the
        /// only place that writes the field.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento") ]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }

            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        private String mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento") ]
        public String NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }

            set
            {
                // String != compares contents, not references, so a different instance with equal
                // text is ignored, while null to empty string counts as a change and raises both
                // events.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        private String mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione") ]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }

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

        private String mCodOperaio;
        [DataMember]
        [Column(Name = "CodOperaio") ]
        public String CodOperaio
        {
            get
            {
                return mCodOperaio;
            }

            set
            {
                if (mCodOperaio != value)
                {
                    RaiseNotifyPropertyChanging("CodOperaio");
                    mCodOperaio = value;
                    RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        }

        /// <summary>
        /// Anno is a plain Int32, and nothing in this class checks it against Mese or
        /// DataDocumento.
        /// </summary>
        private Int32 mAnno;
        [DataMember]
        [Column(Name = "Anno") ]
        public Int32 Anno
        {
            get
            {
                return mAnno;
            }

            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Mese is typed with the RicorrenzaAnnualeMese enum, so != compares the underlying enum
        /// values.
        /// </summary>
        private RicorrenzaAnnualeMese mMese;
        [DataMember]
        [Column(Name = "Mese") ]
        public RicorrenzaAnnualeMese Mese
        {
            get
            {
                return mMese;
            }

            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

    }
    #endregion		// TestaTimeSheetCruscottoOperativoCommessa

    #region RigaTimeSheetCruscottoOperativoCommessa
    // ----------------------------------------------------------------------
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaTimeSheetCruscottoOperativoCommessa : AbstractTempTableItem
    {
        private Int32 mIdTimesheet;
        [DataMember]
        [Column(Name = "IdTimesheet") ]
        public Int32 IdTimesheet
        {
            get
            {
                return mIdTimesheet;
            }

            set
            {
                if (mIdTimesheet != value)
                {
                    RaiseNotifyPropertyChanging("IdTimesheet");
                    mIdTimesheet = value;
                    RaiseNotifyPropertyChanged("IdTimesheet");
                }
            }
        }

        /// <summary>
        /// NrRiga is stored as given; this class does not number lines or check that numbers are
        /// unique within one IdTimesheet.
        /// </summary>
        private Int32 mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga") ]
        public Int32 NrRiga
        {
            get
            {
                return mNrRiga;
            }

            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Data is independent of the header's DataDocumento; no code here relates the two dates.
        /// </summary>
        private DateTime mData;
        [DataMember]
        [Column(Name = "Data") ]
        public DateTime Data
        {
            get
            {
                return mData;
            }

            set
            {
                if (mData != value)
                {
                    RaiseNotifyPropertyChanging("Data");
                    mData = value;
                    RaiseNotifyPropertyChanged("Data");
                }
            }
        }

        /// <summary>
        /// OraInizio, OraFine, OrePausa and Ore are separate Int32 fields; setting a start or end
        /// time does not recompute Ore, and no check keeps OraFine after OraInizio.
        /// </summary>
        private Int32 mOraInizio;
        [DataMember]
        [Column(Name = "OraInizio") ]
        public Int32 OraInizio
        {
            get
            {
                return mOraInizio;
            }

            set
            {
                if (mOraInizio != value)
                {
                    RaiseNotifyPropertyChanging("OraInizio");
                    mOraInizio = value;
                    RaiseNotifyPropertyChanged("OraInizio");
                }
            }
        }

        private Int32 mOraFine;
        [DataMember]
        [Column(Name = "OraFine") ]
        public Int32 OraFine
        {
            get
            {
                return mOraFine;
            }

            set
            {
                if (mOraFine != value)
                {
                    RaiseNotifyPropertyChanging("OraFine");
                    mOraFine = value;
                    RaiseNotifyPropertyChanged("OraFine");
                }
            }
        }

        private Int32 mOrePausa;
        [DataMember]
        [Column(Name = "OrePausa") ]
        public Int32 OrePausa
        {
            get
            {
                return mOrePausa;
            }

            set
            {
                if (mOrePausa != value)
                {
                    RaiseNotifyPropertyChanging("OrePausa");
                    mOrePausa = value;
                    RaiseNotifyPropertyChanged("OrePausa");
                }
            }
        }

        /// <summary>
        /// Ore is only stored here; any total derived from start, end and pause must be computed by
        /// whoever fills the row.
        /// </summary>
        private Int32 mOre;
        [DataMember]
        [Column(Name = "Ore") ]
        public Int32 Ore
        {
            get
            {
                return mOre;
            }

            set
            {
                if (mOre != value)
                {
                    RaiseNotifyPropertyChanging("Ore");
                    mOre = value;
                    RaiseNotifyPropertyChanged("Ore");
                }
            }
        }

        /// <summary>
        /// The property name differs from its column, CodLavInterna, so renaming the property keeps
        /// the column mapping, while the notification strings must match the property name and not
        /// the column.
        /// </summary>
        private String mLavorazioneInterna;
        [DataMember]
        [Column(Name = "CodLavInterna") ]
        public String LavorazioneInterna
        {
            get
            {
                return mLavorazioneInterna;
            }

            set
            {
                if (mLavorazioneInterna != value)
                {
                    RaiseNotifyPropertyChanging("LavorazioneInterna");
                    mLavorazioneInterna = value;
                    RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }
        }
        /// <summary>
        /// CostoUnitario is not multiplied by Ore here; CostoVB below is set on its own.
        /// </summary>
        private Decimal mCostoUnitario;
        [DataMember]
        [Column(Name = "CostoUnitario") ]
        public Decimal CostoUnitario
        {
            get
            {
                return mCostoUnitario;
            }

            set
            {
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitario");
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }
        /// <summary>
        /// CostoVB is a separate stored amount with no link in this class to CostoUnitario or Ore.
        /// </summary>
        private Decimal mCostoVB;
        [DataMember]
        [Column(Name = "CostoVB") ]
        public Decimal CostoVB
        {
            get
            {
                return mCostoVB;
            }

            set
            {
                // Decimal != ignores scale, so replacing 1.0m with 1.00m counts as no change: the
                // field keeps 1.0m and no event fires.
                if (mCostoVB != value)
                {
                    RaiseNotifyPropertyChanging("CostoVB");
                    mCostoVB = value;
                    RaiseNotifyPropertyChanged("CostoVB");
                }

            }
        }

    }
    #endregion		// RigaTimeSheetCruscottoOperativoCommessa

    #region CruscottoOperativoCdcEntity
    // ----------------------------------------------------------------------
    /// <summary>
    /// Sono le informazioni da utilizzare per valorizzare la variazione (InsertParameterList e UpdateParameterList) e come Output (SelectParameterList) Info di tipo Composition
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoOperativoCdcEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Leaves every field at its default: dates at DateTime.MinValue, strings null, booleans
        /// false, enums at their zero value and the paged result null.
        /// </summary>
        public CruscottoOperativoCdcEntity()
        {
        }

        /// <summary>
        /// The DynamicDate attribute names FirstDayOfMonth as default, but this class never applies
        /// it; whatever reads the attribute decides when the default is filled in.
        /// </summary>
        private DateTime mDataCompetenzaDal;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataCompetenzaDal
        {
            get
            {
                return mDataCompetenzaDal;
            }

            set
            {
                if (mDataCompetenzaDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    mDataCompetenzaDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }

        /// <summary>
        /// Paired with DataCompetenzaDal as a range; OnIsValid fills either end from the other and
        /// flags the range when the start is later.
        /// </summary>
        private DateTime mDataCompetenzaAl;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataCompetenzaAl
        {
            get
            {
                return mDataCompetenzaAl;
            }

            set
            {
                if (mDataCompetenzaAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    mDataCompetenzaAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }

        /// <summary>
        /// Second date range, handled in OnIsValid exactly like the DataCompetenza pair but
        /// independently of it.
        /// </summary>
        private DateTime mDataRegistrazioneDal;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataRegistrazioneDal
        {
            get
            {
                return mDataRegistrazioneDal;
            }

            set
            {
                if (mDataRegistrazioneDal != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDal");
                    mDataRegistrazioneDal = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDal");
                }
            }
        }

        private DateTime mDataRegistrazioneAl;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataRegistrazioneAl
        {
            get
            {
                return mDataRegistrazioneAl;
            }

            set
            {
                if (mDataRegistrazioneAl != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneAl");
                    mDataRegistrazioneAl = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneAl");
                }
            }
        }

        /// <summary>
        /// The selected document type is kept as the TipologiaDocumentoAnalitico enum and takes
        /// part in the Refresh parameters with its property name.
        /// </summary>
        private TipologiaDocumentoAnalitico mTipoDocAnalitico;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public TipologiaDocumentoAnalitico TipoDocAnalitico
        {
            get
            {
                return mTipoDocAnalitico;
            }

            set
            {
                if (mTipoDocAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocAnalitico");
                    mTipoDocAnalitico = value;
                    RaiseNotifyPropertyChanged("TipoDocAnalitico");
                }
            }
        }

        /// <summary>
        /// The Name argument publishes this property as the parameter ContoContabileDal, so the
        /// parameter name and the property name differ.
        /// </summary>
        private String mContoDal;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ContoContabileDal")]
        public String ContoDal
        {
            get
            {
                return mContoDal;
            }

            set
            {
                if (mContoDal != value)
                {
                    RaiseNotifyPropertyChanging("ContoDal");
                    mContoDal = value;
                    RaiseNotifyPropertyChanged("ContoDal");
                }
            }
        }

        /// <summary>
        /// Published as ContoContabileAl; nothing here checks that ContoAl sorts after ContoDal,
        /// unlike the date ranges.
        /// </summary>
        private String mContoAl;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ContoContabileAl")]
        public String ContoAl
        {
            get
            {
                return mContoAl;
            }

            set
            {
                if (mContoAl != value)
                {
                    RaiseNotifyPropertyChanging("ContoAl");
                    mContoAl = value;
                    RaiseNotifyPropertyChanged("ContoAl");
                }
            }
        }

        /// <summary>
        /// With no Name argument this parameter keeps the property name ContoAnaliticoDal.
        /// </summary>
        private String mContoAnaliticoDal;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String ContoAnaliticoDal
        {
            get
            {
                return mContoAnaliticoDal;
            }

            set
            {
                if (mContoAnaliticoDal != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoDal");
                    mContoAnaliticoDal = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoDal");
                }
            }
        }

        private String mContoAnaliticoAl;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String ContoAnaliticoAl
        {
            get
            {
                return mContoAnaliticoAl;
            }

            set
            {
                if (mContoAnaliticoAl != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoAl");
                    mContoAnaliticoAl = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoAl");
                }
            }
        }

        /// <summary>
        /// Ordinamento is serialized but has no DataParameter attribute, so it is not part of the
        /// Refresh group that the neighbouring filters belong to.
        /// </summary>
        private TipoOrdinamentoCruscottoAnalitico mOrdinamento;
        [DataMember]
        public TipoOrdinamentoCruscottoAnalitico Ordinamento
        {
            get
            {
                return mOrdinamento;
            }

            set
            {
                if (mOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging("Ordinamento");
                    mOrdinamento = value;
                    RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// Cost-centre code kept as free text; no lookup or format check happens in this class.
        /// </summary>
        private String mCentroDiCosto;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String CentroDiCosto
        {
            get
            {
                return mCentroDiCosto;
            }

            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        /// <summary>
        /// The Name argument publishes this as the parameter Sottocentro rather than
        /// SottocentroDiCosto.
        /// </summary>
        private String mSottocentroDiCosto;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Sottocentro")]
        public String SottocentroDiCosto
        {
            get
            {
                return mSottocentroDiCosto;
            }

            set
            {
                if (mSottocentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroDiCosto");
                    mSottocentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottocentroDiCosto");
                }
            }
        }

        private String mCausaleAnalitica;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "CausaleAnalitica")]
        public String CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }

            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// MovimentoManuale is a Boolean filter, so it has only true and false and no separate
        /// unset state here.
        /// </summary>
        private Boolean mMovimentoManuale;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public Boolean MovimentoManuale
        {
            get
            {
                return mMovimentoManuale;
            }

            set
            {
                if (mMovimentoManuale != value)
                {
                    RaiseNotifyPropertyChanging("MovimentoManuale");
                    mMovimentoManuale = value;
                    RaiseNotifyPropertyChanged("MovimentoManuale");
                }
            }
        }

        private String mModelloRiparto;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String ModelloRiparto
        {
            get
            {
                return mModelloRiparto;
            }

            set
            {
                if (mModelloRiparto != value)
                {
                    RaiseNotifyPropertyChanging("ModelloRiparto");
                    mModelloRiparto = value;
                    RaiseNotifyPropertyChanged("ModelloRiparto");
                }
            }
        }

        /// <summary>
        /// Typed with the TipoRipartoAnalitico enum and left at its zero value until assigned.
        /// </summary>
        private TipoRipartoAnalitico mTipoRipartizione;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public TipoRipartoAnalitico TipoRipartizione
        {
            get
            {
                return mTipoRipartizione;
            }

            set
            {
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging("TipoRipartizione");
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged("TipoRipartizione");
                }
            }
        }
        /// <summary>
        /// Commento is grouped with the Refresh filters like the other strings, with no length or
        /// content check here.
        /// </summary>
        private String mCommento;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String Commento
        {
            get
            {
                return mCommento;
            }

            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// LineaBusiness is a Refresh parameter in every case; the GestisciLineaBusiness flag below
        /// does not gate it anywhere in this class.
        /// </summary>
        private String mLineaBusiness;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String LineaBusiness
        {
            get
            {
                return mLineaBusiness;
            }

            set
            {
                if (mLineaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("LineaBusiness");
                    mLineaBusiness = value;
                    RaiseNotifyPropertyChanged("LineaBusiness");
                }
            }
        }
        private String mLineaProdotto;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String LineaProdotto
        {
            get
            {
                return mLineaProdotto;
            }

            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        /// <summary>
        /// Has no DataParameter attribute, so it stays out of the Refresh group; it is not read by
        /// OnIsValid either.
        /// </summary>
        private Boolean mAbilitaGestioneDateValidita;
        [DataMember]
        public Boolean AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }

            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        /// <summary>
        /// This and the next two flags are auto-properties, so unlike the other properties
        /// assigning them raises no changing or changed notification.
        /// </summary>
        [DataMember]
        public bool DettagliAttivi { get; set; }

        [DataMember]
        public bool GestisciLineaBusiness { get; set; }

        [DataMember]
        public bool GestisciLineaProdotto { get; set; }

        /// <summary>
        /// Holds the paged movements that the dashboard shows; it is a result, so it has no
        /// DataParameter attribute.
        /// </summary>
        private AbstractPagedData mMovimentiAnaliticiCDC;
        [DataMember]
        public AbstractPagedData MovimentiAnaliticiCDC
        {
            get
            {
                return mMovimentiAnaliticiCDC;
            }

            set
            {
                // Compares references, not contents: a new AbstractPagedData with identical data
                // still raises both events, setting the same instance again raises none, and
                // setting null over null is silent.
                if (!ReferenceEquals(mMovimentiAnaliticiCDC, value))
                {
                    RaiseNotifyPropertyChanging("MovimentiAnaliticiCDC");
                    mMovimentiAnaliticiCDC = value;
                    RaiseNotifyPropertyChanged("MovimentiAnaliticiCDC");
                }
            }
        }

        /// <summary>
        /// Sovrascritto per gestire le date 
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Periodo di attualizzazione coerente
            if (!DBHelper.IsNullDate(DataCompetenzaDal) && DBHelper.IsNullDate(DataCompetenzaAl))
            {
                DataCompetenzaAl = DataCompetenzaDal;
            }
            // Mirror case: only the end is set, so the start copies it; if both are null or both
            // are set, neither assignment runs.
            if (DBHelper.IsNullDate(DataCompetenzaDal) && !DBHelper.IsNullDate(DataCompetenzaAl))
            {
                DataCompetenzaDal = DataCompetenzaAl;
            }

            // The same filling applies to the registration range, and it does not depend on the
            // result for the DataCompetenza pair.
            if (!DBHelper.IsNullDate(DataRegistrazioneDal) && DBHelper.IsNullDate(DataRegistrazioneAl))
            {
                DataRegistrazioneAl = DataRegistrazioneDal;
            }
            if (DBHelper.IsNullDate(DataRegistrazioneDal) && !DBHelper.IsNullDate(DataRegistrazioneAl))
            {
                DataRegistrazioneDal = DataRegistrazioneAl;
            }

            // Runs after the filling, so a non-null start here always has a non-null end; only a
            // range whose two values were both set can fail, since a filled range has start equal
            // to end.
            if (!DBHelper.IsNullDate(DataCompetenzaDal) && DataCompetenzaDal > DataCompetenzaAl)
            {
                // The message is added and validation continues; the dates are not swapped, and
                // the message is attached to DataCompetenzaDal with the number -1.
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataCompetenzaDal"));
            }

            // Checked independently of the first range, so one call can add zero, one or two
            // messages to messageList.
            if (!DBHelper.IsNullDate(DataRegistrazioneDal) && DataRegistrazioneDal > DataRegistrazioneAl)
            {
                // Same text as the first message; only the property name passed with it,
                // DataRegistrazioneDal, tells the two range errors apart.
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataRegistrazioneDal"));
            }
        }
    }
    #endregion // CruscottoOperativoCdcEntity
}
