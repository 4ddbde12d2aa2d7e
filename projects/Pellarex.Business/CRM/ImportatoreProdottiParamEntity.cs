/*
 * Parameter entity carrying IdAnagrafica and the ImportatoreDaOpi flag as plain auto-properties
 * that match the same-named members of ImportatoreProdottiEntity.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Entity per l'import documentale
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportatoreProdottiParamEntity : GenericParamEntity
    {
        public ImportatoreProdottiParamEntity()
        {
        }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public bool ImportatoreDaOpi { get; set; }
    }
}
