/*
 * Describes a generated file that can be serialized: the file name and encoding travel as data
 * members, and each subclass builds the file text in GetContent. KnownType lets the serializer
 * restore either listed subclass through this base type.
 */
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [KnownType(typeof(AbstractGenerazioneFileSEPA))]
    [KnownType(typeof(GenerazioneFileBonRIBA))]
    public abstract class AbstractGenerazioneFile
    {
        [DataMember]
        public string NomeFile { get; set; }

        [DataMember]
        public string Codifica { get; set; }

        public abstract string GetContent();
    }
}
