namespace Pellarex.EstroAF
{
	public enum DataDBType
	{
		/// <summary>
		/// MSAccess sends decimals as Currency; SqlAzure formats formula dates as SqlServer does,
		/// SqlServerCE as quoted yyyy-mm-dd text.
		/// </summary>
		SqlServer, SqlServer2000, MSAccess, Odbc, SqlServerCE, SqlAzure
	}

	/// <summary>
	/// Possibili versioni di SQL Server
	/// </summary>
	public enum ServerDatabaseEdition
	{
		/// <summary>
		/// Versione sconosciuta
		/// </summary>
		Sconosciuto,

		/// <summary>
		/// Personal Edition
		/// </summary>
		Personal,

		/// <summary>
		/// Standard Edition
		/// </summary>
		Standard,

		/// <summary>
		/// Enterprise Edition
		/// </summary>
		Enterprise,

		/// <summary>
		/// Express Edition
		/// </summary>
		Express,

		/// <summary>
		/// Azure
		/// </summary>
		Azure
	}
}
