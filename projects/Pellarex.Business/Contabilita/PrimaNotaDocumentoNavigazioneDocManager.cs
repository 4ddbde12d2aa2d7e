/*
 * Base manager for the document navigation screens of accounting entries. On load it appends two
 * unchecked filters, each enabled only when LicenseHelper.IsEnabled passes for its module. Edits
 * in the Filtri slave are kept from the base slave-change handling.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class PrimaNotaDocumentoNavigazioneDocManager : UIManagerBase
    {
        public new PrimaNotaDocumentoNavigazioneDocEntity Entity
        {
            get { return mEntity as PrimaNotaDocumentoNavigazioneDocEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Derived screens call this first, so these two filters always come first in the list.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica)});
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Scadenze) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Toggling a filter row is not forwarded to UIManagerBase; every other slave is.
            if (e.DataSlave != "Filtri")
            {
                base.OnDataSlaveChanged(e);
            }
        }
    }



}
