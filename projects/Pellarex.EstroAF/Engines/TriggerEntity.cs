/*
 * Describes one trigger: its name and table in two forms, its owner and schema, which of update,
 * delete and insert it fires on, whether it is AFTER or INSTEAD OF, and whether it is disabled.
 */
using System;

namespace Pellarex.Engines
{
    class TriggerEntity : ICloneable
    {
        public string TriggerName { get; set; }
        public string LTriggerName { get; set; }
        public string TriggerOwner { get; set; }
        public string TableSchema { get; set; }
        public string TableName { get; set; }
        public string LTableName { get; set; }

        public bool IsUpdate { get; set; }
        public bool IsDelete { get; set; }
        public bool IsInsert { get; set; }
        public bool IsAfter { get; set; }
        public bool IsInsteadOf { get; set; }

        public bool Disabled { get; set; }
        public bool Processed { get; set; }

        /// <summary>
        /// Copies the names, schema and all event, timing and Disabled flags. TriggerOwner and
        /// Processed are not set, so the clone has a null owner and starts unprocessed.
        /// </summary>
        public object Clone()
        {
            return new TriggerEntity
            {
                TriggerName = this.TriggerName
                ,
                LTriggerName = this.LTriggerName
                ,
                TableName = this.TableName
                ,
                LTableName = this.LTableName
                ,
                TableSchema = this.TableSchema
                ,
                IsUpdate = this.IsUpdate
                ,
                IsDelete = this.IsDelete
                ,
                IsInsert = this.IsInsert
                ,
                IsAfter = this.IsAfter
                ,
                IsInsteadOf = this.IsInsteadOf
                ,
                Disabled = this.Disabled
            };
        }
    }
}
