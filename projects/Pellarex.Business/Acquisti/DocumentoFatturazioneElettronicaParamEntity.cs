/*
 * Parameter object for an electronic-invoicing document call, carrying an anagrafica id, a file id
 * and a property code as serialized members.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DocumentoFatturazioneElettronicaParamEntity : GenericParamEntity
    {
        public DocumentoFatturazioneElettronicaParamEntity ()
        {
        }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public int IdFile { get; set; }

        [DataMember]
        public string CodProprieta { get; set; }
    }
}
