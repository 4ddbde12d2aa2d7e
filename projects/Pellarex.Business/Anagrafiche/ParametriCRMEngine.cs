/*
 * Saves the CRM parameters and keeps SQL Server full-text search in line with the chosen registry
 * search mode. After the base engine updates the data bag, a full-text mode enables full-text on
 * the database, makes sure a catalog named after the database exists, and rebuilds the four
 * registry indexes. Any other mode drops the indexes and the catalog. All full-text work runs on
 * new connections from DataDBFactory, not on the one passed to Update.
 */
#region Namespace

using System;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
#endregion
namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Scheda parametri CRM
    /// </summary>
    public class ParametriCRMEngine : CardEngineBase
    {
        #region Constructors

        protected ParametriCRMEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Properties

        protected ParametriCRMEntity Entity => mBusinessEntity as ParametriCRMEntity;

        /// <summary>
        /// The database name is escaped for use inside square brackets by doubling every closing
        /// bracket, and a null name becomes an empty string. For example, Shop]DB becomes Shop]]DB,
        /// so [Shop]]DB] names the original database.
        /// </summary>
        private static string NomeCatalogo => (UserContext.Current.DatabaseInfo.DatabaseName ?? string.Empty).Replace("]", "]]");

        #endregion

        #region Public and protected methods

        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
              

        protected override void Update(DataDB db)
        {
           
            #region Aggiornamento

            base.Update(db);

            #endregion
        }
        #endregion

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            // Both full-text modes take the same path. In the other branch AttivaFullText still
            // runs first, so full-text is enabled and a missing catalog is created before
            // DisattivaFullText removes them. When full-text is not installed, neither branch does
            // anything.
            if ((Entity.ModalitaRicercaAnagrafica == PrecisioneRicercaAnagrafica.RicercaFullText_TuttaFrase)
                || (Entity.ModalitaRicercaAnagrafica == PrecisioneRicercaAnagrafica.RicercaFullText_TutteLeParole))
            {
                if (this.AttivaFullText())
                {
                    this.CreaFullTextIndex();
                }
            }
            else
            {
                if (this.AttivaFullText())
                {
                    this.DisattivaFullText();
                }
            }
        }

        /// <summary>
        /// Returns true only when the server reports full-text as installed. Before returning, it
        /// enables full-text on the database (except on the SQL Azure edition) and creates the
        /// catalog if none exists with the database's name. It returns false when the property is
        /// false or no row comes back.
        /// </summary>
        private bool AttivaFullText()
        {
            StringBuilder sqlText = new StringBuilder();
            var dataTableResult = new DataTable();
            var db = DataDBFactory.DBCreate();

            try
            {
                sqlText.Append("select FulltextInstalled = CAST(serverproperty('IsFulltextInstalled')AS BIT) , DBEdition = ServerProperty('Edition')");
                db.ExecuteRead(dataTableResult, sqlText.ToString());

                if (dataTableResult.Rows.Count > 0 && dataTableResult.Rows[0].GetField<bool>("FulltextInstalled"))
                {
                    // FullText installato

                    if (dataTableResult.Rows[0].GetField<string>("DBEdition") != "SQL Azure")
                    {
                        sqlText.Clear();
                        sqlText.Append("exec sp_fulltext_database 'enable'");
                        db.ExecuteCommand(sqlText.ToString());
                    }

                    // The catalog lookup compares against the raw database name passed as a
                    // parameter, while the create statement uses the bracket-escaped NomeCatalogo.
                    var parameterDatabase = new DataParameter("@NomeDataBase", DataType.String, UserContext.Current.DatabaseInfo.DatabaseName);

                    sqlText.Clear();
                    sqlText.Append("select * from sys.fulltext_catalogs where name = @NomeDataBase");
                    dataTableResult.Clear();
                    db.ExecuteRead(dataTableResult, sqlText.ToString(), parameterDatabase);

                    if (dataTableResult.Rows.Count == 0)
                    {
                        // The builder still holds the catalog select here, so the statement sent
                        // is that select followed by the create, in one batch.
                        sqlText.AppendFormat(" Create fulltext catalog [{0}]", NomeCatalogo);
                        db.ExecuteCommand(sqlText.ToString(), parameterDatabase);
                    }

                    return true;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return false;
        }

        /// <summary>
        /// Indexes are dropped first because SQL Server refuses to drop a catalog that still holds
        /// full-text indexes. The catalog is then dropped, and except on SQL Azure, full-text is
        /// disabled on the database in the same batch.
        /// </summary>
        private void DisattivaFullText()
        {
            StringBuilder sqlText = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            CancellaFullTextIndex(db);
            try
            {
                //Disattivo FullText a livello di colonne
                sqlText.Append("select DBEdition = ServerProperty('Edition')");

                DataTable dataTableResult = new DataTable();
                db.ExecuteRead(dataTableResult, sqlText.ToString());
                if (dataTableResult.Rows.Count > 0)
                {
                    sqlText.Clear();

                    sqlText.AppendFormat("Drop fulltext catalog [{0}] ", NomeCatalogo);

                    if (dataTableResult.Rows[0].GetField<string>("DBEdition") != "SQL Azure")
                    {
                        sqlText.Append(" exec sp_fulltext_database 'Disable' ");
                    }

                    db.ExecuteCommand(sqlText.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes every existing full-text index and then creates four indexes on the CRM and
        /// standard registry tables. Each is keyed on the table's primary key and stored in the
        /// NomeCatalogo catalog, which must already exist. It returns true on success, and any
        /// failure propagates as an exception.
        /// </summary>
        private bool CreaFullTextIndex()
        {
            StringBuilder sqlText = new StringBuilder();

            var db = DataDBFactory.DBCreate();

            // Cancello indici precedentemente creati
            CancellaFullTextIndex(db);

           
            // creo  la struttura dei campi FullText
            try
            {
                //Indice su Anagrafiche senza distrazioni
                sqlText.Clear();
                sqlText.Append("CREATE FULLTEXT INDEX ON CRMAnagrafiche(RagioneSociale,RagioneSociale2,PartitaIva,CodiceFiscale,Citta,Provincia)");
                sqlText.AppendFormat("KEY INDEX PK_CRMAnagrafiche ON [{0}] ", NomeCatalogo);
                db.ExecuteCommand(sqlText.ToString());

                //Indice su Anagrafiche senza distrazioni
                sqlText.Clear();
                sqlText.Append("CREATE FULLTEXT INDEX ON CRMAnagraficaClienti(VecchioCodice)");
                sqlText.AppendFormat("KEY INDEX PK_CRMAnagraficaClienti ON [{0}] ", NomeCatalogo);
                db.ExecuteCommand(sqlText.ToString());
                sqlText.Clear();

                //Indice su Anagrafiche senza distrazioni
                sqlText.Append("CREATE FULLTEXT INDEX ON STDAnagrafiche(RagioneSociale,RagioneSociale2,PartitaIva,CodiceFiscale,Citta,Provincia)");
                sqlText.AppendFormat("KEY INDEX PK_STDAnagrafiche ON [{0}] ", NomeCatalogo);
                db.ExecuteCommand(sqlText.ToString());
                sqlText.Clear();

                //Indice su Anagrafiche senza distrazioni
                sqlText.Append("CREATE FULLTEXT INDEX ON STDAnagraficaClienti(VecchioCodice)");
                sqlText.AppendFormat("KEY INDEX PK_STDAnagraficaClienti ON [{0}] ", NomeCatalogo);
                db.ExecuteCommand(sqlText.ToString());
            }
            catch (Exception)
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// Drops every full-text index in the database, not only those created here. It generates
        /// one DROP FULLTEXT INDEX statement per row of sys.fulltext_indexes, using the bare object
        /// name, and runs each on the caller's connection.
        /// </summary>
        private static void CancellaFullTextIndex(DataDB db)
        {
            StringBuilder sqlText = new StringBuilder();
            var dataTableResult = new DataTable();

            try
            {
                sqlText.Append("select DropFullTextName = CAST('DROP FULLTEXT INDEX ON ' + o.name AS varchar(255)) from sys.fulltext_indexes fti inner join sysobjects o on o.id=fti.object_id");
                db.ExecuteRead(dataTableResult, sqlText.ToString());

                if (dataTableResult.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataTableResult.Rows)
                    {
                        db.ExecuteCommand(dataRow.GetField<string>("DropFullTextName"));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
