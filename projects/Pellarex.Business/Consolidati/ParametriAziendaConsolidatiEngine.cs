/*
 * Company parameters engine for consolidation that only narrows the business entity to its
 * consolidation-specific type.
 */
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;

namespace Pellarex.Consolidati
{
    public class ParametriAziendaConsolidatiEngine : ParametriAziendaEngine
    {
        protected ParametriAziendaConsolidatiEngine(string item) : base(item)
        {
        }

        protected ParametriAziendaConsolidatiEntity Entity => (ParametriAziendaConsolidatiEntity)mBusinessEntity;
    }
}
