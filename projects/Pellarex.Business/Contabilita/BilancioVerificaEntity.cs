/*
 * Describes the trial-balance report. The balance type is fixed to verification, and the report
 * layout is chosen from the base class's detail and comparison flags.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Contabilita
{
    [Serializable]
    public class BilancioVerificaEntity : BilancioVerificaCommonEntity
    {
        #region Constructor
        public BilancioVerificaEntity() : base()
        {
        }

        #endregion

        #region Properties
        [System.Runtime.Serialization.DataMember]
        public override TipoBilancio TipoBilancio
        {
            // There is no setter, so this entity always reports itself as a verification balance.
            get { return TipoBilancio.Verifica; }
        }

        #endregion

        #region Methods
        protected override void FetchReportSource(string propertyName)
        {
            // The layout is only recomputed for these three property names. Balances-only output
            // picks the scalar layout, or its comparative variant when Comparato is set. For
            // example, SoloSaldiConti true with Comparato false selects "BilancioVerificaScalare".
            // Any other case uses "BilancioVerifica".
            if (propertyName == "Comparato" || propertyName == "ReportSources" || propertyName == "SoloSaldiConti")
            {
                if (SoloSaldiConti)
                {
                    if (Comparato)
                    {
                        this.ReportSources.SelectedItem = this.ReportSources["BilancioVerificaScalareComparato"];
                    }
                    else
                    {
                        this.ReportSources.SelectedItem = this.ReportSources["BilancioVerificaScalare"];
                    }
                }
                else
                {
                    this.ReportSources.SelectedItem = this.ReportSources["BilancioVerifica"];
                }
            }
        }

        #endregion
    }

}
