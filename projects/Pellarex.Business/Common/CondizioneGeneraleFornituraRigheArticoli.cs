/*
 * Holds one article row of a general supply condition: the merchandise category code read from
 * CodCatMerc, read-only from outside.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class CondizioneGeneraleFornituraRigheArticoli : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="CodCatMerc")]
        public string CategoriaMerceologica { get; protected set; }
    }
}
