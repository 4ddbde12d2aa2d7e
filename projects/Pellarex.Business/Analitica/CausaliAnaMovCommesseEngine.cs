/*
 * Reads a cause card for analytic project movements and, after the base read has loaded the cause
 * code, uses MovimentiAnaliticiDataLayer to flag whether movements already use that cause.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class CausaliAnaMovCommesseEngine : CardEngineBase
    {

        protected CausaliAnaMovCommesseEngine(string item) : base(item)
        {
        }

        protected CausaliAnaMovCommesseEntity Entity => (CausaliAnaMovCommesseEntity)mBusinessEntity;

        protected override AbstractCardEntity Read(object? pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            MovimentiAnaliticiDataLayer dl = CreateDataLayer<MovimentiAnaliticiDataLayer>("MovimentiAnaliticiDataLayer");
            // Must follow base.Read, which loads CodiceCausale.
            Entity!.CausaleMovimentata = dl.CheckCausaleMovimentata(Entity.CodiceCausale);

            return Entity;
        }
    } // class
} //namespace
