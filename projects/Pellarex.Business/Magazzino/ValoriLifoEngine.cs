/*
 * Edits the LIFO layers of one fiscal year and warehouse through a temporary table. Refresh checks
 * that the year and warehouse are set, then copies the matching MAGValoriLifo rows, joined to
 * their article descriptions, into a temp table that goes back in the result. Save checks the
 * edited rows for missing and repeated article codes. It then deletes every stored row for the
 * year and warehouse, inserts the edited rows, and reads them again. The checks and the insert
 * skip temp-table rows whose TempTableColumnState is 3.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Magazzino
{
    public class ValoriLifoEngine : ActionViewEngineBase
    {
        protected ValoriLifoEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Uses as, so if mEntity holds another type this returns null.
        /// </summary>
        protected ValoriLifoEntity Entity
        {
            get
            {
                return mEntity as ValoriLifoEntity;
            }
        }    
        
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            switch (action)
            {
                case ActionName.Refresh:
                    // A year code of 0 counts as not set, and each missing field gets its own
                    // error linked to that field.
                    if (Entity.CodiceEsercizio == 0)
                    {
                        messageList.Add(new MessageItem("Impostare l'esercizio", -1, "CodiceEsercizio", MessageType.Error));
                    }
                    if (String.IsNullOrWhiteSpace(Entity.CodiceMagazzino))
                    {
                        messageList.Add(new MessageItem("Impostare il magazzino", -1, "CodiceMagazzino", MessageType.Error));
                    }
                    break;

                case ActionName.Save:
                    // An empty grid is an error, so Save cannot end up wiping the stored layers
                    // without inserting new ones.
                    if(Entity.RigheValoriLifo.IsEmpty)
                    {
                        messageList.Add(new MessageItem("Mancano gli scaglioni LIFO, inserire almeno una riga", -1, MessageType.Error));
                    }

                    var rowValidations = new RowValidations();
                    rowValidations.Add(new RowValidation<RigaValoriLifoDettaglio>
                    {
                        Predicate = a => String.IsNullOrWhiteSpace(a.CodiceArticolo),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice Articolo", -1, MessageType.Error, pos)
                    });

                    // The article check and the duplicate check both run, so a single Save can
                    // report both kinds of error.
                    CheckArticoliMancanti(messageList);

                    CheckArticoliDuplicati(messageList);
                    break;
            }
        }        
        
        /// <summary>
        /// Save replaces the data in three steps, delete, insert and reread, and returns the new
        /// rows. Other action names return an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case ActionName.Refresh:
                    LeggiValoriLifo(result);
                    break;

                case ActionName.Save:
                    CancellaValoriLifo();
                    InserisciValoriLifo();
                    LeggiValoriLifo(result);
                    break;
            }

            return result;
        }

        void LeggiValoriLifo(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = Entity.GetDataParameters(ActionName.Refresh);
            System.Text.StringBuilder sqlcmd = new System.Text.StringBuilder();

            sqlcmd.Clear();
            // SELECT INTO fills the temp table whose name CreateTempTable puts in place of
            // TempTablePlaceHolder. Only rows whose CodArt exists in MAGAnagraficaArticoli are
            // read, because of the inner join.
            sqlcmd.AppendFormat("SELECT MAGValoriLifo.*, MAGAnagraficaArticoli.Descrizione " +
                                "INTO {0} " +
                                "FROM MAGValoriLifo " +
                                "INNER JOIN MAGAnagraficaArticoli ON MAGValoriLifo.CodArt = MAGAnagraficaArticoli.CodArt " +
                                "WHERE CodEsercizio = @CodiceEsercizio AND CodMag = @CodiceMagazzino", TempTablePlaceHolder);

            var tempTable = CreateTempTable<RigaValoriLifoDettaglio>("RigheValoriLifo", sqlcmd.ToString(), dataParameters);

            sqlcmd.Clear();
            // Makes CodMag nullable in the temp table, so rows there can be held without a
            // warehouse code. InserisciValoriLifo takes the warehouse from the parameters instead.
            sqlcmd.AppendFormat("ALTER TABLE {0} ALTER COLUMN CodMag varchar(10) NULL", tempTable.TableName);
            db.ExecuteCommand(sqlcmd.ToString());

           
            result.Data.Add(tempTable);
        }

        /// <summary>
        /// Removes all layers for the year and warehouse. Layers that were dropped from the grid
        /// disappear because of this delete, not through any separate step.
        /// </summary>
        void CancellaValoriLifo()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = Entity.GetDataParameters(ActionName.Refresh);
            System.Text.StringBuilder sqlcmd = new System.Text.StringBuilder();

            sqlcmd.Clear();
            sqlcmd.Append("DELETE FROM MAGValoriLifo WHERE "
                    + " CodEsercizio = @CodiceEsercizio AND CodMag = @CodiceMagazzino");

            db.ExecuteCommand(sqlcmd.ToString(), dataParameters);
        }

        /// <summary>
        /// Must run after CancellaValoriLifo, or the edited rows would be added on top of the
        /// stored ones.
        /// </summary>
        void InserisciValoriLifo()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = Entity.GetDataParameters(ActionName.Refresh);
            System.Text.StringBuilder sqlcmd = new System.Text.StringBuilder();

            dataParameters.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));

            sqlcmd.Clear();
            // The INSERT has no column list, so the selected values go to MAGValoriLifo's columns
            // by position. Year and warehouse come from the parameters, not from the rows, and
            // IdMemoNote is always 0.
            sqlcmd.AppendFormat("INSERT INTO MAGValoriLifo "
                + "SELECT CodEsercizio = @CodiceEsercizio, "
                + " CodMag = @CodiceMagazzino, "
                + "CodArt, "
                + " QtaIncremento, "
                + " QtaResidua, "
                + " ValUnitario, "
                + " IdMemoNote = 0 "
                + "FROM {0}", Entity.RigheValoriLifo.TableName);
            // Rows whose TempTableColumnState is 3 are left out of the insert, as in both Save
            // checks.
            sqlcmd.Append(" WHERE TempTableColumnState <> @TempTableColumnState");
            db.ExecuteCommand(sqlcmd.ToString(), dataParameters);
        }

        void CheckArticoliMancanti(MessageList messageList)
        {
            DataTable table = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));

            // Treats a NULL code, or one made only of spaces, as missing. Any number of such rows
            // gives a single error message.
            db.ExecuteRead(table, String.Format("SELECT CodArt FROM {0} WHERE TempTableColumnState <> @TempTableColumnState AND (CodArt IS NULL OR LTRIM(RTRIM(CodArt)) = '')", Entity.RigheValoriLifo.TableName), dataParameters);

            if (table.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Impostare il codice Articolo", -1, MessageType.Error));
            }
        }

        void CheckArticoliDuplicati(MessageList messageList)
        {
            DataTable table = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            System.Text.StringBuilder sqlcmd = new System.Text.StringBuilder();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));

            sqlcmd.Clear();
            // Groups the rows that are kept by code. For example, codes A, A, B give one row for
            // A. COUNT(CodArt) ignores NULL, so missing codes are never reported as repeated.
            sqlcmd.AppendFormat("SELECT COUNT(CodArt), CodArt FROM {0} WHERE TempTableColumnState <> @TempTableColumnState GROUP BY CodArt HAVING COUNT(CodArt) > 1", Entity.RigheValoriLifo.TableName);
            db.ExecuteRead(table, sqlcmd.ToString(), dataParameters);

            // Adds one message for each repeated code, not one for each repeated row.
            foreach (DataRow row in table.Rows)
            {
                messageList.Add(new MessageItem("L'articolo {0} è ripetuto", -1, MessageType.Error, row.GetField<string>("CodArt")));
            }
        }
    }
}
