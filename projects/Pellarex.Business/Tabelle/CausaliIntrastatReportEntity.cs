/*
 * Holds a from/to range of Intrastat causale codes for a report as two serializable string
 * properties derived from InvioMailBaseReportEntity. Each setter raises change notices around the
 * store only when the value differs. There is no OnIsValid override, so the inherited validation
 * applies.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CausaliIntrastatReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Both bounds name CausaleIntrastat as SourcePropertyName and carry
        /// StringLen(10), which the setter does not check.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" causale Intrastat
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleIntrastat")]
        [StringLen(10)]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                // Assigning "B" when "B" is held raises nothing. Null to "B" raises Changing,
                // stores, then raises Changed.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" causale Intrastat
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleIntrastat")]
        [StringLen(10)]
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
        #endregion
    }
}
