/*
 * Builds the parameterized SQL that selects issued delivery notes for import, as three query
 * variants: headers, rows on their own, and rows for already chosen headers. Each method takes
 * three StringBuilder pieces from the base ComponiSQL helpers, appends filters and an ORDER BY to
 * the third piece, and joins all three with single spaces. Filters depend on Entity: closure
 * state, the issued flag, SegueFattura (chosen by Destination), numbering, billing type and an
 * optional billing registry. Results go into ImportatoreTempTableParameter objects named "Teste",
 * "Righe" or "SoloRighe". CreaTestaRigheImportatore joins a header query and a row query into a
 * one-to-many temp table of this importer's record types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Importatore dei DDT emessi
    /// </summary>
    public class ImportatoreDDTEmessi : ImportatoreDataLayerBase
    {
        /// <summary>
        /// Metodo costruttore non visibile esternamente
        /// </summary>
        /// <param name="itemName">Nome dell'elemento in configurazione</param>
        protected ImportatoreDDTEmessi(string itemName) : base(itemName) { }

        /// <summary>
        /// Ottiene le SQL Query per le righe dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            // ComponiSQLRighe replaces the list created just above and fills parametri through
            // ref. The code reads indices 0 to 2, so the returned list must hold at least three
            // builders.
            lSQL = ComponiSQLRighe(tempTableRigheDocumento, ref parametri);

            // This is the same StringBuilder object held in lSQL[2], so every Append below also
            // changes the list entry. Each filter starts with "AND", so this piece must already
            // contain a WHERE condition.
            StringBuilder sqlQueryRigheWhereClause = lSQL[2];
            
            // Drops documents whose StatoChiusura equals Chiuso. The enum value is sent as an Int
            // parameter.
            parametri.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            sqlQueryRigheWhereClause.Append("AND StatoChiusura <> @StatoChiusura ");

            //Filtro solo elementi righe emesse
            sqlQueryRigheWhereClause.Append("AND T.Emesso = 1 ");

            // Only a DDTEmesso destination keeps notes with SegueFattura = 0. Every other
            // destination, for example FatturaEmessa, gets "AND T.SegueFattura <> 0".
            if (Entity.Destination == TipologiaDocumento.DDTEmesso)
            {
                sqlQueryRigheWhereClause.Append("AND T.SegueFattura = 0 ");
            }
            else
            {
                sqlQueryRigheWhereClause.Append("AND T.SegueFattura <> 0 ");
            }

            // A null, empty or whitespace-only Numerazione adds no filter. Any other value must
            // match T.CodBollettario exactly.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametri.Add(new DataParameter("@CodBollettario", DataType.String, Entity.Numerazione));
                sqlQueryRigheWhereClause.Append("AND T.CodBollettario = @CodBollettario ");
            }
            
            // The value is compared with "=" as one code, so it matches a single billing type
            // only.
            if (!string.IsNullOrWhiteSpace(Entity.TipologieFatturazione))
            {
                parametri.Add(new DataParameter("@TipologieFatturazione", DataType.String, Entity.TipologieFatturazione));
                sqlQueryRigheWhereClause.Append("AND T.CodTipologiaFat = @TipologieFatturazione ");
            }

            // The registry filter needs all of these: source DDTEmessoAFornitore or
            // FatturaRicevuta, destination FatturaEmessa, destination handling enabled, and a
            // nonzero IdAnagraficaFatturazione. An id of 0 means no registry filter.
            if (Entity.Source == TipologiaDocumento.DDTEmessoAFornitore || Entity.Source == TipologiaDocumento.FatturaRicevuta)
            {
                if (Entity.Destination == TipologiaDocumento.FatturaEmessa && Entity.AbilitaGestioneDestini && Entity.IdAnagraficaFatturazione != 0)
                {
                    parametri.Add(new DataParameter("@IdAnagraficaFatturazione", DataType.Int, Entity.IdAnagraficaFatturazione));
                    sqlQueryRigheWhereClause.Append("AND C.IdAnagraficaRiferimento = @IdAnagraficaFatturazione ");
                }
            }

            // Newest date first, then highest number, then row number ascending. This keeps each
            // document's rows together and in line order.
            sqlQueryRigheWhereClause.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, R.NrRiga ");

            // paramSoloRighe must be a non-null object, because its properties are assigned and
            // not replaced. The caller reads the query, parameters and name back through the ref
            // argument.
            paramSoloRighe.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString();
            paramSoloRighe.ParametriWhere = parametri;
            paramSoloRighe.TempTableName = "SoloRighe";

            // When mSoloStruttura is false, the method returns null and only paramSoloRighe
            // carries the result.
            TempTable outSoloRighe = null;

            //Nello stesso metodo deve essere creata la tabella temporanea solo quando il flag a true
            if (mSoloStruttura)
            {
                // The same query text and parameters are used to build the "SoloRighe" temp table
                // at once, typed as TestaRigaImportatoreDDTEmessi.
                outSoloRighe = CreateTempTable<TestaRigaImportatoreDDTEmessi>("SoloRighe", lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString(), parametri);
            }
            return outSoloRighe;
        }

        /// <summary>
        /// crea la temp table contenente il record testa e righe per ciascun record del dataset ottenuto tramite le query
        /// </summary>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // The header type and row type given here decide the record classes into which the two
            // queries are read.
            return CreateTempTable1N<TestaImportatoreDDTEmessi, RigaImportatoreDDTEmessi>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Ottiene le SQL Query per le righe dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            // This overload also passes the headers temp table to ComponiSQLRighe. Any row
            // restriction comes only from the pieces it returns.
            lSQL = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametri);
            
            StringBuilder sqlQueryRigheWhereClause = lSQL[2];
            
            // Only ordering is appended here, with no status filters. Rows come out in line order
            // within whatever set the pieces select.
            sqlQueryRigheWhereClause.Append("ORDER BY R.NrRiga");

            // Unlike the rows-only overload, this one returns a new parameter object and never
            // creates a temp table.
            ImportatoreTempTableParameter righeParam = new ImportatoreTempTableParameter();
            righeParam.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryRigheWhereClause.ToString();
            righeParam.ParametriWhere = parametri;
            righeParam.TempTableName = "Righe";

            return righeParam;
        }

        /// <summary>
        /// Ottiene le SQL Query per le teste dei documenti
        /// </summary>
        /// <returns>Restituisce l'oggetto SQL Query popolato con i pezzi selezionati</returns>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            //Prepara la SQL Query dei documenti
            List<StringBuilder> lSQL = new List<StringBuilder>();
            DataParameters parametri = new DataParameters();
            // The header query builds its own parameter collection, separate from those of the row
            // queries.
            lSQL = ComponiSQLTeste(tempTableRigheDocumento, ref parametri);

            StringBuilder sqlQueryTestaWhereClause = lSQL[2];

            // These filters repeat the rows-only ones, so headers and rows are chosen by the same
            // closure, issued, SegueFattura, numbering, billing type and registry rules.
            parametri.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));
            sqlQueryTestaWhereClause.Append("AND StatoChiusura <> @StatoChiusura ");

            //Filtro solo elementi righe emesse
            sqlQueryTestaWhereClause.Append("AND T.Emesso = 1 ");

            if (Entity.Destination == TipologiaDocumento.DDTEmesso)
            {
                sqlQueryTestaWhereClause.Append("AND T.SegueFattura = 0 ");
            }
            else
            {
                sqlQueryTestaWhereClause.Append("AND SegueFattura <> 0 ");
            }
            
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parametri.Add(new DataParameter("@CodBollettario", DataType.String, Entity.Numerazione));
                sqlQueryTestaWhereClause.Append("AND T.CodBollettario = @CodBollettario ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.TipologieFatturazione))
            {
                parametri.Add(new DataParameter("@TipologieFatturazione", DataType.String, Entity.TipologieFatturazione));
                sqlQueryTestaWhereClause.Append("AND T.CodTipologiaFat = @TipologieFatturazione ");
            }

            if (Entity.Source == TipologiaDocumento.DDTEmessoAFornitore || Entity.Source == TipologiaDocumento.FatturaRicevuta)
            {
                if (Entity.Destination == TipologiaDocumento.FatturaEmessa && Entity.AbilitaGestioneDestini && Entity.IdAnagraficaFatturazione != 0)
                {
                    parametri.Add(new DataParameter("@IdAnagraficaFatturazione", DataType.Int, Entity.IdAnagraficaFatturazione));
                    sqlQueryTestaWhereClause.Append("AND C.IdAnagraficaRiferimento = @IdAnagraficaFatturazione ");
                }
            }

            // Headers are ordered newest first by date and then by number. There is no row number
            // at this level.
            sqlQueryTestaWhereClause.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter testaParam = new ImportatoreTempTableParameter();
            testaParam.SqlQuery = lSQL[0].ToString() + " " + lSQL[1].ToString() + " " + sqlQueryTestaWhereClause.ToString();
            testaParam.ParametriWhere = parametri;
            testaParam.TempTableName = "Teste";

            return testaParam;
        }
    }
}
