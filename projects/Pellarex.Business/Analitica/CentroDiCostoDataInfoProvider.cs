/*
 * Loads a cost center from ANACentriCosto as a CentroDiCosto by @CodCdc. It also brings along the
 * code and description of that center's default sub-center, taken from the matrix and sub-center
 * tables. The entity type and the null generic parameter type do not depend on the name passed.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class CentroDiCostoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CentroDiCosto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {


            StringBuilder strSql = new StringBuilder();

            // Both joins are LEFT, so a center with no default matrix row is still returned, with
            // CodSottoCentroDefault and DescrizioneSottoCentroDefault null. The [Default] = 1 test
            // sits in the ON clause because in WHERE it would drop such centers.
            strSql.Append(@"SELECT ANACentriCosto.CodCdc, ANACentriCosto.Descrizione , 
                        CodSottoCentroDefault = ANAMatriceCentriCosto.CodSottoCdc, TipoRiparto , 
                        DescrizioneSottoCentroDefault = ANASottoCentriCosto.Descrizione, Responsabile 
                        from ANACentriCosto
                        LEFT JOIN ANAMatriceCentriCosto ON ANACentriCosto.CodCdc = ANAMatriceCentriCosto.CodCdc AND [Default] = 1
                        LEFT JOIN ANASottoCentriCosto ON ANAMatriceCentriCosto.CodSottoCdc = ANASottoCentriCosto.CodSottoCdc
                        WHERE ANACentriCosto.CodCdc = @CodCdc ");

            return DataDBFactory.DBCreate().ExecuteRead<CentroDiCosto>(strSql.ToString(), this.Parameters);
        }
    }
}
