/*
 * Reads the company-wide VAT plafond parameters for the year of @dataIva from COGParametriIva,
 * together with two totals computed from the journal VAT rows in the @dataInizioAnnoPrec to
 * @dataFineAnnoPrec range. The single row is mapped onto ParametriIvaPlafond. Unlike the
 * per-activity provider, it has no CodAttivita filter and no COGNumerazioniIva join, so every
 * qualifying prime note counts.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{
    public class ParametriIvaPlafondDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ParametriIvaPlafond);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // @dataIva is selected back as DataIva beside the stored columns. Both subqueries sum
            // SegnoIva * ImponibileVB over prime-note VAT rows that have register type 2 or 3 and
            // a registration date within the inclusive BETWEEN range. One of them also requires
            // VolumeAffari <> 0 and the other PlafondAcquisti <> 0, so a note can count in either
            // total, in both or in neither. IsNull makes an empty set give 0 rather than null. For
            // example, rows (1, 500), (1, 300) and (-1, 100) total 700.
            sb.Append("SELECT @dataIva as DataIva, Anno, IVATrimestrale, ContoFiscale, PercProrata, PlafondDisponibile, PlafondUtilizzato, PlafondDaProvvisorie, CreditoAnnoPrec, \r\n" +
                                "                                PlafondResiduo1, PlafondResiduo2, IsNull((SELECT SUM(SegnoIva*ImponibileVB) AS Importo\r\n" +
                                                                            "                                                                            FROM ((COGPrimeNoteRIva \r\n" +
                                                                            "                                                                            INNER JOIN STDIva ON (COGPrimeNoteRIva.CodIva = STDIva.CodIva)) \r\n" +
                                                                            "                                                                            INNER JOIN COGPrimeNoteTeste ON (COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota)) \r\n" +
                                                                            "                                                                            INNER JOIN COGCausaliContabili ON (COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale) \r\n" +
                                                                            "                                                                            WHERE ((COGPrimeNoteTeste.TiporegIva = 3 OR COGPrimeNoteTeste.TiporegIva = 2) AND VolumeAffari <> 0 \r\n" +
                                                                                "                                                                                AND COGPrimeNoteTeste.DataRegistrazione BETWEEN @dataInizioAnnoPrec AND @dataFineAnnoPrec)),0) as PlafondSuVolAffari, \r\n" +
                                "                                IsNull((SELECT SUM(SegnoIva*ImponibileVB) AS Importo \r\n" +
                                        "                                        FROM ((COGPrimeNoteRIva \r\n" +
                                        "                                        INNER JOIN STDIva ON (COGPrimeNoteRIva.CodIva = STDIva.CodIva)) \r\n" +
                                        "                                        INNER JOIN COGPrimeNoteTeste ON (COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota)) \r\n" +
                                        "                                        INNER JOIN COGCausaliContabili ON (COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale) \r\n" +
                                        "                                        WHERE ((COGPrimeNoteTeste.TiporegIva = 3 OR COGPrimeNoteTeste.TiporegIva = 2) AND PlafondAcquisti <> 0 \r\n" +
                                            "                                            AND COGPrimeNoteTeste.DataRegistrazione BETWEEN @dataInizioAnnoPrec AND @dataFineAnnoPrec)),0) as PlafondSuPlafondAcquisti, TipoRegimeIVAMargine \r\n" +
                            "                            FROM COGParametriIva \r\n" +
                            "                            WHERE Anno = YEAR(@dataIva)\r\n" +
                            "                            OPTION(RECOMPILE)");

            // The totals ride on the COGParametriIva row for YEAR(@dataIva), so a year without
            // parameters returns no row at all. OPTION(RECOMPILE) has SQL Server compile a new
            // plan on every execution, using the current parameter values.
            return Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<ParametriIvaPlafond>(sb.ToString(), this.Parameters);
        }
    }
}
