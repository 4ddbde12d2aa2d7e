/*
 * Fills the document-navigation screen's filter list once data is loaded: four unchecked filters,
 * each enabled only when the licence for its management module is active. Change notifications
 * from the "Filtri" collection are handled here and are not passed on to the base manager. Every
 * other collection still goes to the base handler.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
	public class DocumentoOperativoNavigazioneDocManager : UIManagerBase
	{
		public DocumentoOperativoNavigazioneDocEntity Entity { get { return (DocumentoOperativoNavigazioneDocEntity)mEntity; } }

		public override void OnInit()
		{
			base.OnInit();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

            // Prime Note and Scadenze both depend on the Contabilita module, so that one licence
            // enables or disables both together. Magazzino and Analitica each control a single
            // entry.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked=false, IsEnabled= LicenseHelper.IsEnabled(Enum.ModuliGestionali.Magazzino) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Prime Note", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.Contabilita) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked =false, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.Contabilita) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica", IsChecked =false, IsEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica) });
        }

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
            // The outer switch chooses by collection name. Only the inner switch looks at which
            // property of an item changed.
            switch (e.DataSlave)
            {
                case "Filtri":
                    {
                        switch (e.Property)
                        {
                            case "IsChecked":
                                var current = (DocumentNavigatonFilterEntity)e.CurrentItem;
                                string text = current.Text;
                                break;
                        }
                    }
                    break;

                default:
                    // Collections other than "Filtri" keep the base behaviour. The "Filtri" case
                    // never reaches this call.
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }



	}
}
