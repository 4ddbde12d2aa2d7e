/*
 * Extends the IVA declaration engine for the settlements report. It reuses that engine's Read,
 * header and formulas, and adds one record filter on COGIVALiquidazioni.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class LiquidazioniEffettuateEngine : DichiarazioneIvaReportEngine
    {
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        protected LiquidazioniEffettuateEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Oggetto della classe.
        /// </summary>
        protected LiquidazioniEffettuateEntity Entity
        {
            get { return mEntity as LiquidazioniEffettuateEntity; }
        }

        /// <summary>
        /// Restituisce la selezione dei campi
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            // Unless non-definitive values are requested, only rows with ValoriDefinitivi true are
            // selected. With the option set, no filter is added and every row is printed.
            if (!Entity.StampaNonDefinitive)
            {
                parameters.Add("ValoriDefinitivi", "ValoriDefinitivi", "COGIVALiquidazioni", DataType.Boolean, Operator.NoOperator, true);
            }

            return parameters;
        }
    }
}
