/*
 * Prints timesheets for a staff range and month. Read resets Anno and Mese to the application date
 * each time it runs. GetRecordSelections limits CodOperaio with an IN list, and GetFormulas passes
 * the closing day and the PerRegime flag. For print types other than Dettagliato, GetLocations
 * registers _RPTTMPTSHTimeSheet, which is filled by the stored procedure named by the virtual
 * GetSPName, so a subclass can swap that procedure.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;

namespace Pellarex.TimeSheet
{
    public class StampaTimeSheetEngine : InvioMailBaseReportEngine
    {
        protected StampaTimeSheetEngine(string itemName) : base(itemName) { }

        protected StampaTimeSheetEntity Entity => mEntity as StampaTimeSheetEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));
            // These values are set after base.Read, so they overwrite whatever the read loaded.
            Entity.Anno = UserContext.Current.DataApplicazione.Year;
            // The month number (1–12) is cast straight to the enum, and GetFormulas and the header
            // cast it back to int.
            Entity.Mese = (Pellarex.Enum.RicorrenzaAnnualeMese)(UserContext.Current.DataApplicazione.Month);
            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters dp = base.GetRecordSelections();
            var codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalPersonale, Entity.AlPersonale, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalPersonale)), false, "TSHTimesheetTeste", "CodOperaio");
            if (codici.Count > 0)
                dp.Add(new DataParameter("CodOperaio", "CodOperaio", "TSHTimesheetTeste", DataType.String, Operator.In, codici));

            return dp;
        }

        protected override DataParameters GetFormulas()
        {
            var formulas = base.GetFormulas();
            // Recupero il giorno di chiusura
            int giornochiusura = 0;
            // Example: if the day returned for month (int)Mese - 1 is 28 and GiornoChiusuraMese is
            // 30, GiornoChiusura becomes 0. With GiornoChiusuraMese at 25, it stays 25.
            if (DateUtility.UltimoGiornoMese(((int)Entity.Mese) - 1, Entity.Anno).Day < Entity.ParametriAziendaTimesheetEDI.GiornoChiusuraMese)
                giornochiusura = 0;
            else
                giornochiusura = Entity.ParametriAziendaTimesheetEDI.GiornoChiusuraMese;
            formulas.Add(new DataParameter("GiornoChiusura", DataType.Int, giornochiusura));
           
            // PerRegime is true only for the RegimeOrario print type and false for every other
            // type.
            if (Entity.TipoStampa == Pellarex.Enum.TipoStampaTimeSheet.RegimeOrario)
            {
                formulas.Add(new DataParameter("PerRegime", DataType.Boolean, true));
            }
            else { formulas.Add(new DataParameter("PerRegime", DataType.Boolean, false)); }

            return formulas;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selectionList = base.GetHeaderSelection();

            if (!String.IsNullOrWhiteSpace(Entity.DalPersonale))
                selectionList.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalPersonale));

            if (!String.IsNullOrWhiteSpace(Entity.AlPersonale))
                selectionList.Add(new TextItem("Al Codice: {0}", -1, Entity.AlPersonale));

              // Unlike the code bounds, the year and month header lines are always added.
              selectionList.Add(new TextItem("Anno: {0}", -1, Entity.Anno.ToString()));
              selectionList.Add(new TextItem("Mese: {0}", -1, DateUtility.NomeMeseLong((int)Entity.Mese)));

            return selectionList;
        }


        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // The ?? guard keeps the list usable even if the base returns null.
            List<Location> list = base.GetLocations(parameters) ?? new List<Location>();

            // Dettagliato prints get no temporary table, so only the locations from the base are
            // used.
            if (Entity.TipoStampa != Pellarex.Enum.TipoStampaTimeSheet.Dettagliato)
            {
                // With the flag true, the result is read at indexes 0 and 1 as the lower and upper
                // staff codes for the stored procedure.
                List<string> codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalPersonale, Entity.AlPersonale, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalPersonale)), true, "TSHTimesheetTeste", "CodOperaio");
                parameters.Add(new DataParameter("DalPersonale", DataType.String, codici[0]));
                parameters.Add(new DataParameter("AlPersonale", DataType.String, codici[1]));

                list.Add(new Location()
                {
                    ReportTable = "_RPTTMPTSHTimeSheet",
                    FillReportTable = () => CreaTemporaneo(parameters)
                });
            }
            return list;
        }

        private void CreaTemporaneo(DataParameters parameters)
        {


            DataDBFactory.DBCreate().ExecuteStoredProc(GetSPName(), parameters);
        }
        /// <summary>
        /// The default procedure is TSHRiepilogoOre, and overriding this method changes which
        /// procedure CreaTemporaneo executes.
        /// </summary>
        protected virtual string GetSPName() { return "TSHRiepilogoOre"; }

    }
}
