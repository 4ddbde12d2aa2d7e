/*
 * Narrows the inherited import manager's entity to ImportXMLAnagraficheProdottiEntity through a
 * cast.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLAnagraficheProdottiManager : ImportXMLManager
	{

		public new ImportXMLAnagraficheProdottiEntity Entity
		{
			get
			{
				return (ImportXMLAnagraficheProdottiEntity)mEntity;
			}
		}
	}
}
