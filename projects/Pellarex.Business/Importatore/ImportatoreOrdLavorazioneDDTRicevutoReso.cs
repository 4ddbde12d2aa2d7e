/*
 * Builds the importer queries for this work-order source: heads, rows of chosen heads, and a flat
 * row list, each limited to rows whose R.TipoRiga is CausaleBase. Filters are appended to the
 * third of three SQL fragments from the base builders, with matching parameters collected
 * alongside. CreaTestaRigheImportatore joins a head query and a row query into a one-to-many temp
 * table. No method runs SQL itself except through the temp-table factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.Entity;
using Pellarex.EstroAF;

namespace Pellarex.Importatore
{
    public class ImportatoreOrdLavorazioneDDTRicevutoReso : ImportatoreDataLayerBase
    {
        protected ImportatoreOrdLavorazioneDDTRicevutoReso(String itemName) : base(itemName) { }

        /// <summary>
        /// Head query: registered documents filtered on CausaleBase rows and, optionally, one order
        /// class, with the newest documents first.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableTeste(Pellarex.EstroAF.TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> lstStringBuilder = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            lstStringBuilder = this.ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlRighe = lstStringBuilder[2];

            parametriWhere.Add(new DataParameter("@TipoRiga", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoRigaDocumento.CausaleBase));
            sqlRighe.Append("AND Registrato = 1 AND R.TipoRiga = @TipoRiga ");

            // A blank or whitespace Numerazione leaves the order class unfiltered.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", Pellarex.EstroAF.DataType.String, this.Entity.Numerazione));
                sqlRighe.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }

            sqlRighe.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString();
            retVal.ParametriWhere = parametriWhere;
            retVal.TempTableName = "Teste";
            return retVal;
        }

        /// <summary>
        /// Rows of heads already chosen. Only the row type is checked again, since registration and
        /// class were applied to the heads.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(Pellarex.EstroAF.TempTable tempTableTeste, Pellarex.EstroAF.TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> lstStringBuilder = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            lstStringBuilder = this.ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlRighe = lstStringBuilder[2];

            parametriWhere.Add(new DataParameter("@TipoRiga", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoRigaDocumento.CausaleBase));
            sqlRighe.Append("AND R.TipoRiga = @TipoRiga ");

            sqlRighe.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString();
            retVal.ParametriWhere = parametriWhere;
            retVal.TempTableName = "Righe";
            return retVal;
        }

        /// <summary>
        /// Flat row query across documents. It repeats the head filters at row level, orders by
        /// newest document then row number, and always fills paramSoloRighe. A
        /// TestaRigaImportatoreORDLavDDTRicevutoReso temp table is built only when mSoloStruttura
        /// is set; otherwise null is returned.
        /// </summary>
        public override Pellarex.EstroAF.TempTable GetTmpTableRighe(Pellarex.EstroAF.TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> lstStringBuilder = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            lstStringBuilder = this.ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlRighe = lstStringBuilder[2];

            parametriWhere.Add(new DataParameter("@TipoRiga", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoRigaDocumento.CausaleBase));
            sqlRighe.Append("AND Registrato = 1 AND R.TipoRiga = @TipoRiga ");

            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", Pellarex.EstroAF.DataType.String, this.Entity.Numerazione));
                sqlRighe.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }
            
            sqlRighe.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");
            sqlRighe.Append("R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            Pellarex.EstroAF.TempTable retVal = null;

            if (this.mSoloStruttura)
            {
                retVal = this.CreateTempTable<TestaRigaImportatoreORDLavDDTRicevutoReso>("SoloRighe",
                    lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString(), parametriWhere);
            }

            return retVal;
        }

        /// <summary>
        /// Pairs head and row queries into one temp table typed with this importer's head and row
        /// classes, linked by propertyRelation.
        /// </summary>
        protected override Pellarex.EstroAF.TempTable1N CreaTestaRigheImportatore(String sqlQueryTesta, DataParameters parametriWhereTesta,
            String sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreORDLavDDTRicevutoReso, RigaImportatoreORDLavDDTRicevutoReso>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }
    }
}
