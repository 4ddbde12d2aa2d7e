/*
 * Sets up the payables analysis filters with supplier, category, payment-type and bank lookups.
 * After the base change handling, it copies the chosen bank's description from the last lookup
 * result onto the entity. A bank code of 0 leaves the description unchanged.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
	public class AnalisiScadenziarioPassivoManager : ScadenziariCommonManager
	{
		public AnalisiScadenziarioPassivoEntity Entity
		{
			get { return this.mEntity as AnalisiScadenziarioPassivoEntity; }
		}

		public CodeControlDescriptor CategoriaSoggetto { get; protected set; }

		public CodeControlDescriptor TipologiaPagamento { get; protected set; }

		public CodeControlDescriptor BancaDitta { get; protected set; }

		public override void OnInit()
		{
			IdAnagrafica.ViewName = "AnagraficaFornitori";
			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			CategoriaSoggetto.ViewName = "CategorieFornitori";
			TipologiaPagamento.ViewName = "TipologiePagamento";
			BancaDitta.ViewName = "BancheDitta";
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "BancaDitta":
				{
					if (Entity.BancaDitta != 0)
					{
						Entity.DescrizioneBanca = BancaDitta.LastBrowserResult.Description;
					}

					break;
				}
			}
		}
	}
}
