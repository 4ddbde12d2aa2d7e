/*
 * Backs lookup and autocomplete controls. Code lookups build a CodeEngine from a view name and key
 * on each call, and autocomplete uses CoreEngine. Label decoding runs one CodeEngine per view and
 * collects the tables by ticket. No state is kept between calls.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Data;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio per la gestione degli eventi dei controlli ese
    /// </summary>
    public class ControlsService
    {
        #region ESCodeDescriptionLookup

        /// <summary>
        /// Esegue l'autocomplete del controllo ESCodeDescriptionLookup
        /// </summary>
        public DataTable ESCodeAutoComplete(string viewName, short key, DataParameters filters)
        {
            var codeEngine = new CodeEngine(viewName, key);
            // The key is passed both to the constructor and to CodeAutoComplete.
            return codeEngine.CodeAutoComplete(filters, key);
        }

        /// <summary>
        /// Legge una pagina della Mwindow del controllo ESCodeDescriptionLookup
        /// </summary>
        public PagerResult ESCodeRead(string viewName, short key, DataParameters filters, int page)
        {
            var codeEngine = new CodeEngine(viewName, key);
            return codeEngine.GetPage(page, filters, false);
        }

        /// <summary>
        /// Esegue una Find & Read del controllo ESCodeDescriptionLookup
        /// </summary>
        public PagerResult ESCodeFindAndRead(string viewName, short key, object value, DataParameters filters)
        {
            var codeEngine = new CodeEngine(viewName, key);
            return codeEngine.FindPage(value, filters);
        }

        /// <summary>
        /// Esegue la seconda select per ottimizzare le chiamate(/Pager/Get/Count)
        /// </summary>
        public PagerResult ESCodeGetRecordCount(string viewName, DataParameters filters)
        {
            // No key is passed in, so key 1 is fixed here. The view name goes to both the
            // constructor and GetRecordCount.
            var codeEngine = new CodeEngine(viewName, (short)1);
            return codeEngine.GetRecordCount(viewName, filters);
        }

        /// <summary>
        /// Recupera le configurazioni per i codici
        /// </summary>
        public List<CodeConfig> ESCodeGetAllConfig()
        {
            return AppConfigEngine.GetAllCodeConfig();
        }

        #endregion //ESCodeDescriptionLookup

        #region ESAutoComplete

        public List<AutoCompleteItem> ESAutoCompleteRead(string queryName, string text, DataParameters parameters)
        {
            var coreEngine = new CoreEngine();
            return coreEngine.AutoComplete(queryName, text, parameters);
        }

        #endregion // ESAutoComplete

        #region ESCodeDecodingLabel
        /// <summary>
        /// The three arrays are matched by index. decodingViewNames sets the count, so the other
        /// two arrays need at least as many entries, or indexing throws IndexOutOfRangeException.
        /// </summary>
        public IDictionary<string, DataTable> ESCodeDecodeLabels(string[] decodingTickets, string[] decodingViewNames, DataParameters[] viewFilters)
        {
            IDictionary<string, DataTable> decodingResults = new Dictionary<string, DataTable>();
            for (int i = 0; i < decodingViewNames.Length; i++)
            {
                // Each view gets its own engine with key 1.
                var engine = new CodeEngine(decodingViewNames[i], (short)1);
                DataTable dtbl = engine.DecodeLabel(viewFilters[i]);
                // Dictionary.Add throws on a repeated or null ticket, so tickets must be unique
                // and non-null; two views sent with the same ticket fail on the second.
                decodingResults.Add(decodingTickets[i], dtbl);
            }

            // Holds one table per view, keyed by ticket; empty arrays give an empty dictionary.
            return decodingResults;
        }
        #endregion //ESCodeDecodingLabel

    }
}
