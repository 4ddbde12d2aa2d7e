/*
 * Carries a document description, a document number and a row number, each bound to a differently
 * named column and exposed to data-contract serialization; it adds no logic beyond
 * EntityDataInfoBase.
 */
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Runtime.Serialization;

#pragma warning disable IDE1006


namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CancellaRigaDocumentoCheck : EntityDataInfoBase
    {
        public CancellaRigaDocumentoCheck() : base()
        {
        }

        /// <summary>
        /// Descrizione del documento
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneDocumentoLink { get; set; }

        /// <summary>
        /// Numero documento
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumentoLink { get; set; }

        /// <summary>
        /// Row number, read from column NrRiga; as a non-nullable int it stays 0 when no value is
        /// set.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRigaLink { get; set; }

    }
}
