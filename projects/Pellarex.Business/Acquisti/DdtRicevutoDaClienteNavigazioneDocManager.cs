/*
 * Sets up the document-navigation filters for delivery notes received from a customer. The
 * purchase base class fills the filter list first. This class then appends three filters, each
 * enabled by its own license module, and ticks the first entry in the list. Entity exposes the
 * shared mEntity as this class's entity type.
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
    public class DdtRicevutoDaClienteNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager 
    {
        #region Properties

        /// <summary>
        /// Hides the base Entity property with a more specific type. The explicit cast throws if
        /// mEntity holds another type and yields null when mEntity is null.
        /// </summary>
        public DdtRicevutoDaClienteNavigazioneDocEntity Entity
        {
			get {
                return (DdtRicevutoDaClienteNavigazioneDocEntity)this.mEntity;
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

            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Note Accr. Eme. Ciclo Incrociato", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Vendite) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "DDT Emessi", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Vendite) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity { Text = "Rapporti di Collaudo", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.RapportoDiCollaudo) });

            // The entry at index 0 comes from the base classes, because their entries sit before
            // the ones appended above. If the operative base added none, it would be 'Ordini
            // Cliente'.
            Entity.Filtri[0].IsChecked = true;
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
