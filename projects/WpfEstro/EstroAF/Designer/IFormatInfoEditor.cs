/*
 * Supplies a list of strings through a single parameterless Read call.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IFormatInfoEditor
    {
        List<string> Read();
    }
}
