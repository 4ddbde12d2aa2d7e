/*
 * Modal engine that lists balance-sheet rows for a total row and returns the selected ones. Read
 * stores the parameters and fills a temp table from the stored procedure
 * COGRigheDaVisualizzareInRiclassificazione. A Refresh action rebuilds that table from the
 * entity's current flags. Ok queries the table held in Entity.RigheBilancio for rows flagged
 * IsSelected and returns their IdRiga values.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioRigaTotaleEngine : ModalEngineBase
    {
        #region Constructors

        protected RiclassificazioneBilancioRigaTotaleEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Helpers

        protected RiclassificazioneBilancioRigaTotaleEntity Entity
        {
            get { return mEntity as RiclassificazioneBilancioRigaTotaleEntity; }
        }


        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // param must be this parameter type: with as, any other type leaves Parametri null,
            // and the temp table build below then throws on Entity.Parametri.IdBilancio.
            Entity.Parametri = param as RiclassificazioneBilancioRigaParamEntity;
            Entity.RigheBilancio = CreateRigheBilancioTempTable();
            // This runs after CreateRigheBilancioTempTable builds the temp table, so it only
            // shapes the table built by later Refresh calls.
            Entity.BilancioCompleto = false;
            return mEntity;
        }

        private TempTable CreateRigheBilancioTempTable()
        {
            StringBuilder whereClause = new StringBuilder();

            var db = DataDBFactory.DBCreate();

            var sqlParameters = new DataParameters();
            sqlParameters.Add(new DataParameter("@IdBilancio", DataType.Int, Entity.Parametri.IdBilancio));
            sqlParameters.Add(new DataParameter("@IdRigaBilancio", DataType.Int, Entity.Parametri.IdRigaTotale));
            sqlParameters.Add(new DataParameter("@BilancioCompleto", DataType.Boolean, Entity.BilancioCompleto));
            sqlParameters.Add(new DataParameter("@RigheGiaAbbinate", DataType.Boolean, Entity.Parametri.RigheGiaAbbinate));

            // Both branches use the same procedure and table name and differ only in ordering.
            // With BilancioCompleto false, rows follow Sort; with it true, selected rows come
            // first (IsSelected DESC), then Sort.
            return !Entity.BilancioCompleto
                ? CreateTempTableSP<RigaRiclassificazioneBilancioTotali>(
                    "RigheBilancio", "COGRigheDaVisualizzareInRiclassificazione", sqlParameters, "Sort")
                : CreateTempTableSP<RigaRiclassificazioneBilancioTotali>(
                    "RigheBilancio", "COGRigheDaVisualizzareInRiclassificazione", sqlParameters,
                    "IsSelected DESC, Sort");
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        #endregion Helpers

        #region Actions

        protected override ResultEntity Action(string actionName)
        {
            // base.Action may return null, and the fallback keeps the Data.Add calls below from
            // throwing.
            ResultEntity result = base.Action(actionName) ?? new ResultEntity();

            switch (actionName)
            {
                case "Ok":
                    result.Data.Add("RigheBilancioSelezionate", GetRigheRiclassificazioneBilancio());
                    break;
                case "Refresh":
                    // The rebuilt table is added to Data without a key and is not assigned to
                    // Entity.RigheBilancio.
                    result.Data.Add(CreateRigheBilancioTempTable());
                    break;
            }

            return result;
        }

        private List<RigaRiclassificazioneBilancioTotali> GetRigheRiclassificazioneBilancio()
        {
            StringBuilder sql = new StringBuilder();

            // Only the table name is formatted into the SQL, taken from the TempTable object; the
            // selection flag is bound as a parameter.
            sql.AppendFormat(@"SELECT IdRiga
                                 FROM {0}
                                 WHERE IsSelected = @IsSelected ",
                                    Entity.RigheBilancio.TableName);

            var db = DataDBFactory.DBCreate();

            return db.ExecuteRead<List<RigaRiclassificazioneBilancioTotali>>(sql.ToString(),
                new DataParameter("@IsSelected", DataType.Int, (short)1));
        }

        #endregion
    }
}
