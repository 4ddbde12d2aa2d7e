/*
 * Locks the accounting entries of one month by setting the ScrittureContabiliBloccate flag on that
 * month's COGBollati row. Read presets year and month from the application date, and the "Execute"
 * action then runs the lock for whatever year and month the entity holds. The lock reads any
 * existing row for that year and month, then updates it or inserts a new one inside a single
 * transaction.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    public class BloccoScrittureMensileEngine : ActionViewEngineBase
    {

        protected BloccoScrittureMensileEngine(string itemName) : base(itemName)
        {
        }

        protected BloccoScrittureMensileEntity Entity => (BloccoScrittureMensileEntity)mEntity;

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Year and month come from the application date, not the system clock, so an
            // application date in March gives Mese 3.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Mese = (short)UserContext.Current.DataApplicazione.Month;
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // Action names other than "Execute" only run the base action and return an empty
            // result.
            base.Action(actionName);
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    BloccaScrittureMensili();
                    break;
            }

            return result;
        }

        private void BloccaScrittureMensili()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            DataTable tableBollato = new DataTable();
            int idBollato = 0;

            // The same parameter set serves the select and the later update or insert, and the
            // flag is always written as true.
            pars.Add(new DataParameter("@ScrittureContabiliBloccate", DataType.Boolean, true));
            pars.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            pars.Add(new DataParameter("@Mese", DataType.Int, Entity.Mese));
            pars.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            pars.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

            var strSql = @"SELECT * FROM COGBollati WHERE Anno = @Anno AND Mese = @Mese";
            tableBollato.Clear();
            // The existing row is read before Open and BeginTransaction, so this lookup is not
            // part of the transaction.
            db.ExecuteRead(tableBollato, strSql, pars);

            try
            {
                db.Open();
                db.BeginTransaction();
                if (tableBollato.Rows.Count != 0)
                {
                    // Only the first matching row is updated.
                    idBollato = tableBollato.Rows[0].GetField<int>("IDBollato");
                    pars.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                    strSql = @"UPDATE COGBollati 
                            SET Utente = @Utente, UltimaModifica = @UltimaModifica, ScrittureContabiliBloccate = @ScrittureContabiliBloccate
                            WHERE IDBollato = @idBollato";
                }
                else
                {
                    // A new row takes its key from the "COGBollati" counter.
                    idBollato = GetNextCounter("COGBollati");
                    pars.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                    strSql = @"INSERT INTO COGBollati (Anno, Mese, IDBollato, ScrittureContabiliBloccate, Utente, UltimaModifica, UtenteInserimento, DataInserimento) 
                            VALUES (@Anno, @Mese, @idBollato, @ScrittureContabiliBloccate, @Utente, @UltimaModifica, @Utente, @UltimaModifica)";
                }
                db.ExecuteCommand(strSql, pars);
                db.CommitTransaction();
            }
            catch (Exception)
            {
                // Rolls back, then rethrows the original exception. The finally block closes the
                // connection in both cases.
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

    }
}
