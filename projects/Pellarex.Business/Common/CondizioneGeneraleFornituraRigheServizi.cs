/*
 * Holds one service row of a general supply condition: the category code from CodCatServizi,
 * read-only from outside.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class CondizioneGeneraleFornituraRigheServizi : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="CodCatServizi")]
        public string CategoriaServizi { get; protected set; }
    }
}
