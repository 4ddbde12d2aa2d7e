/*
 * Declares the parameter entity of a bank-flows dashboard and the row type for its per-bank lines.
 * CruscottoFlussiBancariEntity carries a relationship type, bank ids, a date range, a payment-type
 * id and a TempTable1N of bank rows. RigaBancheCF holds one bank's id, description, relationship
 * type, total of due items and castelletto figures, each mapped with a Column attribute. Notifying
 * setters follow the same rule throughout: on an equal value nothing happens; otherwise the
 * changing notification is raised, the field is stored, then the changed notification is raised.
 * The auto-properties raise no notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// IdBanca, IdBancaAssegnato, DataA and DataDa are the members in the "Refresh" parameter
    /// group; TipoRapporto and IdTipologiaPagamento are not.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CruscottoFlussiBancariEntity : AbstractActionViewEntity
    {
        private TipoRapporto mTipoRapporto;
        [Column(Name = "TipoRapporto")]
        [DataMember]
        public TipoRapporto TipoRapporto
        {
            get
            {
                return mTipoRapporto;
            }
            set
            {
                if (mTipoRapporto != value)
                {
                    RaiseNotifyPropertyChanging("TipoRapporto");
                    mTipoRapporto = value;
                    RaiseNotifyPropertyChanged("TipoRapporto");
                }
            }
        }
        private int mIdBanca;
        [Column(Name = "IdBanca")]
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdBanca
        {
            get
            {
                return mIdBanca;
            }
            set
            {
                if (mIdBanca != value)
                {
                    RaiseNotifyPropertyChanging("IdBanca");
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged("IdBanca");
                }
            }
        }
        /// <summary>
        /// Unlike IdBanca, this id has no Column attribute, though both share the Refresh group.
        /// </summary>
        private int mIdBancaAssegnato;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdBancaAssegnato
        {
            get
            {
                return mIdBancaAssegnato;
            }
            set
            {
                if (mIdBancaAssegnato != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaAssegnato");
                    mIdBancaAssegnato = value;
                    RaiseNotifyPropertyChanged("IdBancaAssegnato");
                }
            }
        }

        /// <summary>
        /// Auto-property: serialized, but changing it raises no property notifications.
        /// </summary>
        [DataMember]
        public bool BanchePrincipaliGestite {get;set;}

        /// <summary>
        /// DataA is Required with a DynamicDate default of LastDayOfYear, and DataDa below uses
        /// FirstDayOfYear. Both are DateTime values compared by ticks in their setters.
        /// </summary>
        private DateTime mDataA;
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        [DataParameter(Group = "Refresh")]
        public DateTime DataA
        {
            get
            {
                return mDataA;
            }
            set
            {
                if (mDataA != value)
                {
                    RaiseNotifyPropertyChanging("DataA");
                    mDataA = value;
                    RaiseNotifyPropertyChanged("DataA"); 
                }
            }
        }
        /// <summary>
        /// Declared after DataA; the two dates are stored independently.
        /// </summary>
        private DateTime mDataDa;
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        [DataParameter(Group = "Refresh")]
        public DateTime DataDa
        {
            get
            {
                return mDataDa;
            }
            set
            {
                if (mDataDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDa");
                    mDataDa = value;
                    RaiseNotifyPropertyChanged("DataDa"); 
                }
            }
        }

        private int mIdTipologiaPagamento;
        [Column(Name = "IdTipologiaPagamento")]
        [DataMember]
        public int IdTipologiaPagamento
        {
            get
            {
                return mIdTipologiaPagamento;
            }
            set
            {
                if (mIdTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamento");
                    mIdTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Not marked DataMember, so the data-contract serializer skips it and a deserialized
        /// instance always carries 0 here. It also raises no notifications.
        /// </summary>
        public int CountSelezione { get; set; }

        /// <summary>
        /// Serialized plain flag stored separately from TipoRapporto; setting one does not change
        /// the other.
        /// </summary>
        [DataMember]
        public bool TipoRapportoNessuno { get; set; }

        #region BOUND
        /// <summary>
        /// Replacing the table instance raises notifications; changes made inside the existing
        /// table do not pass through this setter.
        /// </summary>
        private TempTable1N mRigheBanca;
        [DataMember]
        public TempTable1N RigheBanca
        {
            get
            {
                return mRigheBanca;
            }
            set
            {
                if (mRigheBanca != value)
                {
                    RaiseNotifyPropertyChanging("RigheBanca");
                    mRigheBanca = value;
                    RaiseNotifyPropertyChanged("RigheBanca");
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// One bank line of the dashboard. It has no DataContract attribute of its own, unlike the
    /// other classes in these files. Every property carries a Column attribute whose name matches
    /// the property name.
    /// </summary>
    public class RigaBancheCF : AbstractTempTableItem
    {
        private int mIdBancaDitta;
        [Column(Name = "IdBancaDitta")]
        [DataMember]
        public int IdBancaDitta
        {
            get
            {
                return mIdBancaDitta;
            }
            set
            {
                if (mIdBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaDitta");
                    mIdBancaDitta = value;
                    RaiseNotifyPropertyChanged("IdBancaDitta");
                }
            }
        }
        private string mDescrizioneBancaDitta;
        [Column(Name = "DescrizioneBancaDitta")]
        [DataMember]
        public string DescrizioneBancaDitta
        {
            get
            {
                return mDescrizioneBancaDitta;
            }
            set
            {
                if (mDescrizioneBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
                    mDescrizioneBancaDitta = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
                }
            }
        }
        /// <summary>
        /// TotaleScadenze is a stored value like the rest; this class does not sum anything itself.
        /// </summary>
        private decimal mTotaleScadenze;
        [Column(Name = "TotaleScadenze")]
        [DataMember]
        public decimal TotaleScadenze
        {
            get
            {
                return mTotaleScadenze;
            }
            set
            {
                if (mTotaleScadenze != value)
                {
                    RaiseNotifyPropertyChanging("TotaleScadenze");
                    mTotaleScadenze = value;
                    RaiseNotifyPropertyChanged("TotaleScadenze");
                }
            }
        }
        private TipoRapporto mTipoRapporto;
        [Column(Name = "TipoRapporto")]
        [DataMember]
        public TipoRapporto TipoRapporto
        {
            get
            {
                return mTipoRapporto;
            }
            set
            {
                if (mTipoRapporto != value)
                {
                    RaiseNotifyPropertyChanging("TipoRapporto");
                    mTipoRapporto = value;
                    RaiseNotifyPropertyChanged("TipoRapporto");
                }
            }
        }
        /// <summary>
        /// MaxCastelletto and CastellettoResiduo are set independently; no member here derives the
        /// residual from the maximum.
        /// </summary>
        private decimal mMaxCastelletto;
        [Column(Name = "MaxCastelletto")]
        [DataMember]
        public decimal MaxCastelletto
        {
            get
            {
                return mMaxCastelletto;
            }
            set
            {
                if (mMaxCastelletto != value)
                {
                    RaiseNotifyPropertyChanging("MaxCastelletto");
                    mMaxCastelletto = value;
                    RaiseNotifyPropertyChanged("MaxCastelletto");
                }
            }
        }
        /// <summary>
        /// Decimal comparison ignores scale, so assigning 500.00m over a stored 500m is treated as
        /// no change and raises nothing.
        /// </summary>
        private decimal mCastellettoResiduo;
        [Column(Name = "CastellettoResiduo")]
        [DataMember]
        public decimal CastellettoResiduo
        {
            get
            {
                return mCastellettoResiduo;
            }
            set
            {
                if (mCastellettoResiduo != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoResiduo");
                    mCastellettoResiduo = value;
                    RaiseNotifyPropertyChanged("CastellettoResiduo");
                }
            }
        }
    }
}
