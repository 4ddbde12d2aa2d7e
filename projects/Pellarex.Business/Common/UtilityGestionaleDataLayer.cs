/*
 * Data-access helpers for management screens. They check menu-item visibility for the current
 * deployment, tenant and user, and turn a from/to code pair into range bounds. Other helpers copy
 * temp-table content into a master/slave 1N temp table, or into physical tables under a shared
 * counter key. Column lists come from the catalog views, skipping the IdColumn, IsSelected,
 * IsChecked and TempTableColumnState columns. Table and column names are formatted into SQL text,
 * while values go through DataParameters.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    public class UtilityGestionaleDataLayer : DataLayerBase
    {
        ResultEntity mResult = new ResultEntity();

        protected UtilityGestionaleDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Reads IdDeployment and IdTenant from UserContext and unboxes them to int, so either
        /// value missing or not an int makes the cast throw. Queries FunGetMenuSecurityVisibility
        /// over the AppConfig connection string, not the default database. Returns false when no
        /// row comes back and otherwise the Visible field of the first row.
        /// </summary>
        public bool IsItemVisible(string itemName)
        {
            DataDBFactory.DBCreate();
            var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            var dt = new DataTable();
            int iddep = (int)UserContext.Current.GetData("IdDeployment");
            int idten = (int)UserContext.Current.GetData("IdTenant");
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdDeployment", DataType.Int, iddep));
            pars.Add(new DataParameter("IdTenant", DataType.Int, idten));
            pars.Add(new DataParameter("User", DataType.String, UserContext.Current.User));
            pars.Add(new DataParameter("Item", DataType.String, itemName));
            var strSELECT = @"SELECT * FROM FunGetMenuSecurityVisibility(@IdDeployment, @IdTenant, @User, @Item)";
            db.ExecuteRead(dt, strSELECT, pars);
            return dt.Rows.Count > 0 && dt.Rows[0].GetField<bool>("Visible");
        }

        /// <summary>
        /// Returns an empty list when there is no range, otherwise two entries, from then to. When
        /// toStoredProcedure is true, a missing start becomes the char 0 string and a fully empty
        /// range becomes char 0 to lengh 'z's. Otherwise a missing start becomes null.
        /// </summary>
        public List<string> CodBetween(string codFrom, string codTo, int lengh, bool toStoredProcedure, string tableSearch, string pk)
        {
            string zStringa0 = ((char)0).ToString();
            string zStringaz = "z";

            List<string> retVal = new List<string>();

            #region verifica se il valore in CodFrom è una chiave della tabella. Se lo è, il suo valore viene assegnato anche a CodTo

            // Null inputs are treated as empty so the later IsNullOrWhiteSpace and Length checks
            // cannot dereference null.
            if (codFrom == null) codFrom = string.Empty;
            if (codTo == null) codTo = string.Empty;

            // se il from è valido e il to no
            if (!string.IsNullOrWhiteSpace(codFrom) && string.IsNullOrWhiteSpace(codTo))
            {
                // pk and tableSearch are inserted as text, so they must be valid SQL identifiers.
                // Only codFrom is passed as a parameter.
                string strTEST = string.Format("SELECT {0} FROM {1} WHERE {0}=@Codice", pk, tableSearch);
                DataTable dtTEST = new DataTable();
                var db = DataDBFactory.DBCreate();
                DataParameters parsTEST = new DataParameters();
                parsTEST.Add(new DataParameter("Codice", DataType.String, codFrom));
                db.ExecuteRead(dtTEST, strTEST, parsTEST);
                // An exact key match turns a single-ended range into a one-value range, for
                // example from "A01" with no end becomes "A01".."A01".
                if (dtTEST.Rows.Count > 0)
                {
                    codTo = codFrom;
                }
            }

            #endregion

            if (toStoredProcedure == false && string.IsNullOrWhiteSpace(codFrom) && string.IsNullOrWhiteSpace(codTo))
            {
                return retVal;
            }

            if (toStoredProcedure && string.IsNullOrWhiteSpace(codFrom) && string.IsNullOrWhiteSpace(codTo))
            {
                // For example, lengh 3 gives ["\0", "zzz"]. PadRight never shortens, so lengh 0
                // still yields "z".
                retVal.Add(zStringa0);
                retVal.Add(zStringaz.PadRight(lengh, 'z'));
                return retVal;
            }

            // In Categoria search mode, whichever end is filled is copied to the empty one, so a
            // single code selects just that value.
            if (CurrentUserContext.TipoRicerca(UserContext.Current) == TipoRicerca.Categoria)
            {
                if (string.IsNullOrWhiteSpace(codFrom) && !string.IsNullOrWhiteSpace(codTo) || !string.IsNullOrWhiteSpace(codFrom) && string.IsNullOrWhiteSpace(codTo))
                {
                    if (string.IsNullOrWhiteSpace(codFrom) && !string.IsNullOrWhiteSpace(codTo))
                    {
                        codFrom = codTo;
                    }
                    else
                    {
                        codTo = codFrom;
                    }
                }
            }

            // Reached when codFrom was not an exact key. With lengh 5 an empty codTo becomes
            // "zzzzz", making the range open-ended upward.
            if (string.IsNullOrWhiteSpace(codTo) && !string.IsNullOrWhiteSpace(codFrom) && codTo.Length < lengh)
            {
                codTo = (codTo + zStringaz).PadRight(lengh, 'z');
            }

            // When codTo is shorter than lengh and is not an exact key, it is padded with 'z'. For
            // example "AB" with lengh 5 becomes "ABzzz", which covers every code that starts with
            // AB.
            if (CurrentUserContext.TipoDecodifica(UserContext.Current) == TipoDecodifica.QualunqueValoreFinale && codTo.Length < lengh)
            {
                string strT = string.Format("SELECT {0} FROM {1} WHERE {0}=@Codice", pk, tableSearch);
                DataTable dtT = new DataTable();
                var db = DataDBFactory.DBCreate();
                DataParameters parsT = new DataParameters();
                parsT.Add(new DataParameter("Codice", DataType.String, codTo));
                db.ExecuteRead(dtT, strT, parsT);
                if (dtT.Rows.Count <= 0)
                {
                    codTo = (codTo + zStringaz).PadRight(lengh, 'z');
                }
            }

            // Both ends can be empty only when the earlier returns were skipped. In that case the
            // list stays empty.
            if (!string.IsNullOrWhiteSpace(codFrom) || !string.IsNullOrWhiteSpace(codTo))
            {
                if (toStoredProcedure)
                {
                    retVal.Add(string.IsNullOrWhiteSpace(codFrom) ? zStringa0 : codFrom);
                }
                else
                {
                    retVal.Add(string.IsNullOrWhiteSpace(codFrom) ? null : codFrom);
                }

                retVal.Add(codTo);
            }

            return retVal;
        }


        /// <summary>
        /// Builds SELECT ... INTO statements around TempTablePlaceHolder for master and slave, with
        /// the valid columns and the given ordering text appended verbatim. It hands them to
        /// CreateTempTable1N and only then drops both source temp tables, so tempMaster and
        /// tempSlave cannot be used after the call.
        /// </summary>
        public TempTable1N GetTempTable1NFromTempTable<M, S>(string nometabella1N, TempTable tempMaster, TempTable tempSlave, PropertyRelation relation, string ordinementoMaster, string ordinamentoSlave)
            where M : class, ITempTableItem, new()
            where S : class, ITempTableItem, new()
        {
            var db = DataDBFactory.DBCreate();

            var sb = new StringBuilder();
            sb.AppendFormat("Select {0} into {1} from {2} {3}", ElencoCampiValidi(tempMaster.TableName, db), TempTablePlaceHolder, tempMaster.TableName, ordinementoMaster);
            var strSELECTMaster = sb.ToString();

            sb.Clear();
            sb.AppendFormat("Select {0} into {1} from {2} {3}", ElencoCampiValidi(tempSlave.TableName, db), TempTablePlaceHolder, tempSlave.TableName, ordinamentoSlave);
            var strSelectSlave = sb.ToString();

            TempTable1N ret = base.CreateTempTable1N<M, S>(nometabella1N, strSELECTMaster, strSelectSlave, relation);

            base.DropTempTable(tempMaster);
            base.DropTempTable(tempSlave);

            return ret;
        }

        /// <summary>
        /// Copia il contenuto delle tabelle temporanee da inserire nelle tabelle fisiche
        /// </summary>
        /// <param name="indexTabellaPrincipale">Se -1 non si preoccupa della tabella principale</param>
        public int CopyTempTableInTableFisica(TempTable[] TabelleTemporanee, string[] TabelleFisiche, int indexTabellaPrincipale = -1, string chiaveTabellaPrincipale = "")
        {
            // Tables are paired by position, so TabelleTemporanee[i] is copied into
            // TabelleFisiche[i].
            if (TabelleTemporanee.Count() != TabelleFisiche.Count()) throw new Exception("Numero di tabelle non corrispondente");

            var db = DataDBFactory.DBCreate();
            int counter = 0;
            // Only the main physical table's counter is read. With the default -1 the counter
            // stays 0, and that is what gets returned.
            if (indexTabellaPrincipale >= 0)
            {
                counter = base.GetNextCounter(TabelleFisiche[indexTabellaPrincipale]);
            }

            var sbUpdate = new StringBuilder();
            // When a key column name is given, every temp table gets that column set to the
            // counter, not only the main one. All the updates run as one batch before any insert.
            for (int i = 0; !string.IsNullOrEmpty(chiaveTabellaPrincipale) && i < TabelleTemporanee.Count(); i++)
            {
                sbUpdate.AppendFormat("UPDATE {0} SET {1} = {2};", TabelleTemporanee[i].TableName, chiaveTabellaPrincipale, counter);
            }
            if (sbUpdate.Length > 0) db.ExecuteCommand(sbUpdate.ToString());

            sbUpdate.Clear();
            for (int i = 0; i < TabelleTemporanee.Count(); i++)
            {
                // The column list comes from the physical table, so every copied column must also
                // exist in the temp table.
                sbUpdate.AppendFormat("INSERT INTO {0} ({1}) Select {1} from {2};", TabelleFisiche[i], ElencoCampiValidiLocal(TabelleFisiche[i], db), TabelleTemporanee[i].TableName);
            }

            db.ExecuteCommand(sbUpdate.ToString());
            
            return counter;
        }

        /// <summary>
        /// Looks the table up in tempdb's catalog. It takes the 38 characters starting at index 16
        /// of the given name, so a name shorter than 54 characters throws
        /// ArgumentOutOfRangeException. Returns the column names joined by commas, or an empty
        /// string when the table has no matching columns.
        /// </summary>
        private string ElencoCampiValidi(string tabella, DataDB db)
        {
            // A null db is replaced by a new default connection, so callers may omit it.
            db = db == null ? DataDBFactory.DBCreate() : db;
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            sb.Append(@"select col.name from tempdb.sys.tables tab 
                                inner join tempdb.sys.columns col on tab.object_id = col.object_id 
                                where tab.name = @NomeTabella and col.name not in ('IdColumn','IsSelected','IsChecked','TempTableColumnState')");
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("NomeTabella", DataType.String, tabella.Substring(16, 38)));
            db.ExecuteRead(dt, sb.ToString(), pars);
            if (dt.Rows.Count > 0)
            {
                string ret = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    ret += dr.GetField<string>("name") + ",";
                }
                return ret.TrimEnd(',');
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same as ElencoCampiValidi but reads the current database's sys catalog. Surrounding
        /// brackets are stripped, for example "[Ordini]" becomes "Ordini".
        /// </summary>
        private string ElencoCampiValidiLocal(string tabella, DataDB db)
        {
            db = db == null ? DataDBFactory.DBCreate() : db;
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            sb.Append(@"select col.name from sys.tables tab 
                                inner join sys.columns col on tab.object_id = col.object_id 
                                where tab.name = @NomeTabella and col.name not in ('IdColumn','IsSelected','IsChecked','TempTableColumnState')");
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("NomeTabella", DataType.String, tabella.TrimStart('[').TrimEnd(']')));
            db.ExecuteRead(dt, sb.ToString(), pars);
            if (dt.Rows.Count > 0)
            {
                string ret = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    ret += dr.GetField<string>("name") + ",";
                }
                return ret.TrimEnd(',');
            }
            else
            {
                return string.Empty;
            }
        }

    }
}
