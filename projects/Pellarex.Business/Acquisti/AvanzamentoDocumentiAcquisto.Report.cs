using System.ComponentModel;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entity per l'avanzamento documenti di acquisto
    /// </summary>
    [Description("Avanzamento Documenti Acquisto")]
    public partial class AvanzamentoDocumentiAcquisto
    {
        #region Metodi Protected
        /// <summary>
        /// Report template used by the purchase document progress report.
        /// </summary>
        protected override string ReportTemplateFile { get { return "Acquisti/AvanzamentoDocumentiAcquisto.xml"; } }
        #endregion

        #region Metodi Public
        /// <summary>
        /// Metodo di default per entity
        /// </summary>
        protected override UnboundParamEntity CreateParamEntity()
        {
            // The parameter entity for this report is an UnboundStatoAvEvaOrd.
            return new UnboundStatoAvEvaOrd();
        }
        #endregion
    }
}
