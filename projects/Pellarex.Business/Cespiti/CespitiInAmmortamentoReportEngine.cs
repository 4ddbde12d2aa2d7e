/*
 * Builds the header text and record filters for a report on assets being depreciated. The two
 * overrides start from what the base report engine returns and append to it. Each header line is
 * added only when its entity field is set, meaning non-blank text or a non-zero year. The record
 * filters use two of those fields. The asset-code range is turned into an explicit IN list of
 * codes. The acquisition year becomes a date range on DataAcquisto.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Cespiti;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Summary description for cespitiInAmmortamentoReportEngine.
    /// </summary>
    public class CespitiInAmmortamentoReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Constructor Member
        /// </summary>
        /// <param name="itemName">Friendly Name of the engine implementation</param>
        protected CespitiInAmmortamentoReportEngine(string itemName)
            : base (itemName)
        {
        }

        /// <summary>
        /// Property Strong Typing for my Entity
        /// <para>Edit template ReportEngine: ReportEngines for <c>reportEngineName="CespitiInAmmortamentoReportEngine"</c> in file ReportEngineTemplates.xml</para>
        /// </summary>
        protected CespitiInAmmortamentoReportEntity Entity { get { return mEntity as CespitiInAmmortamentoReportEntity; } }

        /// <summary>
        /// Here are the records selected in the main query to print.
        /// </summary>
        /// <returns></returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The base engine's items come first; each filter below adds one line only when its
            // field is filled in, so an empty entity yields just the base header.
            List<TextItem> items = base.GetHeaderSelection();

            if (!string.IsNullOrWhiteSpace(Entity.DalCodiceCespite))
            {
                items.Add(new TextItem(string.Format("Dal Codice Cespite: {0}", Entity.DalCodiceCespite), -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodiceCespite))
            {
                items.Add(new TextItem(string.Format("Al Codice Cespite: {0}", Entity.AlCodiceCespite), -1));
            }

            // A year of 0 means no year was chosen; GetRecordSelections tests the same condition,
            // so the header line appears exactly when the date filter is applied.
            if (Entity.AnnoAcquisizione != 0)
            {
                items.Add(new TextItem(string.Format("Cespiti acquistati nell'esercizio : {0}", Entity.AnnoAcquisizione), -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                items.Add(new TextItem(string.Format("Categoria: {0}", Entity.Categoria), -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.ClasseCespite))
            {
                items.Add(new TextItem(string.Format("Classe: {0}", Entity.ClasseCespite), -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.SottoClasseCespite))
            {
                items.Add(new TextItem(string.Format("Sottoclasse: {0}", Entity.SottoClasseCespite), -1));
            }

            return items;
        }

        /// <summary>
        /// Here are the records selected in the main query to print.
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            
            // Asks the data layer for the CodCespite values of CSPCespitiInAmmortamento that lie
            // between the two bounds. The string length comes from the attribute on
            // AlCodiceCespite and is passed along with the false flag.
            List<String> codCespiti = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                Entity.DalCodiceCespite, 
                Entity.AlCodiceCespite,
                Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "AlCodiceCespite"),
                false,
                "CSPCespitiInAmmortamento", 
                "CodCespite");

            // When the lookup returns no codes, no CodCespite parameter is added, and the base
            // selection runs without a code restriction.
            if (codCespiti.Count > 0)
            {
                parameters.Add(new DataParameter("CodCespite", "CodCespite", "CSPCespitiInAmmortamento", DataType.String, Operator.In &  Operator.In, codCespiti));
            }

            // The single year becomes a closed Between range on DataAcquisto in
            // CSPCespitiInAmmortamento, with the start date first and the end date second.
            if (Entity.AnnoAcquisizione != 0)
            {
                List<DateTime> dates = new List<DateTime>();
                dates.Clear();

                // For AnnoAcquisizione 2021, the range runs from the first day of month 1 of 2021
                // to the last day of month 12 of 2021, as DateUtility computes them.
                dates.Add(DateUtility.PrimoGiornoMese(1, Entity.AnnoAcquisizione));
                dates.Add(DateUtility.UltimoGiornoMese(12, Entity.AnnoAcquisizione));
                
                parameters.Add(new DataParameter("DataAcquisto", "DataAcquisto", "CSPCespitiInAmmortamento", DataType.Date , Operator.Between, dates));
            }

            return parameters;
        }
    }
}
