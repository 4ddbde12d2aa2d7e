/*
 * Reads the state of one production order header, together with the causal and depot of its first
 * detail, and returns it as a StatoOrdineProduzioneResult.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Produzione
{
	public class StatoOrdineProduzioneDataInfoProvider : EntityDataInfoProviderBase
    {

        #region "Metodi dell'information provider"

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(StatoOrdineProduzioneResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Only detail row 1, number 1 is joined, and it is required. The depot join is
            // optional, so a missing depot leaves its columns null.
            string commandText = " SELECT T.CodArt, T.StatoOrdine, T.DataPresConsegna, DT.CodCausale, D.CodDep, D.GestisceUbicazioni, D.NumeroCoordinate \r\n" +
                                 "                            FROM PRDDocTeste T\r\n" +
                                 "                            INNER JOIN PRDDocTesteDettaglio DT ON T.IdDoc = DT.IdDoc AND DT.IdRiga = 1 AND DT.NrDettaglio = 1\r\n" +
                                 "                            LEFT OUTER JOIN MAGDepositi D ON DT.CodDep = D.CodDep\r\n" +
                                 "                            WHERE T.IdDoc = @IdDoc";

            // @IdDoc is not added here and must already be in the inherited Parameters.
            return DataDBFactory.DBCreate().ExecuteRead<StatoOrdineProduzioneResult>(commandText, Parameters);
        }

        #endregion "Metodi dell'information provider"

    }
}
