/*
 * Modal engine that prepares the dialog for choosing database sources: on read it takes the entity
 * built by the base engine and fills its source list from the DBSources table for the current
 * user's tenant.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    public class ChooseDBSourceForSqlSDKEngine : ModalEngineBase
    {
        private ChooseDBSourceForSqlSDKEngine(string itemName)
            : base(itemName)
        {
        }

        private ChooseDBSourceForSqlSDKEntity Entity
        {
            get { return (ChooseDBSourceForSqlSDKEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseDBSourceForSqlSDKEntity entity = (ChooseDBSourceForSqlSDKEntity)base.Read(param);

            DataDB db = DataDBFactory.DBCreate();
            // Each row comes back with IsSelected fixed to 1, so every source of the tenant starts
            // out selected.
            entity.DBSources = db.ExecuteRead<ObservableList<DBSourceForSqlSDKEntity>>(
                    @"SELECT 1 as [IsSelected], [IdTenant], [DBSource], [Description] FROM [DBSources] WHERE [IdTenant] = @IdTenant",
                    new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant)
            );

            return entity;
        }
    }
}
