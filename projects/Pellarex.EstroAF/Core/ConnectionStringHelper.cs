/*
 * Parses a connection string into a DatabaseInfo with Server, DatabaseName, User, Password and
 * CommandTimeOut. Keys are found case-insensitively in a lowercased copy, but values are cut from
 * the original string, so they keep their casing. "server=" is tried before "data source=", and
 * "database=" before "initial catalog=". Each value runs from the end of its key to the next ';'
 * or to the end of the string. A plain password is passed through Base64Helper.Encrypt, while a
 * crypt_password value is stored as given.
 */
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
	public static class ConnectionStringHelper
	{
		/// <summary>
		/// Metodo che estre un oggetto DatabaseInfo a partire da una stringa di connessione
		/// </summary>
		/// <param name="connectionString"></param>
		/// <returns></returns>
		public static DatabaseInfo GetDatabaseInfo(string connectionString)
		{
			int startIndex, endIndex;
			string cString = connectionString.ToLower();

			DatabaseInfo dbInfo = new DatabaseInfo();

			// Example: "Server=db1;Database=Sales" gives Server "db1" through Substring(7, 3). It
			// gives DatabaseName "Sales" through Substring(20, 5), which ends at the string length
			// because no ';' follows.
			startIndex = cString.IndexOf("server=");
			if (startIndex >= 0)
			{
				endIndex = cString.IndexOf(";", startIndex);
				if (endIndex < 0)
					endIndex = cString.Length;
				dbInfo.Server = connectionString.Substring(startIndex + 7, endIndex - startIndex - 7);
			}
			else
			{
				startIndex = cString.IndexOf("data source=", 0);
				if (startIndex >= 0)
				{
					endIndex = cString.IndexOf(";", startIndex);
					if (endIndex < 0)
						endIndex = cString.Length;
					dbInfo.Server = connectionString.Substring(startIndex + 12, endIndex - startIndex - 12);
				}
			}

			startIndex = cString.IndexOf("database=", 0);
			if (startIndex >= 0)
			{
				endIndex = cString.IndexOf(";", startIndex);
				if (endIndex < 0)
					endIndex = cString.Length;
				dbInfo.DatabaseName = connectionString.Substring(startIndex + 9, endIndex - startIndex - 9);
			}
			else
			{
				startIndex = cString.IndexOf("initial catalog=", 0);
				if (startIndex >= 0)
				{
					endIndex = cString.IndexOf(";", startIndex);
					if (endIndex < 0)
						endIndex = cString.Length;
					dbInfo.DatabaseName = connectionString.Substring(startIndex + 16, endIndex - startIndex - 16);
				}
			}

			startIndex = cString.IndexOf("user id=");
			if (startIndex >= 0)
			{
				endIndex = cString.IndexOf(";", startIndex);
				if (endIndex < 0)
					endIndex = cString.Length;
				dbInfo.User = connectionString.Substring(startIndex + 8, endIndex - startIndex - 8);
			}

			// Checked before "password=" because that key also occurs inside "crypt_password=" and
			// would otherwise match there.
			startIndex = cString.IndexOf("crypt_password=");
			if (startIndex >= 0)
			{
				endIndex = cString.IndexOf(";", startIndex);
				if (endIndex < 0)
					dbInfo.Password = connectionString.Substring(startIndex + 15);
				else
					dbInfo.Password = connectionString.Substring(startIndex + 15, endIndex - startIndex - 15);
			}
			else
			{
				startIndex = cString.IndexOf("password=");
				if (startIndex >= 0)
				{
					endIndex = cString.IndexOf(";", startIndex);
					if (endIndex < 0)
						dbInfo.Password = connectionString.Substring(startIndex + 9);
					else
						dbInfo.Password = connectionString.Substring(startIndex + 9, endIndex - startIndex - 9);

					if (!string.IsNullOrEmpty(dbInfo.Password))
						dbInfo.Password = Base64Helper.Encrypt(dbInfo.Password);
				}
			}

			// Matched without '=' and read as the second token after splitting on '=' and ';'.
			// "CommandTimeout=60;..." yields 60, and a non-numeric value leaves CommandTimeOut as
			// DatabaseInfo set it.
			startIndex = cString.IndexOf("commandtimeout");
			if (startIndex >= 0)
			{
				var strValues = connectionString.Substring(startIndex).Split(new char[] {'=', ';'},
					StringSplitOptions.RemoveEmptyEntries);
				int intValue;
				if ((strValues.Length >= 2) && int.TryParse(strValues[1], out intValue))
				{
					dbInfo.CommandTimeOut = intValue;
				}
			}

			return dbInfo;
		}
	}
}
