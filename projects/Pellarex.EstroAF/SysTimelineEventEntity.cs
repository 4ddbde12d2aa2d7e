/*
 * Serializable record of one timeline event: the item and key value it refers to, a row id, the
 * user, HTML content, and creation and update times, each mapped to a column. State implements
 * IUpdatableEntity.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class SysTimelineEventEntity : IUpdatableEntity
    {
        #region Properties

        [DataMember]
        [Column("ItemName")]
        public string ItemName
        {
            get;
            set;
        }

        [DataMember]
        [Column("PkValue")]
        public string PkValue
        {
            get;
            set;
        }

        [DataMember]
        [Column("IdRiga")]
        public int IdRiga
        {
            get;
            set;
        }

        [DataMember]
        [Column("UserName")]
        public string UserName
        {
            get;
            set;
        }

        [DataMember]
        [Column("HtmlContent")]
        public string HtmlContent
        {
            get;
            set;
        }

        /// <summary>
        /// CreationTime and LastUpdate map to the DataInserimento and UltimaModifica columns, so
        /// the property names and column names differ.
        /// </summary>
        [DataMember]
        [Column("DataInserimento")]
        public DateTime CreationTime
        {
            get;
            set;
        }

        [DataMember]
        [Column("UltimaModifica")]
        public DateTime LastUpdate
        {
            get;
            set;
        }

        #endregion

        #region IUpdatableEntity

        /// <summary>
        /// State carries no Column attribute, so it is serialized but not mapped to a column.
        /// </summary>
        [DataMember]
        public EntityState State
        {
            get;
            set;
        }
        #endregion
    }
}
