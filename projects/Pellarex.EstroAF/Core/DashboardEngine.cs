using System;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Servizio lato server per la gestione degli oggetti dashboard
    /// </summary>
    public class DashboardEngine : TempTableSupportBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        public DashboardEngine() :base("Dashboard")
        {
        }

        /// <summary>
        /// Legge i dati correlati per visualizzare il dashboard
        /// </summary>
        /// <param name="partName">Nome univoco della part</param>
        /// <param name="parameters">Eventuali parametri da utilizzare nella query di selezione</param>
        /// <returns>Tupla composta: DataTable con i dati estratti e valore del default del filtro (<paramref name="parameters"/> specificati verrà ignorato)</returns>
        public Tuple<DataTable, object> GetDashboardData(string partName, Pellarex.EstroAF.DataParameters parameters)
        {
            DashboardPartConfig cnf = null;
            try
            {
                //Lettura della configurazione
                cnf = AppConfig.GetDashboardPartConfig(partName);

                //Se null part non definita é un errore
                if (cnf == null)
                {
                    throw new Exception(string.Format("Part '{0}' non definito o identificativo non valido", partName));
                }

                if (string.IsNullOrEmpty(cnf.SelectSql))
                {
                    throw new Exception("Configurazione part non valida controllare query di selezione");
                }

                DataDB db = DataDBFactory.DBCreate();

                //Inizializzazione valori di default
                parameters = parameters ?? new Pellarex.EstroAF.DataParameters();

                DataTable filterData = new DataTable();
                object filterValue = null;

                //Lettura del valore di default per il filtro dei dati
                if (parameters.Count == 0 && !string.IsNullOrEmpty(cnf.DefaultFilterSql))
                {
                    db.ExecuteRead(filterData, cnf.DefaultFilterSql);
                    // The default is applied only when the filter query returns exactly one row;
                    // with none or several, the select runs with no parameters.
                    if (filterData.Rows.Count == 1)
                    {
                        var item = filterData.Rows[0];

                        //Scompattamento parametri per utilizzo come select come dell'elenco
                        parameters.AddParameters(cnf.SelectSql, item);

                        filterData.TableName = "DshFilter";

                        //Il primo campo rappresenta il valore di default del fitro
                        filterValue = item[0];
                    }
                }

                DataTable data = new DataTable();
                db.ExecuteRead(data, cnf.SelectSql, parameters);

                data.TableName = "DshData";

                return new Tuple<DataTable, object>(data, filterValue);
            }
            catch (Exception ex)
            {
                // Part name and custom flag are attached before the rethrow, and "throw;" keeps
                // the original stack trace.
                ex.AddInfo("PartName", partName);
                // cnf is null when the configuration lookup itself failed.
                if (cnf != null) ex.AddInfo("Personalizzato", cnf.IsCustom);
                throw;
            }
        }

        /// <summary>
        /// Estrae il dettaglio da utilizzare con la componente PagerViewer
        /// </summary>
        /// <param name="partName">Nome della part da leggere</param>
        /// <param name="item">Valore selezionato sulla quale filtrare i dati. Se contiene più record sarà estratta una UNION di tutte le corrispondenze</param>
        /// <returns>TempTable contenente i dati da utilizzare con il componente PagerViewer</returns>
        public TempTable GetDashboardDetail(string partName, DataTable item)
        {
            DashboardPartConfig cnf = null;
            try
            {
                cnf = AppConfig.GetDashboardPartConfig(partName);

                //Se null part non definita é un errore
                if (cnf == null)
                {
                    throw new Exception(string.Format("Part '{0}' non definito o identificativo non valido", partName));
                }

                if (string.IsNullOrEmpty(cnf.DetailSql))
                {
                    throw new Exception("Configurazione part non valida controllare query di selezione del dettaglio");
                }

                // The detail query is rewritten to select INTO the temp table placeholder, as is
                // done for the filter query.
                string sql = new SqlSelectHelper(cnf.DetailSql) { Into = TempTablePlaceHolder }.ToString();
                Pellarex.EstroAF.DataParameters parameters = null;

                var cleanPartName = CleanPartName(partName);

                // A single selected row builds the detail table directly under the plain
                // part-based name.
                if (item.Rows.Count == 1)
                {
                    var row = item.Rows[0];
                    parameters = new DataParameters();
                    parameters.AddParameters(cnf.DetailSql, row);

                    // DataApp is added after the row values, so every detail query can also filter
                    // on the user's application date.
                    parameters.Add(new DataParameter("DataApp", DataType.Date, UserContext.Current.DataApplicazione));

                    //Per coerenza con il pattern utilizzato nelle liste (name le tabelle deve rispettare ugual logica partname e tabella
                    return CreateTempTable("DshDetail_" + cleanPartName, sql, parameters);
                }
                else
                {
                    System.Collections.Generic.List<TempTable> tblList = new System.Collections.Generic.List<TempTable>();

                    int i = 0;
                    foreach (var row in item.Rows.OfType<DataRow>())
                    {
                        parameters = new DataParameters();
                        parameters.AddParameters(cnf.DetailSql, row);

                        parameters.Add(new DataParameter("DataApp", DataType.Date, UserContext.Current.DataApplicazione));

                        // The running index keeps each per-row temp table name distinct within
                        // this call.
                        tblList.Add(CreateTempTable("DshDetail_" + cleanPartName + (i++).ToString(), sql, parameters));
                    }

                    // The intermediate table gets a unique name from a GUID with hyphens turned
                    // into underscores and is bracketed, so concurrent calls never share it.
                    var sqlTbl = "[DSH" + Guid.NewGuid().ToString().Replace("-", "_") + "]";
                    // UNION drops rows repeated across selections, and every branch reads a table
                    // built from the same detail query, so the columns line up.
                    sql = string.Format("SELECT x.* INTO {0} FROM ({1}) x",
                        sqlTbl,
                        string.Join(" UNION ", tblList.Select(a => string.Format("SELECT * FROM {0}", a.TableName))));

                    DataDB db = DataDBFactory.DBCreate();
                    db.ExecuteCommand(sql);

                    // The merged rows are copied into the returned temp table before the
                    // intermediate table is dropped, so this call must stay ahead of the DROP.
                    TempTable ret = CreateTempTable("DshDetail_" + cleanPartName, string.Format("SELECT * INTO {0} FROM {1} ", TempTablePlaceHolder, sqlTbl));
                    db.ExecuteCommand(string.Format("DROP TABLE {0}", sqlTbl));

                    //Elimina la tabella temporanea relativa  elementi di detatilo
                    tblList.ForEach(a => DropTempTable(a));
                    tblList.Clear();

                    return ret;
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("PartName", partName);
                if (cnf != null) ex.AddInfo("Personalizzato", cnf.IsCustom);
                throw;
            }
        }

        private static string CleanPartName(string partName)
        {
            // Strips underscores, spaces, brackets and quotes so the part name can be embedded in
            // a table name, e.g. "Vendite_Mese [A]" becomes "VenditeMeseA".
            return (partName.Replace("_", "")
                .Replace(" ", "")
                .Replace("]", "")
                .Replace("[", "")
                .Replace("'", "")
                .Replace("\"", ""));
        }


        /// <summary>
        /// Crea la tabella temporanea con i dati da utilizzare per lo sviluppo del filtro dashboard, ritorna anche il nome della variabile da utilizzare
        /// </summary>
        /// <param name="partName">Nome della part</param>
        /// <returns>Tupla che contiene: TempTable, il nome del parametro da impostare per il filtraggio del dashboard</returns>
        public Tuple<TempTable, string> SelectPartFilter(string partName)
        {
            DashboardPartConfig cnf = null;
            try
            {
                cnf = AppConfig.GetDashboardPartConfig(partName);

                //Se null part non definita é un errore
                if (cnf == null)
                {
                    throw new Exception(string.Format("Part '{0}' non definito o identificativo non valido", partName));
                }

                if (string.IsNullOrEmpty(cnf.FilterSql))
                {
                    throw new Exception("Configurazione part non valida controllare query di selezione filtro");
                }

                //Imposta la query di filtro con la destinazione sul segnaposto della tabella temporanea
                string sql = new SqlSelectHelper(cnf.FilterSql) { Into = TempTablePlaceHolder }.ToString();

                //Generazione della temptable
                TempTable tblFilter = CreateTempTable("DshFilter_" + CleanPartName(partName), sql, new Pellarex.EstroAF.DataParameters());

                //Lettura dei parametri passati alla componente di filtro
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("@([_a-zA-Z]+)");
                System.Text.RegularExpressions.MatchCollection m = r.Matches(cnf.SelectSql);

                string filterParameter = null;

                // Only the first parameter in the select query is returned; without any,
                // filterParameter stays null.
                foreach (System.Text.RegularExpressions.Match p in m)
                {
                    filterParameter = p.Value.Replace("@", "");
                    break;
                }

                return new Tuple<TempTable, string>(tblFilter, filterParameter);
            }
            catch (Exception ex)
            {
                ex.AddInfo("PartName", partName);
                if (cnf != null) ex.AddInfo("Personalizzato", cnf.IsCustom);
                throw;
            }
        }

        private TempTable CreateTempTable(string name, string sql, Pellarex.EstroAF.DataParameters parameters)
        {
            // Every temp table here uses the engine's default first-page policy.
            return CreateTempTable(name, sql, parameters, mDoNotReadFirstPagePolicy);
        }

        private TempTable CreateTempTable(string name, string sql)
        {
            return CreateTempTable(name, sql, new Pellarex.EstroAF.DataParameters());
        }

        private TempTable CreateTempTable(string name, string sql, Pellarex.EstroAF.DataParameters parameters, bool doNotReadFirstPage)
        {
            return Pellarex.EstroAF.Engines.TempTableEngine.Create(mItemName, sql, name, parameters, doNotReadFirstPage);
        }
    }
}
