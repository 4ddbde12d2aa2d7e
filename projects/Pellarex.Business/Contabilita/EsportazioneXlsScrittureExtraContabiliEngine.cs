/*
 * Exports the extra-accounting entries of CRDScrittureExtra to an Excel sheet whose name Read
 * takes from the parameter. GetSqlSelectDaTemporanea supplies the query. SetRecords here only
 * applies column number formats, using 1-based column positions that follow the order of the
 * SELECT list.
 */
using Pellarex.EstroAF;
using System.Data;
using Pellarex.Common;
using OfficeOpenXml;

namespace Pellarex.Contabilita
{
    public class EsportazioneXlsScrittureExtraContabiliEngine : EsportazioneXlsEngine
    {
        /// <summary>
        /// These positions are 1-based and must match the SELECT order: Entrata 3, Uscita 4,
        /// IdBancaDitta 5, DataOperazione 6.
        /// </summary>
        private const int COLONNA_ENTRATA = 3;
        private const int COLONNA_USCITA = 4;
        private const int COLONNA_IDBANCA = 5;
        private const int COLONNA_DATA = 6;
        protected EsportazioneXlsScrittureExtraContabiliEngine(string itemName) : base(itemName)
        {
        }

        protected EsportazioneXlsScrittureExtraContabiliEntity Entity
        {
            get
            {
                return mEntity as EsportazioneXlsScrittureExtraContabiliEntity; //"enveloppe" generico dell'itemProcedure
            }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                EsportaXlsScrittureExtraContabiliParamEntity paramEntity = param as EsportaXlsScrittureExtraContabiliParamEntity;
                Entity.NomeSchedaXls = paramEntity.NomeSchedaXls;
            }
            return Entity;
        }

        protected override string GetSqlSelectDaTemporanea()
        {
            return "SELECT CodScritturaExtra, Descrizione, Entrata, Uscita, IdBancaDitta, DataOperazione FROM CRDScrittureExtra ";
        }

        /// <summary>
        /// Only IdBancaDitta counts as an integer column.
        /// </summary>
        protected override bool ColonnaNumericaInt(int indiceColonna)
        {
            return indiceColonna == COLONNA_IDBANCA;
        }

        /// <summary>
        /// Walks the columns with a 1-based counter and sets whole-column formats. Amounts get two
        /// decimals with thousands separators, the bank id gets "0", and the date gets
        /// "dd/MM/yyyy"; other columns keep the default. For example, for cnt 5 both
        /// ColonnaNumerica and ColonnaNumericaInt are true, so the fifth column gets "0".
        /// </summary>
        protected override void SetRecords(ExcelWorksheet worksheet, DataTable dt)
        { 
            int cnt = 1;
            foreach (DataColumn c in dt.Columns)
            {
                string nColumn = GetColumnName(cnt);
                if (ColonnaNumerica(cnt))
                {
                    if (!ColonnaNumericaInt(cnt))
                        worksheet.Cells[nColumn + ":" + nColumn].Style.Numberformat.Format = "#,##0.00";
                    else
                        worksheet.Cells[nColumn + ":" + nColumn].Style.Numberformat.Format = "0"; 
                }
                // data
                if(cnt == COLONNA_DATA)
                    worksheet.Cells[nColumn + ":" + nColumn].Style.Numberformat.Format = "dd/MM/yyyy"; 
                cnt++;
            }
        }

        private bool ColonnaNumerica(int indiceColonna)
        {
            return indiceColonna == COLONNA_ENTRATA || indiceColonna == COLONNA_USCITA || indiceColonna == COLONNA_IDBANCA;
        }
    }
}
