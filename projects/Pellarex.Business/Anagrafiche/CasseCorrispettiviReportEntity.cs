/*
 * Holds a pair of integer bounds that select a range of cash registers for a report, both filled
 * from the IdAnagrafica input property. Each setter raises the changing and changed notifications
 * only when the value really differs, and the class adds no validation or report-source logic of
 * its own.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CasseCorrispettiviReportEntity : InvioMailBaseReportEntity
    {
        #region Members

        /// <summary>
        /// Both bounds start at 0 until assigned, and this class does not compare CassaDa with
        /// CassaA.
        /// </summary>
        private int mCassaDa;
        private int mCassaA;

        #endregion

        #region Properties

        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        public int CassaDa
        {
            get { return mCassaDa; }
            set
            {
                if (mCassaDa != value)
                {
                    RaiseNotifyPropertyChanging("CassaDa");
                    mCassaDa = value;
                    RaiseNotifyPropertyChanged("CassaDa");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        public int CassaA
        {
            get { return mCassaA; }
            set
            {
                if (mCassaA != value)
                {
                    RaiseNotifyPropertyChanging("CassaA");
                    mCassaA = value;
                    RaiseNotifyPropertyChanged("CassaA");
                }
            }
        }

        #endregion
    }
}
