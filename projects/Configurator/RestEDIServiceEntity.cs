/*
 * Adds an EDI name, mapped to the EDIName column, to the checked flag, description and SDP flag
 * inherited from RestServiceEntity. RESTSecurityEntity holds these in EDIServices.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class RestEDIServiceEntity : RestServiceEntity
    {
        private string mEDIName;

        [DataMember()]
        [ES.Column(Name="EDIName")]
        public string EDIName
        {
            get
            {
                return mEDIName;
            }
            set
            {
                if (mEDIName != value)
                {
                    RaiseNotifyPropertyChanging("EDIName");
                    mEDIName = value;
                    RaiseNotifyPropertyChanged("EDIName");
                }
            }
        }
    }
}
