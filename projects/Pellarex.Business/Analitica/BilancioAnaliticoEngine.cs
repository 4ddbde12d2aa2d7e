/*
 * Builds the generic analytic balance report. It passes the analytic account range to the data
 * source as stored-procedure parameters and sends the account mask and a maximum level as report
 * formulas. The header lists only the filters the user actually set.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine per il Bilancio Analitico 
    /// </summary>
    public class BilancioAnaliticoEngine : InvioMailBaseReportEngine
    {
        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="itemName">nome dell'alpha item </param>
        protected BilancioAnaliticoEngine(string itemName) : base(itemName) { }

        #endregion

        /// <summary>
        /// Dettaglio della stampa (parametro TipoDettaglio del report): i comparati stampano
        /// sempre in analitico, cioè 2.
        /// </summary>
        protected enum TipoDettaglio
        {
            /// <summary>
            /// The value sent as the report's TipoDettaglio parameter. The comparison engine sends
            /// 2.
            /// </summary>
            Sintetico = 1,
            Analitico = 2
        }

        #region proprietà

        /// <summary>
        /// Entity
        /// </summary>
        protected BilancioAnaliticoEntity Entity => mEntity as BilancioAnaliticoEntity;

        #endregion

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // No extra setup beyond the base read. This override returns the typed entity.
            base.Read(param);
            return Entity;
        }

        /// <summary>
        /// Ritorna le locations
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var ventity = base.GetLocations(parameters);
            DataDBFactory.DBCreate();
            // Blank or whitespace bounds are sent as empty strings, so the procedure always
            // receives a string value for both account bounds.
            parameters.Add(new DataParameter("@ContoAnaliticoDa", DataType.String, 
                !string.IsNullOrWhiteSpace(Entity.DalContoAnalitico)?Entity.DalContoAnalitico:string.Empty));
            parameters.Add(new DataParameter("@ContoAnaliticoA", DataType.String,
                !string.IsNullOrWhiteSpace(Entity.AlContoAnalitico) ? Entity.AlContoAnalitico : string.Empty));

            // The base locations are returned unchanged. This override only adds parameters.
            return ventity;
        }

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            var dp = base.GetFormulas();
            dp.Add(new DataParameter("MaskConto", DataType.String, CurrentUserContext.MaskContoAnalitica(UserContext.Current)));
            // The maximum level is a fixed 6, sent alongside the user's analytic account mask.
            dp.Add(new DataParameter("MaxLivello", DataType.Int, 6));
            return dp;
        }

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Starts from an empty list instead of the base header, so only these filter lines
            // appear.
            List<TextItem> headerText = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.DalContoAnalitico))
                headerText.Add(new TextItem("Dal Conto Analitico {0} ", -1, Entity.DalContoAnalitico));
            if (!string.IsNullOrWhiteSpace(Entity.AlContoAnalitico))
                headerText.Add(new TextItem("Al Conto Analitico {0} ", -1, Entity.AlContoAnalitico));
            // Adds a line only when non-moved accounts are excluded. The opposite case adds
            // nothing.
            if (Entity.EscludiContiNonMovimentati)
                headerText.Add(new TextItem("senza Conti Non Movimentati ", -1));

            return headerText;
        }
    }
}
