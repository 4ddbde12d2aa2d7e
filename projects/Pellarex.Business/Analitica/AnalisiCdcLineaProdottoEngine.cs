/*
 * Cost-centre analysis filtered by product line. It turns account detail on and adds the product
 * line to the inherited header.
 */
using System.Collections.Generic;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per le analisi dei centri di costo.
	/// </summary>
	public class AnalisiCdcLineaProdottoEngine : AnalisiCentriDiCostoEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="itemName"></param>
		protected AnalisiCdcLineaProdottoEngine(string itemName) : base(itemName)
		{ }

		protected AnalisiCdcLineaProdottoEntity Entity
		{
			get{ return this.mEntity as AnalisiCdcLineaProdottoEntity;}
		}

		#endregion

		#region Overriders

		protected override Pellarex.EstroAF.AbstractReportEntity Read(Pellarex.EstroAF.GenericParamEntity param)
		{
			// AnalisiCentriDiCostoEngine.Read runs first and sets the document flags. Setting
			// DettaglioConti afterwards makes that engine's GetFormulas add TipoStampa 1.
			base.Read(param);
			Entity.DettaglioConti = true;

			return Entity;
		}

		protected override List<EstroAF.TextItem> GetHeaderSelection()
		{
			List<EstroAF.TextItem> result = base.GetHeaderSelection();
			// A blank or whitespace product line adds no header line.
			if (!string.IsNullOrWhiteSpace( Entity.LineaProdotto))
				result.Add(new EstroAF.TextItem("Linea Prodotto: {0} ", -1, Entity.LineaProdotto));

			return result;
		}

		#endregion
	}
}
