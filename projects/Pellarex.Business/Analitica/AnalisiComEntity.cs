/*
 * Picks the project-analysis report from two flags. DettaglioMovimenti decides first, and
 * DettaglioSottocommesse then chooses the variant within that case. Any other property name goes
 * to the base class.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiComEntity : AnalisiCommesseEntity
    {
        protected override void FetchReportSource(String propertyName)
        {
            if (propertyName == "DettaglioSottocommesse" || 
                propertyName == "DettaglioMovimenti")
            {
                if (DettaglioMovimenti)
                {
                    if (DettaglioSottocommesse)
                        ReportSources.SelectedItem = ReportSources["AnalisiComMovimentiSottocommesse"];
                    else
                        ReportSources.SelectedItem = ReportSources["AnalisiComMovimenti"];

                    // The early return stops the non-movement branch below from overwriting the
                    // choice. For example, both flags false gives "AnalisiComAltro", and
                    // DettaglioMovimenti true with DettaglioSottocommesse false gives
                    // "AnalisiComMovimenti".
                    return;
                }

                if (DettaglioSottocommesse)
                    ReportSources.SelectedItem = ReportSources["AnalisiComSottocommesse"];
                else
                    ReportSources.SelectedItem = ReportSources["AnalisiComAltro"];
            }
            else
                base.FetchReportSource(propertyName);
        }

    }
}
