/*
 * Declares the options of the depreciation simulation report and the row type of the temporary
 * table that holds its results. The options entity carries the year, code bounds, classification
 * filters, a cost limit, the depreciation type and the calculation mode. It switches the report
 * layout when FetchReportSource receives the TipoCalcolo name. The row class binds each value to a
 * table column through Column attributes. Every setter in both classes follows one pattern:
 * compare, raise Changing, store, raise Changed. Assigning an equal value therefore reaches no
 * listener.
 */
using System;

using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Options for the multi-year depreciation simulation. Every DataParameter here is in the
    /// LocationParameters group and gives no Name, unlike the Formulas parameters of the other
    /// report entities.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SimulazioneAmmortamentoReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// The fields start as 0, false, null or the enum member for 0. The property setters are
        /// the only code in this class that writes them, because FetchReportSource changes only
        /// ReportSources.SelectedItem.
        /// </summary>
        Int16 mEsercizio;
        string mDalCodice;
        string mAlCodice;
        string mCategoria;
        string mClasse;
        string mSottoclasse;
        bool mCespitiInferiori;
        Decimal mLimiteCostoStorico;
        TipoAmmortamento mTipologiaAmmortamento;
        TipoQuoteCespiti mTipoCalcolo;
        bool mEscludiCespitiTotAmmortizzati;
        bool mSoloCivilistico;
        Int16 mNrAnni;
        Decimal mImportoAmmtoIntegrale;




        /// <summary>
        /// Adds no messages of its own. Esercizio, TipologiaAmmortamento and TipoCalcolo are the
        /// declared requirements.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }


        /// <summary>
        /// Picks the report layout from TipoCalcolo. The base call comes first, so the selection
        /// made here replaces whatever the base set.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // Passes the name to the base first. Any source the base selects for this same name is
            // overwritten below only when the name is TipoCalcolo and the value is one of the
            // three handled.
            base.FetchReportSource(propertyName);

            // Only the literal "TipoCalcolo" is handled. Renaming that property without updating
            // this case stops the layout from following it.
            switch (propertyName)
            {
                case "TipoCalcolo":
                    // Ammortamento and AmmortamentoFondo share the SimulaAmmtoCespiti layout, and
                    // ProgressivoFondo uses SimulaAmmtoCespitiBil. Any other TipoQuoteCespiti
                    // value leaves SelectedItem as it was. These keys must match the names under
                    // which the sources are registered.
                    switch (TipoCalcolo)
                    {
                        case TipoQuoteCespiti.Ammortamento:
                        case TipoQuoteCespiti.AmmortamentoFondo:
                            // For example, with TipoCalcolo set to AmmortamentoFondo, the outer
                            // case matches the name and the inner case falls through from
                            // Ammortamento. SelectedItem becomes the SimulaAmmtoCespiti entry. A
                            // later call after switching to ProgressivoFondo replaces it with
                            // SimulaAmmtoCespitiBil.
                            ReportSources.SelectedItem = ReportSources["SimulaAmmtoCespiti"];
                            break;
                        case TipoQuoteCespiti.ProgressivoFondo:
                            ReportSources.SelectedItem = ReportSources["SimulaAmmtoCespitiBil"];
                            break;
                    }
                    // Any other property name skips both switches. The base call is then the only
                    // work done for it.
                    break;
            }
        }

        /// <summary>
        /// Required. As an Int16 it always holds a value, 0 if never set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [Required(Title = "Esercizio")]
        public Int16 Esercizio
        {
            get
            {
                return mEsercizio;
            }
            set
            {
                // Int16 comparison is exact. Assigning 2024 over 2024 raises nothing. Assigning 0
                // over any other year is stored like any other value, because the setter does no
                // range check.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        /// <summary>
        /// Unlike the depreciation sheet, the code bounds here have no input mapping and no length
        /// cap.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }
            set
            {
                // String != compares content, not references. Assigning an equal string built
                // elsewhere raises nothing. Going from null to an empty string counts as a change,
                // so both events fire and the property no longer reads null.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }
        /// <summary>
        /// AlCodice is independent of DalCodice. Nothing here checks that it is not below
        /// DalCodice, or that either bound is set. Null is stored and passed on as null.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string AlCodice
        {
            get
            {
                return mAlCodice;
            }
            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging("AlCodice");
                    mAlCodice = value;
                    RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }
        /// <summary>
        /// Categoria, Classe and Sottoclasse are three independent strings. This code does not
        /// require a Classe to belong to its Categoria, and it does not clear the lower levels when
        /// a higher one changes.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Classe
        {
            get
            {
                return mClasse;
            }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Sottoclasse
        {
            get
            {
                return mSottoclasse;
            }
            set
            {
                if (mSottoclasse != value)
                {
                    RaiseNotifyPropertyChanging("Sottoclasse");
                    mSottoclasse = value;
                    RaiseNotifyPropertyChanged("Sottoclasse");
                }
            }
        }
        
        /// <summary>
        /// CespitiInferiori and LimiteCostoStorico are passed side by side. The limit defaults to
        /// 0, and no range is checked here.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool CespitiInferiori
        {
            get
            {
                return mCespitiInferiori;
            }
            set
            {
                // Both this flag and LimiteCostoStorico are stored separately. Turning the flag
                // off leaves the limit as it was, and the reverse holds too.
                if (mCespitiInferiori != value)
                {
                    RaiseNotifyPropertyChanging("CespitiInferiori");
                    mCespitiInferiori = value;
                    RaiseNotifyPropertyChanged("CespitiInferiori");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public Decimal LimiteCostoStorico
        {
            get
            {
                return mLimiteCostoStorico;
            }
            set
            {
                // Decimal equality ignores scale. With 5.0 stored, assigning 5.00 compares equal,
                // so no event is raised and the getter keeps returning 5.0 with its original
                // scale. Negative amounts are stored as given.
                if (mLimiteCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("LimiteCostoStorico");
                    mLimiteCostoStorico = value;
                    RaiseNotifyPropertyChanged("LimiteCostoStorico");
                }
            }
        }
        /// <summary>
        /// Being an enum, it always holds a value: the member for 0 if never set.
        /// </summary>
        [DataMember]
        [Required(Title = "Tipologia Ammortamento")]
        public TipoAmmortamento TipologiaAmmortamento
        {
            get
            {
                return mTipologiaAmmortamento;
            }
            set
            {
                // The enum comparison is on the underlying number. An undefined number cast to
                // TipoAmmortamento still counts as a change and is stored without any range check.
                // This property carries no DataParameter, so it is not passed as a location
                // parameter.
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAmmortamento");
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipologiaAmmortamento");
                }
            }
        }
        
        /// <summary>
        /// Drives the layout choice in FetchReportSource, which matches this property by its
        /// literal name.
        /// </summary>
        [DataMember]
        [Required(Title = "Tipo Calcolo")]
        public TipoQuoteCespiti TipoCalcolo
        {
            get
            {
                return mTipoCalcolo;
            }
            set
            {
                // A value here can differ from the three cases handled in FetchReportSource. It is
                // still stored and notified, and there it simply leaves the selected layout as it
                // was.
                if (mTipoCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("TipoCalcolo");
                    mTipoCalcolo = value;
                    RaiseNotifyPropertyChanged("TipoCalcolo");
                }
            }
        }
        /// <summary>
        /// This option and the three after it have no DataParameter attribute, so they are not
        /// passed as location parameters.
        /// </summary>
        [DataMember]
        public bool EscludiCespitiTotAmmortizzati
        {
            get
            {
                return mEscludiCespitiTotAmmortizzati;
            }
            set
            {
                // Plain bool comparison. Setting true twice raises the events only the first time,
                // and the same holds for SoloCivilistico below.
                if (mEscludiCespitiTotAmmortizzati != value)
                {
                    RaiseNotifyPropertyChanging("EscludiCespitiTotAmmortizzati");
                    mEscludiCespitiTotAmmortizzati = value;
                    RaiseNotifyPropertyChanged("EscludiCespitiTotAmmortizzati");
                }
            }
        }

        [DataMember]
        public bool SoloCivilistico
        {
            get
            {
                return mSoloCivilistico;
            }
            set
            {
                if (mSoloCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("SoloCivilistico");
                    mSoloCivilistico = value;
                    RaiseNotifyPropertyChanged("SoloCivilistico");
                }
            }
        }
        /// <summary>
        /// No range is enforced here. The default is 0, and an Int16 holds at most 32767.
        /// </summary>
        [DataMember]
        public Int16 NrAnni
        {
            get
            {
                return mNrAnni;
            }
            set
            {
                // The setter stores whatever it is given. For example, -1 or 0 years is kept as
                // is, and any limit has to be checked by whoever reads NrAnni.
                if (mNrAnni != value)
                {
                    RaiseNotifyPropertyChanging("NrAnni");
                    mNrAnni = value;
                    RaiseNotifyPropertyChanged("NrAnni");
                }
            }
        }
        [DataMember]
        public Decimal ImportoAmmtoIntegrale
        {
            get
            {
                return mImportoAmmtoIntegrale;
            }
            set
            {
                // Like LimiteCostoStorico, this amount has no sign rule. An amount equal in value
                // but different in scale, such as 100 over 100.00, raises no events and keeps the
                // stored scale.
                if (mImportoAmmtoIntegrale != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAmmtoIntegrale");
                    mImportoAmmtoIntegrale = value;
                    RaiseNotifyPropertyChanged("ImportoAmmtoIntegrale");
                }
            }
        }
    }

    
    /// <summary>
    /// One row of the simulation's temporary table. Each property maps to the column named in its
    /// Column attribute. Several columns differ from the property name: Cespite is CodCespite,
    /// PercentualeFiscale is PercAmmOrdinario, TipologiaAmmortamento is AmmApplicato. Queries on
    /// the table must use the column names.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneAmmortamento : AbstractTempTableItem
    {
        /// <summary>
        /// The fields mirror the columns one to one. A row computes nothing, so ProgressivoFondo,
        /// ProgressivoResiduo and the quotas hold exactly what was last assigned. The values
        /// default to 0, false or null until set.
        /// </summary>
        string mCespite;
        Int16 mEsercizio;
        decimal mAmmortamentoOrdinario;
        decimal mPercentualeFiscale;
        decimal mProgressivoFondo;
        decimal mProgressivoResiduo;
        bool mSimulato;
        string mTipologiaAmmortamento;
        decimal mQuotaPersaPost2003;
        /// <summary>
        /// Decimal and decimal are the same System.Decimal type, so the mixed spelling has no
        /// effect.
        /// </summary>
        Decimal mCostoStorico;
        Decimal mVariazioneFondo;
        Int16 mNrGGEsercizio;
        Decimal mCSNonAmmortizzabile;
        decimal mAmmortamentoFinanziario;

        /// <summary>
        /// The Column attribute binds the property to its column by name. Renaming the property
        /// keeps the CodCespite column, while changing Name changes which column the value maps to.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string Cespite
        {
            get
            {
                return mCespite;
            }
            set
            {
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Esercizio")]
        public Int16 Esercizio
        {
            get
            {
                return mEsercizio;
            }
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
        /// AmmOrdinario is also a shortened column name, like the three listed for the class.
        /// AmmortamentoFinanziario below maps to AmmFinanziario in the same way.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmOrdinario")]
        public decimal AmmortamentoOrdinario
        {
            get
            {
                return mAmmortamentoOrdinario;
            }
            set
            {
                if (mAmmortamentoOrdinario != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoOrdinario");
                    mAmmortamentoOrdinario = value;
                    RaiseNotifyPropertyChanged("AmmortamentoOrdinario");
                }
            }
        }
        
        /// <summary>
        /// Stored in the PercAmmOrdinario column despite the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "PercAmmOrdinario")]
        public decimal PercentualeFiscale
        {
            get
            {
                return mPercentualeFiscale;
            }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "ProgressivoFondo")]
        public decimal ProgressivoFondo
        {
            get
            {
                return mProgressivoFondo;
            }
            set
            {
                if (mProgressivoFondo != value)
                {
                    RaiseNotifyPropertyChanging("ProgressivoFondo");
                    mProgressivoFondo = value;
                    RaiseNotifyPropertyChanged("ProgressivoFondo");
                }
            }
        }
        [DataMember]
        [Column(Name = "ProgressivoResiduo")]
        public decimal ProgressivoResiduo
        {
            get
            {
                return mProgressivoResiduo;
            }
            set
            {
                if (mProgressivoResiduo != value)
                {
                    RaiseNotifyPropertyChanging("ProgressivoResiduo");
                    mProgressivoResiduo = value;
                    RaiseNotifyPropertyChanged("ProgressivoResiduo");
                }
            }
        }
        [DataMember]
        [Column(Name = "Simulato")]
        public bool Simulato
        {
            get
            {
                return mSimulato;
            }
            set
            {
                // Simulato defaults to false. A row created without setting it cannot be told
                // apart from one explicitly marked as not simulated.
                if (mSimulato != value)
                {
                    RaiseNotifyPropertyChanging("Simulato");
                    mSimulato = value;
                    RaiseNotifyPropertyChanged("Simulato");
                }
            }
        }
        
        /// <summary>
        /// A string here, while the report entity holds TipoAmmortamento as an enum. This class
        /// does not convert between the two.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmApplicato")]
        public string TipologiaAmmortamento
        {
            get
            {
                return mTipologiaAmmortamento;
            }
            set
            {
                // The string is compared by content. A value such as "" and a null are distinct
                // and both stored as given, because no check against the TipoAmmortamento members
                // is made here.
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAmmortamento");
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipologiaAmmortamento");
                }
            }
        }
        [DataMember]
        [Column(Name = "QuotaPersaPost2003")]
        public decimal QuotaPersaPost2003
        {
            get
            {
                return mQuotaPersaPost2003;
            }
            set
            {
                if (mQuotaPersaPost2003 != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersaPost2003");
                    mQuotaPersaPost2003 = value;
                    RaiseNotifyPropertyChanged("QuotaPersaPost2003");
                }
            }
        }
        [DataMember]
        [Column(Name = "CostoStorico")]
        public decimal CostoStorico
        {
            get
            {
                return mCostoStorico;
            }
            set
            {
                // The Decimal field and decimal property are one type, so no conversion happens.
                // As elsewhere, 0 over 0.00 counts as equal and raises nothing.
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }
        [DataMember]
        [Column(Name = "VariazioneFondo")]
        public decimal VariazioneFondo
        {
            get
            {
                return mVariazioneFondo;
            }
            set
            {
                // This value may be positive or negative. No sign rule or link to ProgressivoFondo
                // is kept in this class.
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondo");
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("VariazioneFondo");
                }
            }
        }
        /// <summary>
        /// An Int16 caps the day count at 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "NrGGEsercizio")]
        public Int16 NrGGEsercizio
        {
            get
            {
                return mNrGGEsercizio;
            }
            set
            {
                // Int16 comparison. Assigning beyond 32767 fails at the caller's conversion, not
                // here.
                if (mNrGGEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("NrGGEsercizio");
                    mNrGGEsercizio = value;
                    RaiseNotifyPropertyChanged("NrGGEsercizio");
                }
            }
        }
        [DataMember]
        [Column(Name = "CSNonAmmortizzabile")]
        public decimal CSNonAmmortizzabile
        {
            get
            {
                return mCSNonAmmortizzabile;
            }
            set
            {
                if (mCSNonAmmortizzabile != value)
                {
                    RaiseNotifyPropertyChanging("CSNonAmmortizzabile");
                    mCSNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("CSNonAmmortizzabile");
                }
            }
        }
        [DataMember]
        [Column(Name = "AmmFinanziario")]
        public decimal AmmortamentoFinanziario
        {
            get
            {
                return mAmmortamentoFinanziario;
            }
            set
            {
                // Same guard as every other setter here: Changing fires before the store, Changed
                // fires after it, and nothing is raised when the amount is equal.
                if (mAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoFinanziario");
                    mAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged("AmmortamentoFinanziario");
                }
            }
        }
    }
}
