/*
 * The portfolio variant of the bill report parameters: it only fixes TipoStampaEffetti to
 * Portafoglio and keeps every inherited filter and validation.
 */
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PortafoglioEffettiEntity : EffettiPortafoglioEntity
    {

        [DataMember]
        public override TipoStampaEffetti TipoStampaEffetti
        {
            get { return TipoStampaEffetti.Portafoglio; }
        }
    }
}
