/*
 * Adds a card name, mapped to the CardName column, to the checked flag, description and SDP flag
 * inherited from RestServiceEntity. RESTSecurityEntity holds these in CardServices.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class RestCardServiceEntity : RestServiceEntity
    {
        private string mCardName;

        [DataMember()]
        [ES.Column(Name="CardName")]
        public string CardName
        {
            get
            {
                return mCardName;
            }
            set
            {
                if (mCardName != value)
                {
                    RaiseNotifyPropertyChanging("CardName");
                    mCardName = value;
                    RaiseNotifyPropertyChanged("CardName");
                }
            }
        }
    }
}
