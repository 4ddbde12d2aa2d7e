/*
 * Narrows the inherited import manager's entity to ImportXMLMovimentiCespitiEntity through a cast.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLMovimentiCespitiManager : ImportXMLManager
	{

		public new ImportXMLMovimentiCespitiEntity Entity
		{
			get
			{
				return (ImportXMLMovimentiCespitiEntity)mEntity;
			}
		}
	}
}
