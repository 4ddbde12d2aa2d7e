/*
 * Supplies a list of strings through one parameterless read method.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface ISlave1NPropertySourceServices
    {
        List<string> ReadSlave1NPropertySource();
    }
}
