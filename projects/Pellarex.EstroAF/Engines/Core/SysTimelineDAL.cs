/*
 * Keeps per-record timeline events, where a record is identified by an item name plus a key value,
 * numbered by IdRiga. The shown operations only read or append. AppendTimelineEvent writes through
 * a DataDB the caller supplies, while GetTimelineEvents opens its own default connection.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines.Core
{
    public class SysTimelineDAL : ISysTimelineDAL
    {
        /// <summary>
        /// All the events of one record, in the order they were appended (IdRiga). The list is
        /// empty when the record has none.
        /// </summary>
        public List<SysTimelineEventEntity> GetTimelineEvents(string itemName, string pkValue)
        {
            DataParameters parameters = new DataParameters
            {
                new DataParameter("ItemName", DataType.String, itemName),
                new DataParameter("PkValue", DataType.String, pkValue),
            };

            return DataDBFactory.DBCreate().ExecuteRead<List<SysTimelineEventEntity>>(@"
                select *
                from SysTimelineEvents
                where ItemName = @ItemName and PkValue = @PkValue
                order by IdRiga", parameters);
        }

        /// <summary>
        /// Overwrites IdRiga, both timestamps and State, whatever the caller had set. If events 1
        /// to 3 exist, the new event gets 4. The first event of a record gets 1.
        /// </summary>
        public void AppendTimelineEvent(DataDB db, SysTimelineEventEntity ev)
        {
            var prevEvent = GetPreviousTimelineEvent(db, ev);
            ev.IdRiga = (prevEvent?.IdRiga ?? 0) + 1;
            var now = DateTime.UtcNow.ToIt();
            ev.CreationTime = now; 
            ev.LastUpdate = now;
            ev.State = EntityState.Added;

            db.ExecuteUpdate(ev, "select * from SysTimelineEvents");
        }

        /// <summary>
        /// Selects only the key columns, which is enough for numbering. Returns null when the
        /// record has no events.
        /// </summary>
        private SysTimelineEventEntity GetPreviousTimelineEvent(DataDB db, SysTimelineEventEntity entity)
        {
            DataParameters parameters = new DataParameters
            {
                new DataParameter("ItemName", DataType.String, entity.ItemName),
                new DataParameter("PkValue", DataType.String, entity.PkValue),
            };

            return db.ExecuteRead<SysTimelineEventEntity>($@"
                select top 1 ItemName, PkValue, IdRiga
                from SysTimelineEvents 
                where @ItemName = ItemName and PkValue = @PkValue
                order by IdRiga desc", parameters);
        }

    }
}
