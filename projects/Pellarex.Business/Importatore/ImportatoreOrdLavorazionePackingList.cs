/*
 * Builds the SQL for importing registered orders whose StatoFatturazione is not ImportatoTesta, as
 * headers, as rows of chosen headers, or as a flat header-plus-row list. Each method extends the
 * third builder from the base composers and joins all three builders into the query. When Source
 * is OrdineLavorazione and Destination is PackingList the DaFatturare = true condition is dropped;
 * for every other pair it is required. A non-blank Numerazione filters on CodClasse.
 * CreaTestaRigheImportatore combines the header and row queries into one table typed by the
 * ORDLavFATRicevute header and row classes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    public class ImportatoreOrdLavorazionePackingList : ImportatoreDataLayerBase
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived types or this type's
        /// own code.
        /// </summary>
        protected ImportatoreOrdLavorazionePackingList(string itemName)
            : base(itemName)
        { }

        #region IImportatoreDataLayer Members

        public override ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            listaQuery = ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];

           
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, true));
            // @StatoFatturazione excludes headers already in the ImportatoTesta state.
            parametriWhere.Add(new DataParameter("@StatoFatturazione", DataType.Int, StatoChiusuraDocumento.ImportatoTesta));

            // Example: Source OrdineLavorazione with Destination PackingList takes the first
            // branch; the same Source with any other Destination also requires DaFatturare to be
            // true.
            if (this.Entity.Source == TipologiaDocumento.OrdineLavorazione && this.Entity.Destination == TipologiaDocumento.PackingList)
            {
                whereClause.Append("AND Registrato = 1 AND StatoFatturazione <> @StatoFatturazione ");
            }
            else
            {
                whereClause.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare AND StatoFatturazione <> @StatoFatturazione ");
            }

            // A null, empty or whitespace Numerazione means no class filter.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {  
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, this.Entity.Numerazione));
                whereClause.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");  
            } 
            
            // Most recent documents first, numbers descending within the same date.
            whereClause.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");

            ImportatoreTempTableParameter tempTableParameter = new ImportatoreTempTableParameter();
            tempTableParameter.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            tempTableParameter.ParametriWhere = parametriWhere;
            tempTableParameter.TempTableName = "Teste";

            return tempTableParameter;
        }

        public override ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            listaQuery = ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];

            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, true));

            // This is the negation of the header test, so DaFatturare is required in exactly the
            // cases where GetTmpTableTeste requires it.
            if (this.Entity.Source != TipologiaDocumento.OrdineLavorazione || this.Entity.Destination != TipologiaDocumento.PackingList)
            {
                whereClause.Append("AND DaFatturare = @DaFatturare ");                
            }

            // Rows of each header in NrRiga order.
            whereClause.Append("ORDER BY R.NrRiga ASC ");           

            ImportatoreTempTableParameter tempTableParameter = new ImportatoreTempTableParameter();
            tempTableParameter.SqlQuery = listaQuery[0].ToString() + " " + listaQuery[1].ToString() + " " + whereClause.ToString();
            tempTableParameter.ParametriWhere = parametriWhere;
            tempTableParameter.TempTableName = "Righe";

            return tempTableParameter;
        }

        public override TempTable GetTmpTableRighe(TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> listaQuery = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();

            listaQuery = ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder whereClause = listaQuery[2];
                       
            parametriWhere.Add(new DataParameter("@DaFatturare", DataType.Boolean, true));
            parametriWhere.Add(new DataParameter("@StatoFatturazione", DataType.Int, StatoChiusuraDocumento.ImportatoTesta));

            // Same registration, billing-state and DaFatturare rule as the header query, applied
            // to the flat list.
            if (this.Entity.Source == TipologiaDocumento.OrdineLavorazione && this.Entity.Destination == TipologiaDocumento.PackingList)
            {
                whereClause.Append("AND Registrato = 1 AND StatoFatturazione <> @StatoFatturazione ");
            }
            else
            {
                whereClause.Append("AND Registrato = 1 AND DaFatturare = @DaFatturare AND StatoFatturazione <> @StatoFatturazione ");
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdiniLavTer", DataType.String, this.Entity.Numerazione));
                whereClause.Append("AND T.CodClasse = @CodClasseOrdiniLavTer ");
            }
  
                    
            // Newest documents first and, within one document, rows in NrRiga order.
            whereClause.Append("ORDER BY T.DataDocumento DESC, T.NumeroDocumento DESC, ");  
            whereClause.Append("R.NrRiga ASC ");                  

            // paramSoloRighe is filled whether or not a table is built here.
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

                tempTable = CreateTempTable<TestaRigaImportatoreORDLavFATRicevute>("SoloRighe", selectClause, parametriWhere);
            }

            return tempTable;
        }

        protected override TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            // Header and row queries are combined with propertyRelation into one table named
            // TempTableTesteRighe.
            return base.CreateTempTable1N<TestaImportatoreORDLavFATRicevute, RigaImportatoreORDLavFATRicevute>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }      
        #endregion
    }
}
