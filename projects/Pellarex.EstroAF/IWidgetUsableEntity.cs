/*
 * Holds a thread-safe cache of bindable entities keyed by string.
 */
using System.Collections.Concurrent;

namespace Pellarex.EstroAF
{
    public interface IWidgetUsableEntity
    {
        ConcurrentDictionary<string, AbstractBindableEntity> WidgetCacheList { get; set; }
    }
}
