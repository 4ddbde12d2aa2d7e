/*
 * Reads the basic registry data of one article into a ProdottiOperativi: its code, description,
 * units of measure, end of validity and type. The article is keyed by the Prodotto code of the
 * ProdottiParamEntity passed in EDIParam, and the query runs once through a new DataDB with its
 * own parameter set.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
	public class ProdottiStoricoPrezziDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Common
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiOperativi);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ProdottiParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();

            query.Append("SELECT MAGAnagraficaArticoli.CodArt, MAGAnagraficaArticoli.Descrizione, CodUnMisBase, MAGAnagraficaArticoli.FineValidita, TipoArticolo,");
            query.Append("CodUnMisVend, CodUnMisAcq ");
            query.Append("FROM MAGAnagraficaArticoli ");

            // The code is matched exactly, so only the row with that article code can be read.
            query.Append("WHERE MAGAnagraficaArticoli.CodArt = @CodArt ");
            // With as, an EDIParam of another type gives null, and reading Prodotto then throws
            // before any query runs.
            ProdottiParamEntity parAnag = EDIParam as ProdottiParamEntity;
            // A fresh collection holds only @CodArt, so the provider's own Parameters are not sent
            // with this query.
            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            parameters.Add(new DataParameter("@CodArt", DataType.String, parAnag.Prodotto));
            return db.ExecuteRead<ProdottiOperativi>(query.ToString(), parameters);
        }
        #endregion
    }
}
