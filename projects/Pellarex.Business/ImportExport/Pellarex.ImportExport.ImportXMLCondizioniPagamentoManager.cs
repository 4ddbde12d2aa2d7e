/*
 * Narrows the inherited import manager's entity to ImportXMLCondizioniPagamentoEntity through a
 * cast.
 */
namespace Pellarex.ImportExport
{
	public class ImportXMLCondizioniPagamentoManager : ImportXMLManager
	{

		public new ImportXMLCondizioniPagamentoEntity Entity
		{
			get
			{
				return (ImportXMLCondizioniPagamentoEntity)mEntity;
			}
		}
	}
}
