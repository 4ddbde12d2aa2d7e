/*
 * Holds one row of six identifying values: a TipoFamigliaDocumento plus five ints, IdDoc, IdRiga,
 * NrDettaglio, NrDettaglioMov and NrDettaglioEvasione, each with DataMember and a Column whose
 * name equals the property name. Setters compare the new value with the stored one and, only on a
 * difference, call RaiseNotifyPropertyChanging, assign, then call RaiseNotifyPropertyChanged.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// There is no constructor, so a new row reports every int as 0 and TipoFamiglia at its zero
    /// value until each is assigned.
    /// </summary>
    public class RigaEsclusioni : AbstractTempTableItem
    {
        #region Property di campo

        /// <summary>
        /// Any value of the enum type is accepted, including a cast number with no named member,
        /// since the setter only compares.
        /// </summary>
        private TipoFamigliaDocumento mTipoFamiglia;
        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        /// <summary>
        /// No rule ties IdDoc to IdRiga or to the detail numbers; any combination is stored.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The three detail numbers are independent ints; none is derived from or checked against
        /// another.
        /// </summary>
        private int mNrDettaglio;
        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get { return mNrDettaglio; }
            set
            {
                if (mNrDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        private int mNrDettaglioMov;
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMov
        {
            get { return mNrDettaglioMov; }
            set
            {
                if (mNrDettaglioMov != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMov");
                    mNrDettaglioMov = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMov");
                }
            }
        }

        private int mNrDettaglioEvasione;
        [DataMember]
        [Column(Name = "NrDettaglioEvasione")]
        public int NrDettaglioEvasione
        {
            get { return mNrDettaglioEvasione; }
            set
            {
                if (mNrDettaglioEvasione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioEvasione");
                    mNrDettaglioEvasione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioEvasione");
                }
            }
        }

        #endregion
    }
}
