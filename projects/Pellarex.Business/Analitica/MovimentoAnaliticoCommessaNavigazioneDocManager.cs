/*
 * Builds the document-navigation filters for a job-order analytic movement. On each load it
 * appends two unchecked entries, each enabled by its module licence. Changes inside the Filtri
 * grid are handled here, and changes to other grids go to the base class. A subclass extends this
 * list by calling base.OnDataLoaded before appending its own entries.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Analitica
{
    public class MovimentoAnaliticoCommessaNavigazioneDocManager : UIManagerBase
    {
        #region Proprieta

        public MovimentoAnaliticoCommessaNavigazioneDocEntity Entity { get { return (MovimentoAnaliticoCommessaNavigazioneDocEntity)mEntity; } }

        #endregion

        #region Membri di UIManagerBase specializzati

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            // The order matters for MovimentoAnaliticoCommessaScollegatoNavigazioneDocManager,
            // which relies on these two entries coming before its own.
            base.OnDataLoaded();

            // Each entry starts unticked, and it can be ticked only when the licence check for its
            // module returns true.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Any change in Filtri stops here, so the base class never sees it. All other grids
            // are forwarded unchanged.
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
