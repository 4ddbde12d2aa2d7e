/*
 * Reuses the base import manager's behaviour unchanged and only re-types its entity as
 * ImportXMLOpportunitaEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
	public class ImportXMLOpportunitaManager : ImportXMLManager
	{
		public new ImportXMLOpportunitaEntity Entity
		{
			get
			{
				return (ImportXMLOpportunitaEntity)mEntity;
			}
		}
	}
}
