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
    /// Summary description for ClasseCespitiReportEngine.
    /// </summary>
    public class ClasseCespitiReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Constructor Member
        /// </summary>
        /// <param name="itemName">Friendly Name of the engine implementation</param>
        protected ClasseCespitiReportEngine(string itemName) : base (itemName)
        {}

        /// <summary>
        /// Property Strong Typing for my Entity
        /// <para>Edit template ReportEngine: ReportEngines for <c>reportEngineName="ClasseCespitiReportEngine"</c> in file ReportEngineTemplates.xml</para>
        /// </summary>
        protected ClasseCespitiReportEntity Entity { get { return mEntity as ClasseCespitiReportEntity; } }

        /// <summary>
        /// Here are the records selected in the main query to print.
        /// </summary>
        /// <returns></returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> items = base.GetHeaderSelection();

            // Any TipoStampa other than Sintetica is labelled as detailed. This matches the
            // Sintetica formula in GetFormulas.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                items.Add(new TextItem("Stampa Sintetica ", -1));
            }
            else
            {
                items.Add(new TextItem("Stampa Dettagliata ", -1));
            }

            // Each class bound is printed only when it is not blank.
            if (!string.IsNullOrWhiteSpace(Entity.DallaClasseCespite))
            {
                items.Add(new TextItem(string.Format("Dalla Classe: {0}", Entity.DallaClasseCespite), -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AllaClasseCespite))
            {
                items.Add(new TextItem(string.Format("Alla Classe: {0}", Entity.AllaClasseCespite), -1));
            }

            return items;
        }

        /// <summary>
        /// Here are the records selected in the main query to print
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            
            // The field length is read from the DallaClasseCespite attribute and applies to both
            // bounds of the CodClasseCespite range in CSPClasseCespiti.
            List<String> codClasseCespiti = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                Entity.DallaClasseCespite, 
                Entity.AllaClasseCespite,
                Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "DallaClasseCespite"),
                false,
                "CSPClasseCespiti", 
                "CodClasseCespite");

            // An empty list adds no class filter, so all classes are printed.
            if (codClasseCespiti.Count > 0)
            {
                parameters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", "CSPClasseCespiti", DataType.String, Operator.In &  Operator.In, codClasseCespiti));
            }

            return parameters;
        }

        /// <summary>
        /// Here are the formulas to pass in:
        /// <para><c>DataParameters to the mail engine</c></para>
        /// <para><c>DataParameters to the file engine</c></para>
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();
            // Sintetica is true only for TipoStampa Sintetica. Every other value selects the
            // detailed layout, as the header shows.
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica));

            return parameters;
        }
    }
}
