using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Classe per la definizione delle colonne della tabella temporanea per l'esecuzione di wizard in modalità polling.
    /// </summary>
    internal class WizardPollingState : AbstractTempTableItem
    {
        /// <summary>
        /// Risultato dell'esecuzione del wizard polling.
        /// </summary>
        [ColumnAttribute(Name = "result")]
        public string Result { get; set; }
    }
}
