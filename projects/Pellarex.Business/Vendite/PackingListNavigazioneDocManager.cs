/*
 * Sets up the packing list navigation screen. After the base load it appends three unchecked
 * filters: warehouse movements, enabled by the Magazzino licence, and accounting entries and due
 * dates, both enabled by the Scadenze licence. Filter changes are only passed on to the base
 * class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Manager Packing List Navigazione Doc.
    /// </summary>
    public class PackingListNavigazioneDocManager : UIManagerBase
	{
		/// <summary>
		/// Entità
		/// </summary>
		public new PackingListNavigazioneDocEntity Entity => (PackingListNavigazioneDocEntity)this.mEntity;

		/// <inheritdoc />
		public override void OnInit()
		{
			base.OnInit();
		}

		/// <inheritdoc />
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			Entity.Filtri.Add(new DocumentNavigatonFilterEntity
			{
				Text = "Movimenti Magazzino",
				IsChecked = false,
				IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino)
			});

			// Both this filter and the next depend on the same Scadenze licence.
			Entity.Filtri.Add(new DocumentNavigatonFilterEntity
			{
				Text = "Prime Note",
				IsChecked = false,
				IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Scadenze)
			});

			Entity.Filtri.Add(new DocumentNavigatonFilterEntity
			{
				Text = "Scadenze",
				IsChecked = false,
				IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Scadenze)
			});
		}

		/// <inheritdoc />
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
		}
	}
}
