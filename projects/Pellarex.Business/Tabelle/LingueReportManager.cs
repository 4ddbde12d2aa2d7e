namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// Gestione della classe tabella Lingue stampata in Report
    /// </summary>
    public class LingueReportManager : UIManagerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LingueReportManager" /> class.
        /// </summary>
        public LingueReportManager()
        {
        }

        /// <summary>
        /// Ottiene l'entity.
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public LingueReportEntity Entity => this.mEntity as LingueReportEntity;
    }
}
