/*
 * A report filter for accounting movement types, holding an integer range from DalTipo to AlTipo
 * on top of the mail-sending report base. Both bounds map from the TipoMovimento input property.
 * Each setter raises changing and changed notifications only when the new value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipiMovimentiContabiliReportEntity : InvioMailBaseReportEntity
    {
        private int mDalTipo;
        private int mAlTipo;

        #region Proprietà

        /// <summary>
        /// DalTipo.
        /// </summary>
        [MapInputProperty(SourcePropertyName = "TipoMovimento")]
        [DataMember]
        public int DalTipo
        {
            get { return mDalTipo; }
            set
            {
                // Setting the same value, for example 5 over 5, raises no notification. A new
                // value raises Changing before the field moves and Changed after it.
                if (mDalTipo != value)
                {
                    this.RaiseNotifyPropertyChanging("DalTipo");
                    this.mDalTipo = value;
                    this.RaiseNotifyPropertyChanged("DalTipo");
                }
            }
        }

        /// <summary>
        /// AlTipo.
        /// </summary>
        [MapInputProperty(SourcePropertyName = "TipoMovimento")]
        [DataMember]
        public int AlTipo
        {
            get { return mAlTipo; }
            set
            {
                if (mAlTipo != value)
                {
                    this.RaiseNotifyPropertyChanging("AlTipo");
                    this.mAlTipo = value;
                    this.RaiseNotifyPropertyChanged("AlTipo");
                }
            }
        }

        #endregion
    }
}
