/*
 * Configuration of an entity with its SQL and the qualified names of the entity and its provider.
 * The constructor creates Extension, whose Definitions list of FieldColumnInfo starts empty, so
 * neither is null unless reassigned.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines
{
	public class EDIConfig
	{
        public EDIConfig()
        {
            Extension = new EDIExtension();
        }

		[Column("EntityName")]
		public string EntityName { get; set; }
		[Column("Sql")]
		public string Sql { get; set; }
		[Column("EntityQualifiedName")]
		public string EntityQualifiedName { get; set; }
		[Column("ProviderQualifiedName")]
		public string ProviderQualifiedName { get; set; }

		public EDIExtension Extension { get; set; }
    }

	public class EDIExtension
	{
		public EDIExtension()
		{
			Definitions = new List<Pellarex.EstroAF.Core.FieldColumnInfo>();
		}

		public List<Pellarex.EstroAF.Core.FieldColumnInfo> Definitions { get; set; }
	}
}
