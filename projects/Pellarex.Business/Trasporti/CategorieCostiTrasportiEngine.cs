/*
 * Card engine for CategorieCostiTrasportiEntity records. Read and PrepareUpdate only call the base
 * class, so loading, checking and saving behave exactly as in CardEngineBase, and this class only
 * adds the typed Entity accessor.
 */
namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;

    /// <summary>
    /// Engine di <B>CategorieCostiTrasportiEngine</B>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generato.")]
    public class CategorieCostiTrasportiEngine :CardEngineBase
    {
        #region Private Constructors.

        /// <summary>
        /// Costruisce l&#39;Engine di <SEE CREF="CategorieCostiTrasportiEngine"/>
        /// </summary>
        /// <param name="item">Nome descrittore <SEE CREF="BusinessEntityAttribute"/>.</param>
        protected CategorieCostiTrasportiEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Protected Properties.

        /// <summary>
        /// Entity di borsellino CategorieCostiTrasportiEntity
        /// </summary>
        private CategorieCostiTrasportiEntity Entity
        {
            get
            {
                // This cast throws InvalidCastException if the base holds an entity of another
                // type.
                return (CategorieCostiTrasportiEntity)this.mBusinessEntity;
            }
        }

        #endregion

        #region Protected and Internal methods.

        /// <summary>
        /// Read
        /// </summary>
        /// <returns>Entity letta.</returns>
        protected override AbstractCardEntity Read()
        {
            // Overridden only to delegate; any per-record loading logic would go here.
            return base.Read();
        }

        /// <summary>
        /// PrepareUpdate
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        #endregion
    }
}
