/*
 * Card engine for separate-activity data. Every read path lets the base load the entity, then
 * copies the company's separate-activity setting from the accounting parameters. Building from an
 * existing entity keeps its rows but resets their used plafond.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class AttivitaSeparateEngine : CardEngineBase
    {
        protected AttivitaSeparateEngine(string item) : base(item)
        {
        }
        protected AttivitaSeparateEntity Entity
        {
            get
            {
                return mBusinessEntity as AttivitaSeparateEntity;
            }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            ParametriAziendaContabili parContabile = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            Entity.GestioneAttivitaSeparate = parContabile.AttivitaSeparate;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // A card built from another entity starts with zero plafond used on each row. This
            // path does not re-read GestioneAttivitaSeparate from the parameters.
            foreach (RigaAttivitaSeparate r in Entity.RigheAttivitaSeparate)
            {
                r.PlafondUtilizzato = 0;
            }

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            ParametriAziendaContabili parContabile = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            Entity.GestioneAttivitaSeparate = parContabile.AttivitaSeparate;
            return Entity;
        }

    }
}
