/*
 * A report filter for payment types, holding an int range from DalCodice to AlCodice on top of the
 * mail-sending report base. Both bounds map from IdTipologiaPagamento. The setters notify only
 * when the value really changes, raising Changing before the assignment and Changed after it.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiePagamentoReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Both fields default to 0, so an unset range runs from 0 to 0.
        /// </summary>
        private int mDalCodice;
        private int mAlCodice;

        #region Proprietà

        /// <summary>
        /// DalCodice.
        /// </summary>
        [MapInputProperty(SourcePropertyName = "IdTipologiaPagamento")]
        [DataMember]
        public int DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // Assigning 0 to a fresh instance raises no notification, because the field
                // already holds 0.
                if (mDalCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("DalCodice");
                    this.mDalCodice = value;
                    this.RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// AlCodice.
        /// </summary>
        [MapInputProperty(SourcePropertyName = "IdTipologiaPagamento")]
        [DataMember]
        public int AlCodice
        {
            get { return mAlCodice; }
            set
            {
                if (mAlCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("AlCodice");
                    this.mAlCodice = value;
                    this.RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }

        #endregion
    }
}
