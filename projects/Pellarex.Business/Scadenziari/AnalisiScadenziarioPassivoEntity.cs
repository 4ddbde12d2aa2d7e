using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Entità che implementa l'analisi dello scadenziario passivo WIN
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class AnalisiScadenziarioPassivoEntity : AnalisiScadenziariEntity
	{
		/// <summary>
		/// Suppliers (2) with analysis print type 1, where the active analysis uses 0.
		/// </summary>
		public AnalisiScadenziarioPassivoEntity()
		{
			TipoClienteFornitore = 2; // Fornitori
			TipoStampaAnalisi = 1;
		}

		public override TipoStampaScadenziari TipoStampaScadenziari => TipoStampaScadenziari.AnalisiScadenziarioPassivo;
	}
}
