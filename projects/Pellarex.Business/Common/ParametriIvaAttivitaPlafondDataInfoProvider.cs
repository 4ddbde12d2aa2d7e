/*
 * Reads the VAT plafond parameters of one activity for the year of @dataIva from
 * COGParametriIvaAttivitaRighe. In the same query it computes two totals from the journal VAT rows
 * dated between @dataInizioAnnoPrec and @dataFineAnnoPrec, and maps everything onto
 * ParametriIvaAttivitaPlafond. The provider parameters must carry @dataIva, @dataInizioAnnoPrec,
 * @dataFineAnnoPrec and @codAttivita.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{
    public class ParametriIvaAttivitaPlafondDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ParametriIvaAttivitaPlafond);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // @dataIva is echoed back as DataIva, so the result carries the date it was computed
            // for. Each subquery sums SegnoIva * ImponibileVB over prime-note VAT rows that have
            // register type 2 or 3, a registration date within the inclusive BETWEEN range, and
            // the same CodAttivita. For example, rows (1, 1000) and (-1, 200) give 800. The two
            // subqueries differ only in requiring VolumeAffari <> 0 or PlafondAcquisti <> 0. The
            // inner join on COGNumerazioniIva keeps only notes whose section and register type
            // have a numbering for the year of @dataIva. IsNull turns an empty sum into 0.
            sb.Append("SELECT @dataIva as DataIva, Anno, PercProrata, PlafondDisponibile, PlafondUtilizzato, PlafondResiduo1, PlafondResiduo2, \r\n" +
                        "\t                    IsNull((\r\n" +
                            "\t\t                    SELECT SUM(SegnoIva * ImponibileVB) AS Importo \r\n" +
                            "\t\t                    FROM((COGPrimeNoteRIva \r\n" +
                            "\t\t                    INNER JOIN STDIva ON(COGPrimeNoteRIva.CodIva = STDIva.CodIva)) \r\n" +
                            "\t\t                    INNER JOIN COGPrimeNoteTeste ON(COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota)) \r\n" +
                            "\t\t                    INNER JOIN COGCausaliContabili ON(COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale) \r\n" +
                            "\t\t                    INNER JOIN COGNumerazioniIva ON(COGNumerazioniIva.SezionaleIva = COGPrimeNoteTeste.SezionaleIva AND COGNumerazioniIva.Anno = year(@dataiva) AND COGNumerazioniIva.TiporegIva = COGPrimeNoteTeste.TipoRegIva)\r\n" +
                            "\t\t                    WHERE((COGPrimeNoteTeste.TiporegIva = 3 OR COGPrimeNoteTeste.TiporegIva = 2) AND VolumeAffari <> 0 AND COGPrimeNoteTeste.DataRegistrazione BETWEEN @dataInizioAnnoPrec AND @dataFineAnnoPrec AND CodAttivita = @codAttivita)),0)  \r\n" +
                        "\t                    as PlafondSuVolAffari, \r\n" +
                        "\t                    IsNull((SELECT SUM(SegnoIva * ImponibileVB) AS Importo \r\n" +
                            "\t                        FROM((COGPrimeNoteRIva \r\n" +
                            "\t                        INNER JOIN STDIva ON(COGPrimeNoteRIva.CodIva = STDIva.CodIva)) \r\n" +
                            "\t                        INNER JOIN COGPrimeNoteTeste ON(COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota)) \r\n" +
                            "\t                        INNER JOIN COGCausaliContabili ON(COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale) \r\n" +
                            "\t                        INNER JOIN COGNumerazioniIva ON(COGNumerazioniIva.SezionaleIva = COGPrimeNoteTeste.SezionaleIva AND COGNumerazioniIva.Anno = year(@dataiva) AND COGNumerazioniIva.TiporegIva = COGPrimeNoteTeste.TipoRegIva)\r\n" +
                            "\t                        WHERE((COGPrimeNoteTeste.TiporegIva = 3 OR COGPrimeNoteTeste.TiporegIva = 2) AND PlafondAcquisti<> 0 AND COGPrimeNoteTeste.DataRegistrazione BETWEEN @dataInizioAnnoPrec AND @dataFineAnnoPrec AND CodAttivita = @codAttivita)),0) \r\n" +
                        "\t                    as PlafondSuPlafondAcquisti \r\n" +
                        "\t                    FROM COGParametriIvaAttivitaRighe WHERE Anno = YEAR(@dataIva) AND CodAttivita = @codAttivita \r\n" +
                        "                        OPTION(RECOMPILE)");

            // A row comes back only when COGParametriIvaAttivitaRighe has an entry for that year
            // and activity, because the totals are attached to that row. OPTION(RECOMPILE) makes
            // SQL Server build a fresh plan on each run, using the actual parameter values.
            return Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<ParametriIvaAttivitaPlafond>(sb.ToString(), this.Parameters);
        }
    }
}
