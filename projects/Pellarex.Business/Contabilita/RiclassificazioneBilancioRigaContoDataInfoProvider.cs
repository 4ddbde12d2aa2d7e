/*
 * Loads the account links of a balance-sheet reclassification as an array of
 * RiclassificazioneBilancioRigaConto. CreateEDIArray reads idBilancio and idRiga from the provider
 * Parameters and runs one parameterised query. Each link comes back with the descriptions of its
 * two accounts and the RigaNonPiuAttiva flag of its row.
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
	public class RiclassificazioneBilancioRigaContoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RiclassificazioneBilancioRigaConto);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
			StringBuilder strSQL = new StringBuilder();

		    // Both values are unboxed as short, so Parameters must hold boxed shorts; any other
		    // boxed type throws InvalidCastException.
		    DataParameters parms = new DataParameters()
        {
          new DataParameter("idBilancio", DataType.Int, (short)Parameters["idBilancio"].Value),
          new DataParameter("idRiga", DataType.Int, (short)Parameters["idRiga"].Value)
        };

        // The LEFT JOINs keep links whose accounts or row are missing, giving null descriptions.
        // An idRiga of 0 returns the links of every row, and IsSelected is always 1.
        strSQL.Append(
			@"SELECT COGBilanciLink.*, 
                                  DescrizioneConto1 = P1.Descrizione,  
                                  DescrizioneConto2 = P2.Descrizione, 
                                  IsSelected = CAST(1 AS INTEGER),
                                  BR.RigaNonPiuAttiva
                           FROM COGBilanciLink 
                                    LEFT JOIN STDPianoDeiConti P1 ON (COGBilanciLink.Conto1 = P1.CodConto)
                                    LEFT JOIN STDPianoDeiConti P2 ON (COGBilanciLink.Conto2 = P2.CodConto)
                                    LEFT JOIN COGBilanciRighe BR ON (COGBilanciLink.IdBilancio = BR.IdBilancio AND COGBilanciLink.IdRigaBilancio = BR.IdRiga)
                           WHERE COGBilanciLink.IdBilancio = @idBilancio AND (@idRiga = 0 OR COGBilanciLink.IdRigaBilancio = @idRiga)
                           ORDER BY IdRigaBilancio ");

            return DataDBFactory.DBCreate().ExecuteRead<List<RiclassificazioneBilancioRigaConto>>(strSQL.ToString(), parms).ToArray();
		}
	}
}
