/*
 * Reads the list of enum entities and saves an edited list, returning a result.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IEnumEditor
    {
        List<EnumEntity> Read();
        ResultEntity Update(List<EnumEntity> list);
    }
}
