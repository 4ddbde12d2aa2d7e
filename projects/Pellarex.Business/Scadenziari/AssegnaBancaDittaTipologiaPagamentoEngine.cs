/*
 * Assigns a bank and/or a payment type to the selected instalments of a modal's working pair of
 * tables, a master of per-bank totals and a slave of instalments flagged by IsSelected. Read
 * stores the instalment pair from the parameter, and the "Confirm" action then works on it.
 * Confirm first moves the summed SaldoData of the selected rows into the target bank's master
 * total, creating the master row if needed. StornaAggiorna then takes those amounts off the banks
 * the rows came from and re-points the rows. The payment type is written next, then the selection
 * is cleared and the pair refreshed.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Scadenziari
{
    public class AssegnaBancaDittaTipologiaPagamentoEngine : ModalEngineBase 
    {        
        #region Constructors
        protected AssegnaBancaDittaTipologiaPagamentoEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion
        #region Properties
        protected AssegnaBancaDittaTipologiaPagamentoEntity Entity
        {
            get { return (mEntity as AssegnaBancaDittaTipologiaPagamentoEntity); }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The cast yields null for any other parameter type, and reading Scadenze from it would
        /// then throw, so callers must pass an AssegnaBancaDittaTipologiaPagamentoParamEntity.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                AssegnaBancaDittaTipologiaPagamentoParamEntity p = (param as AssegnaBancaDittaTipologiaPagamentoParamEntity);
                Entity.Scadenze = p.Scadenze;
            }
            
            return mEntity;
        }

        /// <summary>
        /// Only "Confirm" is handled; any other action name returns null rather than an empty
        /// result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            if (actionName == "Confirm")
            {
                result = Confirm();
            }

            return result;
        }
        /// <summary>
        /// A zero id on either side skips that assignment, so with both at zero only the
        /// deselection and refresh run. BancaAssente is not touched when no bank is assigned and
        /// keeps its earlier value.
        /// </summary>
        private ResultEntity Confirm()
        {
            ResultEntity result = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder strSQLClause = new StringBuilder();
            // One parameter set is shared by every statement below. The bank branch fills it, and
            // AggiornaTipologiaPagamento adds its own distinctly named entry to it.
            DataParameters pars = new DataParameters();

            if (Entity.IdBancaDittaAssegnato != 0)
            {
                strSQLClause.AppendFormat(
                    @"SELECT SUM({0}.SaldoData)
                                FROM {0}
                                Where {0}.Isselected = 1", Entity.Scadenze.Slave.TableName);

                // importoSpostato is the total being moved, for example 100 from bank 3 plus 50
                // from bank 5 gives 150.
                decimal importoSpostato = db.ExecuteScalar<decimal>(strSQLClause.ToString(), (DataParameters)null);
                
                pars.Add(new DataParameter("importoSpostato", DataType.Decimal, importoSpostato));
                pars.Add(new DataParameter("idBancaDitta", DataType.Int, Entity.IdBancaDittaAssegnato));
                strSQLClause.Clear();
                strSQLClause.AppendFormat(
                    @"Select COUNT(IdBancaDitta) from {0}                             
                                WHERE {0}.IdBancaDitta = @idBancaDitta", Entity.Scadenze.Master.TableName);
                int countRecord = db.ExecuteScalar<int>(strSQLClause.ToString(), pars);
                // No master row for the target bank yet, so one is inserted with TotaleScadenze
                // already set to the moved amount and both castelletto columns at 0.
                if (countRecord == 0)
                {
                    Entity.BancaAssente = true;
                    BancaDitta banca = AlbeTorCommon.GetBancheDitta(this.AlbeTor, Entity.IdBancaDittaAssegnato);
                    pars.Add(new DataParameter("descrizioneBancaDitta", DataType.String, banca.Descrizione));
                    pars.Add(new DataParameter("tipoRapporto", DataType.Int, banca.TipoRapporto));
                    pars.Add(new DataParameter("maxCastelletto", DataType.Decimal, banca.Castelletto));
                    strSQLClause.Clear();

                    strSQLClause.AppendFormat(
                     @"INSERT INTO {0}              
                    (IdBancaDitta, DescrizioneBancaDitta, TotaleScadenze, TipoRapporto, MaxCastelletto, CastellettoResiduo)
                    Values(@idBancaDitta, @descrizioneBancaDitta, @importoSpostato, @tipoRapporto, 0, 0)", Entity.Scadenze.Master.TableName);
                    db.ExecuteCommand(strSQLClause.ToString(), pars);
                    // The insert precedes StornaAggiorna so the new row exists before the selected
                    // instalments are re-pointed at it.
                    StornaAggiorna(db, pars);
                }
                else
                {
                    Entity.BancaAssente = false;
                    strSQLClause.Clear();
                    // The existing total grows by the full moved amount. Any selected rows already
                    // on this bank are taken back off by StornaAggiorna, so their net effect is
                    // zero.
                    strSQLClause.AppendFormat(
                            @"UPDATE {0} 
                                SET TotaleScadenze = TotaleScadenze + @importoSpostato
                                FROM {0}
                                WHERE {0}.IdBancaDitta = @idBancaDitta", Entity.Scadenze.Master.TableName, pars);
                    db.ExecuteCommand(strSQLClause.ToString(), pars);
                    StornaAggiorna(db, pars);
                }

            }
            if (Entity.IdTipologiaPagamentoAssegnata != 0) 
            {
                AggiornaTipologiaPagamento(db, pars);
            }

            // Both updates filter on IsSelected = 1, so clearing the flag must come after them or
            // they would match no rows.
            DeselezionaScadenzeElaborate(db);
            Refresh(Entity.Scadenze);

            result.Data.Add(Entity.Scadenze);
            result.Data.Add("BancaAssente", Entity.BancaAssente);

            return result;
        }
        private void DeselezionaScadenzeElaborate(DataDB db)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat(@"UPDATE {0} 
                                SET IsSelected = 0
                                WHERE {0}.IsSelected = 1", Entity.Scadenze.Slave.TableName);
            db.ExecuteCommand(strSQL.ToString());
        }
        /// <summary>
        /// The id is written first because the description join reads IdTipologiaPagamento from the
        /// same rows. Reversing the two statements would copy the old type's description.
        /// </summary>
        private void AggiornaTipologiaPagamento(DataDB db, DataParameters pars)
        {
            pars.Add(new DataParameter("IdTipologiaPagamentoAssegnata", DataType.Int, Entity.IdTipologiaPagamentoAssegnata));

            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat(
                          @"UPDATE {0} 
                            SET IdTipologiaPagamento = @IdTipologiaPagamentoAssegnata 
                            WHERE {0}.IsSelected = 1", Entity.Scadenze.Slave.TableName);
            db.ExecuteCommand(strSQL.ToString(), pars);

            strSQL.Clear();
            strSQL.AppendFormat(
                        @"UPDATE {0} 
                                SET DescrizioneTipologiaPagamento = P.Descrizione 
                                FROM {0} 
                                INNER JOIN STDTipologiePagamento AS P ON {0}.IdTipologiaPagamento = P.IdTipologiaPagamento                            
                            WHERE {0}.IsSelected = 1", Entity.Scadenze.Slave.TableName);
            db.ExecuteCommand(strSQL.ToString(), pars);
        }
        /// <summary>
        /// The subtraction runs while the selected rows still carry their previous bank ids,
        /// grouping them per source bank. In the 150 example, bank 3 loses 100 and bank 5 loses 50.
        /// Running the reassignment first would subtract everything from the new bank instead.
        /// </summary>
        private void StornaAggiorna(DataDB db, DataParameters pars)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.Clear();
            strSQL.AppendFormat(
                        @"UPDATE {0} 
                                SET TotaleScadenze = TotaleScadenze - T.Sum
                                FROM {0}
                                INNER JOIN 
                                        (SELECT IdBancaDitta, SUM(SaldoData) as Sum
                                        FROM {1} 
                                        WHERE {1}.IsSelected = 1 GROUP BY {1}.IdBancaDitta) T
                                ON T.IdBancaDitta = {0}.IdBancaDitta ", Entity.Scadenze.Master.TableName, Entity.Scadenze.Slave.TableName, pars);
            db.ExecuteCommand(strSQL.ToString(), pars);
            

            strSQL.Clear();
            // The description comes from the STDBancheDitta row whose IdBanca matches
            // @idBancaDitta.
            strSQL.AppendFormat(
                        @"UPDATE {0} 
                                SET IdBancaDitta = @idBancaDitta, DescrizioneBancaDitta = STDBancheDitta.Descrizione
                                FROM {0}
                                INNER JOIN STDBancheDitta ON STDBancheDitta.IdBanca =  @idBancaDitta
                                WHERE {0}.IsSelected = 1", Entity.Scadenze.Slave.TableName);
            db.ExecuteCommand(strSQL.ToString(), pars);
            

        }
        #endregion

    }
}
