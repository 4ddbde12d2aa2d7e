/*
 * Serializable pair of two strings, Testo and Valore, with no defaults or logic.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class DettaglioDocumentoNavigazione
    {
        [DataMember]
        public string Testo { get; set; }

        [DataMember]
        public string Valore { get; set; }
    }
}
