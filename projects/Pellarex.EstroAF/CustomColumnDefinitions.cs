/*
 * Serializable holder that pairs a table name with two lists of column definitions, one ordinary
 * and one advanced.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public sealed class CustomColumnDefinitions
    {
        [DataMember]
        public string Table { get; set; }

        /// <summary>
        /// The class never creates these lists, so both are null until a caller assigns them.
        /// </summary>
        [DataMember]
        public List<ColumnDefintionInfo> Definitions { get; set; }

        [DataMember]
        public List<ColumnDefintionInfo> AdvancedDefinitions { get; set; }
    }
}
