/*
 * Holds a default analytic account code, read from CodConto, and its description; unlike the other
 * Default types here, both members are column-mapped.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class DefaultContoAnalitico : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="CodConto")]
        public string Conto { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Descrizione")]
        public string Descrizione { get; set; }
    }
}
