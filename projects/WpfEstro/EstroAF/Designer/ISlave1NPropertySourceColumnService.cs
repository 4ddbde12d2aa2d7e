/*
 * Returns the column definitions for a property source given by its name.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    public interface ISlave1NPropertySourceColumnService
    {
        ColumnDefinitions ReadPropertySourceColumns(string propertySource);
    }
}
