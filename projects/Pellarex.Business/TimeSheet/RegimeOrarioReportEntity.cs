/*
 * Report parameters for a range of regime-orario codes, from DalCodice to AlCodice. Both bounds
 * name RegimeOrario as their MapInputProperty source and are limited to 10 characters by
 * StringLen; each setter raises changing and changed notifications only when the value actually
 * differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RegimeOrarioReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Codes are strings here, so any range built from the two bounds compares them as text.
        /// </summary>
        string mDalCodice;
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "RegimeOrario")]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }
            set
            {
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        string mAlCodice;
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "RegimeOrario")]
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
    }
}
