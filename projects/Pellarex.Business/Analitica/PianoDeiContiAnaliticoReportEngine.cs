/*
 * Prints the analytic chart of accounts. The header shows the account range and whether the print
 * is detailed or summary. The record selection turns the range into an explicit list of account
 * codes from the ANAPianoConti table.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine per il Piano dei Conti Analitico Report
    /// </summary>
    public class PianoDeiContiAnaliticoReportEngine : InvioMailBaseReportEngine
    {
        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="itemName">nome dell'alpha item </param>
        protected PianoDeiContiAnaliticoReportEngine(string itemName) : base(itemName) { }

        #endregion

        #region proprietà

        /// <summary>
        /// Entity
        /// </summary>
        protected PianoDeiContiAnaliticoReportEntity Entity => mEntity as PianoDeiContiAnaliticoReportEntity;

        #endregion

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Adds to the base header. Exactly one of "Dettagliato" or "Sintetico" is always
            // appended.
            var headerText = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.DalConto))
                headerText.Add(new TextItem("Dal Conto: " + Entity.DalConto, -1));
            if (!string.IsNullOrWhiteSpace(Entity.AlConto))
                headerText.Add(new TextItem("Al Conto: " + Entity.AlConto, -1));
            if (Entity.StampaDettagliata)
                headerText.Add(new TextItem("Dettagliato", -1));
            else
                headerText.Add(new TextItem("Sintetico", -1));

            return headerText;
        }

        /// <summary>
        /// Turns the From and To account bounds into an In filter on ANAPianoConti.CodConto.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            var parameters = base.GetRecordSelections();
            var c = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The code length is taken from the length attribute of AlConto, and the same length
            // is used for both bounds.
            var clientiList = c.CodBetween(Entity.DalConto, Entity.AlConto, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.AlConto)), false,
                                           "ANAPianoConti", "CodConto");
            // When no codes are returned, no account filter is added and the base selections are
            // returned unchanged.
            if (clientiList.Count > 0)
            {
                parameters.Add(new DataParameter("CodConto", "CodConto", "ANAPianoConti", DataType.String, Operator.In, clientiList));
            }

            return parameters;
        }
    }
}
