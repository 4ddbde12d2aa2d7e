/*
 * Builds the document-navigation filter list for a contract once its data has loaded, and
 * intercepts changes to that list. Each filter starts unchecked and is enabled only when its
 * licensed module is active.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	public class ContrattiNavigazioneDocManager : UIManagerBase
	{
		#region Properties
		public ContrattiNavigazioneDocEntity Entity => (ContrattiNavigazioneDocEntity)mEntity;
		#endregion

		#region Eventi
		public override void OnInit()
		{
			base.OnInit();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Five filters are added in a fixed order. Prime Note and Scadenze both depend on the
			// Contabilita module, so a single license decides both entries.
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Prime Note", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Interventi", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Servizi) });
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			// Changes on the Filtri slave are handled here and do not reach the base class.
			// Changes on any other slave go to the base handler.
			if (e.DataSlave == "Filtri")
			{
				if (e.Property == "IsChecked")
				{
					var tipoNavigazione = ((DocumentNavigatonFilterEntity)e.CurrentItem).Text;
				}
			}
			else
			{
				base.OnDataSlaveChanged(e);
			}
		}
		#endregion
	}
}
