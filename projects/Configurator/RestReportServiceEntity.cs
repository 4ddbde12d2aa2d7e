/*
 * Adds a report name, mapped to the ReportName column, to the checked flag, description and SDP
 * flag inherited from RestServiceEntity. RESTSecurityEntity holds these in ReportServices.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class RestReportServiceEntity : RestServiceEntity
    {
        private string mReportName;

        [DataMember()]
        [ES.Column(Name="ReportName")]
        public string ReportName
        {
            get
            {
                return mReportName;
            }
            set
            {
                if (mReportName != value)
                {
                    RaiseNotifyPropertyChanging("ReportName");
                    mReportName = value;
                    RaiseNotifyPropertyChanged("ReportName");
                }
            }
        }
    }
}
