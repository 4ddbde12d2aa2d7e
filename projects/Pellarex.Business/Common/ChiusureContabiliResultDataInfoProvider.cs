/*
 * Checks whether the fiscal year being closed still has currency balances. It counts the non-zero
 * balance rows for that year and returns the answer in ChiusureContabiliResult.SaldiDivisa.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per il risultato dei controlli sulle chiusure contabili.
    /// </summary>
    public class ChiusureContabiliResultDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ChiusureContabiliResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ChiusureContabiliResult ritorno = new ChiusureContabiliResult();

            // EsercizioChiusura is unboxed straight to int, so the parameter must hold an int.
            int esercizioCorrente = (int)Parameters.FindByName("EsercizioChiusura").Value;
            // UNION ALL merges the account and registry balance tables without dropping
            // duplicates, and a row counts when either side is non-zero. For example, one account
            // row with SaldoDare 10 and one registry row with SaldoAvere 5 in year 7 give num 2.
            string filtroEsercizio = @"SELECT COUNT(*) as num 
                            FROM
                                (SELECT CodEsercizio FROM COGContiSaldiDivisa WHERE SaldoDare <> 0 OR SaldoAvere <> 0
                                UNION ALL
                                SELECT CodEsercizio FROM COGAnagSaldiDivisa WHERE SaldoDare <> 0 OR SaldoAvere <> 0) AS num
                            WHERE CodEsercizio = @CodEsercizio";

            DataParameters sqlParameters = new DataParameters();
            sqlParameters.Add(new DataParameter("@CodEsercizio", DataType.Int, esercizioCorrente));

            // Any count above zero sets SaldiDivisa true; zero sets it false.
            if (DataDBFactory.DBCreate().ExecuteScalar<int>(filtroEsercizio, sqlParameters) > 0)
            {
                ritorno.SaldiDivisa = true;
            }
            else
            {
                ritorno.SaldiDivisa = false;
            }

            return ritorno;
        }
    }
}
