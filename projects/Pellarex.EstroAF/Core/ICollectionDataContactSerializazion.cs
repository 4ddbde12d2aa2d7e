/*
 * Lets a collection write to and read from a string dictionary around serialization, with a
 * change-tracking switch.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface ICollectionDataContactSerializazion
    {
        void OnSerialing(IDictionary<string, string> storage);
        void OnDeserialized(IDictionary<string, string> storage);
        bool EnableTrackingChanges { get; set; }
    }
}
