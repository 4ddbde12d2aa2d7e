/*
 * Modal entity carrying one file name. Its validation adds a message naming NomeFile when the name
 * is null, empty or only whitespace, so "  " fails just as null does.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileSchemaImportazioneLeadsEntity: AbstractModalEntity
    {
        public SelezioneFileSchemaImportazioneLeadsEntity()
        {
        }

        [DataMember]
        public String NomeFile
        {
            get;
            set;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            if (String.IsNullOrWhiteSpace(NomeFile))
                messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile"));
        }
    }
}
