/*
 * Exposes the shared import manager's entity, cast to ImportXMLPianoDeiContiEntity.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLPianoDeiContiManager : ImportXMLManager
	{

		public new ImportXMLPianoDeiContiEntity Entity
		{
			get
			{
				return (ImportXMLPianoDeiContiEntity)mEntity;
			}
		}
	}
}
