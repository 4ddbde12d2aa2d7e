/*
 * Reads an asset depreciation record and, whichever way it is loaded (new, by key, copied from
 * another entity or from a template), always attaches the company's consolidation parameters. Each
 * override calls the base read first and then fills the parameters on the resulting entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class AmmortamentiEngine : CardEngineBase
    {
        protected AmmortamentiEntity Entity => (AmmortamentiEntity)mBusinessEntity;

        protected AmmortamentiEngine(string item) : base(item)
        {
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Unlike the other overloads, the result of base.Read is stored back into
            // mBusinessEntity before Entity is used, so the parameters are set on the record just
            // loaded.
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            return Entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            return Entity;
        }
    }
}
