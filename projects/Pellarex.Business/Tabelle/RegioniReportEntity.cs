/*
 * Holds a from/to range of region codes for a report as two serializable string properties derived
 * from InvioMailBaseReportEntity. Each setter raises changing and changed notices around the store
 * only on a real change. OnIsValid is not overridden, so the inherited validation applies.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RegioniReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Both bounds name Regione as SourcePropertyName and carry
        /// StringLen(10), which the setter does not enforce.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" della regione
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Regione")]
        [StringLen(10)]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                // Content comparison: assigning the current string again skips both notices.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" della regione
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Regione")]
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
