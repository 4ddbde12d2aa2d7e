/*
 * Builds the document-navigation filter list for a cost-centre analytic movement. Each load
 * appends two filters, both unchecked and each enabled only when its module is licensed. Tick
 * changes in the Filtri grid are handled here and never reach the base class, while changes to any
 * other grid are passed on.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class MovimentoAnaliticoCentroDiCostoNavigazioneDocManager : UIManagerBase
    {
        public MovimentoAnaliticoCentroDiCostoNavigazioneDocEntity Entity { get { return (MovimentoAnaliticoCentroDiCostoNavigazioneDocEntity)mEntity; } }

        #region Membri di UIManagerBase

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            // The base load runs first and the filters are then appended to whatever Filtri
            // already holds, so a second load adds them again.
            base.OnDataLoaded();

            // IsEnabled follows the licence, so an unlicensed module shows an entry that cannot be
            // ticked.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Movimenti Magazzino", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Scadenze", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Every Filtri change, whether or not it is on IsChecked, is kept out of
            // base.OnDataSlaveChanged.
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
