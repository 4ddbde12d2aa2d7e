/*
 * Fixes the inherited TipoFamiglia to CicloAttivo at construction and adds nothing else to the
 * base deferred-operations entity.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.entities.example/entity")]
	public class OperazioniDifferiteVenditeEntity : OperazioniDifferiteOperativiEntity
	{
		public OperazioniDifferiteVenditeEntity()
		{
			TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
		}
	}
}
