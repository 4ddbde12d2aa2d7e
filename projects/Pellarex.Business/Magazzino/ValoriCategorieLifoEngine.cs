/*
 * Maintains the LIFO quantity and value brackets of each category for one fiscal year and
 * warehouse. "Refresh" copies the stored rows for CodiceEsercizio and CodiceMagazzino, each with
 * its category description, into a temp table added to the result. "Save" deletes every stored row
 * for that year and warehouse, inserts the temp table's rows in their place and reads them back.
 * CheckEntity checks the two keys for Refresh; for Save it checks the temp table for an empty
 * grid, missing category codes and repeated categories.
 */
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Data;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class ValoriCategorieLifoEngine : ActionViewEngineBase
    {
        protected ValoriCategorieLifoEngine(string itemName) : base(itemName) { }

        protected ValoriCategorieLifoEntity Entity
        {
            get { return mEntity as ValoriCategorieLifoEntity; }
        }

        #region CheckEntity
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            switch (action)
            {
                case "Refresh":
                    // A zero CodiceEsercizio counts as not set; each missing key adds its own
                    // error tied to that field.
                    if (Entity.CodiceEsercizio == 0)
                    {
                        messageList.Add(new MessageItem("Impostare l'esercizio", -1, nameof(Entity.CodiceEsercizio), MessageType.Error));
                    }
                    if (String.IsNullOrWhiteSpace(Entity.CodiceMagazzino))
                    {
                        messageList.Add(new MessageItem("Impostare il magazzino", -1, nameof(Entity.CodiceMagazzino), MessageType.Error));
                    }
                    break;

                case "Save":
                    if (Entity.RigheValoriLifo.IsEmpty)
                    {
                        messageList.Add(new MessageItem("Mancano gli scaglioni LIFO, inserire almeno una riga", -1, MessageType.Error));
                    }
                    new RowValidations().Add(new RowValidation<RigaValoriCategorieLifoDettaglio>
                    {
                        Predicate = a => String.IsNullOrWhiteSpace(a.CodiceCategoria),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice Categoria", -1, MessageType.Error, pos),
                    });
                    // Both checks query the temp table directly and skip rows whose
                    // TempTableColumnState is 3, the same filter InserisciValoriLifo applies, so
                    // they look at exactly the rows that would be inserted.
                    CheckCategorieMancanti(messageList);
                    CheckCategorieDuplicat(messageList);
                    break;
            }
        }
        #endregion

        #region Action
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "Refresh":
                    LeggiValoriLifo(result);
                    break;

                case "Save":
                    // The delete must run before the insert so the year and warehouse rows are
                    // replaced rather than added to; the read afterwards returns the stored state
                    // as a fresh temp table.
                    CancellaValoriLifo();
                    InserisciValoriLifo();

                    LeggiValoriLifo(result);
                    break;

                default:
                    break;
            }

            return result;
        }

        private void LeggiValoriLifo(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            var dbParameters = Entity.GetDataParameters("Refresh");
            StringBuilder command = new StringBuilder();

            command.Clear();
            // SELECT ... INTO fills a new table named by TempTablePlaceHolder; stored rows whose
            // category has no match in MAGCategorieLifo are left out by the inner join.
            command.AppendFormat("SELECT MAGValoriLifoCategoria.*, MAGCategorieLifo.Descrizione " +
                "INTO {0} " +
                "FROM MAGValoriLifoCategoria " +
                "INNER JOIN MAGCategorieLifo ON MAGValoriLifoCategoria.CodCatLifo = MAGCategorieLifo.CodCatLifo " +
                "WHERE CodEsercizio = @CodiceEsercizio " +
                "AND CodMag = @CodiceMagazzino"
                , TempTablePlaceHolder);

            var tempTable = CreateTempTable<RigaValoriCategorieLifoDettaglio>("RigheValoriLifo", command.ToString(), dbParameters);
            

            command.Clear();
            // CodMag in the temp table is made nullable, so rows without a warehouse code can be
            // held there; the insert takes the warehouse from @CodiceMagazzino, not from this
            // column.
            command.AppendFormat("ALTER TABLE {0} ALTER COLUMN CodMag varchar(10) NULL", tempTable.TableName);
            db.ExecuteCommand(command.ToString());

            result.Data.Add(tempTable);
        }

        private void CancellaValoriLifo()
        {
            DataDB db = DataDBFactory.DBCreate();
            var dbParameters = Entity.GetDataParameters("Refresh");
            StringBuilder command = new StringBuilder();

            command.Clear();
            // Removes every stored bracket of this year and warehouse, including categories no
            // longer in the grid.
            command.Append("DELETE FROM MAGValoriLifoCategoria " +
                    "WHERE  CodEsercizio = @CodiceEsercizio " +
                    "AND CodMag = @CodiceMagazzino");
            db.ExecuteCommand(command.ToString(), dbParameters);
        }

        private void InserisciValoriLifo()
        {
            DataDB db = DataDBFactory.DBCreate();
            var dbParameters = Entity.GetDataParameters("Refresh");
            StringBuilder command = new StringBuilder();

            // Rows whose TempTableColumnState equals 3 are not copied; year and warehouse come
            // from the parameters, and IdMemoNote is written as 0 on each row.
            dbParameters.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));
            command.Clear();
            // The INSERT names no columns, so the order of the SELECT list must match the column
            // order of MAGValoriLifoCategoria.
            command.AppendFormat("INSERT INTO MAGValoriLifoCategoria " +
                    "SELECT CodEsercizio = @CodiceEsercizio, " +
                    " CodMag = @CodiceMagazzino, " +
                    "CodCatLifo, " +
                    "QtaIncremento, " +
                    "QtaResidua, " +
                    "ValUnitario, " +
                    "IdMemoNote = 0 " +
                    "FROM {0}", Entity.RigheValoriLifo.TableName);
            command.Append(" WHERE TempTableColumnState <> @TempTableColumnState");
            db.ExecuteCommand(command.ToString(), dbParameters);
        }

        private void CheckCategorieMancanti(MessageList messageList)
        {
            DataTable dt = new DataTable();
            DataParameters dbParameters = new DataParameters();

            dbParameters.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));
            // One error is reported however many rows lack a code, and a code made only of spaces
            // counts as missing.
            DataDBFactory.DBCreate().ExecuteRead(dt, String.Format("SELECT CodCatLifo FROM {0} WHERE TempTableColumnState <> @TempTableColumnState AND (CodCatLifo IS NULL OR LTRIM(RTRIM(CodCatLifo)) = '')", Entity.RigheValoriLifo.TableName), dbParameters);

            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Impostare il codice Categoria", -1, MessageType.Error));
            }
        }

        private void CheckCategorieDuplicat(MessageList messageList)
        {
            DataTable dt = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder command = new StringBuilder();
            DataParameters dbParamaeter = new DataParameters();

            dbParamaeter.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));
            command.Clear();
            // COUNT(CodCatLifo) ignores NULLs, so rows without a code never form a duplicate
            // group. Each repeated code gives one message: codes A, A, B, A report A once.
            command.AppendFormat("SELECT COUNT(CodCatLifo), CodCatLifo FROM {0} " +
                "WHERE TempTableColumnState <> @TempTableColumnState " +
                "GROUP BY CodCatLifo " +
                "HAVING COUNT(CodCatLifo) > 1", Entity.RigheValoriLifo.TableName);
            db.ExecuteRead(dt, command.ToString(), dbParamaeter);

            foreach (DataRow riga in dt.Rows)
            {
                messageList.Add(new MessageItem("La categoria {0} è ripetuta", -1, MessageType.Error, new string[] { DataTableHelper.GetField<string>(riga, "CodCatLifo") }));
            }
        }
        #endregion Action
    }
}
