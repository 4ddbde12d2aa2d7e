/*
 * Serializable holder for four Old... values (esercizio code, registration year, sezionale and
 * document type), exchanged under the short names V1 to V4, with no logic or validation.
 */
namespace Pellarex.Contabilita
{
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [DataContract(Name = "ValoriOriginari", Namespace = "http://www.pellarex.it/entity")]
    public class ValoriOriginari
    {
        [DataMember(Name = "V1")]
        public short OldCodiceEsercizio { get; set; }

        [DataMember(Name = "V2")]
        public int OldAnnoRegistrazione { get; set; }

        [DataMember(Name = "V3")]
        public string OldSezionale { get; set; }

        [DataMember(Name = "V4")]
        public TipologiaDocumento OldTipoDocumento { get; set; }
    }
}
