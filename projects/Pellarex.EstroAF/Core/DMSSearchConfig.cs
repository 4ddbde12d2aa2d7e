/*
 * Holds one search settings item whose ItemName the constructor fixes, together with its template
 * list, a template flag and the user grid definitions, for data contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DMSSearchConfig: ITemplateConfig
    {
        [DataMember]
        public List<TemplateEntity> Templates { get; set; }

        [DataMember]
        public bool HasTemplate { get; set; }

        [DataMember]
        public UserGridDefinitions UserGridDefinitions { get; set; }
        public string ItemName { get; set; }

        public DMSSearchConfig()
        {
            // ItemName has no DataMember attribute, so it is not part of the serialized contract
            // and takes its value from here.
            ItemName = "DMSSearch";
        }

    }
}
