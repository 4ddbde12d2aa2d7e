/*
 * Reads one row of summed opening, period and closing debit, credit and balance totals from a
 * table named by the caller, filtered either by CodConto or by IdCliFor, and returns it as a
 * SaldiSchedaContabileAVideo.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class SaldiSchedaContabileAVideoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(SaldiSchedaContabileAVideo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The table name is written into the SQL text, not bound as a parameter. A non-empty
            // name must contain only word characters, '#', '.', '[' and ']', or an
            // ArgumentException is thrown. A null or empty name skips this check.
            string tabella = (string)Parameters["tabella"].Value;
            if (!string.IsNullOrEmpty(tabella) && !Regex.IsMatch(tabella, @"^[\w#.\[\]]+$"))
            {
                throw new ArgumentException("Nome tabella non valido.", "tabella");
            }

            var lSQL = new StringBuilder("");
            lSQL.AppendFormat(@"SELECT Sum(DareIniziale) as DareIniziale, Sum(AvereIniziale) as AvereIniziale, Sum(SaldoIniziale) as SaldoIniziale, 
                                Sum(DarePeriodo) as DarePeriodo, Sum(AverePeriodo) as AverePeriodo, Sum(SaldoPeriodo) as SaldoPeriodo, Sum(DareFinale) as DareFinale, SUm(AvereFinale) as AvereFinale, 
                                Sum(SaldoFinale) as SaldoFinale  
                                FROM {0} ", tabella);
            // The conto filter is used whenever the collection returns an entry for it. Otherwise
            // idAnagrafica is used, so the caller must supply one of the two.
            if (Parameters["conto"] != null)
            {
                lSQL.Append(@"WHERE CodConto = @conto");
                return DataDBFactory.DBCreate().ExecuteRead<SaldiSchedaContabileAVideo>(lSQL.ToString(),
                    new DataParameter("conto", DataType.String, Parameters["conto"].Value));
            }
            else
            {
                lSQL.Append(@"WHERE IdCliFor = @idAnagrafica");
                return DataDBFactory.DBCreate().ExecuteRead<SaldiSchedaContabileAVideo>(lSQL.ToString(),
                    new DataParameter("idAnagrafica", DataType.String, Parameters["idAnagrafica"].Value));
            }
        }
    }
}
