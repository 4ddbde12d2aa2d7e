/*
 * Runs a trial of a SQL query through the command receiver, after rewriting it to return at most
 * five rows unless it already has a TOP clause.
 */
using System.Text.RegularExpressions;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
	public class TestSQLEditorService : ITestSQLEditor
	{
		private IUICommandReceiver mCommandReceiver;

		public TestSQLEditorService(IUICommandReceiver commandReceiver)
		{
			mCommandReceiver = commandReceiver;
		}

		public ScriptSQLEditorResult Execute(string sql)
		{
			// Every DISTINCT with surrounding whitespace collapses to one space; then, if no
			// "SELECT TOP " appears, every "SELECT " becomes "SELECT TOP 5 ", ignoring case.
			// Example: "select distinct a from t" becomes "select a from t", then "SELECT TOP 5 a
			// from t".
			var sqlWithTop = sql;
			if (Regex.IsMatch(sqlWithTop, "\\s+DISTINCT\\s+", RegexOptions.IgnoreCase))
				sqlWithTop = Regex.Replace(sqlWithTop, "\\s+DISTINCT\\s+", " ", RegexOptions.IgnoreCase);
			if (!Regex.IsMatch(sqlWithTop, "SELECT TOP ", RegexOptions.IgnoreCase))
				sqlWithTop = Regex.Replace(sqlWithTop, "SELECT ", "SELECT TOP 5 ", RegexOptions.IgnoreCase);

			return (ScriptSQLEditorResult)mCommandReceiver.Execute(new UICommand
			{
				Key = "Script_SqlTestResult",
				Params = new object[] { sqlWithTop }
			});
		}
	}
}
