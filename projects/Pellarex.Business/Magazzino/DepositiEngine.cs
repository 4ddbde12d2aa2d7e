/*
 * Guards changes to a warehouse deposit's location settings once the deposit is in use, and
 * removes its initial-quantity rows when it is deleted. CheckUpdate only acts on modified records,
 * and only if CheckDepositoMovimentato finds the deposit in warehouse, sales or purchase rows. It
 * then compares the edited flags and coordinate count with the values stored in MAGDepositi, using
 * CheckCoordinateUtilizzate to tell whether any movement detail for the deposit holds a non-zero
 * coordinate. DeletePreviousData runs after the base delete step and uses the same db.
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
    public class DepositiEngine : CardEngineBase
    {
        protected DepositiEngine(string item) : base(item) { }

        protected DepositiEntity Entity
        {
            get
            {
                return (DepositiEntity)mBusinessEntity;
            }
        }
        
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // New and deleted deposits skip every check here. So does a modified deposit with no
            // movement rows, because it can still be changed freely.
            if (Entity.EntityState == CardEntityState.Modified)
            {
                if(CheckDepositoMovimentato())
                {
                    StringBuilder sqlcmd = new StringBuilder();
                    DataDB db = DataDBFactory.DBCreate();
                    DataParameters parameters = new DataParameters();
                    DataTable table = new DataTable();

                    parameters.Add(new DataParameter("Pk", DataType.String, Entity.Deposito));

                    // Loads the stored values. If no row exists for CodDep, no check below runs.
                    sqlcmd.Append("SELECT GestisceUbicazioni, NumeroCoordinate, UbicazioniFacoltative FROM MAGDepositi WHERE CodDep = @Pk");
                    db.ExecuteRead(table, sqlcmd.ToString(), parameters);

                    if (table.Rows.Count > 0)
                    {
                        // Computed once, before the branches. The first and last branches need it,
                        // and each call runs up to three queries.
                        Boolean coordinateUtilizzate = CheckCoordinateUtilizzate();
                        

                        // Turning location management off is blocked only when some movement
                        // already has a coordinate. The return stops further checks, so only this
                        // one error is reported.
                        if(!Entity.GestisceUbicazioni && table.Rows[0].GetField<Boolean>("GestisceUbicazioni") && coordinateUtilizzate)
                        {
                            messageList.Add(new MessageItem("Impossibile disabilitare la gestione delle Ubicazioni in quanto sono già state specificate delle coordinate per il deposito", -1, MessageType.Error));
                            return;
                        }
                        else if(Entity.GestisceUbicazioni && !table.Rows[0].GetField<Boolean>("GestisceUbicazioni"))
                        {
                            if(!Entity.UbicazioniFacoltative)
                            {
                                messageList.Add(new MessageItem("Impossibile rendere obbligatoria la gestione delle Ubicazioni in quanto il deposito è già stato utilizzato", -1, MessageType.Error));
                                return;
                            }
                        }
                        else
                        {
                            // Reached when the flag is unchanged, or when it is turned off with no
                            // coordinates used. For example, with 3 stored and 2 requested, this
                            // is an error only if CheckCoordinateUtilizzate found a coordinate.
                            if (Entity.NumeroCoordinate != table.Rows[0].GetField<Int16>("NumeroCoordinate") && coordinateUtilizzate)
                            {
                                messageList.Add(new MessageItem(
                                    "Impossibile specificare un Numero di Coordinate diverso da {0} in quanto sono già state specificate delle coordinate per il deposito",
                                    -1, MessageType.Error, table.Rows[0].GetField<Int16>("NumeroCoordinate").ToString()));                         
                            }

                            // Covers switching from optional to mandatory while location
                            // management stays on. Both errors in this branch can be reported
                            // together.
                            if(Entity.GestisceUbicazioni && !Entity.UbicazioniFacoltative && table.Rows[0].GetField<Boolean>("UbicazioniFacoltative"))
                            {
                                messageList.Add(new MessageItem("Impossibile rendere obbligatoria la gestione delle Ubicazioni in quanto il deposito è già stato utilizzato", -1, MessageType.Error));
                            }
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// The base step runs first. The extra deletes run only for a deletion, not when the same
        /// hook is reached during a normal update.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            if (Entity.EntityState == CardEntityState.Deleted)
            {
                StringBuilder sqlcmd = new StringBuilder();
                DataParameters parameters = new DataParameters();

                parameters.Add(new DataParameter("Deposito", DataType.String, primaryKeyValue));

                // Initial quantities and their details are removed by deposit code. Both
                // statements run on the db passed in, not on a new one.
                db.ExecuteCommand("DELETE FROM MAGQtaDepositiIniz WHERE CodDep = @Deposito", parameters);
                db.ExecuteCommand("DELETE FROM MAGQtaDepositiInizDettagli WHERE CodDep = @Deposito", parameters);
            }
        }

        /// <summary>
        /// Checks the warehouse, sales and purchase row tables in order and stops at the first hit.
        /// Each query joins the rows with their detail rows on both the document id and the row id.
        /// </summary>
        Boolean CheckDepositoMovimentato()
        {
            StringBuilder sqlcmd = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Deposito", DataType.String, Entity.Deposito));

            sqlcmd.Append("SELECT TOP 1 CodDep FROM MAGMovRighe ");
            sqlcmd.Append("INNER JOIN MAGMovDettaglioRighe ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag AND MAGMovRighe.IdRiga = MAGMovDettaglioRighe.IdRiga ");
            sqlcmd.Append("WHERE CodDep = @Deposito");
            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if (table.Rows.Count > 0)
                return true;
            
            sqlcmd.Clear();

            sqlcmd.Append("SELECT TOP 1 CodDep FROM ATTDocRighe ");
            sqlcmd.Append("INNER JOIN ATTDocDettaglioRighe ON ATTDocRighe.IdDoc = ATTDocDettaglioRighe.IdDoc AND ATTDocRighe.IdRiga = ATTDocDettaglioRighe.IdRiga ");
            sqlcmd.Append("WHERE CodDep = @Deposito");
            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if (table.Rows.Count > 0)
                return true;

            sqlcmd.Clear();

            sqlcmd.Append("SELECT TOP 1 CodDep FROM PASDocRighe ");
            sqlcmd.Append("INNER JOIN PASDocDettaglioRighe ON PASDocRighe.IdDoc = PASDocDettaglioRighe.IdDoc AND PASDocRighe.IdRiga = PASDocDettaglioRighe.IdRiga ");
            sqlcmd.Append("WHERE CodDep = @Deposito");
            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if (table.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Like CheckDepositoMovimentato, but it joins movement details to detail rows on document,
        /// row and detail number. It only counts rows where at least one axis coordinate is
        /// non-zero, so 0 means no coordinate.
        /// </summary>
        Boolean CheckCoordinateUtilizzate()
        {
            StringBuilder sqlcmd = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Deposito", DataType.String, Entity.Deposito));

            sqlcmd.Append("SELECT TOP 1 DM.IdDoc FROM MAGMovDettaglioMovimentazione DM ");
            sqlcmd.Append("INNER JOIN MAGMovDettaglioRighe DR ");
            sqlcmd.Append("ON DM.IdDoc = DR.IdMovMag AND DM.IdRiga = DR.IDRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sqlcmd.Append("WHERE CodDep = @Deposito AND (IdCoordinataX <> 0 OR IdCoordinataY <> 0 OR IdCoordinataZ <> 0 OR IdCoordinataW <> 0) ");
            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if (table.Rows.Count > 0)
                return true;

            sqlcmd.Clear();

            sqlcmd.Append("SELECT TOP 1 DM.IdDoc FROM ATTDocDettaglioMovimentazione DM ");
            sqlcmd.Append("INNER JOIN ATTDocDettaglioRighe DR ");
            sqlcmd.Append("ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IDRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sqlcmd.Append("WHERE CodDep = @Deposito AND (IdCoordinataX <> 0 OR IdCoordinataY <> 0 OR IdCoordinataZ <> 0 OR IdCoordinataW <> 0) ");
            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if (table.Rows.Count > 0)
                return true;

            sqlcmd.Clear();

            sqlcmd.Append("SELECT TOP 1 DM.IdDoc FROM PASDocDettaglioMovimentazione DM ");
            sqlcmd.Append("INNER JOIN PASDocDettaglioRighe DR ");
            sqlcmd.Append("ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IDRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sqlcmd.Append("WHERE CodDep = @Deposito AND (IdCoordinataX <> 0 OR IdCoordinataY <> 0 OR IdCoordinataZ <> 0 OR IdCoordinataW <> 0) ");
            db.ExecuteRead(table, sqlcmd.ToString(), parameters);

            if (table.Rows.Count > 0)
                return true;

            return false;
        }
    }
}
