/*
 * Serializable description of the columns an Excel template exports: the header columns plus one
 * entry per slave, both starting as empty lists.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ColonneDaEsportarePerTemplate
    {
        [DataMember]
        public List<string> ColonneTesta { get; set; } = new List<string>();

        [DataMember]
        public List<SlaveTemplateExcel> Slaves { get; set; } = new List<SlaveTemplateExcel>();
    }
}
