/*
 * Extends the base navigation read with further linked records, each group enabled by a filter
 * checkbox and by a licensed module.
 */
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class PrimaNotaDocumentoProvvNavigazioneDocEngine : PrimaNotaDocumentoNavigazioneDocEngine
    {
        #region Constructors

        protected PrimaNotaDocumentoProvvNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Helpers

        protected PrimaNotaDocumentoProvvNavigazioneDocEntity Entity
        {
            get { return (PrimaNotaDocumentoProvvNavigazioneDocEntity)mEntity; }
        }

        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            List<RecordNavigazioneDocumenti> listaDocCollegati = base.EseguiLettura();

            // Filtri must hold at least two entries: index 0 enables the analytic movements and
            // index 1 enables the scadenze.
            if (Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // Each helper receives the same list instance, so the CdC lookup already sees the
                // commessa rows appended just before it, and the scadenze lookup sees both.
                listaDocCollegati.AddRange(LeggiMovimentiAnaliticiCommessa(listaDocCollegati));
                listaDocCollegati.AddRange(LeggiMovimentiAnaliticiCdC(listaDocCollegati));
            }

            if (Entity.Filtri[1].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
            {
                listaDocCollegati.AddRange(LeggiScadenze(listaDocCollegati));
            }

            return listaDocCollegati;
        }

        #endregion Helpers
    }
}
