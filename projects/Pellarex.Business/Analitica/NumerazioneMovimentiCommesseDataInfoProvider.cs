/*
 * Looks up the numbering id for job-order movements in ANANumerazioniCommessa for a given
 * CodEsercizio and CodClasse, returned as a NumerazioneMovimentiCommesse. The query matches the
 * cost-center numbering provider except for the table, and the type hooks ignore their name
 * argument.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class NumerazioneMovimentiCommesseDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(NumerazioneMovimentiCommesse);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            StringBuilder strSql = new StringBuilder();
            // TOP 1 limits the read to a single row even if the year and class pair matches more
            // than one.
            strSql.Append("SELECT TOP 1 IdNumerazione ");
            strSql.Append("FROM ANANumerazioniCommessa ");
            // Parameters must carry @Esercizio and @Classe under exactly these names.
            strSql.Append("WHERE CodEsercizio = @Esercizio AND CodClasse = @Classe");

            return DataDBFactory.DBCreate().ExecuteRead<NumerazioneMovimentiCommesse>(strSql.ToString(), this.Parameters);
        }
    }
}
