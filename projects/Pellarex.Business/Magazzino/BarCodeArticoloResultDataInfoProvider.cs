/*
 * Looks up an article from a scanned barcode and returns the article's lot and serial-number
 * handling settings. CreateEDI reads "BarCode" from Parameters and tries an EAN-8 check and then
 * an EAN-13 check on it. It queries the article, barcode, lot-parameter and serial-parameter
 * tables with the same Parameters bound to @BarCode. For a valid result, it asks the relevant
 * numbering class whether numbering restarts per year.
 */
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    [EDI(typeof(BarCodeArticoloResult))]
    public class BarCodeArticoloResultDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(BarCodeArticoloResult);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var p = Parameters;
            var db = DataDBFactory.DBCreate();

            var sb = new StringBuilder();

            var barCode = p["BarCode"].ToString();
            // A result of -1 from both checksum helpers keeps the query to an exact barcode match
            // below.
            var Checksum = UtilityGestionale.ChecksumEan8(barCode);
            if (Checksum == -1)
                Checksum = UtilityGestionale.ChecksumEan13(barCode);

            sb.Clear();
            sb.Append("SELECT Art.CodArt, GestitoLotti, GestitoMatricole, CodClasseNumerazioneLotti, CodClasseNumerazioneMatricole, ");
            sb.Append("Lott.ScaricoAutomatico AS LottiScaricoAutomatico, Matr.ScaricoAutomatico AS MatricoleScaricoAutomatico ");
            sb.Append("FROM MAGAnagraficaArticoli Art ");
            sb.Append("INNER JOIN MAGArticoliBarCode Bar ON Art.CodArt = Bar.CodArt ");
            sb.Append("LEFT JOIN MAGParametriLotti Lott ON Art.CodClasseNumerazioneLotti = Lott.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole Matr ON Art.CodClasseNumerazioneMatricole = Matr.CodClasse ");
            // When a checksum was recognised, the stored code may also lack the last character.
            // For example, a 13-character scan also matches a stored 12-character TextCode,
            // because LEFT(@BarCode, LEN(@BarCode) - 1) drops the final character.
            if (Checksum != -1)
                sb.Append("WHERE TextCode = @BarCode OR TextCode = LEFT(@BarCode, LEN(@BarCode) - 1) ");
            else
                sb.Append("WHERE TextCode = @BarCode ");

            // Parameters is passed as the parameter set, which supplies the @BarCode value used in
            // the WHERE clause.
            BarCodeArticoloResult result = db.ExecuteRead<BarCodeArticoloResult>(sb.ToString(), p);

            if (result.IsValid)
            {
                // Lots take precedence: an article flagged for both lots and serial numbers only
                // has its lot numbering class consulted, because the serial branch is an else-if.
                if (result.GestitoLotti)
                {
                    if (!string.IsNullOrWhiteSpace(result.ClasseNumerazioneLotti))
                    {
                        ClasseNumerazioneLottiMatricole classeLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, result.ClasseNumerazioneLotti);
                        // The flag is only ever raised here, never cleared, so the result keeps
                        // whatever value the read produced when the class does not number per
                        // year.
                        if (classeLotti.NumerazionePerAnno) result.NumerazionePerAnno = true;
                    }
                }
                else if (result.GestitoMatricole)
                {
                    if (!string.IsNullOrWhiteSpace(result.ClasseNumerazioneMatricole))
                    {
                        ClasseNumerazioneLottiMatricole classeMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, result.ClasseNumerazioneMatricole);
                        if (classeMatricole.NumerazionePerAnno) result.NumerazionePerAnno = true;
                    }
                }
            }

            return result;
        }
    }
}
