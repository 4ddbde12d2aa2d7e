/*
 * Records a recently opened item: the item, its primary key value as text, descriptions and last
 * access time.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RecentItem
    {
        [DataMember]
        public string Item { get; set; }

        [DataMember]
        public string PkValue { get; set; }

        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        [DataMember]
        public List<string> Descriptions { get; set; }

        /// <summary>
        /// Tells whether PkValue, stored as a string, holds a numeric key.
        /// </summary>
        [DataMember]
        public bool IsNumeric { get; set; }

        [DataMember]
        public DateTime LastAccess { get; set; }
    }
}
