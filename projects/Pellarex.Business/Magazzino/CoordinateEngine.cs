/*
 * Validates warehouse coordinates before they are saved. CheckUpdate runs the base checks, then
 * two checks of its own, each of which only adds error messages to the shared MessageList and
 * never throws. CheckDescrizione rejects a description that another coordinate already uses, with
 * a scope that depends on the coordinate type. CheckMovimentazione only acts when an existing
 * coordinate changes to a specific type. In that case it reads the stored type through
 * GetTipoCoordinataSalvataSuDB and searches seven movement-detail tables for any use of the
 * coordinate id.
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
    public class CoordinateEngine : CardEngineBase
    {
        protected CoordinateEngine(string item) : base(item) { }

        protected CoordinateEntity Entity
        {
            get
            {
                return (CoordinateEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Both checks always run, so one save can report a duplicate description and several usage
        /// errors together.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            CheckDescrizione(messageList);
            CheckMovimentazione(messageList);
        }

        void CheckDescrizione(MessageList messageList)
        {
            StringBuilder sqlcmd = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdCoordinata", DataType.Int, Entity.Coordinata));
            parameters.Add(new DataParameter("Descrizione", DataType.String, Entity.Descrizione));
            parameters.Add(new DataParameter("TipoCoordinata", DataType.Int, Entity.TipoCoordinata));
            parameters.Add(new DataParameter("TipoCoordinataTutti", DataType.Int, Enum.TipoCoordinata.Tutte));

            sqlcmd.Append("SELECT COUNT(Descrizione) ");
            sqlcmd.Append("FROM MAGCoordinate ");
            // A coordinate of type Tutte clashes with any other coordinate that has the same
            // description, whatever its type.
            if (Entity.TipoCoordinata == Enum.TipoCoordinata.Tutte)
            {
                sqlcmd.Append("WHERE Descrizione = @Descrizione AND IdCoordinata <> @IdCoordinata");
            }
            else
            {
                // A coordinate of a specific type only clashes with coordinates of that same type.
                // For example, with an existing Tutte coordinate "A1", a new type-2 coordinate
                // "A1" passes. Saving a Tutte "A1" while a type-2 "A1" exists fails.
                sqlcmd.Append("WHERE Descrizione = @Descrizione AND TipoCoordinata = @TipoCoordinata AND TipoCoordinata <> @TipoCoordinataTutti AND IdCoordinata <> @IdCoordinata");
            }

            if (db.ExecuteScalar<int>(sqlcmd.ToString(), parameters) > 0)
            {
                messageList.Add(new MessageItem("La coordinata è già stata definita per lo stesso tipo di coordinata", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Reads the type that is currently stored for this IdCoordinata, so CheckMovimentazione
        /// can compare it with the edited value.
        /// </summary>
        int GetTipoCoordinataSalvataSuDB()
        {
            StringBuilder sqlcmd = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable table = new DataTable();

            parameters.Add(new DataParameter("IdCoordinata", DataType.Int, Entity.Coordinata));

            sqlcmd.Append("SELECT TipoCoordinata ");
            sqlcmd.Append("FROM MAGCoordinate ");
            sqlcmd.Append("WHERE IdCoordinata = @IdCoordinata");

            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if(table.Rows.Count > 0)
            {
                return table.Rows[0].GetField<int>("TipoCoordinata");
            }
            else
            {
                // No stored row yields 0. That is compared as an int against the entity's type, so
                // it counts as a change unless that type also casts to 0.
                return 0;
            }
        }

        /// <summary>
        /// Only modified records are checked, and only when the type really changes to a value
        /// other than Tutte. Changing to Tutte, or keeping the same type, skips every query.
        /// </summary>
        void CheckMovimentazione(MessageList messageList)
        {
            StringBuilder sqlcmd = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable table = new DataTable();

            if (Entity.EntityState == CardEntityState.Modified && GetTipoCoordinataSalvataSuDB() != (int)Entity.TipoCoordinata && Entity.TipoCoordinata != Enum.TipoCoordinata.Tutte)
            {
                // The same parameter set is reused for all seven queries, because each one filters
                // on the same @IdCoordinata.
                parameters.Add(new DataParameter("IdCoordinata", DataType.Int, Entity.Coordinata));

                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM MAGMovDettaglioMovimentazione ");
                // A coordinate counts as used if it appears in any of the four axis columns X, Y,
                // Z or W.
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                if(table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata nei movimenti di magazzino", -1, MessageType.Error));
                }
                
                // The table and the SQL builder are cleared before each new query, so rows from
                // the previous table do not count as hits for the next one.
                table.Clear();
                sqlcmd.Clear();
                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM ATTDocDettaglioMovimentazione ");
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                if (table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata nei documenti del ciclo attivo", -1, MessageType.Error));
                }

                table.Clear();
                sqlcmd.Clear();
                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM PASDocDettaglioMovimentazione ");
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                if (table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata nei documenti del ciclo passivo", -1, MessageType.Error));
                }

                table.Clear();
                sqlcmd.Clear();
                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM PRDDocDettaglioMovimentazione ");
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                if (table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata negli ordini di produzione", -1, MessageType.Error));
                }

                table.Clear();
                sqlcmd.Clear();
                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM PRDDocTesteDettaglioMovimentazione ");
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                // This repeats the message of the previous query, so a coordinate used in both
                // production tables gets the same error twice.
                if (table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata negli ordini di produzione", -1, MessageType.Error));
                }

                table.Clear();
                sqlcmd.Clear();
                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM MAGScontriniDettaglioMovimentazione ");
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                if (table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata negli scontrini", -1, MessageType.Error));
                }

                table.Clear();
                sqlcmd.Clear();
                sqlcmd.Append("SELECT TOP 1 IdDoc ");
                sqlcmd.Append("FROM ATTPackingDettaglioMovimentazione ");
                sqlcmd.Append("WHERE IdCoordinataX = @IdCoordinata OR IdCoordinataY = @IdCoordinata OR IdCoordinataZ = @IdCoordinata OR IdCoordinataW = @IdCoordinata");

                db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                if (table.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("La coordinata è già stata utilizzata nei packing list", -1, MessageType.Error));
                }
            }
        }
    }
}
