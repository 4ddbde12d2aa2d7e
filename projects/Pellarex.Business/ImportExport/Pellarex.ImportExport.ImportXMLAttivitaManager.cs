/*
 * Reuses the base import manager's behaviour unchanged and only re-types its entity as
 * ImportXMLAttivitaEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
	public class ImportXMLAttivitaManager : ImportXMLManager
	{
		public new ImportXMLAttivitaEntity Entity
		{
			get
			{
				return (ImportXMLAttivitaEntity)mEntity;
			}
		}
	}
}
