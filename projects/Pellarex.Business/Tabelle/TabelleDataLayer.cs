/*
 * Runs lookups against the company bank table, the ABI/CAB table, the chart of accounts and the
 * counters table. Each method opens its own connection from DataDBFactory, except ProssimoIdBanca,
 * which uses the DataDB it is given. The bank checks detect duplicates: same description, same
 * IBAN, same bank name plus RBN, or another default bank. The IBAN, name and default checks skip
 * the row with the given id, so a bank being edited does not match itself. The counter methods
 * either advance the bank counter through a stored procedure or only read its current value.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class TabelleDataLayer : DataLayerBase
    {
        #region Constructors

        /// <summary>
        /// itemName is handed unchanged to DataLayerBase.
        /// </summary>
        protected TabelleDataLayer(String itemName) :
            base(itemName)
        { }

        #endregion

        #region Banche

        /// <summary>
        /// True when at least one row has exactly this description; no id is excluded, so an
        /// existing bank matches its own description.
        /// </summary>
        public bool EsisteBancaDitta(string descrizioneBanca)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            StringBuilder sqlSelect = new StringBuilder("");

            sqlSelect.Append("SELECT * ");
            sqlSelect.Append("FROM STDBancheDitta ");
            sqlSelect.Append("WHERE Descrizione = @descrizione");

            db.ExecuteRead(table, sqlSelect.ToString(),
                new DataParameter("@descrizione", DataType.String, descrizioneBanca)
            );

            if (table.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        public bool EsisteBancaDittaDaIban(string checkDigit,string codCin,string codAbi,string codCab,string codCc,string codPaeseIban,int idBanca)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            StringBuilder sqlSelect = new StringBuilder("");

            // The IBAN is rebuilt in SQL by joining country code, check digit, CIN, ABI, CAB and
            // account number, and every row is read so that filtering happens in memory.
            sqlSelect.Append("SELECT (CodicePaeseIBAN + CheckDigitIBAN + CodiceCIN + Abi + Cab + NumeroCc) AS Iban, idBanca ");
            sqlSelect.Append("FROM STDBancheDitta ");

            db.ExecuteRead(table, sqlSelect.ToString());

            // The IBAN built by UtilityGestionale.CreaCodiceIban from the arguments is matched
            // with DataTable.Select, and rows whose idBanca equals the argument are excluded.
            if (table.Rows.Count > 0 && table.Select("Iban = '" + UtilityGestionale.CreaCodiceIban(checkDigit, codCin, codAbi, codCab, codCc, codPaeseIban) + "' AND idBanca <> " + idBanca.ToString()).Length > 0)
            {
                return true;
            }

            return false;
        }

        public bool EsisteBancaDittaNomeBancaRbn(string nomeBanca, string rbn, int idBanca)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sqlSelect = new StringBuilder("");
            // Bank name and RBN are read as one joined column, which is compared with nomeBanca +
            // rbn.
            sqlSelect.Append("SELECT IdBanca , (NomeBancaDF + RbnDF) as NomeRbn ");
            sqlSelect.Append("FROM STDBancheDitta ");

            DataTable table = new DataTable();

            db.ExecuteRead(table, sqlSelect.ToString());

            if (table.Rows.Count > 0)
            {
                foreach (DataRow r in table.Rows)
                {
                    // The loop stops at the first row of a different bank whose joined name and
                    // RBN match.
                    if (r.GetField<string>("NomeRbn") == nomeBanca + rbn 
                        && r.GetField<int>("IdBanca") != idBanca
                       )
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// True when some bank other than idBanca has the default flag set.
        /// </summary>
        public bool EsisteAltraBancaDefaultDF(int idBanca)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sqlSelect = new StringBuilder("");
            sqlSelect.Append("SELECT IdBanca , BancaDittaDefaultDF ");
            sqlSelect.Append("FROM STDBancheDitta ");

            DataTable table = new DataTable();

            db.ExecuteRead(table, sqlSelect.ToString());

            if (table.Rows.Count > 0)
            {
                foreach (DataRow r in table.Rows)
                {
                    if (r.GetField<bool>("BancaDittaDefaultDF")
                        && r.GetField<int>("IdBanca") != idBanca
                       )
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        public MessageItem CheckAbiCab(int idAbiCab, string abi, string cab)
        {
            // When both codes are blank there is nothing to check, and null is returned, which
            // also means no conflict.
            if (String.IsNullOrWhiteSpace(abi) && String.IsNullOrWhiteSpace(cab))
            {
                return null;
            }

            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAbiCab", DataType.Int, idAbiCab));
            parameters.Add(new DataParameter("@CodAbi", DataType.String, abi));
            parameters.Add(new DataParameter("@CodCab", DataType.String, cab));

            // The record with idAbiCab itself is excluded. For example, with idAbiCab 5, abi
            // "01005" and cab "03200", any other row holding both codes produces the message.
            db.ExecuteRead(
                table,
                @"SELECT IdAbiCab, CodAbi, CodCab FROM STDABICAB WHERE IdAbiCab <> @IdAbiCab AND (CodAbi= @CodAbi OR @CodAbi IS NULL) AND (CodCab = @CodCab OR @CodCab IS NULL)",
                parameters
            );

            MessageItem item = null;

            if (table.Rows.Count > 0)
            {
                // A non-null item signals the conflict to the caller; with no matching row the
                // method returns null.
                item = new MessageItem("I codici ABI e CAB sono già associati a un'altra banca", -1);
            }

            return item;
        }
        #endregion

        #region Piano dei conti

        /// <summary>
        /// Ricerca se il conto contabile è un padre di un altro conto (legame padre-figlio tra due record)
        /// </summary>
        public bool EsisteSottolivelloTipoMovimentazione(string codContoPadre, TipoMovContabileAnalitica tipoMovimentazioneDaRicercare)
        {
            StringBuilder cmdSql = new StringBuilder();
            cmdSql.Append("SELECT TOP 1 CodConto ");
            cmdSql.Append("FROM STDPianoDeiConti ");
            // A prefix match: with parent "01", account "0102" matches, while "01" itself is
            // excluded.
            cmdSql.Append("WHERE CodConto Like @codContoPadre + '%' AND CodConto <> @codContoPadre ");

            // For any value not listed, no movement filter is appended, so any sub-account counts.
            switch (tipoMovimentazioneDaRicercare)
            {
                case TipoMovContabileAnalitica.SoloContabile:
                    cmdSql.Append("AND MovCont <> 0");
                    break;

                case TipoMovContabileAnalitica.SoloAnalitica:
                    cmdSql.Append("AND MovAnaCdc <> 0");
                    break;

                case TipoMovContabileAnalitica.Entrambi:
                    cmdSql.Append("AND MovCont <> 0 AND MovAnaCdc <> 0");
                    break;
            }
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtbRecord = new DataTable();
            // A null parent code becomes empty, which makes the prefix match every account with a
            // non-empty code.
            db.ExecuteRead(dtbRecord, cmdSql.ToString(),
                new DataParameter("@codContoPadre", DataType.String, codContoPadre ?? String.Empty)
            );

            // Because of TOP 1, the table holds at most one row; any row means a matching
            // sub-account exists.
            return (dtbRecord.Rows.Count != 0);
        }

        #endregion

        #region counters
        /// <summary>
        /// Calls SYSGetNextCounter with the bank table name and reads the new id from the RetValue
        /// output parameter after the call. The table filled by the call is not read.
        /// </summary>
        public int ProssimoIdBanca(DataDB db)
        {
            DataTable table = new DataTable();
            int newStampIDFromStore = 0;
            DataParameters sprocParameters = new DataParameters();
            sprocParameters.Add(new DataParameter("TableName", DataType.String, "STDBancheDitta"));
            sprocParameters.Add(new DataParameter("RetValue", DataType.Int, newStampIDFromStore, StoredProcedureDirection.Output));
            db.ExecuteStoredProc(table, "SYSGetNextCounter", sprocParameters);
            return (int)sprocParameters["RetValue"].Value;
        }

        /// <summary>
        /// Reads the bank counter without advancing it, and returns 0 when the counters table has
        /// no row for the bank table.
        /// </summary>
        public int LeggiUltimoIdBanca()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            string myQuery = "SELECT IDCounter FROM SysCounters WHERE TableName = 'STDBancheDitta'";

            db.ExecuteRead(table, myQuery);

            if (table.Rows.Count > 0)
            {
                return table.Rows[0].GetField<int>("IDCounter");
            }

            return 0;
        }
        #endregion
    }
}
