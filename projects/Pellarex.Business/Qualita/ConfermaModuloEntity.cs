/*
 * Holds the NuovaRevisione and ModuloUtilizzato flags as serialized data members; its OnIsValid
 * override adds no messages, so validation accepts every combination of the two.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfermaModuloEntity : AbstractModalEntity
    {
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public bool NuovaRevisione { get; set; }

        [DataMember]
        public bool ModuloUtilizzato { get; set; }
    }
}
