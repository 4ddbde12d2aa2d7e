/*
 * Serializable pair of a list name and a description. Each value is mapped through a Column
 * attribute to a column of the same name. Each is stored in a plain backing field, and setting it
 * raises no change notification.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class MenuCardListItemInfo
    {
        private String mListName;

        [DataMember()]
        [Column(Name="ListName")]
        public String ListName
        {
            get
            {
                return this.mListName;
            }
            set
            {
                this.mListName = value;
            }
        }

        private String mDescription;

        [DataMember()]
        [Column(Name="Description")]
        public String Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                this.mDescription = value;
            }
        }
    }
}
