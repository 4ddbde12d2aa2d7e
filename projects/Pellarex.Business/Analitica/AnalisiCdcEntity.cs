/*
 * Picks the report layout for the cost-centre analysis. A change to DettaglioConti switches
 * between two named entries of ReportSources, and any other property name is passed unchanged to
 * the base class's FetchReportSource.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiCdcEntity : AnalisiCentriDiCostoEntity
    {
        protected override void FetchReportSource(String propertyName)
        {
            if (propertyName == "DettaglioConti")
            {
                if (DettaglioConti)
                    ReportSources.SelectedItem = ReportSources["AnalisiCdcAltro"];
                else
                    ReportSources.SelectedItem = ReportSources["AnalisiCdc"];
            }
            else
                base.FetchReportSource(propertyName);
        }
    }
}
