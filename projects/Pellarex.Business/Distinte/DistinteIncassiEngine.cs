/*
 * Distinta engine for incassi that exposes the entity typed as DistinteIncassiEntity.
 */
namespace Pellarex.Distinte
{
    public class DistinteIncassiEngine : DistinteIncassiPagamentiEngine
    {
        #region Costruttori
        protected DistinteIncassiEngine(string item) : base(item)
        { }

        protected DistinteIncassiEntity Entity => mBusinessEntity as DistinteIncassiEntity;
        #endregion
    }
}
