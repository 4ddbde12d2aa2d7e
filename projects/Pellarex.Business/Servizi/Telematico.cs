/*
 * Serves one web-service action that reads or changes the parameters held in
 * COGParametriTelematico. ExecuteAction chooses a path from which parameter names are present. If
 * storedPersonalizzata is present, it updates the option columns. If nomeStored is present, it
 * runs that procedure and returns its rows directly. Any other non-empty set runs an SQL script
 * and stores the new version, and an empty set changes nothing. Every path except the procedure
 * call ends by rereading the parameters and returning them as JSON, so the caller sees the stored
 * state after its update.
 */
using Pellarex.EstroAF;
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Servizi
{
    public class Telematico : IWSCustomEngine
    {
        internal Telematico()
        {
        }

        public WSResult ExecuteAction(DataParameters parameters)
        {
            try
            {
                if (parameters.Count != 0)
                {
                    // The checks run in this order, so a request carrying both
                    // storedPersonalizzata and nomeStored only updates the options and never runs
                    // the procedure.
                    if (parameters.FindByName("storedPersonalizzata") != null)
                    {
                        AggiornaParametri(parameters);
                    }
                    else
                    {
                        if (parameters.FindByName("nomeStored") != null)
                        {
                            return EseguiStoredProcedure(parameters);
                        }
                        // This path is reached for any non-empty set that has neither name. It
                        // requires a parameter named sql, whose Value is read without a null
                        // check.
                        AggiornaStoredProcedure(parameters);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return LeggiParametri();
        }

        private WSResult EseguiStoredProcedure(DataParameters parameters)
        {
            string nomeStored = parameters.FindByName("nomeStored").Value.ToString();
            // The name is removed before the call so it is not passed to the procedure as an
            // argument. This also changes the caller's own parameter collection.
            parameters.Remove("nomeStored");
            return ExecuteStoredProcedure(nomeStored, parameters);
        }

        private WSResult ExecuteStoredProcedure(string procedureName, DataParameters parameters)
        {
            WSResult result = null;
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                DataTable dt = new DataTable();
                db.ExecuteStoredProc(dt, procedureName, parameters);
                result = new WSResult(JsonHelper.Serialize(dt));
            }
            catch (Exception ex)
            {
                // Failures of the procedure come back inside the WSResult, whereas the update
                // paths let exceptions propagate to the caller.
                return new WSResult(ex);
            }
            return result;
        }

        private void AggiornaParametri(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            // There is no WHERE clause, so every row of COGParametriTelematico receives the same
            // values. The request must supply all four named parameters.
            sql.Append("UPDATE COGParametriTelematico SET StoredPersonalizzata = @storedPersonalizzata, StoredEsclusionePersonalizzata = @storedEsclusionePersonalizzata, ");
            sql.Append("BlackListAnalitica = @blackListAnalitica, IvaNonEspostaAZero = @ivaNonEspostaAZero");

            db.ExecuteCommand(sql.ToString(), parameters);
        }

        private void AggiornaStoredProcedure(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            // GO is a batch separator rather than a statement, so the script is split on lines
            // that begin with it, in any case. The word boundary keeps a line starting with GOTO
            // whole. For example, "CREATE A" then a GO line then "CREATE B" yields two commands.
            string[] lines = Regex.Split(parameters.FindByName("sql").Value.ToString(), "^GO\\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);

            foreach (string line in lines)
            {
                string command = line.Trim();
                // Whitespace-only chunks, such as the one after a trailing GO, are skipped.
                if (!string.IsNullOrEmpty(command))
                    db.ExecuteCommand(command);
            }

            StringBuilder sql = new StringBuilder();
            // When IsGenerali holds, the same update also sets IvaNonEspostaAZero to 1. Only
            // @versioneTelematico is taken from the parameters.
            if (IsGenerali(db))
            {
                sql.Append("UPDATE COGParametriTelematico SET VersioneTelematico = @versioneTelematico, IvaNonEspostaAZero = 1");
            }
            else
            {
                sql.Append("UPDATE COGParametriTelematico SET VersioneTelematico = @versioneTelematico");
            }
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        private WSResult LeggiParametri()
        {
            ParametriTelematico parametri = new ParametriTelematico();
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT VersioneTelematico, StoredPersonalizzata, StoredEsclusionePersonalizzata, BlackListAnalitica, IvaNonEspostaAZero FROM COGParametriTelematico");

            parametri = db.ExecuteRead<ParametriTelematico>(sql.ToString());

            sql.Clear();
            // IsNull counts only rows whose GestioneSpesometro is set and nonzero. A single such
            // row makes EsistonoAliquoteEscluse true.
            sql.Append("SELECT Count(*) as AliquoteIvaEscluse FROM STDIva WHERE IsNull(GestioneSpesometro, 0) <> 0");
            int result = db.ExecuteScalar<int>(sql.ToString());

            // These three values are not columns of the first query, so they are assigned after
            // ExecuteRead has built the object.
            parametri.EsistonoAliquoteEscluse = (result != 0);
            parametri.IsModuleEnabled = LicenseHelper.IsEnabled(Enum.ModuliGestionali.GestioneFascicoliDigitali);
            parametri.IsGenerali = IsGenerali(db);

            return new WSResult(JsonHelper.Serialize(parametri));
        }

        private bool IsGenerali(DataDB db)
        {
            StringBuilder sql = new StringBuilder();
            // Looks for a table named TASS_INCASSI in the current database's catalogue, in any
            // schema.
            sql.Append("SELECT count(*) as TassIncassi FROM Sys.tables WHERE name = 'TASS_INCASSI'");
            return db.ExecuteScalar<int>(sql.ToString()) != 0;
        }
    }

    /// <summary>
    /// Carries the read parameters into the JSON result. Five Column names match the SELECT in
    /// LeggiParametri, and the other three properties are filled by code.
    /// </summary>
    public class ParametriTelematico
    {
        [Column("IsModuleEnabled")]
        public bool IsModuleEnabled { get; set; }
        [Column("EsistonoAliquoteEscluse")]
        public bool EsistonoAliquoteEscluse { get; set; }
        [Column("VersioneTelematico")]
        public string VersioneTelematico { get; set; }
        [Column("StoredPersonalizzata")]
        public string StoredPersonalizzata { get; set; }
        [Column("StoredEsclusionePersonalizzata")]
        public string StoredEsclusionePersonalizzata { get; set; }
        [Column("BlackListAnalitica")]
        public bool BlackListAnalitica { get; set; }
        [Column("IvaNonEspostaAZero")]
        public bool IvaNonEspostaAZero { get; set; }
        [Column("IsGenerali")]
        public bool IsGenerali { get; set; }
    }
}
