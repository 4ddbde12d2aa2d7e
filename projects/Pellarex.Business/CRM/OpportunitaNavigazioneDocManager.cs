/*
 * Fills the navigation filters for an opportunity after its data loads, and intercepts changes to
 * that list. Each filter is added unchecked and is enabled according to a license check on its
 * module.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	public class OpportunitaNavigazioneDocManager : UIManagerBase
	{
		#region Properties
		public OpportunitaNavigazioneDocEntity Entity => (OpportunitaNavigazioneDocEntity)mEntity;
		#endregion

		#region Eventi
		public override void OnInit()
		{
			base.OnInit();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Only four filters are added here; unlike the contract version, there is no
			// Interventi entry. Prime Note and Scadenze share the Contabilita license check.
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Prime Note", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
			this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica) });
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			// Filtri changes stop here. Only changes on other slaves reach the base handler.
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
