/*
 * Holds a file as three record strings (header, body, trailer) and produces its text by joining
 * them. The constructor starts every string empty, so a new instance yields just a single newline
 * until the records are filled.
 */
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class GenerazioneFileBonRIBA : AbstractGenerazioneFile
    {
        public GenerazioneFileBonRIBA()
        {
            NomeFile = string.Empty;

            Record_Testa = string.Empty;

            Record_Corpo = string.Empty;

            Record_Coda = string.Empty;

            Codifica = string.Empty;
        }

        [DataMember]
        public string Record_Testa { get; set; }

        [DataMember]
        public string Record_Corpo { get; set; }

        [DataMember]
        public string Record_Coda { get; set; }

        public override string GetContent()
        {
            // A newline is inserted only after the header. Body and trailer are joined with no
            // separator, so Record_Corpo must carry its own line breaks. For example, "H",
            // "B1\nB2\n" and "T" give "H\nB1\nB2\nT".
            return Record_Testa + '\n' + Record_Corpo + Record_Coda;
        }

        public override string ToString()
        {
            // Returns exactly the same text as GetContent.
            return Record_Testa + '\n' + Record_Corpo + Record_Coda;
        }
    }
}
