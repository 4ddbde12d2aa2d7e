/*
 * Holds the lower and upper bounds for an INPS bracket report as strings of at most 10 characters,
 * each raising Changing before and Changed after a real change. OnIsValid adds no messages, so
 * empty or inverted bounds are accepted at this level.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Percipienti
{
    #region [ Report ]

    /// <summary>
    /// Same shape as the INAIL report, but both bounds map from ScaglioniInpsEntity.Scaglione rather than
    /// from a Codice property. Thanks to nameof, a rename fails to compile instead of silently
    /// breaking the mapping.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScaglioniInpsReportEntity : InvioMailBaseReportEntity
    {
        #region [ Members ]

        private string mDalCodice;
        private string mAlCodice;

        #endregion [ Members ]

        #region [ Properties ]

        /// <summary>
        /// The property keeps the name DalCodice even though its source is Scaglione, so anything
        /// binding by name must use DalCodice.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(ScaglioniInpsEntity.Scaglione))]
        [StringLen(10)]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // Strings equal by content skip the write and both events.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// Upper bound, with the same source and length limit as DalCodice.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(ScaglioniInpsEntity.Scaglione))]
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
