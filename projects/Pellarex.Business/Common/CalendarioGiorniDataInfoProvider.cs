/*
 * Supplies calendar-day data: CreateEDI runs the stored procedure "STDGiorniCalendario" with the
 * provider's Parameters and loads the returned rows into a new CalendarioGiorni.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class CalendarioGiorniDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Override

        /// <summary>
        /// The name argument is ignored, so every entity name maps to CalendarioGiorni.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CalendarioGiorni);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// A fresh database object and calendar are built on each call, so no state is kept between
        /// calls.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB lDB = DataDBFactory.DBCreate();
            CalendarioGiorni lCalendario = new CalendarioGiorni();

            lCalendario.SetGiorni(lDB.ExecuteStoredProc<List<CalendarioGiorniRiga>>("STDGiorniCalendario", Parameters));
            return lCalendario;
        }

        #endregion
    }
}
