/*
 * Exposes a variant category's code and description as values that outside code can only read.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class CategorieVariantiArticolo : EntityDataInfoBase
    {
        /// <summary>
        /// The wire names are CV1 and CV2, not the property names, so renaming the properties keeps
        /// payloads compatible, but changing these Name values breaks it.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="CV1"), Column(Name="CodCategoriaVariante")]
        public string CodiceCategoria { get; protected set; }

        [System.Runtime.Serialization.DataMember(Name="CV2"), Column(Name="Descrizione")]
        public string Descrizione { get; protected set; }
    }
}
