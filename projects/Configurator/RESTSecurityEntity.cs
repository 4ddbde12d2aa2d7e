/*
 * Holds a company's REST service selection, keyed by DBSource, in four lists of card, report, EDI
 * and OData service rows that all derive from RestServiceEntity.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class RESTSecurityEntity : ES.AbstractCardEntity
    {
        private string mDBSource;

        public RESTSecurityEntity()
            : base()
        {
        }

        /// <summary>
        /// Adds no rules of its own to validation.
        /// </summary>
        protected override void OnIsValid(ES.MessageList messageList)
        {
        }

        [DataMember()]
        public string DBSource
        {
            get
            {
                return mDBSource;
            }
            set
            {
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }

        [DataMember()]
        public bool SDP
        { get; set; }

        /// <summary>
        /// The four lists are auto-properties not created in the constructor. They stay null until
        /// assigned and raise no change notification when replaced.
        /// </summary>
        [DataMember()]
        public ES.ObservableList<RestCardServiceEntity> CardServices
        { get; set; }

        [DataMember()]
        public ES.ObservableList<RestReportServiceEntity> ReportServices
        { get; set; }

        [DataMember()]
        public ES.ObservableList<RestEDIServiceEntity> EDIServices
        { get; set; }

        [DataMember()]
        public ES.ObservableList<RestODataServiceEntity> ODataServices
        { get; set; }
    }
}
