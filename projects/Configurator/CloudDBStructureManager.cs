/*
 * Drives the cloud database structure screen, where the user picks a data source, a SQL type and a
 * standard SQL item, then runs the resulting instruction on the server. OnDataLoaded and
 * OnDataChanged keep the SQL type editor locked while DBSource is empty. They also keep the
 * standard-item picker locked while the type is None. Opening the picker fetches its list from the
 * server for the current source and type. Picking an item copies its Definition into
 * SqlInstruction. Execute clears ResultText, runs through the ActionViewCommand from OnInit and
 * stores the returned text.
 */
using System; 
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Configurator
{
    public class CloudDBStructureManager : UIManagerBase
    {
        #region Commands
        ActionViewCommand mServerCommand;
        
 
        #endregion Commands
 
        #region Properties
        public CodeControlDescriptor DBSources { get; protected set; }
 
        public ModalControlDescriptor SQLStandard { get; protected set; }
        public ControlDescriptor SqlType { get; protected set; }
 
        #region Constructor 

        public CloudDBStructureManager()
        {
        }

        #endregion Constructor
        #endregion
 
        #region method

        #region Entity
        public CloudDBStructureEntity Entity { get { return mEntity as CloudDBStructureEntity; } }
        #endregion Entity
 
        #region CreateControls

        #endregion     
   
        #region UIManagerBase overrides

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            // Sets the lookup view for the source selector and the item name the picker modal
            // opens.
            DBSources.ViewName = "DBSources";
            SQLStandard.ItemName = "SQLStandardModal";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Lock states are recomputed from the loaded values, and the BeforeOpen handler is
            // attached after the base load on each data load.
            SqlType.IsReadOnly = Entity.DBSource == string.Empty;
            SQLStandard.IsReadOnly = Entity.SQLType == SQLStandardType.None; ;
            SQLStandard.BeforeOpen = SQLStandard_BeforeOpen;
        }

        private void SQLStandard_BeforeOpen(BeforeOpenArg arg)
        {
            // Passes @DBSource and @Type so the server request is made for the current source and
            // SQL type; the entity it returns becomes the modal's input.
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@DBSource", DataType.String, Entity.DBSource));
            pars.Add(new DataParameter("@Type", DataType.Int, Entity.SQLType));

            GenericParamEntity specificParams = new GenericParamEntity();
            specificParams.Parameters = pars;

            SQLStandardModalEntity entity = mServerCommand.GetEntity<SQLStandardModalEntity>("SQLStandardModal", specificParams);
            arg.InputEntity = entity;
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == UserActionCore.SelectTemplate || action == UserActionCore.SaveTemplate || action == UserActionCore.DeleteTemplate)
            {
                if (UserContextCore.Current.IdTenant != 1)
                    return false;
                else
                    return base.OnAllowAction(action);
            }
            else
                return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            if (action == UserActionCore.Execute)
            {
                ResultEntity result = mServerCommand.ExecuteAction(UserActionCore.Execute, Entity);
                if (result is ResultEntity)
                    Entity.ResultText = result.Data["ResultText"].ToString();
            }
            else
                base.OnAction(action);
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == UserActionCore.Execute)
            {
                Entity.ResultText = string.Empty;
                return new MessageList();
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base handling runs first, then the dependent fields and lock states are adjusted.
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case nameof(Entity.SQLType):
                    // Choosing None also clears the picked item. Any type change clears
                    // SqlInstruction as well, so an instruction never survives a change of type.
                    if (Entity.SQLType == SQLStandardType.None)
                    {
                        Entity.SqlInstruction = string.Empty;
                        Entity.SqlStardardItem = string.Empty;
                    }   
                    SQLStandard.IsReadOnly = Entity.SQLType == SQLStandardType.None;
                    Entity.SqlInstruction = string.Empty;
                    break;
                case nameof(Entity.DBSource):
                    SqlType.IsReadOnly = Entity.DBSource == string.Empty;
                    break;
                case nameof(Entity.SqlStardardItem):
                    // LastModalOutput is read as a SQLStandard; when it is anything else the
                    // instruction is left unchanged.
                    SQLStandard modal = SQLStandard.LastModalOutput as SQLStandard;
                    if (modal != null)
                        Entity.SqlInstruction = modal.Definition;
                    break;
            }
        }
        #endregion     
        #endregion
    }
}
