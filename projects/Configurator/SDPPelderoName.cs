/*
 * Serializable holder for one name mapped to column "Item"; its setter only stores the value,
 * without notifications.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SDPPelderoName
    {
        private string mItemName;
        [DataMember]
        [Column("Item")]
        public string ItemName
        {
            get { return this.mItemName; }
            set
            {
                this.mItemName = value;
            }
        }
    }
}
