/*
 * Holds one file row, made of an IdFile number and the Attachment and Contenuto strings, all
 * read-only from outside because the setters are protected.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity"), EDICachable(CardItemNames=new string[] { "RigaCruscottoFattElettronica" })]
    public class RigaCruscottoFattElettronica : EntityDataInfoBase
    {
        // IdFile is an int, so a row that never received an id reads 0.
        [System.Runtime.Serialization.DataMember, Column(Name="IdFile")]
        public int IdFile { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Attachment")]
        public string Attachment { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Contenuto")]
        public string Contenuto { get; protected set; }
    }
}
