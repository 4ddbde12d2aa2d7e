/*
 * Holds a currency's codes, symbol, decimal precisions, rounding modes and Inverso flag, each read
 * from the column named in its Column attribute, and offers rounding, tax, percentage, share and
 * formatting helpers. Arrotonda, ScorporaImposta, CalcolaImposta and CalcolaPercentuale all pass
 * through the private ArrotondaImporto. That method strips the sign, trims stray digits with
 * TruncCurrency, then applies ArrotondamentoTipo or ArrotondamentoFiscaleTipo at
 * PrecisioneVisualizzazione decimals. The unit, warehouse and production helpers instead round
 * half away from zero at their own precision. Left unset, every precision is 0, so results come
 * out as whole numbers.
 */
using System;

using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Può contenere solo e soltanto informazioni utili al
    /// riconoscimento della divisa e al suo utilizzo
    /// </summary>
    [EDICachable(CardItemNames = new string[] { "Divise", "ParametriAzienda", "ParametriAziendaAvanzati" })]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Valuta : EntityDataInfoBase
    {
        // Sentinel for an unset precision: ArrotondaValoreUnitario falls back to
        // PrecisioneVisualizzazione when PrecisioneValoreUnitario equals -1.
        private const short PROPERTY_NOT_SET = -1;

        public Valuta()
        { }

        // The column name differs from the property name, so the mapping depends on the attribute
        // and not on the property.
        [DataMember, Column(Name = "CodDivisa")]
        public string Divisa { get; protected set; }

        [DataMember, Column(Name = nameof(Descrizione))]
        public string Descrizione { get; protected set; }

        [DataMember, Column(Name = nameof(Simbolo))]
        public string Simbolo { get; set; }

        [DataMember, Column(Name = nameof(CodiceIso))]
        public string CodiceIso { get; protected set; }

        [DataMember, Column(Name = "PrecisioneVisualizzazione")]
        public short NumeroDecimali { get; set; }

        [DataMember, Column(Name = "PrecisioneValUnit")]
        public short PrecisioneValoreUnitario { get; set; }

        [DataMember, Column(Name = "TipoArrotondamentoFiscale")]
        public TipoArrotondamento ArrotondamentoFiscaleTipo { get; set; }

        [DataMember, Column(Name = "TipoArrotondamento")]
        public TipoArrotondamento ArrotondamentoTipo { get; set; }

        // An alias of NumeroDecimali with no storage of its own. Both are DataMembers, so the same
        // value is serialized twice, and the setter writes only when the value changes.
        [DataMember]
        public short PrecisioneVisualizzazione
        {
            get { return NumeroDecimali; }
            set { if (value != NumeroDecimali) NumeroDecimali = value; }
        }

        [DataMember, Column(Name = "PrecValoriMagazzino")]
        public short PrecisioneMagazzino { get; set; }

        [DataMember, Column(Name = "PrecValoriProduzione")]
        public short PrecisioneProduzione { get; set; }

        [DataMember, Column(Name = "TassoInverso")]
        public bool Inverso { get; protected set; }

        #region Formatting

        public string StringaFormattazione
        {
            get
            {
                // With Simbolo "€" and two decimals this builds "€ ###,###,##0.00", then
                // AddBackSlash puts a backslash before every character. A null Simbolo
                // concatenates as empty.
                string s = AddBackSlash(Simbolo + " ###,###,##0." + CoStr("0", PrecisioneVisualizzazione));
                return CorreggiFmtDivisa(s);
            }
        }

        public FormatInfo FormatInfoValuta
        {
            get
            {
                // A new FormatInfo is built on each read, so changing it does not affect the
                // Valuta.
                return new FormatInfo()
                {
                    DecimalNumber = PrecisioneVisualizzazione,
                    Symbol = Simbolo
                };
            }
        }

        public FormatInfo FormatInfoValoreUnitario
        {
            get
            {
                return new FormatInfo()
                {
                    DecimalNumber = PrecisioneValoreUnitario,
                    Symbol = Simbolo
                };
            }
        }
        #endregion

        public decimal Arrotonda(decimal valore)
        {
            // Uses ArrotondamentoTipo at PrecisioneVisualizzazione decimals, after TruncCurrency.
            return ArrotondaImporto(valore, TipoPrecisione.Valuta);
        }

        public decimal ArrotondaValoreUnitario(decimal valoreUnitario)
        {
            short segno;
            // -1 means unset, so display precision is used instead; any other value, including 0,
            // is taken as is.
            short numeroDecimali = PrecisioneValoreUnitario != PROPERTY_NOT_SET ? PrecisioneValoreUnitario : PrecisioneVisualizzazione;

            // The sign is removed first and restored at the end, so adding 0.5 rounds half away
            // from zero for negatives too.
            if (valoreUnitario < 0m)
            {
                valoreUnitario = Math.Abs(valoreUnitario);
                segno = -1;
            }
            else
            {
                segno = 1;
            }

            // For 2.345 at two decimals, 234.5 + 0.5 = 235.0 truncates to 235, giving 2.35. For
            // -2.345 the same steps give -2.35. The scale factor comes from double Math.Pow and is
            // then converted to decimal.
            valoreUnitario = valoreUnitario * Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(numeroDecimali))) + Convert.ToDecimal(0.5);
            return (Math.Truncate(valoreUnitario) / Convert.ToDecimal(Math.Pow(10, numeroDecimali))) * segno;
        }

        public decimal ArrotondaValoreMagazzino(decimal valoreMagazzino)
        {
            // Same half-away-from-zero scheme as ArrotondaValoreUnitario, but always at
            // PrecisioneMagazzino, with no fallback.
            short segno;

            if (valoreMagazzino < 0m)
            {
                valoreMagazzino = Math.Abs(valoreMagazzino);
                segno = -1;
            }
            else
            {
                segno = 1;
            }

            valoreMagazzino = valoreMagazzino * Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(PrecisioneMagazzino))) + Convert.ToDecimal(0.5);
            return (Math.Truncate(valoreMagazzino) / Convert.ToDecimal(Math.Pow(10, PrecisioneMagazzino))) * segno;
        }

        public decimal ArrotondaValoreProduzione(decimal valoreProduzione)
        {
            // Same scheme again at PrecisioneProduzione.
            short segno;

            if (valoreProduzione < 0m)
            {
                valoreProduzione = Math.Abs(valoreProduzione);
                segno = -1;
            }
            else
            {
                segno = 1;
            }

            valoreProduzione = valoreProduzione * Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(PrecisioneProduzione))) + Convert.ToDecimal(0.5);
            return (Math.Truncate(valoreProduzione) / Convert.ToDecimal(Math.Pow(10, PrecisioneProduzione))) * segno;
        }

        public decimal ScorporaImposta(decimal totale, decimal aliquota)
        {
            // Extracts the tax already included in a gross amount. For 122 at 22, 122 * 100/122
            // gives about 100, so about 22 is left, and fiscal rounding then applies. An aliquota
            // of -100 divides by zero and throws DivideByZeroException.
            return ArrotondaImporto(totale - (totale * (100m / (100m + aliquota))), TipoPrecisione.Fiscale);
        }

        public decimal CalcolaImposta(decimal importo, decimal aliquota)
        {
            // For 100 at 22 this gives 22 before fiscal rounding.
            return ArrotondaImporto((importo / 100m * aliquota), TipoPrecisione.Fiscale);
        }

        public decimal CalcolaImpostaDaUltimoPrezzo(decimal importo, decimal aliquota)
        {
            // Same product as CalcolaImposta with no rounding at all.
            return importo / 100m * aliquota;
        }

        public decimal CalcolaPercentuale(decimal importo, decimal percentuale)
        {
            // Rounded with the ordinary mode, not the fiscal one.
            return ArrotondaImporto(importo / 100M * percentuale, TipoPrecisione.Valuta);
        }

        public string Formatta(decimal cifra, bool rendiIntero)
        {
            string retVal;
            int precisione = PrecisioneVisualizzazione;
            // For 12.345 at two decimals this rounds to 12.35; with rendiIntero it is multiplied
            // by 100 to 1235. ToString uses the current culture.
            decimal baseRounded = Math.Round(cifra, precisione, MidpointRounding.AwayFromZero);

            if (rendiIntero)
                baseRounded = baseRounded * (decimal)Math.Pow(10.0, precisione);

            retVal = baseRounded.ToString();
            return retVal;
        }

        public decimal RipartisciImporto(decimal totale, decimal valoreDaRipartire, decimal importoSuCuiRipartire, ref decimal delta)
        {
            decimal retVal = 0;

            // Proportional share: with totale 300, valoreDaRipartire 10 and importoSuCuiRipartire
            // 90, the share is 10/300*90 = 3, then rounded by Arrotonda. A zero totale yields 0
            // instead of dividing.
            if (totale != 0)
                retVal = Arrotonda(valoreDaRipartire / totale * importoSuCuiRipartire);
            else
                retVal = 0;

            // The caller's running delta is reduced by each rounded share, so after all shares it
            // holds the rounding remainder left to place.
            delta -= retVal;
            return retVal;
        }

        private string CorreggiFmtDivisa(string fmt)
        {
            string retVal = fmt;
            // Only one trailing comma or dot is dropped.
            if (fmt.EndsWith(",") || fmt.EndsWith("."))
                retVal = fmt.Substring(0, fmt.Length - 1);
            return retVal;
        }

        // Ripete la stringa data n volte
        private string CoStr(string p, short n)
        {
            // For n of 0 or less the loop never runs and the result is empty.
            string r = string.Empty;
            for (int i = 1; i < n + 1; i++)
                r += p;
            return r;
        }

        private string AddBackSlash(string p)
        {
            string r = string.Empty;

            // Each character gets its own preceding backslash, so "ab" becomes "\a\b"; an empty
            // input returns empty.
            for (int i = 1; i < p.Length + 1; i++)
                r += @"\" + p.Substring(i - 1, 1);

            return r;
        }

        private decimal TruncCurrency(decimal v)
        {
            // If rounding at 4 and at 5 decimals agree, v is kept as is: 1.2345 stays 1.2345.
            // Otherwise it is cut to 3 decimals: 1.23456 becomes 1.234.
            if (Math.Round(v, 4, MidpointRounding.AwayFromZero) == Math.Round(v, 5, MidpointRounding.AwayFromZero))
                return v;
            else
                return Math.Truncate(v * 1000m) / 1000m;
        }

        private decimal ArrotondaImporto(decimal v)
        {
            return ArrotondaImporto(v, TipoPrecisione.Valuta);
        }

        // Works on the absolute value and reapplies the sign at the end. A rounding mode outside
        // the four handled cases leaves retVal at 0.
        private decimal ArrotondaImporto(decimal v, TipoPrecisione tp)
        {
            TipoArrotondamento tipoArrotondamento = TipoArrotondamento.No;
            decimal retVal = 0;
            decimal valoreRaddoppiato;
            decimal valoreTroncato;
            int precisione;
            int segno;

            if (v < 0m)
            {
                v = Math.Abs(v);
                segno = -1;
            }
            else
            {
                segno = 1;
            }

            v = TruncCurrency(v);

            precisione = PrecisioneVisualizzazione;

            switch (tp)
            {
                case TipoPrecisione.Valuta:
                    tipoArrotondamento = ArrotondamentoTipo;
                    break;

                case TipoPrecisione.Fiscale:
                    tipoArrotondamento = ArrotondamentoFiscaleTipo;
                    break;

                // Rounds to whole units. With precision 2, 1234.56 becomes 12.3456; the scaled
                // value 1234.56 plus 0.5 truncates to 1235, which is divided by 100 to give 12.35
                // and then multiplied back to 1235 further down. For "LIRE" the divisor is 1000,
                // with 0.001 subtracted first.
                case TipoPrecisione.VersamentoIva:
                    if (Divisa == "LIRE")
                    {
                        v = (v / 1000.00m - 0.001m);
                    }
                    else
                    {
                        v = v / Convert.ToDecimal(Math.Pow(10, precisione));
                    }

                    tipoArrotondamento = TipoArrotondamento.AverageCurrency;
                    break;
            }

            valoreRaddoppiato = v * Convert.ToDecimal(Math.Pow(10, precisione));
            valoreTroncato = Math.Truncate(v * Convert.ToDecimal(Math.Pow(10, precisione)));

            switch (tipoArrotondamento)
            {
                case TipoArrotondamento.No:
                    retVal = v;
                    break;

                case TipoArrotondamento.Round:
                    // The expression reduces to valoreTroncato divided by the scale, so 2.349 at
                    // two decimals gives 2.34, cut toward zero.
                    retVal = (valoreRaddoppiato - (valoreRaddoppiato - valoreTroncato)) / Convert.ToDecimal(Math.Pow(10, precisione));
                    break;

                case TipoArrotondamento.AverageCurrency:
                    // Half up on the absolute value: 2.345 gives 234.5 + 0.5 = 235, which is 2.35.
                    retVal = Math.Truncate(valoreRaddoppiato + 0.5m) / Convert.ToDecimal(Math.Pow(10, precisione));
                    break;

                case TipoArrotondamento.AverageCurrencyHigher:

                    // Any fraction rounds up: 2.341 gives 234.1 + 0.9 = 235, which is 2.35. An
                    // exact value is returned unchanged.
                    if (valoreRaddoppiato - valoreTroncato != 0)
                        retVal = (valoreRaddoppiato + (1m - (valoreRaddoppiato - valoreTroncato))) / Convert.ToDecimal(Math.Pow(10, precisione));
                    else
                        retVal = v;

                    break;
            }

            v = v * segno;

            decimal returnValue = retVal * segno;

            // Undoes the earlier scaling for VersamentoIva so the result is back in the currency's
            // own magnitude.
            if (tp == TipoPrecisione.VersamentoIva)
            {
                if (Divisa == "LIRE")
                    returnValue = returnValue * 1000;
                else
                    returnValue = returnValue * (decimal)Math.Pow(10, precisione);
            }

            return returnValue;
        }

        // Chooses which rounding mode property ArrotondaImporto reads, and for VersamentoIva also
        // the unit scaling.
        private enum TipoPrecisione
        {
            Valuta,
            Fiscale,
            VersamentoIva
        }
    }
}
