/*
 * Runs a SQL string and returns its outcome as a script SQL editor result.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    public interface ITestSQLEditor
    {
        ScriptSQLEditorResult Execute(string sql);
    }
}
