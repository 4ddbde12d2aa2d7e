/*
 * Ties an item name, tagged Column Item, to the qualified names of its import and export engines.
 */
namespace Pellarex.EstroAF.Engines
{
	public class XmlImportExportConfig
	{
		[Column("Item")]
		public string ItemName { get; set; }
		[Column("EngineImportQualifiedName")]
		public string EngineImportQualifiedName { get; set; }
		[Column("EngineExportQualifiedName")]
		public string EngineExportQualifiedName { get; set; }
	}
}
