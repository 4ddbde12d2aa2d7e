/*
 * Sealed, serializable carrier for an XML import or export. It holds the item name, the XML text,
 * a parameter set and two flags, WarningOff and OnlyCheckEntities, all plain auto-properties
 * without change notification.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public sealed class XmlImportExportEntity
    {
        [DataMember]
        public string Item
        {
            get;
            set;
        }

        [DataMember]
        public string Xml
        {
            get;
            set;
        }

        [DataMember]
        public bool WarningOff
        {
            get;
            set;
        }

        [DataMember]
        public bool OnlyCheckEntities
        {
            get;
            set;
        }

        [DataMember]
        public DataParameters Parameters
        {
            get;
            set;
        }
        
    }
}
