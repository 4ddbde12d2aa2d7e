/*
 * Starts every new consolidation perimeter record with the company type set to Consolidamento.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class PerimetroConsolidamentoEngine : CardEngineBase
    {
        protected PerimetroConsolidamentoEntity Entity => (PerimetroConsolidamentoEntity)mBusinessEntity;

        protected PerimetroConsolidamentoEngine(string item) : base(item)
        {
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.TipoAzienda = TipologiaAzienda.Consolidamento;
            return Entity;
        }
    }
}
