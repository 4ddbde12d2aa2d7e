/*
 * Loads an aggregated chart-of-accounts entry and links its account data.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class PianoDeiContiAggregatoEngine : CardEngineBase
    {
        #region Properties

        protected PianoDeiContiAggregatoEntity Entity => mBusinessEntity as PianoDeiContiAggregatoEntity;
        

        #endregion

        #region Constructors

        protected PianoDeiContiAggregatoEngine(string item) : base(item)
        {
        }

        #endregion


        #region Read

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // A new entry gets an empty linked account and is marked Analitico by default.
            Entity.SetPianoDeiContiAggregato(new PianoDeiContiAggregato(), false);
            Entity.CaratteristicheConto =  Enum.CaratteristicheContoAggregato.Analitico;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity.SetPianoDeiContiAggregato(AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, Entity.Conto), false);
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // Entries created from another entity or from a template are flagged as duplicates.
            // Unlike a read by key, they do not reload the linked account.
            Entity.Duplicato = true;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.Duplicato = true;
            return Entity;
        }
        #endregion

    }
}
