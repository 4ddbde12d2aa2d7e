/*
 * Switches the product-line project report between its sub-project and plain variants when
 * DettaglioSottocommesse changes. DettaglioMovimenti is not consulted, and any other property name
 * goes to the base class.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiComLineaProdottoEntity : AnalisiCommesseEntity
    {
        protected override void FetchReportSource(String propertyName)
        {
            if (propertyName == "DettaglioSottocommesse")
            {
                if (DettaglioSottocommesse)
                    ReportSources.SelectedItem = ReportSources["AnalisiComLineaProdottoSottocommesse"];
                else
                    ReportSources.SelectedItem = ReportSources["AnalisiComLineaProdotto"];
            }
            else
                base.FetchReportSource(propertyName);
        }
    }
}
