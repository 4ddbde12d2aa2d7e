/*
 * Narrows the inherited import manager's entity to ImportXMLMovimentiMagazzinoEntity through a
 * cast.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLMovimentiMagazzinoManager : ImportXMLManager
	{

		public new ImportXMLMovimentiMagazzinoEntity Entity
		{
			get
			{
				return (ImportXMLMovimentiMagazzinoEntity)mEntity;
			}
		}
	}
}
