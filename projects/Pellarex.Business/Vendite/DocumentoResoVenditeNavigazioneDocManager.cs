/*
 * Sets up the navigation filters for a sales return document. After the base load, it checks an
 * existing cross-cycle customer DDT filter. It then appends issued-DDT and issued-invoice filters,
 * both checked and enabled only under the Vendite licence.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.DistintaBase;
using System.Linq;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Manager Documento Reso Vendite Navigazione Doc.
	/// </summary>
	public class DocumentoResoVenditeNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
	{
		/// <summary>
		/// Entità
		/// </summary>
		public new DocumentoResoVenditeNavigazioneDocEntity Entity => (DocumentoResoVenditeNavigazioneDocEntity)this.mEntity;

		/// <inheritdoc />
		public override void OnInit()
		{
			base.OnInit();
		}

		/// <inheritdoc />
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// First throws if the base load added no filter with exactly this Text, so the base
			// list must contain it.
			Entity.Filtri.First(a => a.Text == "DDT Ric. Cliente Ciclo Incrociato").IsChecked = true;

			Entity.Filtri.Add(new DocumentNavigatonFilterEntity
			{
				Text = "DDT Emessi",
				IsChecked = true,
				IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite)
			});

			Entity.Filtri.Add(new DocumentNavigatonFilterEntity
			{
				Text = "Fatture Emesse",
				IsChecked = true,
				IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite)
			});
        }
	}
}
