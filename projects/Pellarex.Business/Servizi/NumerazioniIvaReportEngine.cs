/*
 * Prepares a numerazioni IVA report. Read defaults the year range to the application date's year,
 * and GetRecordSelections filters COGNumerazioniIva by year and by sezionale IVA.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class NumerazioniIvaReportEngine : InvioMailBaseReportEngine
    {
        #region Contructor
        /// <summary>
        /// Inizializza la classe <see cref="NumerazioniIvaReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected NumerazioniIvaReportEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected NumerazioniIvaReportEntity Entity { get { return (NumerazioniIvaReportEntity)mEntity; } }

        #endregion

        #region method override

        protected override DataParameters GetRecordSelections()
        {
            DataParameters records = base.GetRecordSelections();
            // The year filter is added only when CodiciDaA returns at least one value.
            List<int> anni = UtilityGestionale.CodiciDaA(Entity.AnnoDa, Entity.AnnoA, false);
            if (anni.Count > 0)
                records.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.Between, anni));

            // Sezionali come from the data layer's CodBetween over COGNumerazioniIva.SezionaleIva,
            // using the string length of the SezionaleA attribute. An empty list adds no filter.
            List<string> sezionali = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.SezionaleDa, Entity.SezionaleA, Entity.GetStringLenFromAttribute("SezionaleA"), false, "COGNumerazioniIva", "SezionaleIva");
            if (sezionali.Count > 0)
                records.Add(new DataParameter("SezionaleIva", "SezionaleIva", "COGNumerazioniIva", DataType.String, Operator.Between, sezionali));
            return records;
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The result of base.Read is not kept. Both bounds are then set to the same year, so
            // the report starts on that single year until the user changes it.
            base.Read(param);
            Entity.AnnoDa = UserContext.Current.DataApplicazione.Year;
            Entity.AnnoA = UserContext.Current.DataApplicazione.Year;

            return Entity;
        }
        #endregion
    }
}
