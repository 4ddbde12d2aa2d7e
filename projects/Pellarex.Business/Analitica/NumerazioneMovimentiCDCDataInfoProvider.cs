/*
 * Looks up the numbering id for cost-center movements in ANANumerazioniCdc for a given
 * CodEsercizio and CodClasse, returned as a NumerazioneMovimentiCDC. The type hooks give fixed
 * answers whatever name is passed.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class NumerazioneMovimentiCDCDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(NumerazioneMovimentiCDC);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            StringBuilder strSql = new StringBuilder();
            // TOP 1 caps the result at one row when several numbering rows match the same pair.
            strSql.Append("SELECT TOP 1 IdNumerazione ");
            strSql.Append("FROM ANANumerazioniCdc ");
            // Parameters must supply @Esercizio and @Classe. Their names differ from the
            // CodEsercizio and CodClasse columns they are compared with.
            strSql.Append("WHERE CodEsercizio = @Esercizio AND CodClasse = @Classe");

            return DataDBFactory.DBCreate().ExecuteRead<NumerazioneMovimentiCDC>(strSql.ToString(), this.Parameters);
        }
    }
}
