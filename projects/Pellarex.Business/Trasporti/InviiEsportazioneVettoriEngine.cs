/*
 * Card engine for the export log record. EsportazioneVettoriEngine.InserisciLog creates it by the
 * name "InviiEsportazioneVettori", reads a new entity, fills it with one row per exported file,
 * and runs the check before the update. This class only keeps mBusinessEntity in step with each
 * read so the typed Entity property shows the loaded record.
 */
namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;

    /// <summary>
    /// Engine di <B>InviiEsportazioneVettoriEngine</B>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generato.")]
    public class InviiEsportazioneVettoriEngine :CardEngineBase
    {
        #region Protected Constructors.

        /// <summary>
        /// Costruisce l&#39;Engine di <SEE CREF="InviiEsportazioneVettoriEngine"/>
        /// </summary>
        /// <param name="item">Nome descrittore <SEE CREF="BusinessEntityAttribute"/>.</param>
        protected InviiEsportazioneVettoriEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Protected Properties.

        /// <summary>
        /// Entity di borsellino InviiEsportazioneVettoriEntity
        /// </summary>
        protected InviiEsportazioneVettoriEntity Entity
        {
            get
            {
                // This cast assumes the base always holds an InviiEsportazioneVettoriEntity.
                return (InviiEsportazioneVettoriEntity)this.mBusinessEntity;
            }
        }

        #endregion

        #region Protected and Internal methods.

        /// <summary>
        ///  Legge la Entity dalle tabelle fisiche.
        /// </summary>
        /// <param name="pkValue">chiave della Entity da caricare.</param>
        /// <param name="onlyBrowsing">se viene aperto in sola lettura.</param>
        /// <returns>Entity letta.</returns>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base result is stored before it is returned, so Entity and any later base step
            // work on the record just loaded.
            this.mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            return this.Entity;
        }

        #endregion
    }
}
