/*
 * Pairs a DalName with a QualifiedName, each under a Column attribute.
 */
namespace Pellarex.EstroAF.Engines
{
	public class DataLayerConfig
	{
		[Column("DalName")]
		public string DalName { get; set; }
		[Column("QualifiedName")]
		public string QualifiedName { get; set; }
	}
}
