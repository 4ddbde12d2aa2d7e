/*
 * Fills the view picker from AppConfig.GetAvailableCodeView by copying each view's name and
 * description into a temporary table, which becomes the entity's AvailableViews.
 */
namespace Configurator
{
    using System.Collections.Generic;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;

    public class ChooseViewEngine : ModalEngineBase
    {
        private ChooseViewEngine(string itemName) : base(itemName) { }
        
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseViewEntity entity = base.Read(param) as ChooseViewEntity;

            // SELECT INTO takes its column types from the literals, so padding each one to 100
            // spaces makes Item and Description wide enough for 100 characters.
            TempTable tempTable = CreateTempTable<DisposableView>("AvailableViews",
                string.Format("select '{0}' as Item, '{1}' as Description into {2}", string.Empty.PadRight(100), string.Empty.PadRight(100), TempTablePlaceHolder));

            List<AvailableCodeView> availableCodeView = AppConfig.GetAvailableCodeView();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Item", DataType.String, string.Empty));
            parameters.Add(new DataParameter("Description", DataType.String, string.Empty));

            foreach(AvailableCodeView view in availableCodeView)
            {
                // One parameter set is reused for every insert, with only its values replaced for
                // each view.
                parameters[0].Value = view.ViewName;
                parameters[1].Value = view.Description;
                db.ExecuteCommand(string.Format("insert into {0} (Item, Description) values(@Item, @Description)", tempTable.TableName), parameters);
            }

            // Refresh runs once, after all inserts, before the table is handed to the entity.
            Refresh(tempTable);
            entity.AvailableViews = tempTable;
            return entity;
        }
    }
}
