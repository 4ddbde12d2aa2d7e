/*
 * Serializable entity for one DMS attachment, holding its document id, name, size and a selection
 * flag. DisplayName builds a label from Name and Size for display only.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InvioAllegatoDMS : AbstractUpdatableEntity
    {
        [DataMember]
        public Int32 IDDoc { get; set; }
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public Decimal Size { get; set; }
        /// <summary>
        /// Computed and kept out of serialization. A Size of zero or below gives the fixed text
        /// "Name (0 KB)". Otherwise Size is formatted with the current user's "Numerico" format and
        /// " KB" is appended, with no unit conversion.
        /// </summary>
        [IgnoreDataMember]
        public String DisplayName
        {
            get
            {
                String sizeStr;
                if (this.Size > 0)
                {
                    sizeStr = this.Size.ToString(UserContext.Current.FormatInfoList["Numerico"]) + " KB";
                }
                else
                {
                    sizeStr = "0 KB";
                }
                return this.Name + " (" + sizeStr + ")";
            }
        }
        [DataMember]
        public Boolean IsSelected { get; set; }        
    }
}
