/*
 * Loads a sub-job's code and description from ANASottoCommesse as a SottoCommessa, matched on
 * @CodSottoCommessa from Parameters. GetEDIType and GetGenericParameterType return the same values
 * for any name.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class SottoCommessaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(SottoCommessa);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder strSql = new StringBuilder();

            // The parameter is written @CodSottoCommessa, so the Parameters entry must use that
            // exact name, not the column's spelling CodSottocommessa.
            strSql.Append(@"select CodSottocommessa,Descrizione from ANASottoCommesse where CodSottocommessa =  @CodSottoCommessa ");

            return DataDBFactory.DBCreate().ExecuteRead<SottoCommessa>(strSql.ToString(), this.Parameters);
        }
    }
}
