/*
 * Narrows an esercizi report to the chosen range of exercise codes, adding to the record
 * selections built by the base class.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class EserciziReportEngine : InvioMailBaseReportEngine
    {
        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="EserciziReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected EserciziReportEngine(string itemName) : base(itemName) { }

        #endregion
        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected EserciziReportEntity Entity { get { return mEntity as EserciziReportEntity; } }

        #endregion
        #region method override

        protected override DataParameters GetRecordSelections()
        {
            DataParameters records = base.GetRecordSelections();
            // CodiciDaA receives EsercizioDa and EsercizioA. Only a non-empty result adds a
            // Between filter on STDEsercizi.CodEsercizio; otherwise the base selections are
            // returned unchanged. Entity uses "as", so it is null if mEntity holds another type.
            List<short> codEsersizi = UtilityGestionale.CodiciDaA(Entity.EsercizioDa, Entity.EsercizioA, false);
            if (codEsersizi.Count > 0)
                records.Add(new DataParameter("CodEsercizio", "CodEsercizio", "STDEsercizi", DataType.Int, Operator.Between, codEsersizi));

            return records;
        }
        #endregion
    }
}
