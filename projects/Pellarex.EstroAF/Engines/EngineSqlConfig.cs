/*
 * Holds SQL text, table, primary key and order by for an engine; PrimaryKeyName is tagged with
 * Column PkName.
 */
namespace Pellarex.EstroAF.Engines
{
	public class EngineSqlConfig
	{
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("TableName")]
		public string TableName { get; set; }
		[Column("PkName")]
		public string PrimaryKeyName { get; set; }
		[Column("OrderBy")]
		public string OrderBy { get; set; }
	}
}
