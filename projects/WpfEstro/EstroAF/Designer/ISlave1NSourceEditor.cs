/*
 * Reads a ScriptAutoSlave1NEntity by source name and saves an edited one, returning a result.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    public interface ISlave1NSourceEditor
    {
        ScriptAutoSlave1NEntity ReadAutoSlave1NSource(string sourceName);
        ResultEntity UpdateAutoSlave1NSource(ScriptAutoSlave1NEntity entity);
    }
}
