using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using System.Collections.Generic;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Gestisce l'oggetto da stampare per il report tipologie prodotti.
    /// </summary>
    public class TipologieProdottiReportEngine : InvioMailBaseReportEngine
    {
        #region [- Proprietà -]

        /// <summary>
        /// Recupera l'entità di report sottostante definendola nel suo tipo specifico
        /// </summary>
        protected new TipologieProdottiReportEntity Entity
        {
            // "new" hides the base Entity. Code that reaches this engine through a base-class
            // reference gets the base property, not this typed one.
            get { return mEntity as TipologieProdottiReportEntity; }
        }
        #endregion

        #region [- Costruttori -]

        /// <summary>
        /// Inizializza una nuova instanza di <see cref="TipologieProdottiReportEngine"/>.
        /// </summary>
        /// <param name="itemName"></param>
        protected TipologieProdottiReportEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region [- Metodi privati -]

        /// <summary>
        /// Imposta l'intestazione delle selezioni di report.
        /// </summary>
        /// <returns>Restituisce un oggetto <see cref="List{T}"/> contenete tutti i campi di selezione</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The code bounds are appended after the header lines the base already produced.
            List<TextItem> selection = base.GetHeaderSelection();

            //codici di selezione
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
                selection.Add(new TextItem("Dal Codice: " + Entity.CodiceDa, -1));

            // The value is concatenated into the text rather than passed as a format argument,
            // unlike the other engines.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
                selection.Add(new TextItem("Al Codice: " + Entity.CodiceA, -1));

            return selection;
        }

        /// <summary>
        /// filtro sulle selzioni.
        /// </summary>
        /// <returns>Restituisce un oggetto <see cref="DataParameters"/> contenente i dati della selezione</returns>
        protected override DataParameters GetRecordSelections()
        {
            //Recupero le selections dalla classe base
            DataParameters recordParameters = base.GetRecordSelections();

            //dal codice al codice
            List<string> codiceDaA = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceDa,
                                                                                                 Entity.CodiceA,
                                                                                                 Entity.GetStringLenFromAttribute("CodiceA"),
                                                                                                 false,
                                                                                                 "MAGTipologieProdotti",
                                                                                                 "CodTipologiaProdotto");
            // With an empty list, no CodTipologiaProdotto filter is added, so the records are not
            // restricted by code. The whole list is passed as an InCollection match, not as a
            // two-element from/to pair.
            if (codiceDaA.Count > 0)
            {
                recordParameters.Add(new DataParameter("CodTipologiaProdotto",
                                                        "CodTipologiaProdotto",
                                                        "MAGTipologieProdotti",
                                                        DataType.String,
                                                        Operator.In,
                                                        codiceDaA));
            }

            // The result holds the base selections plus, when present, the code collection filter.
            return recordParameters;
        }

        #endregion
    }

}
