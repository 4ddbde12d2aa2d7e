/*
 * Extends the base sales-document navigation for a DDT issued to a supplier. After the base read,
 * it appends cross-cycle subcontractor work orders. It reads packing lists only when that is
 * allowed. Each behaviour depends on a filter in Entity.Filtri, matched by its exact Text, and on
 * a licensed module.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine per effettuare la navigazione del documento 
    /// </summary>
    public class DdtEmessoAFornitoreNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        #region Constructors

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="DdtEmessoAFornitoreNavigazioneDocEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome dell'ITEM</param>
        protected DdtEmessoAFornitoreNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Ottiene l'entità
        /// </summary>
        protected DdtEmessoAFornitoreNavigazioneDocEntity Entity => (DdtEmessoAFornitoreNavigazioneDocEntity)mEntity;

        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // The base read builds the list first; the cross-cycle orders are read with this list
            // as input, so they can only be appended after it.
            var documenti = base.EseguiLettura();

            var filtro = Entity.Filtri.Where(a => a.Text == "Ordini Lavor. Ciclo Incrociato").FirstOrDefault();

            // Both the filter and the Terzisti module must be on; the filter is tested first and
            // the licence only if it is checked.
            if (filtro.IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
            {
                // Aggiungo gli ordini di lavorazione terzista del ciclo incrociato
                documenti.AddRange(LeggiOrdineLavorazioneTerzistaCrossArea(documenti));
            }
            return documenti;
        }

        /// <inheritdoc/>
        protected override List<RecordNavigazioneDocumenti> LeggiPackingListDaDdtEmessoFatturaEFornitori(List<RecordNavigazioneDocumenti> documenti, bool fromMagazzino)
        {
            // Packing lists need both the PackingList module licence and the 'Packing List' filter
            // checked; in every other case the result is a new empty list, not null.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
            {
                var filtro = Entity.Filtri.Where(a => a.Text == "Packing List").FirstOrDefault();
                if (filtro.IsChecked)
                {
                    return base.LeggiPackingListDaDdtEmessoFatturaEFornitori(documenti, fromMagazzino);
                }
            }

            return new List<RecordNavigazioneDocumenti>();
        }

        #endregion
    }
}
