/*
 * Holds a from/to range of currency codes for a report as two serializable string properties
 * derived from InvioMailBaseReportEntity. Setters raise changing and changed notices around the
 * store only when the value differs. OnIsValid is not overridden, so the inherited validation
 * applies.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DiviseReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Both bounds name Divisa as SourcePropertyName and carry
        /// StringLen(10), which the setter does not enforce.
        /// </summary>
        private string mDallaDivisa;
        private string mAllaDivisa;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dalla divisa"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Divisa")]
        [StringLen(10)]
        public string DallaDivisa
        {
            get
            {
                return mDallaDivisa;
            }

            set
            {
                // Re-assigning an equal string raises nothing. Null to "EUR" raises Changing,
                // stores, then raises Changed.
                if (mDallaDivisa != value)
                {
                    RaiseNotifyPropertyChanging("DallaDivisa");
                    mDallaDivisa = value;
                    RaiseNotifyPropertyChanged("DallaDivisa");
                }
            }
        }

        /// <summary>
        /// "Alla divisa"
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Divisa")]
        [StringLen(10)]
        public string AllaDivisa
        {
            get
            {
                return mAllaDivisa;
            }

            set
            {
                if (mAllaDivisa != value)
                {
                    RaiseNotifyPropertyChanging("AllaDivisa");
                    mAllaDivisa = value;
                    RaiseNotifyPropertyChanged("AllaDivisa");
                }
            }
        }
        #endregion
    }
}
