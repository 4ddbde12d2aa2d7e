/*
 * Carries the id and number of one declaration as a modal, serializable entity; its
 * auto-properties raise no change notifications, unlike the neighbouring entities.
 */
using System.Runtime.Serialization;


using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RicalcolaPlafondDichiarazioneEntity : AbstractModalEntity
    {
        public RicalcolaPlafondDichiarazioneEntity()
        { }

        [DataMemberAttribute]
        public int IdDichiarazione { get; set; }
        
        [DataMemberAttribute]
        public string NumeroDichiarazione { get; set; }
    }
}
