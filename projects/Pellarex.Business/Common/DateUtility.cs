using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Globalization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Date helpers of the business modules: first and last day of a month (at midnight), the
    /// quarter of a month and its first and last month, Italian month, quarter and weekday names.
    /// Months are 1 to 12; a month outside that range moves into the year before or after (month
    /// 0 of 2016 is December 2015), so callers may pass month - 1 or month - 2 as they are.
    /// </summary>
    public static class DateUtility
    {
        private static readonly CultureInfo mItalian = CultureInfo.GetCultureInfo("it-IT");

        private static readonly string[] mNomiTrimestri = { "Primo trimestre", "Secondo trimestre", "Terzo trimestre", "Quarto trimestre" };

        /// <summary>
        /// The date the database keeps as NULL (DBHelper.NullDateValue).
        /// </summary>
        public static DateTime NullDateValue
        {
            get { return DBHelper.NullDateValue; }
        }

        public static DateTime PrimoGiornoMese(DateTime data)
        {
            return new DateTime(data.Year, data.Month, 1);
        }

        public static DateTime PrimoGiornoMese(int mese, int anno)
        {
            return new DateTime(anno, 1, 1).AddMonths(mese - 1);
        }

        public static DateTime UltimoGiornoMese(DateTime data)
        {
            return PrimoGiornoMese(data).AddMonths(1).AddDays(-1);
        }

        public static DateTime UltimoGiornoMese(int mese, int anno)
        {
            return PrimoGiornoMese(mese, anno).AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// Italian name of the month, with a capital letter ("Gennaio").
        /// </summary>
        public static string NomeMeseLong(int mese)
        {
            string nome = mItalian.DateTimeFormat.GetMonthName(((mese - 1) % 12 + 12) % 12 + 1);
            return Maiuscola(nome);
        }

        public static string NomeMeseLong(this DateTime data)
        {
            return NomeMeseLong(data.Month);
        }

        /// <summary>
        /// Italian short name of the weekday, with a capital letter ("Lun").
        /// </summary>
        public static string NomeGiornoSettimanaShort(DateTime data)
        {
            return Maiuscola(mItalian.DateTimeFormat.GetAbbreviatedDayName(data.DayOfWeek));
        }

        /// <summary>
        /// Quarter (1 to 4) of a month (1 to 12).
        /// </summary>
        public static int PeriodoTrimestre(int mese)
        {
            return (mese - 1) / 3 + 1;
        }

        public static int PrimoMeseTrimestre(int trimestre)
        {
            return (trimestre - 1) * 3 + 1;
        }

        public static int UltimoMeseTrimestre(int trimestre)
        {
            return trimestre * 3;
        }

        /// <summary>
        /// First and last day of the quarter of the year, in that order.
        /// </summary>
        public static List<DateTime> DateTrimestre(int anno, int trimestre)
        {
            return new List<DateTime>
            {
                PrimoGiornoMese(PrimoMeseTrimestre(trimestre), anno),
                UltimoGiornoMese(UltimoMeseTrimestre(trimestre), anno)
            };
        }

        /// <summary>
        /// Name of the quarter the month (1 to 12) falls in: months 1 to 3 give "Primo trimestre".
        /// </summary>
        public static string NomeTrimestre(int mese)
        {
            return NomeTrimestreStringa(PeriodoTrimestre(mese));
        }

        /// <summary>
        /// Name of the quarter (1 to 4); empty for any other number.
        /// </summary>
        public static string NomeTrimestreStringa(int trimestre)
        {
            if (trimestre < 1 || trimestre > 4)
            {
                return string.Empty;
            }

            return mNomiTrimestri[trimestre - 1];
        }

        /// <summary>
        /// Whole calendar months from the month of dataDa to the month of dataA (days are not
        /// counted): January to March gives 2.
        /// </summary>
        public static int NumeroMesiTraDate(DateTime dataDa, DateTime dataA)
        {
            return (dataA.Year - dataDa.Year) * 12 + dataA.Month - dataDa.Month;
        }

        private static string Maiuscola(string testo)
        {
            if (string.IsNullOrEmpty(testo))
            {
                return testo;
            }

            return char.ToUpper(testo[0], mItalian) + testo.Substring(1);
        }
    

        /// <summary>
        /// Default dates of an accounting entry from its registration date and the settings: an
        /// empty document date takes the registration date; the competence date is the document
        /// date when competenzaDaDataDocumento is set, else the registration date; the VAT
        /// competence date follows the same rule with competenzaIvaDaDataDocumento, but only for an
        /// entry with a VAT register that is not in suspension; the plafond date, only for the
        /// purchase register, follows the VAT rule. Dates not concerned keep what the caller passed;
        /// the document type does not change them.
        /// </summary>
        public static void SetDefaultDate(DateTime dataRegistrazione, TipoRegistro tipoRegistro, bool inSospensione, TipologiaDocumento tipoDocumento,
            ref DateTime dataDocumento, ref DateTime dataCompetenza, ref DateTime dataCompetenzaIva, ref DateTime dataPlafond,
            bool competenzaDaDataDocumento, bool competenzaIvaDaDataDocumento)
        {
            if (DBHelper.IsNullDate(dataDocumento))
                dataDocumento = dataRegistrazione;

            dataCompetenza = competenzaDaDataDocumento ? dataDocumento : dataRegistrazione;

            if (tipoRegistro != TipoRegistro.Nessuno && !inSospensione)
                dataCompetenzaIva = competenzaIvaDaDataDocumento ? dataDocumento : dataRegistrazione;

            if (tipoRegistro == TipoRegistro.Acquisti)
                dataPlafond = competenzaIvaDaDataDocumento ? dataDocumento : dataRegistrazione;
        }

        /// <summary>
        /// Default dates of an operational document: an empty document date takes the registration
        /// date; the competence date is the document date when competenzaDaDataDocumento is set,
        /// else the registration date; the VAT date likewise with competenzaIvaDaDataDocumento.
        /// The document type and the register do not change them.
        /// </summary>
        public static void SetDefaultDate(TipologiaDocumento tipoDocumento, TipoRegistro tipoRegistro, DateTime dataRegistrazione,
            ref DateTime dataDocumento, ref DateTime dataCompetenza, ref DateTime dataIva,
            bool competenzaDaDataDocumento, bool competenzaIvaDaDataDocumento)
        {
            if (DBHelper.IsNullDate(dataDocumento))
                dataDocumento = dataRegistrazione;

            dataCompetenza = competenzaDaDataDocumento ? dataDocumento : dataRegistrazione;
            dataIva = competenzaIvaDaDataDocumento ? dataDocumento : dataRegistrazione;
        }
    }
}
