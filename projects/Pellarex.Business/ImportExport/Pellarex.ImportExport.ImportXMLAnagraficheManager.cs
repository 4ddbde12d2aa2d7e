/*
 * Narrows the inherited import manager's entity to ImportXMLAnagraficheOperativeEntity through a
 * cast.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLAnagraficheManager : ImportXMLManager
	{

		public new ImportXMLAnagraficheOperativeEntity Entity
		{
			get
			{
				return (ImportXMLAnagraficheOperativeEntity)mEntity;
			}
		}
	}
}
