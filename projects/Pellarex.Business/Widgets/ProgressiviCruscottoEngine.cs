/*
 * Builds a year-to-date movement summary widget for one article. ReadData finds the fiscal year
 * that contains the calculation date and has CreateSelectSql turn the comma-separated names stored
 * in MAGInfoProgressivi into one SUM column per name. It runs that aggregate over warehouse
 * movements from year start to the calculation date, then reads the same names again with their
 * descriptions to label each column. When a warehouse is set, two further queries add the opening
 * stock and the incoming quantity and value for it. The name order in MAGInfoProgressivi ties SQL
 * columns, names and descriptions together by position.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Widgets
{
    class ProgressiviCruscottoEngine: WidgetEngineBase
    {
        //==================================================================
        //  costruttore
        //==================================================================
        protected ProgressiviCruscottoEngine(string itemName) : base(itemName) {}

        //==================================================================
        //  proprietà
        //==================================================================
        protected ProgressiviCruscottoEntity Entity
        {
            get { return (ProgressiviCruscottoEntity)mEntity; }
        }
        
        #region metodi override
        /// <summary>
        /// Any action name gets a new empty ResultEntity; only "ReadData" loads rows first.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            if (actionName == "ReadData")
            {
                ReadData(); 
            }
            return result;
        }
        #endregion

        #region private

        private void ReadData()
        {
            // The fiscal year's DataInizio becomes the lower bound of every date range below, so
            // the figures run from year start up to and including DataCalcolo.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataCalcolo);
            DataDB datadb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            StringBuilder sqlQuery = new StringBuilder();
            DataTable progressiviValori = new DataTable();
            // Column index into the result row, moved on once per configured name.
            int i = 0;
            string[] elencoNomi = null, descriNomi = null;

            // The SELECT list is followed by no GROUP BY, so the query yields exactly one row of
            // sums over all matching movements.
            sqlQuery.Append(CreateSelectSql());
            sqlQuery.Append(" FROM MAGMovTeste ");
            sqlQuery.Append("INNER JOIN MAGMovRighe ");
            sqlQuery.Append("ON MAGMovTeste.IdMovMAg = MAGMovRighe.IdMovMAg ");
            sqlQuery.Append("INNER JOIN MAGMovDettaglioRighe ");
            sqlQuery.Append("ON MAGMovRighe.IdMovMAg = MAGMovDettaglioRighe.IdMovMAg AND MAGMovRighe.IDRiga = MAGMovDettaglioRighe.IDRiga ");
            sqlQuery.Append("INNER JOIN MAGCausaliMagazzino ");
            sqlQuery.Append("ON MAGMovDettaglioRighe.CodCausale = MAGCausaliMagazzino.CodCausale");
            sqlQuery.Append(" WHERE MAGMovTeste.DataReg BETWEEN @DataInizioEsercizio AND @DataCalcolo");
            sqlQuery.Append(" AND MAGMovRighe.CodArt = @Articolo");
            // The deposit filter is added only for a non-blank Deposito; otherwise movements of
            // every deposit are summed.
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                sqlQuery.Append(" AND MAGMovDettaglioRighe.CodDep = @Deposito");
            }

            // All parameters go into one shared collection, which the later warehouse queries
            // reuse.
            parameters.Add(new DataParameter("DataInizioEsercizio", DataType.Date, esercizio.DataInizio));
            parameters.Add(new DataParameter("DataCalcolo", DataType.Date, Entity.DataCalcolo));
            parameters.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
            parameters.Add(new DataParameter("Deposito", DataType.String, Entity.Deposito));
            datadb.ExecuteRead(progressiviValori, sqlQuery.ToString(), parameters);
            // Names and descriptions both come from the first row of MAGInfoProgressivi and line
            // up by position with the columns built by CreateSelectSql, so DescriNomi needs at
            // least as many entries as ElencoNomi.
            GetNomeDescrizioneCampi(ref elencoNomi, ref descriNomi);

            //Righe di progressivi sulla quantità
            Entity.RigheProgressiviMagazzino = new ObservableList<RigaWidgetProgressivi>();
            foreach (string elemento in elencoNomi)
            {
                // QtaEntrata and ValEntrata are skipped here and are added further down, from the
                // warehouse query, when a warehouse is set. The index i still advances so later
                // names keep their column. Example: names "QtaUscita,QtaEntrata,ValUscita" produce
                // rows for columns 0 and 2 only.
                if (elemento != "QtaEntrata" && elemento != "ValEntrata")
                    this.AddRow(new TextItem(descriNomi[i]), DataTableHelper.GetField<decimal>(progressiviValori.Rows[0], i), "Quantita");
                i++;
            }

            // All four totals start at zero and stay there when a query returns no row.
            decimal qtaEntrataIniziale = 0, valoreEntrataIniziale = 0, qtaEntrata = 0, valoreEntrata = 0;
            //Recupero le quantità iniziali
            if (!string.IsNullOrWhiteSpace(Entity.Magazzino))
            {
                // Adding Magazzino to the same collection lets both queries below reuse the date
                // and article parameters already bound.
                parameters.Add(new DataParameter("Magazzino", DataType.String, Entity.Magazzino));
                DataTable quantitàIniziale = new DataTable();
                // ISNULL(SUM(...),0) makes this return one row of zeros when the article has no
                // opening stock under the year code FUNCodiceEsercizio gives for @DataCalcolo.
                // LIKE applies SQL pattern matching, so % or _ in Magazzino act as wildcards.
                string sql = @"SELECT  QtaEntrataIniz = ISNULL(SUM(QtaGiacenza),0),
                                                  ValEntrataIniz = ISNULL(SUM(Val),0) 									
                                     FROM MAGQtaDepositiIniz 
                                     INNER JOIN MAGDepositi
                                        ON MAGQtaDepositiIniz.CodDep = MAGDepositi.CodDep
                                     INNER JOIN MAGMagazzini 
                                        ON MAGDepositi.CodMag = MAGMagazzini.CodMag 
                                     WHERE MAGQtaDepositiIniz.CodEsercizio = [dbo].[FUNCodiceEsercizio](@DataCalcolo) AND 
                                           MAGMagazzini.CodMag LIKE @Magazzino AND MAGQtaDepositiIniz.CodArt = @Articolo";
                datadb.ExecuteRead(quantitàIniziale, sql.ToString(), parameters);
                if (quantitàIniziale.Rows.Count > 0)
                {
                    qtaEntrataIniziale = DataTableHelper.GetField<decimal>(quantitàIniziale.Rows[0], "QtaEntrataIniz");
                    valoreEntrataIniziale = DataTableHelper.GetField<decimal>(quantitàIniziale.Rows[0], "ValEntrataIniz");
                }
                this.AddRow(new TextItem("QtaGiacIniz"), qtaEntrataIniziale, "Quantita");
                this.AddRow(new TextItem("ValIniz"), valoreEntrataIniziale, "Quantita");

                DataTable quantitàEntrata = new DataTable();
                // The inner query sums per pair of incoming flags, and the outer query adds those
                // partial sums into one row. Only lines with a positive amount, or whose cause is
                // marked MovimentoAValore, count. The LEFT JOIN with ISNULL(..., '') lets deposits
                // without a warehouse match an empty pattern or '%'.
                string sqlEntrata = @"SELECT SUM(QtaEntrata) As QtaEntrata, SUM(ValEntrata) As ValEntrata
                                      FROM
                                        (
                                             SELECT QtaEntrata = SUM(MAGMovRighe.QtaBase * MAGCausaliMagazzino.FlagQtaEntrata),	
				                                    ValEntrata = SUM(MAGMovRighe.ImpRiga * MAGCausaliMagazzino.FlagValEntrata)
		                                     FROM MAGMovTeste
		                                     INNER JOIN MAGMovRighe 
			                                     ON MAGMovTeste.IdMovMag = MAGMovRighe.IdMovMag 
		                                     INNER JOIN MAGMovDettaglioRighe
			                                     ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag AND 
				                                    MAGMovRighe.IdRiga = MAGMovDettaglioRighe.IdRiga
		                                     INNER JOIN MAGCausaliMagazzino 
			                                     ON MAGMovDettaglioRighe.CodCausale = MAGCausaliMagazzino.CodCausale 
		                                     INNER JOIN MAGDepositi
			                                     ON MAGMovDettaglioRighe.CodDep = MAGDepositi.CodDep
		                                     LEFT JOIN MAGMagazzini 
			                                     ON MAGDepositi.CodMag = MAGMagazzini.CodMag 
		                                     WHERE MAGMovTeste.DataReg BETWEEN @DataInizioEsercizio AND @DataCalcolo AND
				                                   ISNULL(MAGMagazzini.CodMag, '') LIKE @Magazzino AND (MAGMovRighe.ImpRiga > 0 OR MAGCausaliMagazzino.MovimentoAValore = 1) AND MAGMovRighe.CodArt = @Articolo
		                                     GROUP BY MAGCausaliMagazzino.FlagQtaEntrata, MAGCausaliMagazzino.FlagValEntrata
                                        ) ENTR";
                datadb.ExecuteRead(quantitàEntrata, sqlEntrata.ToString(), parameters);
                if (quantitàEntrata.Rows.Count > 0)
                {
                    qtaEntrata = DataTableHelper.GetField<decimal>(quantitàEntrata.Rows[0], "QtaEntrata");
                    valoreEntrata = DataTableHelper.GetField<decimal>(quantitàEntrata.Rows[0], "ValEntrata");
                }
                this.AddRow(new TextItem("QtaEntrata"), qtaEntrata, "Quantita");
                this.AddRow(new TextItem("ValEntrata"), valoreEntrata, "Quantita");
            }   
        }

        /// <summary>
        /// Metodo creazione query progressivi
        /// </summary>
        private string CreateSelectSql()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataTable elencoInfoTable = new DataTable();

            sqlQuery.Clear();
            sqlQuery.Append("SELECT ElencoNomi FROM MAGInfoProgressivi");
            dataDB.ExecuteRead(elencoInfoTable, sqlQuery.ToString());
            string[] elencoNomi = DataTableHelper.GetField<string>(elencoInfoTable.Rows[0], "ElencoNomi").Split(',');

            sqlQuery.Clear();
            sqlQuery.Append("SELECT ");

            // Names that begin with "QTA", ignoring case, multiply QtaBase by the cause's
            // Flag<name> column; all others multiply ImpRiga. Example: "QtaEntrata,ValUscita"
            // gives SELECT SUM(MAGMovRighe.QtaBase * MAGCausaliMagazzino.FlagQtaEntrata) As
            // QtaEntrata ,SUM(MAGMovRighe.ImpRiga * MAGCausaliMagazzino.FlagValUscita) As
            // ValUscita.
            foreach (string nome in elencoNomi)
            {
                if (nome.StartsWith("QTA", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    // Each name is inserted verbatim into the SQL text, so it must match an
                    // existing Flag column and be a valid column alias.
                    sqlQuery.Append("SUM(MAGMovRighe.QtaBase * MAGCausaliMagazzino.Flag" + nome + ") As " + nome);
                }
                else
                {
                    sqlQuery.Append("SUM(MAGMovRighe.ImpRiga * MAGCausaliMagazzino.Flag" + nome + ") As " + nome);
                }
                sqlQuery.Append(" ,");
            }

            // Every name appends " ,", so cutting the last two characters removes only the
            // trailing separator.
            return sqlQuery.ToString().Substring(0, sqlQuery.ToString().Length - 2);
        }

        /// <summary>
        /// Metodo per ottenere array Nomi e Descrizioni campi progressivi
        /// </summary>
        private void GetNomeDescrizioneCampi(ref string[] elencoNomi, ref string[] descriNomi)
        {
            // Results are returned through the ref parameters. Both arrays come from the first row
            // of MAGInfoProgressivi and are split on commas without trimming, so a space after a
            // comma stays part of the next entry.
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataTable elencoInfoTable = new DataTable();

            sqlQuery.Clear();
            sqlQuery.Append("SELECT ElencoNomi, DescriNomi FROM MAGInfoProgressivi");
            dataDB.ExecuteRead(elencoInfoTable, sqlQuery.ToString());

            elencoNomi = DataTableHelper.GetField<string>(elencoInfoTable.Rows[0], "ElencoNomi").Split(',');
            descriNomi = DataTableHelper.GetField<string>(elencoInfoTable.Rows[0], "DescriNomi").Split(',');
        }
        #endregion
    }
}
