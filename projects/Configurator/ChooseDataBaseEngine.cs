/*
 * Serves the database picker's ReadDataBases action. It connects to master on the entered server
 * with the entered credentials and lists the databases that sp_databases reports, turning any
 * failure into an error message with an empty list.
 */
namespace Configurator
{
    using System.Data;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    public class ChooseDataBaseEngine : ModalEngineBase
    {
        private ChooseDataBaseEngine(string itemName) : base(itemName) { }
        
        protected override ResultEntity Action(string actionName)
        {
            ChooseDataBaseEntity entity = mEntity as ChooseDataBaseEntity;
            ChooseDataBaseResult result;
            switch(actionName)
            {
                case "ReadDataBases":
                    ObservableList<DataBaseInformation> dataBases = new ObservableList<DataBaseInformation>();
                    try
                    {
                        DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, entity.Server, "master", entity.User, Base64Helper.Encrypt(entity.Password));
                        DataTable table = new DataTable();
                        db.ExecuteStoredProc(table, "sp_databases");
                        foreach(DataRow thisRow in table.Rows)
                            dataBases.Add(new DataBaseInformation() { Name = DataTableHelper.GetField<string>(thisRow, "DATABASE_NAME") });

                        result = new ChooseDataBaseResult() { DataBases = dataBases };
                    }
                    catch
                    {
                        // Any exception, whether from connecting or from the procedure, lands
                        // here. The result still carries an empty list for the form to bind, and
                        // the message fills its {0} placeholder with the server name.
                        result = new ChooseDataBaseResult();
                        result.MessageList.Add(new MessageItem("Server \"{0}\" inesistente o credenziali errate. Non è possibile recuperare alcuna Azienda disponibile !", -1, MessageType.Error, new string[] { entity.Server }));
                        result.DataBases = dataBases;
                    }
                    break;
                // Other action names return null rather than a result, so the caller has to expect
                // that.
                default:
                    return null;
            }

            return result;
        }
    }
}
