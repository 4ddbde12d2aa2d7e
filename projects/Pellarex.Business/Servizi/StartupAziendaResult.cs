/*
 * Serializable ResultEntity that adds one list of strings, ArticoliNonValidi.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StartupAziendaResult : ResultEntity
    {
        public StartupAziendaResult()
        {
            // The list starts empty rather than null, until a caller replaces it through the
            // public setter.
            ArticoliNonValidi = new List<string>();
        }

        public List<string> ArticoliNonValidi { get; set; }
    }
}
