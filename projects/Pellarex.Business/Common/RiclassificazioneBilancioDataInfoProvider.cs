/*
 * Reads a RiclassificazioneBilancio header by IdBilancio. It comes either from the historical
 * table joined to its schema or directly from COGBilanciTeste.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    public class RiclassificazioneBilancioDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RiclassificazioneBilancio);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            // Only the presence of the storicizzato parameter matters, not its value. In this
            // branch IdBilancio and Descrizione come from the stored row in
            // COGStoricoBilRiclassTeste, and the other columns come from the schema row that
            // CodSchemaBil points to.
            if (Parameters.FindByName("storicizzato") != null)
            {
                query.Append("SELECT S.IdBilancio, S.Descrizione, B.Tipo, B.Comparato, B.TipoConti, B.CellaTitolo1, B.CellaTitolo2, B.CellaTitolo1Destra, B.CellaTitolo2Destra, B.NomeXLS, B.NomePagXLS, \r\n" +
                                    "B.CODTreeBilancio, B.Predefinito, B.IdMemoNote, B.Utente, B.UltimaModifica, B.CodEsercizio, B.CodEsercizio\r\n" +
                                "FROM COGStoricoBilRiclassTeste as S\r\n" +
                                "INNER JOIN COGBilanciTeste B ON S.CodSchemaBil = B.IdBilancio\r\n" +
                                "WHERE S.IdBilancio = @IdBilancio ");
            }
            else
            {
                // Without the flag, @IdBilancio is matched directly against the schema table.
                query.Append("SELECT * FROM COGBilanciTeste WHERE IdBilancio = @IdBilancio ");
            }
            return dataDb.ExecuteRead<RiclassificazioneBilancio>(query.ToString(), Parameters);
        }
        #endregion
    }
}
