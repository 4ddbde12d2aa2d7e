/*
 * Narrows the inherited import manager's entity to ImportXMLCespitiInAmmortamentoEntity through a
 * cast.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLCespitiInAmmortamentoManager : ImportXMLManager
	{

		public new ImportXMLCespitiInAmmortamentoEntity Entity
		{
			get
			{
				return (ImportXMLCespitiInAmmortamentoEntity)mEntity;
			}
		}
	}
}
