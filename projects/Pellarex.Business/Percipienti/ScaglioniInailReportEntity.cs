/*
 * Holds the lower and upper code bounds for an INAIL bracket report, each a string of at most 10
 * characters whose setter raises Changing and Changed only when the value actually changes.
 * OnIsValid adds no messages, so the bounds are neither required nor ordered here.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Percipienti
{
    #region [ Report ]

    /// <summary>
    /// Prints INAIL brackets between two codes. Both bounds take their input from
    /// ScaglioniInailEntity.Codice, and nameof means a rename of that property fails to compile instead
    /// of breaking the mapping.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScaglioniInailReportEntity : InvioMailBaseReportEntity
    {
        #region [ Members ]

        /// <summary>
        /// Both fields start as null until a value is assigned.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;

        #endregion [ Members ]

        #region [ Properties ]

        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(ScaglioniInailEntity.Codice))]
        [StringLen(10)]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // String != compares content, so repeating the current code raises no events.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// Upper bound, mapped from the same Codice source as the lower one; nothing here checks
        /// that it is not below DalCodice.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(ScaglioniInailEntity.Codice))]
        [StringLen(10)]
        public string AlCodice
        {
            get { return mAlCodice; }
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

        #endregion  [ Properties ]

        #region [ Methods ]

        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion  [ Methods ]
    }

    #endregion  [ Report ]
}
