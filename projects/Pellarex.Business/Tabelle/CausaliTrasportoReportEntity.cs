/*
 * Holds a from/to range of transport causale codes for a report as two serializable string
 * properties on InvioMailBaseReportEntity. Each setter wraps the store in changing and changed
 * notices, raised only on a real change. OnIsValid is not overridden here, so the inherited one
 * applies.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CausaliTrasportoReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi Privati"
        /// <summary>
        /// Null until assigned. Both bounds name CausaleTrasporto in MapInputProperty and carry
        /// StringLen(10); the setter itself stores any length.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" causale trasporto
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleTrasporto")]
        [StringLen(10)]
        public string DalCodice
        { 
            get
            {
                return mDalCodice;
            }

            set
            {
                // Content comparison: re-assigning an equal string skips both notices.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" causale trasporto
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleTrasporto")]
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
