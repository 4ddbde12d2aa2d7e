/*
 * Declares reading timeline events by item name and key value, and appending one event through a
 * given DataDB.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines.Core
{
    public interface ISysTimelineDAL
    {
        List<SysTimelineEventEntity> GetTimelineEvents(string itemName, string pkValue);
        void AppendTimelineEvent(DataDB db, SysTimelineEventEntity ev);
    }
}
