/*
 * Card engine for supplier discount categories. After a new-card read or a read by key, it fills
 * the entity's discount count from the company purchase parameters rather than the sales ones.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
    public class CategorieScontiFornitoreEngine : CardEngineBase
    {
        #region Constructors
        protected CategorieScontiFornitoreEngine(string item)
            : base(item)
        {
        }
        #endregion

        #region Read
        protected override AbstractCardEntity Read()
        {
            base.Read();
            ReadParametriAggiuntivi();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            ReadParametriAggiuntivi();
            return Entity;
        }
        #endregion
        
        #region CheckUpdate
        #endregion

        #region Custom
        /// <summary>
        /// Runs after the base read in both paths, so NumeroScontiAcquisto replaces whatever the
        /// base read put in NumeroSconti.
        /// </summary>
        private void ReadParametriAggiuntivi()
        {
            ParametriAziendaAcquisti parametriAziendaAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
            Entity.NumeroSconti = parametriAziendaAcquisti.NumeroScontiAcquisto;
        }

        /// <summary>
        /// Uses the same CategorieScontiEntity type as the sales discount engine; only the source
        /// of NumeroSconti differs.
        /// </summary>
        protected CategorieScontiEntity Entity
        {
            get
            {
                return (CategorieScontiEntity)mBusinessEntity;
            }
        }
        #endregion
    }
}
