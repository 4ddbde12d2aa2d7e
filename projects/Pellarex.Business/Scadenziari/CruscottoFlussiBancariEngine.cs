/*
 * Drives a bank-flows dashboard over open instalments. Read sets two flags from whether any
 * STDBancheDitta row has a main bank or a TipoRapporto of 0. "Refresh" rebuilds a master/detail
 * temp pair of bank rows and instalments from the current filters. "Save" writes edited bank and
 * payment-type ids back to COGScadenze. Select-all reports how many rows the paged table holds.
 */
using System;
using Pellarex.EstroAF;
using System.Data;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Scadenziari
{
    public class CruscottoFlussiBancariEngine : ActionViewEngineBase 
    {        
        #region Constructors
        protected CruscottoFlussiBancariEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion
        #region Properties
        protected CruscottoFlussiBancariEntity Entity
        {
            get { return ((CruscottoFlussiBancariEntity)mEntity); }
        }
        #endregion
        #region Methods
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.BanchePrincipaliGestite = VerificaGestioneBanchePrincipali();
            Entity.TipoRapportoNessuno = VerificaTipoRapportoNessuno();
            return Entity;
        }      
        /// <summary>
        /// Unknown action names fall through and return the empty result built here.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            switch (actionName)
            { 
                case "Refresh":
                    Refresh(result, db);
                    break;
                case "Save":
                    Salva(result, db);
                    break;
            }
            return result;
        }
        /// <summary>
        /// TOP 1 limits the read to a single row, so the flag only answers whether at least one
        /// bank has a non-zero IdBancaPrincipale.
        /// </summary>
        private bool VerificaGestioneBanchePrincipali()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            string strSQL = @"SELECT TOP 1 * from STDBancheDitta where IdBancaPrincipale <> 0 ";
            db.ExecuteRead(dt, strSQL);
            return dt.Rows.Count > 0;
        }

        private bool VerificaTipoRapportoNessuno()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            string strSQL = @"SELECT TOP 1 * from STDBancheDitta where TipoRapporto = 0 ";
            db.ExecuteRead(dt, strSQL);
            return dt.Rows.Count > 0;
        }
        

        /// <summary>
        /// Only detail rows whose TempTableColumnState is 2 are copied back, matched on the
        /// composite key IdScadenza plus NrRata. Every other row in COGScadenze is left as it is.
        /// The info message is added without checking how many rows changed.
        /// </summary>
        private void Salva(ResultEntity result, DataDB db)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat(
                            @"UPDATE COGScadenze  
                                    SET COGScadenze.IdBancaditta =  TMP.IdBancaditta, COGScadenze.IdTipologiaPagamento = TMP.IdTipologiaPagamento
                                    FROM COGScadenze AS S
                                    INNER JOIN {0} TMP ON S.IdScadenza = TMP.IdScadenza AND S.NrRata = TMP.NrRata AND TMP.TempTableColumnState = 2"
                                    ,Entity.RigheBanca.Slave.TableName);
            db.ExecuteCommand(strSQL.ToString());
            result.MessageList.Add(new MessageItem("Operazione avvenuta con successo", -1, MessageType.Info));
        }

        private void Refresh(ResultEntity result, DataDB db)
        {
            // A payment type above zero is passed as its text, for example 4 becomes "4". Zero or
            // a negative value sends an empty string.
            string listaTipologiePagamento = string.Empty;
            if (Entity.IdTipologiaPagamento > 0)
            {
                listaTipologiePagamento = Entity.IdTipologiaPagamento.ToString();
            }

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("TipoRapporto", DataType.Int, Entity.TipoRapporto));
            dataParameters.Add(new DataParameter("IdBanca", DataType.Int, Entity.IdBanca));
            dataParameters.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            dataParameters.Add(new DataParameter("DataFinoA", DataType.Date, Entity.DataA));
            dataParameters.Add(new DataParameter("DataDa", DataType.Date, Entity.DataDa));
            dataParameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, listaTipologiePagamento));
            dataParameters.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
            dataParameters.Add(new DataParameter("ItemName", DataType.String, mItemName));

            // Master and detail rows are linked on IdBancaDitta in both tables, which is also the
            // key column named in the last two arguments.
            PropertyRelation relation = new PropertyRelation("IdBancaDitta", "IdBancaDitta", DataType.Int);

            // The temp tables are filled by "COGScadenzeCruscottoFlussi" with the parameters
            // above, including user name and item name. The new pair replaces Entity.RigheBanca
            // and is what Salva later reads.
            var t = CreateTempTable1NSP<RigaBancheCF, RigaTemporaneoScadenzeAperte>(
                                            "RigheBanca",
                                            "COGScadenzeCruscottoFlussi", 
                                            dataParameters, 
                                            relation, 
                                            "IdBancaDitta", 
                                            "IdBancaDitta");

            Entity.RigheBanca = t;

            result.Data.Add(Entity.RigheBanca);
        }

        /// <summary>
        /// When selecting, the count covers every row of the paged table with no filter on a
        /// selection flag. Deselecting reports 0. The base handler runs first either way.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            base.OnSelectAll(selected, pagedData1N);

            int rowCount = 0;

            if (selected)
            {
                DataDB db = DataDBFactory.DBCreate();

                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendFormat(
                                @"SELECT COUNT(*) FROM {0}", pagedData1N.TableName);

                rowCount = db.ExecuteScalar<int>(strSQL.ToString(), (DataParameters)null);
            }
            
            ResultEntity result = new ResultEntity();
            result.Data.Add("CountSelezione", rowCount);
            return result;
        }

        #endregion
    }
}
