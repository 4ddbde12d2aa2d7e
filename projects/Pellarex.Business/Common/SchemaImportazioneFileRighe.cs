/*
 * Describes one column of a file import schema as a read-only record. Every property is a
 * DataMember for serialization and has a Column that names its stored column. Setters are
 * protected, so values come only from this class, subclasses or deserialization.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// One column row of an import schema, joined to its header through CodSchema.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class SchemaImportazioneFileRighe : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "CodSchema")]
        public string SchemaImportazione { get; protected set; }

        /// <summary>
        /// Stored as NrRiga, not NumeroRiga.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga { get; protected set; }

        [DataMember]
        [Column(Name = "Codice")]
        public string Codice { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        /// <summary>
        /// Lunghezza is a plain int with no range check in this class. Nothing here ties it to the
        /// header's LunghezzaFissa flag.
        /// </summary>
        [DataMember]
        [Column(Name = "Lunghezza")]
        public int Lunghezza { get; protected set; }

        [DataMember]
        [Column(Name = "Obbligatorio")]
        public bool Obbligatorio { get; protected set; }

        [DataMember]
        [Column(Name = "DataType")]
        public string DataType { get; protected set; }

        [DataMember]
        [Column(Name = "DescrizioneXls")]
        public string DescrizioneXls { get; protected set; }
    }
}
