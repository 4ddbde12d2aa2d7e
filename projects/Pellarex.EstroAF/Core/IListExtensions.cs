/*
 * Holds FieldColumnInfo definitions for a list, set through Create or UpdateDefinitions and read
 * through Definitions and IsExtended.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IListExtensions
    {
        void Create(List<FieldColumnInfo> definitions);
                
        List<FieldColumnInfo> Definitions { get; }

        bool IsExtended { get; }

        void UpdateDefinitions(List<FieldColumnInfo> definitions);
    }
}
