/*
 * Exposes the shared import manager's entity, cast to ImportXMLAliquoteIvaEntity.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLAliquoteIvaManager : ImportXMLManager
	{

		public new ImportXMLAliquoteIvaEntity Entity
		{
			get
			{
				return (ImportXMLAliquoteIvaEntity)mEntity;
			}
		}
	}
}
