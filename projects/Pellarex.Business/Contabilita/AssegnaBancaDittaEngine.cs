/*
 * Applies a bank and/or a due date, chosen in a modal, to the selected rows of a due-dates working
 * table, then returns the refreshed table. Read takes the table from the caller's parameter
 * entity. The Confirm action runs up to two UPDATE statements against that table by name and then
 * refreshes it. Entity.Scadenze must therefore be set by Read before Confirm runs.
 */
using System;
using System.Text;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class AssegnaBancaDittaEngine
      : ModalEngineBase
    {
        protected AssegnaBancaDittaEngine(String itemName)
          : base(itemName)
        { }

        protected AssegnaBancaDittaEntity Entity
        {
            // Uses as, so it yields null when mEntity holds another type.
            get { return mEntity as AssegnaBancaDittaEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                var entityParam = param as ManutenzioneScadenzeParamEntity;
                // The table is copied only when a parameter is given; Confirm later reads its
                // TableName.
                Entity.Scadenze = entityParam.Scadenze;
            }
            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            // Any action name other than Confirm returns null.
            switch (actionName)
            {
                case "Confirm":
                    result = Confirm();
                    break;
            }

            return result;
        }

        private ResultEntity Confirm()
        {
            var result = new ResultEntity();
            var db = DataDBFactory.DBCreate();
            var sb = new StringBuilder();
            DataParameters pars = new DataParameters();

            // Zero means no bank was chosen, so the bank update is skipped.
            if (Entity.IdBancaDittaAssegnato != 0)
            {

                pars.Add(new DataParameter("idBancaDitta", DataType.Int, Entity.IdBancaDittaAssegnato));
                // The join is on the parameter, not on a column, so it copies the chosen bank's
                // description into every selected row.
                sb.AppendFormat(@"UPDATE {0} 
                            SET IdBancaDitta = @idBancaDitta, DescrizioneBancaDitta = STDBancheDitta.Descrizione 
                            FROM {0}
                            INNER JOIN STDBancheDitta ON STDBancheDitta.IdBanca =  @idBancaDitta
                            WHERE {0}.IsSelected = 1", Entity.Scadenze.TableName);
                db.ExecuteCommand(sb.ToString(), pars);
            }

            // The pars collection is reused, so after the bank update this second command also
            // carries idBancaDitta. sb.Clear drops the first statement's text.
            if (!DBHelper.IsNullDate(Entity.DataScadenzaAssegnata))
            {
                pars.Add(new DataParameter("DataScadenza", DataType.Date, Entity.DataScadenzaAssegnata));
                sb.Clear();
                // Only selected rows whose absolute Saldo equals the absolute sum of ImportoDare
                // and ImportoAvere get the new date; other selected rows keep their old one.
                sb.AppendFormat(@"UPDATE {0} 
                            SET DataScadenza = @DataScadenza 
                            WHERE {0}.IsSelected = 1 AND ABS(Saldo) = ABS(ImportoDare + ImportoAvere) ", Entity.Scadenze.TableName);
                db.ExecuteCommand(sb.ToString(), pars);
            }

            // Refresh runs even when neither update executed, and the same table object is
            // returned in the result.
            Refresh(Entity.Scadenze);

            result.Data.Add(Entity.Scadenze);

            return result;
        }
    }
}
