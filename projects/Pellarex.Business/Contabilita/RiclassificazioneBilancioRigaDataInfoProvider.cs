/*
 * Loads the rows of a balance-sheet reclassification as RiclassificazioneBilancioRiga objects,
 * using one query filtered by the idBilancio and idRiga parameters. Each row is joined to
 * COGViewBilanciTree for its TreeLevel and its display order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
	public class RiclassificazioneBilancioRigaDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(Pellarex.Common.RiclassificazioneBilancioRiga);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder strOLD = new StringBuilder();

            DataParameters parms = new DataParameters();
            // Unboxed as short, so a value of any other boxed type in Parameters throws
            // InvalidCastException.
            parms.Add(new DataParameter("idBilancio", DataType.Int, (short)Parameters["idBilancio"].Value));
            parms.Add(new DataParameter("idRiga", DataType.Int, (short)Parameters["idRiga"].Value));

            strOLD.Append("SELECT COGBilanciRighe.*, TreeLevel, ");
            // MaxNrRiga is the highest link NrRiga for the requested idRiga and is the same on
            // every returned row. It is null when that row has no links.
            strOLD.Append("(SELECT Max(NrRiga) FROM COGBilanciLink WHERE IdBilancio = @idBilancio AND IdRigaBilancio = @idRiga) AS MaxNrRiga ");
            // The inner join drops rows that have no entry in the tree view.
            strOLD.Append("FROM COGBilanciRighe INNER JOIN COGViewBilanciTree ");
            strOLD.Append("ON COGBilanciRighe.IdBilancio = COGViewBilanciTree.IdBilancio ");
            strOLD.Append("AND COGBilanciRighe.IdRiga = COGViewBilanciTree.IdRiga ");
            strOLD.Append("WHERE COGBilanciRighe.IdBilancio = @IdBilancio ");
            // An idRiga of 0 returns all rows of the balance sheet in tree order.
            strOLD.Append("AND (@idRiga = 0 OR COGBilanciRighe.IdRiga = @idRiga) ");
            strOLD.Append("ORDER BY COGViewBilanciTree.Ordinamento ");

			return dataDB.ExecuteRead<List<RiclassificazioneBilancioRiga>>(strOLD.ToString(), parms).ToArray();
		}
	}
}
