/*
 * Builds the document-navigation filters for a job-order estimate. Each load appends four
 * unchecked entries, each enabled by a module licence: two by the analytic licence and two by the
 * accounting licence. Edits in the Filtri grid are handled here, and edits to any other grid are
 * passed to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Analitica
{
    //Gestione delle navigazione per il preventivo per commessa
    public class PreventiviPerCommessaNavigazioneDocManager : UIManagerBase
    {
        #region Membri di UIManagerBase specializzati
        /// <summary>
        /// A direct cast, so a wrong entity type throws an InvalidCastException here instead of
        /// returning null.
        /// </summary>
        public PreventiviPerCommessaNavigazioneDocEntity Entity { get { return (PreventiviPerCommessaNavigazioneDocEntity)mEntity; } }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            // The base load runs before the list is filled, and the entries are appended to
            // whatever Filtri already contains.
            base.OnDataLoaded();

            // Both analytic movement entries share the same licence check, so they are either both
            // usable or both disabled.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica Extr", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimentazione Analitica", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Prime Note", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // A Filtri change never reaches base.OnDataSlaveChanged, whatever property changed.
            if (e.DataSlave == "Filtri")
            {
                if (e.Property == "IsChecked")
                {
                    string messageFilter = ((DocumentNavigatonFilterEntity)e.CurrentItem).Text;
                }
            }
            else
                base.OnDataSlaveChanged(e);
        }

        #endregion
    }
}
