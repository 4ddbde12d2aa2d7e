/*
 * Exposes the shared import manager's entity, cast to ImportXMLPrimeNoteEntity.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLPrimeNoteManager : ImportXMLManager
	{

		public new ImportXMLPrimeNoteEntity Entity
		{
			get
			{
				return (ImportXMLPrimeNoteEntity)mEntity;
			}
		}
	}
}
