/*
 * Builds the header, line and header-linked line queries that the import base class uses to load
 * purchase requests into temp tables. Each method takes the three StringBuilder parts from
 * ComponiSQLTeste or ComponiSQLRighe, appends AND conditions and a final ORDER BY to part 2, and
 * joins the parts with spaces. It collects every @parameter it references in one DataParameters.
 * The header query and the standalone line query share the same filters: state not Chiuso, Emesso,
 * optional class code, department, delivery date and supplier, plus the destination and
 * ChiusuraAValore rules. The header-linked line query re-applies only the destination, supplier
 * and ChiusuraAValore filters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    public class ImportatoreRichiesteDiAcquisto : ImportatoreDataLayerBase
    {
        #region costruttori
        /// <summary>
        /// Costruttore parametrico ImportatoreRichiesteDiAcquisto
        /// </summary>
        /// <param name="ItemName">Nome da dare alla tabella temporanea</param>
        protected ImportatoreRichiesteDiAcquisto(string ItemName)
            : base(ItemName)
        { }

        #endregion

        #region Metodi temporanee Teste

        /// <summary>
        /// Returns the header query named "Teste" together with its parameters; no table is created
        /// here.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableTeste(EstroAF.TempTable tempTableRigheDocumento)
        {
            #region variabili di lavoro

            List<StringBuilder> buffWhere = new List<StringBuilder>();
            DataParameters dataParameters = new DataParameters();

            #endregion

            buffWhere = this.ComponiSQLTeste(tempTableRigheDocumento, ref dataParameters);

            // The Chiuso value is written into the SQL as a short literal here, while the
            // standalone line query passes the same value as @StatoChiusura.
            buffWhere[2].Append("AND StatoChiusura <> " + (short)Enum.StatoChiusuraDocumento.Chiuso + " ");
            buffWhere[2].Append("AND Emesso = 1 ");

            // A blank or whitespace-only Numerazione or Reparto adds no filter.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                dataParameters.Add(new EstroAF.DataParameter("@CodClasseOrdine", EstroAF.DataType.String, this.Entity.Numerazione));
                buffWhere[2].Append("AND T.CodClasse = @CodClasseOrdine ");
            }
            if (!string.IsNullOrWhiteSpace(this.Entity.Reparto))
            {
                dataParameters.Add(new EstroAF.DataParameter("@CodReparto", EstroAF.DataType.String, this.Entity.Reparto));
                buffWhere[2].Append("AND T.CodReparto = @CodReparto ");
            }
            // DBHelper.IsNullDate decides whether DataPresuntaConsegna counts as set; when it does
            // not, no delivery-date filter is added.
            if (!EstroAF.DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                dataParameters.Add(new EstroAF.DataParameter("@DataEvasione", EstroAF.DataType.Date, this.Entity.DataPresuntaConsegna));

                // The same date test as the line query: the line's DataPresConsegna, or else its
                // DataPresConsegnaRichiesta, must be on or before @DataEvasione; lines with
                // neither date pass.
                buffWhere[2].Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                buffWhere[2].Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }
            // A Controparte of 0 means no supplier filter. Otherwise, lines of that supplier and
            // lines with no supplier (NULL or 0) pass. For example, Controparte 42 keeps supplier
            // 42 and NULL but drops supplier 7.
            if (this.Entity.Controparte != 0)
            {
                dataParameters.Add(new EstroAF.DataParameter("@IdAnagraficaFornitore", EstroAF.DataType.Int, this.Entity.Controparte));
                buffWhere[2].Append("AND (R.IdAnagraficaFornitore = @IdAnagraficaFornitore OR ISNULL(R.IdAnagraficaFornitore,0) = 0) ");
            }

            // For ConfermaOrdineFornitore, lines whose TipoRiga equals Servizio are left out.
            if (this.Entity.Destination == TipologiaDocumento.ConfermaOrdineFornitore)
            {
                dataParameters.Add(new EstroAF.DataParameter("@TipoRigaServizio", EstroAF.DataType.Int, Enum.TipoRigaDocumento.Servizio));
                buffWhere[2].Append("AND TipoRiga <> @TipoRigaServizio ");
            }

            // ChiusuraAValore keeps only rows whose R.TipoRiga is 2 or 3; these values are SQL
            // literals, not parameters.
            if (this.Entity.ChiusuraAValore)
                buffWhere[2].Append("AND R.TipoRiga IN (2,3) ");

            // The earliest DataEvasione comes first, then the newest documents. This must stay the
            // last text added to part 2.
            buffWhere[2].Append("ORDER BY DataEvasione ASC, DataDocumento DESC, ");
            buffWhere[2].Append("NumeroDocumento DESC");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
            retVal.ParametriWhere = dataParameters;
            retVal.TempTableName = "Teste";

            return retVal;
        }
        #endregion

        #region Metodi tabella temporanea Righe

        /// <summary>
        /// Standalone line query. It fills paramSoloRighe by reference with the query, its
        /// parameters and the name "SoloRighe". It builds the TestaRigaImportatoreRDA temp table
        /// only when mSoloStruttura is true and returns null otherwise.
        /// </summary>
        public override EstroAF.TempTable GetTmpTableRighe(EstroAF.TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> buffWhere = new List<StringBuilder>();
            DataParameters dataParameters = new DataParameters();

            buffWhere = this.ComponiSQLRighe(tempTableRigheDocumento, ref dataParameters);

            //mostro solo le righe che non sono complete
            dataParameters.Add(new EstroAF.DataParameter("@StatoChiusura", EstroAF.DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            buffWhere[2].Append("AND StatoChiusura <> @StatoChiusura ");

            // aggiungo il filtro di emesso per bypassare la problematica unique index di Sql Server che genera 
            //l'errore: Cannot insert duplicate key row in object 'dbo.TMPT16...'
            buffWhere[2].Append("AND Emesso = 1 ");

            // This is the same date rule as the header query. For example, with @DataEvasione of
            // 15 March, a line with no DataPresConsegna and a DataPresConsegnaRichiesta of 10
            // March passes, one with 20 March is dropped, and one with neither date passes.
            if (!EstroAF.DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                dataParameters.Add(new EstroAF.DataParameter("@DataEvasione", EstroAF.DataType.Date, this.Entity.DataPresuntaConsegna));
                buffWhere[2].Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                buffWhere[2].Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                dataParameters.Add(new EstroAF.DataParameter("@CodClasseOrdine", EstroAF.DataType.String, this.Entity.Numerazione));
                buffWhere[2].Append("AND T.CodClasse = @CodClasseOrdine ");
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Reparto))
            {
                dataParameters.Add(new EstroAF.DataParameter("@CodReparto", EstroAF.DataType.String, this.Entity.Reparto));
                buffWhere[2].Append("AND T.CodReparto = @CodReparto ");
            }

            // Same supplier rule as the header query, so headers and standalone lines are filtered
            // by supplier alike.
            if (this.Entity.Controparte != 0)
            {
                dataParameters.Add(new EstroAF.DataParameter("@IdAnagraficaFornitore", EstroAF.DataType.Int, this.Entity.Controparte));
                buffWhere[2].Append("AND (R.IdAnagraficaFornitore = @IdAnagraficaFornitore OR ISNULL(R.IdAnagraficaFornitore,0) = 0) ");
            }

            if (this.Entity.Destination == TipologiaDocumento.ConfermaOrdineFornitore)
            {
                dataParameters.Add(new EstroAF.DataParameter("@TipoRigaServizio", EstroAF.DataType.Int, Enum.TipoRigaDocumento.Servizio));
                buffWhere[2].Append("AND TipoRiga <> @TipoRigaServizio ");
            }

            if (this.Entity.ChiusuraAValore)
                buffWhere[2].Append("AND R.TipoRiga IN (2,3) ");

            // Lines sort by delivery date first, then newest document, then line number within a
            // document.
            buffWhere[2].Append("ORDER BY DataPresConsegna ASC, T.DataDocumento DESC, ");
            buffWhere[2].Append("T.NumeroDocumento DESC, ");
            buffWhere[2].Append("R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
            paramSoloRighe.ParametriWhere = dataParameters;
            paramSoloRighe.TempTableName = "SoloRighe";

            EstroAF.TempTable tempTable = null;

            if (this.mSoloStruttura)
                tempTable = this.CreateTempTable<TestaRigaImportatoreRDA>("SoloRighe", buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString(), dataParameters);

            return tempTable;
        }

        /// <summary>
        /// Joins header type TestaImportatoreRDA and line type RigaImportatoreRDA into a 1:N temp
        /// table named "TempTableTesteRighe" through propertyRelation.
        /// </summary>
        protected override EstroAF.TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, EstroAF.DataParameters parametriWhereTesta, string sqlQueryRighe, EstroAF.DataParameters parametriWhereRighe, EstroAF.PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreRDA, RigaImportatoreRDA>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Line query for the lines of the headers in tempTableTeste, named "Righe". The closure,
        /// Emesso, date, class and department filters are not repeated here; only the destination,
        /// supplier and ChiusuraAValore filters are.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(EstroAF.TempTable tempTableTeste, EstroAF.TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> buffWhere = new List<StringBuilder>();
            DataParameters dataParameters = new DataParameters();

            buffWhere = this.ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref dataParameters);

            if (this.Entity.Destination == TipologiaDocumento.ConfermaOrdineFornitore)
            {
                dataParameters.Add(new EstroAF.DataParameter("@TipoRigaServizio", EstroAF.DataType.Int, Enum.TipoRigaDocumento.Servizio));
                buffWhere[2].Append("AND TipoRiga <> @TipoRigaServizio ");
            }

            if (this.Entity.Controparte != 0)
            {
                dataParameters.Add(new EstroAF.DataParameter("@IdAnagraficaFornitore", EstroAF.DataType.Int, this.Entity.Controparte));
                buffWhere[2].Append("AND (R.IdAnagraficaFornitore = @IdAnagraficaFornitore OR ISNULL(R.IdAnagraficaFornitore,0) = 0) ");
            }

            if (this.Entity.ChiusuraAValore)
                buffWhere[2].Append("AND R.TipoRiga IN (2,3) ");

            // Ordering is by NrRiga alone, with no delivery date or document keys.
            buffWhere[2].Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
            retVal.ParametriWhere = dataParameters;
            retVal.TempTableName = "Righe";

            return retVal;
        }
        #endregion
    }

}
