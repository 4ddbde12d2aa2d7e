/*
 * Groups the filter fields of a search configuration into one serializable list, which has no
 * column mapping of its own.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ConfigurazioneRicerca : EntityDataInfoBase
    {

        /// <summary>
        /// Starts as null because there is no initializer or constructor, so it must be assigned
        /// before fields are added.
        /// </summary>
        [DataMember]
        public List<CampoFiltroConfigurazione> CampiRicerca { get; set; }
    }
}
