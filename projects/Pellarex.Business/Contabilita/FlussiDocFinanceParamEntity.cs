/*
 * Serializable parameter contract whose only payload is a TipoOperazioneDocFinance value. With no
 * logic here, a caller that never sets it sends the enum's zero value.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FlussiDocFinanceParamEntity : GenericParamEntity
    {
        public FlussiDocFinanceParamEntity()
        {
        }

        [DataMember]
        public TipoOperazioneDocFinance TipoOperazione { get; set; }
                
    }   
}
