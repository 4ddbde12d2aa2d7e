/*
 * Row entity for a table name with up to three primary-key column names, their values and type
 * names, all held as strings, plus an execution time and a slave database source.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.EstroAF.Card
{
	public class SysMirrorTablesDeletes : IUpdatableEntity
	{
		public SysMirrorTablesDeletes()
		{
		}

		[Column(Name = "ID")]
		public int ID { get; set; }

		[Column(Name = "TableName")]
		public string TableName { get; set; }

		[Column(Name = "pk1")]
		public string Pk1 { get; set; }

		[Column(Name = "pk1value")]
		public string Pk1value { get; set; }

		[Column(Name = "pk1type")]
		public string Pk1type { get; set; }

		[Column(Name = "pk2")]
		public string Pk2 { get; set; }

		[Column(Name = "pk2value")]
		public string Pk2value { get; set; }

		[Column(Name = "pk2type")]
		public string Pk2type { get; set; }

		[Column(Name = "pk3")]
		public string Pk3 { get; set; }

		[Column(Name = "pk3value")]
		public string Pk3value { get; set; }

		[Column(Name = "pk3type")]
		public string Pk3type { get; set; }

		[Column(Name = "execution")]
		public DateTime Execution { get; set; }

		[Column(Name = "DBSourceSlave")]
		public string DBSourceSlave { get; set; }

		/// <summary>
		/// State comes from IUpdatableEntity and is the only property here without a Column
		/// attribute.
		/// </summary>
		public EntityState State { get; set; }
	}
}
