/*
 * Serializable wrapper around one DataParameters instance, created empty in the constructor so
 * Parameters is non-null until it is replaced.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GenericParamEntity
    {
        public GenericParamEntity()
        {
            Parameters = new DataParameters();
        }

        [DataMember]
        public DataParameters Parameters { get; set; }
    }
}
