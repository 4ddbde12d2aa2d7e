/*
 * Describes one slave section of an Excel template: its name, whether it is one-to-many, and its
 * column list, which starts empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
    public class SlaveTemplateExcel
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsOneToMany { get; set; }

        [DataMember]
        public List<string> Colonne { get; set; } = new List<string>();
    }
}
