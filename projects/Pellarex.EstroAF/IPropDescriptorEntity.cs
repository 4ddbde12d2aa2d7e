/*
 * Lets an entity clear its cache and take updated field column definitions. It receives one list
 * for itself and one list per string key for slave definitions.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF
{
    public interface IPropDescriptorEntity
    {
        void ClearEntityCache();
        void UpdateExtensionDefinition(List<Core.FieldColumnInfo> entityDefinitions, Dictionary<string, List<Core.FieldColumnInfo>> slaveDefinitions);
    }
}
