/*
 * Carries two flags, NuovaRevisione and DocumentazioneUtilizzata, as serialized data members;
 * OnIsValid adds nothing to the message list, so any combination passes validation.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfermaDocumentazioneQualitaEntity : AbstractModalEntity
    {
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public bool NuovaRevisione { get; set; }

        [DataMember]
        public bool DocumentazioneUtilizzata { get; set; }
    }
}
