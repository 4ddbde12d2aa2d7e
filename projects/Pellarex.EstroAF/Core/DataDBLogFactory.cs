/*
 * Creates the logger class named by the DataDBLog app setting, or returns null when the setting is
 * empty or the created object isn't an IDataDBLog.
 */
#region Using

using System;
using System.Configuration;
using Pellarex.EstroAF.Core;

#endregion

namespace Pellarex.EstroAF.Core
{
	internal class DataDBLogFactory
	{
		public static IDataDBLog Create()
		{
			string className = ConfigurationManager.AppSettings["DataDBLog"];
			if (String.IsNullOrEmpty(className))
			{
				return null;
			}

			object obj = TypeHelper.Create(className);
			return obj as IDataDBLog;
		}
	}
}
