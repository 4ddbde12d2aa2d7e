/*
 * Holds a from/to range of integer delivery-condition codes for a report, serialized through
 * DataContract on InvioMailBaseReportEntity. Each setter raises changing and changed notices
 * around the store only on a real change.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CondizioniConsegnaIntraReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Both bounds start at 0, the int default, and name CondizioneConsegna as their
        /// SourcePropertyName.
        /// </summary>
        private int mDalCodice;
        private int mAlCodice;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" condizione di consegna
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CondizioneConsegna")]
        public int DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                // Integer comparison: setting 3 when 3 is held raises nothing. Setting 3 from 0
                // raises Changing, stores, then raises Changed.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" condizione di consegna
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CondizioneConsegna")]
        public int AlCodice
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
