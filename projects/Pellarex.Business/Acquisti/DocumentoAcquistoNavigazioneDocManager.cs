/*
 * Holds the filter setup shared by the purchase-document navigation managers. After the operative
 * base loads its data, three filters are appended to Entity.Filtri. Each starts unchecked and is
 * enabled only when LicenseHelper reports its module as licensed. Subclasses call this first and
 * then append or tick their own entries, so the order of these three fixes the indices they rely
 * on.
 */
#region Logic

using System;
using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data.Common;


namespace Pellarex.Acquisti
{
	public class DocumentoAcquistoNavigazioneDocManager : DocumentoOperativoNavigazioneDocManager 
	{
		#region Properties
        public DocumentoAcquistoNavigazioneDocEntity Entity
        {
			get {
                return (DocumentoAcquistoNavigazioneDocEntity)this.mEntity;
            }
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Ordini Cliente", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.OrdiniCliente) });
            // This entry and the next both test the Vendite module, so they are always enabled or
            // disabled together.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Offerta Vendita", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Vendite) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "DDT Eme. Forn. Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Vendite) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
        }
        #endregion
    }
}

#endregion

#region End
#endregion
