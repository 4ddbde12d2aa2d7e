/*
 * Holds one candidate duplicate for a lead being imported, as change-notifying properties on the
 * temp-table item base. IdRigaLeads links the candidate to a lead row. Rank, an anagrafica type
 * and id, and five identifying strings describe the candidate. Each property is marked for data
 * contract serialization and carries a Column name equal to the property name. Each setter raises
 * its changing and changed notifications only when the value actually changes.
 */
#region Using Directives


using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    /// <summary>        
    /// Rappresenta la riga di un possibile duplicato di un lead da importare
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaLeadsDuplicati : AbstractTempTableItem
    {
        #region Declarations

        /// <summary>
        /// Int fields start at 0, so an unset IdRigaLeads or Rank reads as 0 and can't be told
        /// apart from an explicit 0.
        /// </summary>
        private int mIdRigaLeads;
        private int mRank;
        /// <summary>
        /// Holds the enum's zero value until assigned.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        private int mIdAnagrafica;
        /// <summary>
        /// The five string fields start as null and accept any value; no validation happens in this
        /// class.
        /// </summary>
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mCodiceFiscale;
        private string mPartitaIva;
        private string mVecchioCodice;

        #endregion

        #region Constructors 

        #endregion

        #region Public Properties

        /// <summary>
        /// Several rows of this class can share one IdRigaLeads value; nothing here enforces
        /// uniqueness.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRigaLeads")]
        public int IdRigaLeads
        {
            get { return this.mIdRigaLeads; }
            set
            {
                // An equal value returns without notifications.
                if (mIdRigaLeads != value)
                {
                    // Raised before the write, so a changing handler reading IdRigaLeads gets the
                    // old number.
                    this.RaiseNotifyPropertyChanging("IdRigaLeads");
                    this.mIdRigaLeads = value;
                    this.RaiseNotifyPropertyChanged("IdRigaLeads");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Rank")]
        public int Rank
        {
            get { return this.mRank; }
            set
            {
                // Plain integer comparison; any int, including negative values, is stored as
                // given.
                if (mRank != value)
                {
                    this.RaiseNotifyPropertyChanging("Rank");
                    this.mRank = value;
                    this.RaiseNotifyPropertyChanged("Rank");
                }
            }
        }

        /// <summary>
        /// The property has the same name as its enum type; inside this class the simple name
        /// TipoAnagrafica can refer to either, and C# resolves it by context.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                // Enum members compare by underlying value, so reassigning the current member
                // raises nothing.
                if (mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // Same guard as the other ints: setting 0 on a fresh instance is a no-op because
                // the field already holds 0.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // String != compares content, so an equal string raises nothing, while switching
                // between null and "" raises both notifications.
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return this.mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    // The property name in the notification matches the property exactly; the
                    // compiler doesn't check this literal when renaming.
                    this.RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return this.mCodiceFiscale; }
            set
            {
                // Comparison is case-sensitive, so a change in letter case alone counts as a
                // change.
                if (mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return this.mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        /// <summary>
        /// Last property; its Column name matches the property name, as for every property in this
        /// class.
        /// </summary>
        [DataMember()]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return this.mVecchioCodice; }
            set
            {
                if (mVecchioCodice != value)
                {
                    // Changing, write, changed: the same order as every setter above.
                    this.RaiseNotifyPropertyChanging("VecchioCodice");
                    this.mVecchioCodice = value;
                    this.RaiseNotifyPropertyChanged("VecchioCodice");
                }
            }
        }

        #endregion
    }
}
