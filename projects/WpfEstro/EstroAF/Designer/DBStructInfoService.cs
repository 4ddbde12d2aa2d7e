/*
 * Answers database-structure queries for the designer by sending named UICommands to the injected
 * IUICommandReceiver and casting whatever it returns, so the receiver does the actual lookup.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Designer;

namespace Pellarex.EstroAF.Designer
{
	public class DBStructInfoService : IDBStructInfoService
	{
		private IUICommandReceiver mUICommandReceiver;

		public DBStructInfoService(IUICommandReceiver commandReceiver)
		{
			mUICommandReceiver = commandReceiver;
		}

		public List<FieldColumnInfo> GetColumns(string tableName)
		{
			// The table name is the command's only parameter; a result that is not a
			// List<FieldColumnInfo> makes the cast throw.
			return (List<FieldColumnInfo>)mUICommandReceiver.Execute(new UICommand
			{
				Key = "Script_DBStructureInfoService_GetColumn",
				Params = new object[]
				{
					tableName
				}
			});
		}

		public List<string> GetTables()
		{
			return (List<string>)mUICommandReceiver.Execute(new UICommand
			{
				Key = "Script_DBStructureInfoService_GetTables"
			});
		}
	}
}
