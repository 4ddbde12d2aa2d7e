/*
 * Builds the SQL that picks orders and their rows for the importer, and checks that the selected
 * headers share one currency. CheckTeste reads the distinct CodDivisa of headers marked selected
 * in a temporary table, from ATTDocTeste or PASDocTeste depending on the source family, and adds a
 * message for each change of currency. The header, row and flat-row methods extend the third
 * builder returned by the base composers with conditions on closing state, issue and registration,
 * priority, order state, class code, supplier, payment situation and row type, then an ORDER BY.
 * CreaTestaRigheImportatore joins the header and row queries into one table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    public class ImportatoreORDClienteDDTEmessoFornitore : ImportatoreDataLayerBase
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived types or this type's
        /// own code; ItemName goes straight to the base class.
        /// </summary>
        protected ImportatoreORDClienteDDTEmessoFornitore(string ItemName)
            : base(ItemName)
        { }

        /// <summary>
        /// metodo che effettua una verifica sulle testate
        /// </summary>
        /// <param name="righeSlave"></param>
        /// <param name="result"></param>
        /// <param name="dt"></param>
        protected override void CheckTeste(TempTable righeSlave, MessageList result, System.Data.DataTable dt)
        {
            // {0} stands for the header table and is replaced once the whole string is built, so
            // every occurrence receives the same table name.
            StringBuilder sb = new StringBuilder();
            DataDB dataDb = DataDBFactory.DBCreate();

            string FatTempTableName = righeSlave.TableName;

            sb.Append("SELECT {0}.CodDivisa ");
            sb.Append("FROM {0} ");
            // The join on IdDoc keeps only headers present in righeSlave, and IsSelected <> 0
            // keeps only the entries marked as selected.
            sb.Append("INNER JOIN " + FatTempTableName + " As TempTable ON {0}.IdDoc = TempTable.IdDoc ");
            sb.Append("WHERE TempTable.IsSelected <> 0 ");
            // GROUP BY yields one row per distinct currency among the selected headers.
            sb.Append("GROUP BY {0}.CodDivisa ");
            sb.Replace("{0}", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");

            // The result fills the caller's dt, which remains readable after the check.
            dataDb.ExecuteRead(dt, sb.ToString());

            if (dt.Rows.Count >= 1)
            {
                // divisa starts as the entity's currency and then carries the previous row's code,
                // so each row is compared with the one before. Example: Entity.Divisa "EUR" with
                // rows "EUR","USD" gives one message at "USD"; a blank Entity.Divisa skips the
                // first comparison and still flags "USD".
                string divisa = this.Entity.Divisa;
                for(int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(divisa) && divisa != DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa"))
                    {
                        // One message per mismatch, so three distinct currencies can yield two or
                        // three messages.
                        result.Add(new MessageItem("Divisa incongruente", -1));
                    }
                    divisa = DataTableHelper.GetField<string>(dt.Rows[i], "CodDivisa");
                }
            }
        }

        #region IImportatoreDataLayer Members
        /// <summary>
        /// metodo che crea la TempTable delle Teste
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <returns></returns>
        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            listaQuery = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];

            // Headers already in closing state ImportatoTesta are left out.
            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.ImportatoTesta));
            whereClause.Append("AND StatoChiusura <> @StatoChiusura ");

            // Only headers that are both issued and registered qualify.
            whereClause.Append("AND Emesso = 1 AND Registrato = 1 ");

            // Priority is a minimum threshold with null read as 0. Example: Priorita 2 excludes a
            // header with null priority and keeps one with 3.
            parametriWhere.Add(new DataParameter("@Priorita", DataType.Int, this.Entity.Priorita));
            whereClause.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            // A StatoOrdine of 0 means no order-state filter.
            if (this.Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, this.Entity.StatoOrdine));
                whereClause.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            // Here Numerazione filters on CodClasse, not on SezionaleIva.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdine", DataType.String, this.Entity.Numerazione));
                whereClause.Append("AND T.CodClasse = @CodClasseOrdine ");
            }

            // Both supplier modes share @FornitorePreferenziale: Preferenziale compares it with
            // the article's IdFornitore, any other value except Nessuno with IdUltFornitore.
            if (this.Entity.TipoFornitore != TipoFornitore.Nessuno)
            {
                parametriWhere.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, this.Entity.FornitorePreferenziale));
                if (this.Entity.TipoFornitore == TipoFornitore.Preferenziale)
                {
                    whereClause.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
                }
                else
                {
                    whereClause.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
                }
            }

            // Headers whose payment situation is Abbinata are excluded.
            parametriWhere.Add(new DataParameter("@SituazionePagamento", DataType.Int, TipoSituazionePagamentoOrdini.Abbinata));
            whereClause.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");

            // ChiusuraAValore restricts rows to types 2 and 3; type 8 is excluded in every case.
            if (this.Entity.ChiusuraAValore)
            {
                whereClause.Append("AND R.TipoRiga IN (2,3) ");
            }

            whereClause.Append("AND R.TipoRiga <> 8 ");

            // Highest priority first, then the latest evasion date, document date and number.
            whereClause.Append("ORDER BY Priorita DESC, ");
            whereClause.Append("DataEvasione DESC, DataDocumento DESC, ");
            whereClause.Append("T.NumeroDocumento DESC ");

            ImportatoreTempTableParameter tempTableParameter = new ImportatoreTempTableParameter();
            tempTableParameter.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            tempTableParameter.ParametriWhere = parametriWhere;
            tempTableParameter.TempTableName = "Teste";

            return tempTableParameter;
        }

        /// <summary>
        /// metodo che crea la TempTable Righe utilizzata esclusivamente singola
        /// </summary>
        /// <param name="tempTableRigheDocumento"></param>
        /// <param name="paramSoloRighe"></param>
        /// <returns></returns>
        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            listaQuery = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];
            // Same header conditions as GetTmpTableTeste, qualified with T., plus a delivery-date
            // limit; Numerazione is not applied in this query.
            whereClause.Append("AND T.Emesso = 1 AND T.Registrato = 1 ");

            if (this.Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, this.Entity.StatoOrdine));
                whereClause.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            parametriWhere.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.ImportatoTesta));
            whereClause.Append("AND StatoChiusura <> @StatoChiusura ");

            // A row's date is DataPresConsegna, falling back to DataPresConsegnaRichiesta; rows
            // with neither pass. Example: limit on day 10 keeps a row due day 5, drops one with
            // only a requested date on day 12.
            if (!DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, this.Entity.DataPresuntaConsegna));
                whereClause.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                whereClause.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            parametriWhere.Add(new DataParameter("@Priorita", DataType.Int, this.Entity.Priorita));
            whereClause.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            if (this.Entity.TipoFornitore != TipoFornitore.Nessuno)
            {
                parametriWhere.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, this.Entity.FornitorePreferenziale));
                if (this.Entity.TipoFornitore == TipoFornitore.Preferenziale)
                {
                    whereClause.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
                }
                else
                {
                    whereClause.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
                }
            }

            parametriWhere.Add(new DataParameter("@SituazionePagamento", DataType.Int, TipoSituazionePagamentoOrdini.Abbinata));
            whereClause.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");

            if (this.Entity.ChiusuraAValore)
            {
                whereClause.Append("AND R.TipoRiga IN (2,3) ");
            }

            whereClause.Append("AND R.TipoRiga <> 8 ");

            // Highest priority first, then the earliest delivery date, newest document, and rows
            // in NrRiga order.
            whereClause.Append("ORDER BY Priorita DESC, ");
            whereClause.Append("DataPresConsegna ASC, DataDocumento DESC, ");
            whereClause.Append("T.NumeroDocumento DESC, ");
            whereClause.Append("R.NrRiga ASC ");

            // paramSoloRighe is filled whether or not a table is built here, so the caller always
            // gets the query and its parameters.
            paramSoloRighe.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            TempTable tempTable = null;

            // The temp table is created only when mSoloStruttura is set; otherwise the method
            // returns null.
            if (this.mSoloStruttura)
            {
                // compongo la query
                string selectClause = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();

                tempTable = CreateTempTable<TestaRigaImportatoreORDClienteInORDFornitore>("SoloRighe", selectClause, parametriWhere);
            }

            return tempTable;
        }

        /// <summary>
        /// metodo che crea la TempTable Testa e Righe utilizzata dai gestionali con struttura Testa - Righe
        /// </summary>
        /// <param name="sqlQueryTesta"></param>
        /// <param name="parametriWhereTesta"></param>
        /// <param name="sqlQueryRighe"></param>
        /// <param name="parametriWhereRighe"></param>
        /// <param name="propertyRelation"></param>
        /// <returns></returns>
        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // Header and row queries are combined with propertyRelation into one table typed by
            // the ORDClienteInORDFornitore header and row classes.
            return base.CreateTempTable1N<TestaImportatoreORDClienteInORDFornitore, RigaImportatoreORDClienteInORDFornitore>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// metodo che crea la TablePattern della Righe
        /// </summary>
        /// <param name="tempTableTeste"></param>
        /// <param name="tempTableRigheDocumento"></param>
        /// <returns></returns>
        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            // Only row-level conditions are added here; Emesso, Registrato, Priorita, StatoOrdine,
            // StatoChiusura and payment situation are not repeated.
            listaQuery = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];

            if (!DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, this.Entity.DataPresuntaConsegna));
                whereClause.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                whereClause.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            if (this.Entity.TipoFornitore != TipoFornitore.Nessuno)
            {
                parametriWhere.Add(new DataParameter("@FornitorePreferenziale", DataType.Int, this.Entity.FornitorePreferenziale));
                if (this.Entity.TipoFornitore == TipoFornitore.Preferenziale)
                {
                    whereClause.Append("AND MagAnagraficaArticoli.IdFornitore = @FornitorePreferenziale ");
                }
                else
                {
                    whereClause.Append("AND MagAnagraficaArticoli.IdUltFornitore = @FornitorePreferenziale ");
                }
            }

            if (this.Entity.ChiusuraAValore)
            {
                whereClause.Append("AND R.TipoRiga IN (2,3) ");
            }

            whereClause.Append("AND R.TipoRiga <> 8 ");

            // Rows of each header in NrRiga order.
            whereClause.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter tempTableParameter = new ImportatoreTempTableParameter();
            tempTableParameter.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            tempTableParameter.ParametriWhere = parametriWhere;
            tempTableParameter.TempTableName = "Righe";

            return tempTableParameter;
       }
        #endregion IImportatoreDataLayer Members
    }
}
