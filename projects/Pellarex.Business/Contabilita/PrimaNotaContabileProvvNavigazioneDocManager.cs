/*
 * Adds the same three navigation filters as the definitive-entry manager, with identical texts and
 * licence rules, here for provisional journal entries. Each filter starts unchecked and is enabled
 * only when its licensed module is active.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
    public class PrimaNotaContabileProvvNavigazioneDocManager : PrimaNotaContabileNavigazioneDocManager
    {
        public PrimaNotaContabileProvvNavigazioneDocEntity Entity => (PrimaNotaContabileProvvNavigazioneDocEntity)mEntity;

        protected override void OnDataLoaded()
        {
            // Runs first so that whatever the base class prepares on load is in place before these
            // filters are appended.
            base.OnDataLoaded();
            
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity
            {
                Text = "Movimentazione Analitica",
                IsChecked = false,
                IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica)
            });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity
            {
                Text = "Scadenze",
                IsChecked = false,
                IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Scadenze)
            });
            Entity.Filtri.Add(new DocumentNavigatonFilterEntity
            {
                Text = "Ciclo Attivo/Passivo",
                IsChecked = false,
                IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Vendite) || LicenseHelper.IsEnabled(ModuliGestionali.Magazzino)
            });
        }
    }
}
