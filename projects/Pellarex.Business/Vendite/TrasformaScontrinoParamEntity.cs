/*
 * Carries a document ID, a registry ID and four flags that steer how a receipt is transformed; the
 * class has no logic, and the flags default to false.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TrasformaScontrinoParamEntity : GenericParamEntity
	{
		public TrasformaScontrinoParamEntity()
		{
		}

		#region Properties

		[DataMember] public int IdDocumento { get; set; }
		[DataMember] public bool MagazzinoAggiornato { get; set; }
		[DataMember] public int IdAnagrafica { get; set; }
		[DataMember] public bool FromPuntoVendita { get; set; }
		[DataMember] public bool IsFattura { get; set; }
		/// <summary>
		/// Like the other flags, this stays false unless the caller sets it.
		/// </summary>
		[DataMember] public bool ValoreUnitarioIvato { get; set; }
		#endregion

	}
}
