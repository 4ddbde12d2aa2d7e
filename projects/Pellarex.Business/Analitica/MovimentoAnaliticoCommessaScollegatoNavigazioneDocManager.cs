/*
 * Extends job-order movement navigation for movements without a link. After the parent's two
 * unchecked filters, it appends two pre-ticked ones, each enabled by its own module licence.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class MovimentoAnaliticoCommessaScollegatoNavigazioneDocManager : MovimentoAnaliticoCommessaNavigazioneDocManager
    {

        #region Membri di UIManagerBase specializzati

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            // After this call Filtri ends with four entries in a fixed order: the two parent
            // entries, then the two below.
            base.OnDataLoaded();

            // Unlike the parent's entries, these two start ticked. An unlicensed one stays ticked
            // but cannot be changed.
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Preventivi per Commessa", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali) });    
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Avanzamento Fasi/Ord. Prod.", IsChecked = true, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Produzione) });      
        }

        #endregion
    }
}
