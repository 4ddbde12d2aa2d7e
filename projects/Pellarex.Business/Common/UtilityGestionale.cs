using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Pellarex.Common
{
    /// <summary>
    /// Helpers shared by the business modules: the family of a document type, fixed-width text
    /// for bank and Intrastat files, times of day held as seconds, and the checks on e-mail,
    /// phone number, VAT number, tax code, IBAN and EAN codes.
    /// </summary>
    public static class UtilityGestionale
    {
        #region Documenti

        /// <summary>
        /// Family of a document type. The numbers of TipologiaDocumento are grouped: sales 1 to 7
        /// with their provisional forms 54 to 56 and sales returns (CicloAttivo), purchases 11 to
        /// 18 with 63, 64 and purchase returns (CicloPassivo), journal entries and payment lists
        /// 21 to 27 (Contabile), warehouse movements, inventory and opening stock (Magazzino),
        /// expense reports, trips and time sheets (TimeSheet), MRP, production orders, progress
        /// and MPS (Produzione), bills of materials (DistintaBase). Till receipts are sales.
        /// Any other type has no family (Nessuno).
        /// </summary>
        public static TipoFamigliaDocumento TipoFamiglia(TipologiaDocumento tipoDocumento)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.DDTEmessoAFornitore:
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                case TipologiaDocumento.ResoVendite:
                case TipologiaDocumento.Scontrini:
                    return TipoFamigliaDocumento.CicloAttivo;

                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.DDTRicevuto:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.DDTRicevutoDaCliente:
                case TipologiaDocumento.RichiestaDiAcquisto:
                case TipologiaDocumento.OrdineLavorazione:
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                case TipologiaDocumento.ResoAcquisti:
                    return TipoFamigliaDocumento.CicloPassivo;

                case TipologiaDocumento.PrimaNotaDefinitiva:
                case TipologiaDocumento.PrimaNotaProvvisoria:
                case TipologiaDocumento.PrimaNotaRettifica:
                case TipologiaDocumento.DistintaAnticipi:
                case TipologiaDocumento.DistintaIncassi:
                case TipologiaDocumento.DistintaPagamenti:
                case TipologiaDocumento.DistintaEffetti:
                    return TipoFamigliaDocumento.Contabile;

                case TipologiaDocumento.MovimentoDiMagazzino:
                case TipologiaDocumento.InventarioDiMagazzino:
                case TipologiaDocumento.SituazioneInizialeDepositi:
                    return TipoFamigliaDocumento.Magazzino;

                case TipologiaDocumento.NotaSpese:
                case TipologiaDocumento.Trasferta:
                case TipologiaDocumento.TimeSheet:
                    return TipoFamigliaDocumento.TimeSheet;

                case TipologiaDocumento.MRP:
                case TipologiaDocumento.OrdineProduzione:
                case TipologiaDocumento.AvanzamentoFeedBack:
                case TipologiaDocumento.Mps:
                    return TipoFamigliaDocumento.Produzione;

                case TipologiaDocumento.DistintaBase:
                    return TipoFamigliaDocumento.DistintaBase;

                default:
                    return TipoFamigliaDocumento.Nessuno;
            }
        }

        /// <summary>
        /// The document type whose view (ItemName.GetItemName) is the given item name; Nessuno
        /// when no type opens that view.
        /// </summary>
        public static TipologiaDocumento GetTipoDocumentoFromItemName(string itemName)
        {
            if (string.IsNullOrEmpty(itemName))
            {
                return TipologiaDocumento.Nessuno;
            }

            foreach (TipologiaDocumento tipo in System.Enum.GetValues(typeof(TipologiaDocumento)))
            {
                if (ItemName.GetItemName(tipo) == itemName)
                {
                    return tipo;
                }
            }

            return TipologiaDocumento.Nessuno;
        }

        /// <summary>
        /// Whether an electronic invoice document type (the FatturaPA code) is one of the
        /// simplified ones: TD07, TD08, TD09 (Costanti.TD_*_SEMPLIFICATA).
        /// </summary>
        public static bool IsFatturaElettronicaSemplificata(string tipoDocumentoPA)
        {
            return tipoDocumentoPA == Costanti.TD_FATTURA_SEMPLIFICATA
                || tipoDocumentoPA == Costanti.TD_NOTA_CREDITO_SEMPLIFICATA
                || tipoDocumentoPA == Costanti.TD_NOTA_DEBITO_SEMPLIFICATA;
        }

        /// <summary>
        /// Whether a document type is an accounting document, one that is posted with its VAT
        /// section, due dates, Intrastat and taxation data: the issued and received invoices and
        /// credit notes and the receipts, final or provisional.
        /// </summary>
        public static bool DocumentoContabile(TipologiaDocumento tipoDocumento)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Description of a document type (Costanti.TIPO_DOCUMENTO_*), in the plural when
        /// pluralizza is set ("Fattura Emessa", "Fatture Emesse"). Types without a description
        /// give an empty string.
        /// </summary>
        public static string DescrizioneTipologiaDocumento(TipologiaDocumento tipoDocumento, bool pluralizza)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    return pluralizza ? "Offerte di Vendita" : Costanti.TIPO_DOCUMENTO_OFFERTA_VENDITA;
                case TipologiaDocumento.OrdineDaCliente:
                    return pluralizza ? "Ordini da Cliente" : Costanti.TIPO_DOCUMENTO_ORDINE_CLIENTE;
                case TipologiaDocumento.DDTEmesso:
                    return pluralizza ? "Ddt Emessi" : Costanti.TIPO_DOCUMENTO_DDT_EMESSO;
                case TipologiaDocumento.DDTEmessoAFornitore:
                    return pluralizza ? "Ddt Emessi a Fornitore" : Costanti.TIPO_DOCUMENTO_DDT_EMESSO_FORNITORE;
                case TipologiaDocumento.FatturaEmessa:
                    return pluralizza ? "Fatture Emesse" : Costanti.TIPO_DOCUMENTO_FATTURA_EMESSA;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    return pluralizza ? "Note di Credito Emesse" : Costanti.TIPO_DOCUMENTO_NOTA_ACCREDITO_EMESSA;
                case TipologiaDocumento.RicevutaFiscale:
                    return pluralizza ? "Ricevute Fiscali" : Costanti.TIPO_DOCUMENTO_RICEVUTA_FISCALE;
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    return pluralizza ? "Fatture Emesse Provvisorie" : Costanti.TIPO_DOCUMENTO_FATTURA_EMESSA_PROVV;
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    return pluralizza ? "Note di Credito Emesse Provvisorie" : Costanti.TIPO_DOCUMENTO_NOTA_ACCREDITO_EMESSA_PROVV;
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    return pluralizza ? "Ricevute Fiscali Provvisorie" : Costanti.TIPO_DOCUMENTO_RICEVUTA_FISCALE_PROVV;
                case TipologiaDocumento.OrdineAFornitore:
                    return pluralizza ? "Ordini a Fornitore" : Costanti.TIPO_DOCUMENTO_ORDINE_FORNITORE;
                case TipologiaDocumento.DDTRicevuto:
                    return pluralizza ? "Ddt Ricevuti" : Costanti.TIPO_DOCUMENTO_DDT_RICEVUTO;
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    return pluralizza ? "Ddt Ricevuti da Cliente" : Costanti.TIPO_DOCUMENTO_DDT_RICEVUTO_CLIENTE;
                case TipologiaDocumento.FatturaRicevuta:
                    return pluralizza ? "Fatture Ricevute" : Costanti.TIPO_DOCUMENTO_FATTURA_RICEVUTA;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    return pluralizza ? "Note di Credito Ricevute" : Costanti.TIPO_DOCUMENTO_NOTA_ACCREDITO_RICEVUTA;
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    return pluralizza ? "Fatture Ricevute Provvisorie" : Costanti.TIPO_DOCUMENTO_FATTURA_RICEVUTA_PROVV;
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    return pluralizza ? "Note di Credito Ricevute Provvisorie" : Costanti.TIPO_DOCUMENTO_NOTA_ACCREDITO_RICEVUTA_PROVV;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reference text of a document, in the form of the due-date notes of the scadenziario:
        /// "&lt;description&gt; n.&lt;number&gt; del &lt;date&gt;". The numbering code follows the
        /// number after a "/" when codiceNumerazioneInRiferimento is set and the code is not empty;
        /// the date, in the user's date format, only when dataDocumentoInRiferimento is set and the
        /// date is not empty.
        /// </summary>
        public static string ComponiRiferimentoDocumento(TipologiaDocumento tipoDocumento, string numeroDocumento, DateTime dataDocumento,
            string codiceNumerazione, bool codiceNumerazioneInRiferimento, bool dataDocumentoInRiferimento)
        {
            return ComponiRiferimentoDocumento(tipoDocumento, numeroDocumento, dataDocumento, codiceNumerazione, null,
                codiceNumerazioneInRiferimento, dataDocumentoInRiferimento);
        }

        /// <summary>
        /// The same, with the description of the numbering (riferimentoNumerazione) in place of
        /// the document type's when it is not empty.
        /// </summary>
        public static string ComponiRiferimentoDocumento(TipologiaDocumento tipoDocumento, string numeroDocumento, DateTime dataDocumento,
            string codiceNumerazione, string riferimentoNumerazione, bool codiceNumerazioneInRiferimento, bool dataDocumentoInRiferimento)
        {
            var riferimento = new System.Text.StringBuilder();
            riferimento.Append(string.IsNullOrWhiteSpace(riferimentoNumerazione) ? DescrizioneTipologiaDocumento(tipoDocumento, false) : riferimentoNumerazione);

            if (!string.IsNullOrWhiteSpace(numeroDocumento))
            {
                riferimento.Append(" n.");
                riferimento.Append(numeroDocumento);
                if (codiceNumerazioneInRiferimento && !string.IsNullOrWhiteSpace(codiceNumerazione))
                {
                    riferimento.Append("/");
                    riferimento.Append(codiceNumerazione);
                }
            }

            if (dataDocumentoInRiferimento && !DBHelper.IsNullDate(dataDocumento))
            {
                riferimento.Append(" del ");
                riferimento.Append(TypeExtensions.ToString(dataDocumento, CurrentUserContext.Data(UserContext.Current)));
            }

            return riferimento.ToString();
        }

        /// <summary>
        /// Signs the amount of an accounting row for an analytic movement as the SQL of the
        /// cost-centre heads of a journal entry does (MovimentiAnaliticiCDCDataLayer): an amount on
        /// the Dare side (saldo, Dare minus Avere, above zero) keeps its sign under a Costo split
        /// and is negated under any other; an amount on the Avere side is negated under Costo and
        /// kept otherwise. Dare 100 gives +100 for Costo and -100 for Ricavo. As in that SQL, the
        /// balance section does not change the result, nor do the register and the VAT sign.
        /// </summary>
        public static decimal AggiustaSegnoImporto(SezioneBilancio sezioneBilancio, decimal importo, decimal saldo,
            TipoRegistro tipoRegistro, Segno segnoIva, TipoRipartoAnalitico tipoRipartizione)
        {
            bool dare = saldo > 0;
            bool costo = tipoRipartizione == TipoRipartoAnalitico.Costo;
            return dare == costo ? importo : -importo;
        }

        /// <summary>
        /// The item name of the print layout (fincato) of a document type (ItemName.Fincato*);
        /// empty for a type that has none.
        /// </summary>
        public static string GetNomeFincato(TipologiaDocumento tipoDocumento)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    return ItemName.FincatoOffertaACliente;
                case TipologiaDocumento.OrdineDaCliente:
                    return ItemName.FincatoOrdineDaCliente;
                case TipologiaDocumento.DDTEmesso:
                    return ItemName.FincatoDDTEmesso;
                case TipologiaDocumento.DDTEmessoAFornitore:
                    return ItemName.FincatoDDTEmessoAFornitore;
                case TipologiaDocumento.FatturaEmessa:
                    return ItemName.FincatoFatturaEmessa;
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    return ItemName.FincatoFatturaEmessaProvvisoria;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    return ItemName.FincatoNotaDiCreditoEmessa;
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    return ItemName.FincatoNotaDiCreditoEmessaProvvisoria;
                case TipologiaDocumento.RicevutaFiscale:
                    return ItemName.FincatoRicevutaFiscale;
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    return ItemName.FincatoRicevutaFiscaleEmessaProvvisoria;
                case TipologiaDocumento.OrdineAFornitore:
                    return ItemName.FincatoOrdineAFornitore;
                case TipologiaDocumento.DDTRicevuto:
                    return ItemName.FincatoDDTRicevuto;
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    return ItemName.FincatoDDTRicevutoDaCliente;
                case TipologiaDocumento.FatturaRicevuta:
                    return ItemName.FincatoFatturaRicevuta;
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    return ItemName.FincatoFatturaRicevutaProvvisoria;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    return ItemName.FincatoNotaDiCreditoRicevuta;
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    return ItemName.FincatoNotaDiCreditoRicevutaProvvisoria;
                case TipologiaDocumento.OrdineLavorazione:
                    return ItemName.FincatoOrdineDiLavorazione;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    return ItemName.FincatoRichiestaDiOffertaFornitore;
                case TipologiaDocumento.RichiestaDiAcquisto:
                    return ItemName.FincatoRichiestaDiAcquisto;
                case TipologiaDocumento.RapportoIntervento:
                    return ItemName.FincatoIntervento;
                case TipologiaDocumento.Contratto:
                    return ItemName.FincatoContrattoCRM;
                case TipologiaDocumento.DichiarazioneIntento:
                    return ItemName.FincatoDichiarazioniIntento;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Overall outcome of several check outcomes (the checklists of a test-report row, the rows
        /// of a report): Negativo when any is Negativo, Positivo when there are some and all are
        /// Positivo, otherwise Nessuno (still to be closed).
        /// </summary>
        public static Esito GetEsitoTotale(List<Esito> esiti)
        {
            if (esiti.Count == 0)
                return Esito.Nessuno;
            if (esiti.Contains(Esito.Negativo))
                return Esito.Negativo;
            if (esiti.All(a => a == Esito.Positivo))
                return Esito.Positivo;
            return Esito.Nessuno;
        }

        /// <summary>
        /// The register an analytic causale's split type stands for in the default-account
        /// lookups: costs the purchase register, revenues the sales register, otherwise none.
        /// </summary>
        public static TipoRegistro GetTipoRegistroDaCausaleAnalitica(TipoRipartoAnalitico tipoRipartizione)
        {
            switch (tipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:
                    return TipoRegistro.Acquisti;
                case TipoRipartoAnalitico.Ricavo:
                    return TipoRegistro.Vendite;
                default:
                    return TipoRegistro.Nessuno;
            }
        }

        /// <summary>
        /// The SignBook portal's code of a signing type: the member's name (FEA, FD, FEA_FA, ...).
        /// </summary>
        public static string GetTipoPraticaSignBook(TipoPraticaSignBook tipoPratica)
        {
            return tipoPratica.ToString();
        }
        #endregion

        #region Testo

        /// <summary>
        /// A value as a field of fixed width for record files; the type argument is the kind of
        /// field, whatever the value's type ("24".FormatoStringa&lt;int&gt;(3) gives "024"): numbers
        /// right-aligned and filled with zeros on the left (5 in 3 gives "005"), text (string)
        /// left-aligned, filled with spaces and cut to the width ("" in 6 gives six spaces).
        /// Numbers are written without separators (invariant culture); a number longer than the
        /// width is left whole.
        /// </summary>
        public static string FormatoStringa<T>(this object valore, int lunghezza)
        {
            if (typeof(T) == typeof(string))
            {
                string testo = Convert.ToString(valore, CultureInfo.InvariantCulture) ?? string.Empty;
                return testo.Length > lunghezza ? testo.Substring(0, lunghezza) : testo.PadRight(lunghezza);
            }

            string numero = Convert.ToString(valore, CultureInfo.InvariantCulture);
            if (numero.StartsWith("-"))
            {
                return "-" + numero.Substring(1).PadLeft(lunghezza - 1, '0');
            }

            return numero.PadLeft(lunghezza, '0');
        }

        /// <summary>
        /// The text without its braces: "RC{AAAA}/" gives "RCAAAA/". Null stays null.
        /// </summary>
        public static string RemoveBraces(string testo)
        {
            if (testo == null)
            {
                return null;
            }

            return testo.Replace("{", string.Empty).Replace("}", string.Empty);
        }

        #endregion

        #region Intervalli

        /// <summary>
        /// The bounds of a code range for a Between filter, as UtilityGestionaleDataLayer.CodBetween
        /// builds them but with no look-up in a table: an empty list when neither bound is given
        /// (no filter), otherwise [from, to]. A missing upper bound is open ('z' repeated to the
        /// length); a missing lower bound is null, or char 0 for a stored procedure, which also
        /// gets the full range [char 0, 'z'...] when neither bound is given.
        /// </summary>
        public static List<string> CodiciDaA(string codiceDa, string codiceA, int lunghezza, bool toStoredProcedure)
        {
            string zero = ((char)0).ToString();
            List<string> codici = new List<string>();
            string da = codiceDa ?? string.Empty;
            string a = codiceA ?? string.Empty;

            if (string.IsNullOrWhiteSpace(da) && string.IsNullOrWhiteSpace(a))
            {
                if (toStoredProcedure)
                {
                    codici.Add(zero);
                    codici.Add("z".PadRight(lunghezza, 'z'));
                }

                return codici;
            }

            if (string.IsNullOrWhiteSpace(a))
            {
                a = "z".PadRight(lunghezza, 'z');
            }

            if (string.IsNullOrWhiteSpace(da))
            {
                da = toStoredProcedure ? zero : null;
            }

            codici.Add(da);
            codici.Add(a);
            return codici;
        }

        /// <summary>
        /// The bounds of a numeric range for a Between filter; 0 is "not given". An empty list
        /// when neither bound is given (the full range for a stored procedure), otherwise
        /// [from, to] with a missing bound open (int.MinValue, int.MaxValue).
        /// </summary>
        public static List<int> CodiciDaA(int codiceDa, int codiceA, bool toStoredProcedure = false)
        {
            List<int> codici = new List<int>();
            if (codiceDa == 0 && codiceA == 0)
            {
                if (toStoredProcedure)
                {
                    codici.Add(int.MinValue);
                    codici.Add(int.MaxValue);
                }

                return codici;
            }

            codici.Add(codiceDa == 0 ? int.MinValue : codiceDa);
            codici.Add(codiceA == 0 ? int.MaxValue : codiceA);
            return codici;
        }

        /// <summary>
        /// CodiciDaA for short codes (years, order states): a missing bound is open (short.MinValue,
        /// short.MaxValue).
        /// </summary>
        public static List<short> CodiciDaA(short codiceDa, short codiceA, bool toStoredProcedure = false)
        {
            List<short> codici = new List<short>();
            if (codiceDa == 0 && codiceA == 0)
            {
                if (toStoredProcedure)
                {
                    codici.Add(short.MinValue);
                    codici.Add(short.MaxValue);
                }

                return codici;
            }

            codici.Add(codiceDa == 0 ? short.MinValue : codiceDa);
            codici.Add(codiceA == 0 ? short.MaxValue : codiceA);
            return codici;
        }

        #endregion

        #region Date e orari

        /// <summary>
        /// The date plus a time held as seconds (the framework keeps times of day as seconds after
        /// midnight): a date at midnight and 30600 give 08:30 of that day; a start time plus a
        /// duration gives the end.
        /// </summary>
        public static DateTime AssegnaOrario(DateTime data, int secondi)
        {
            return data.AddSeconds(secondi);
        }

        /// <summary>
        /// A production time held as seconds as the production screens show it, hours not limited
        /// to a day ("123:30:15", ConvertHelper's ProcessingTime); a negative time, such as a
        /// difference, gets a leading '-'.
        /// </summary>
        public static string ConvertToTempoProduzioneFormat(int secondi)
        {
            string testo = Pellarex.EstroAF.Core.ConvertHelper.ToString(Math.Abs(secondi), TimeInputFormat.ProcessingTime);
            return secondi < 0 ? "-" + testo : testo;
        }

        /// <summary>
        /// Whether two dates lie no more than the given number of days apart, either way.
        /// </summary>
        public static bool ConfrontaDate(DateTime data1, DateTime data2, int giorniTolleranza)
        {
            return Math.Abs((data1.Date - data2.Date).TotalDays) <= giorniTolleranza;
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Copies from source to target the public properties named in the list (those filled
        /// from a spreadsheet, for instance). A name the target lacks or cannot write is skipped.
        /// </summary>
        public static void CopyProperties(object source, object target, IEnumerable<string> proprieta)
        {
            if (source == null || target == null || proprieta == null)
            {
                return;
            }

            foreach (string nome in proprieta)
            {
                PropertyInfo da = source.GetType().GetProperty(nome, BindingFlags.Public | BindingFlags.Instance);
                PropertyInfo a = target.GetType().GetProperty(nome, BindingFlags.Public | BindingFlags.Instance);
                if (da == null || a == null || !da.CanRead || !a.CanWrite || a.GetSetMethod() == null)
                {
                    continue;
                }

                a.SetValue(target, da.GetValue(source, null), null);
            }
        }

        #endregion

        #region Moduli

        /// <summary>
        /// Whether the document management module (ModuleType.DMS) is active for the current
        /// user, as the licence says.
        /// </summary>
        public static bool DMSIsActive()
        {
            return Pellarex.EstroAF.Core.UserContextCore.Current.IsModuleActive(Pellarex.EstroAF.Core.ModuleType.DMS);
        }

        #endregion

        #region Controlli

        /// <summary>
        /// An empty address passes (the field is optional); otherwise one address or several
        /// separated by ';' must be well formed (EntityHelper.CheckEMail).
        /// </summary>
        public static bool CheckEmail(string email)
        {
            return string.IsNullOrWhiteSpace(email) || email.CheckEMail();
        }

        /// <summary>
        /// A mobile number with its international prefix: '+', then 6 to 15 digits; spaces are
        /// ignored ("+39 333 1234567").
        /// </summary>
        public static bool CheckPhoneNumber(string numero)
        {
            if (string.IsNullOrWhiteSpace(numero))
            {
                return false;
            }

            string testo = numero.Replace(" ", string.Empty);
            if (!testo.StartsWith("+"))
            {
                return false;
            }

            string cifre = testo.Substring(1);
            return cifre.Length >= 6 && cifre.Length <= 15 && cifre.All(char.IsDigit);
        }

        /// <summary>
        /// An Italian VAT number: 11 digits whose last is the check digit of the first ten.
        /// </summary>
        public static bool IsPartitaIVAOk(string partitaIva)
        {
            if (string.IsNullOrWhiteSpace(partitaIva))
            {
                return false;
            }

            string pi = partitaIva.Trim();
            if (pi.Length != 11 || !pi.All(char.IsDigit))
            {
                return false;
            }

            int somma = 0;
            for (int i = 0; i < 10; i++)
            {
                int c = pi[i] - '0';
                if (i % 2 == 1)
                {
                    c *= 2;
                    if (c > 9)
                    {
                        c -= 9;
                    }
                }

                somma += c;
            }

            return (10 - somma % 10) % 10 == pi[10] - '0';
        }

        /// <summary>
        /// An Italian tax code: 16 characters with the check letter at the end, or, for a company,
        /// 11 digits checked as a VAT number.
        /// </summary>
        public static bool IsCodiceFiscaleOk(string codiceFiscale)
        {
            if (string.IsNullOrWhiteSpace(codiceFiscale))
            {
                return false;
            }

            string cf = codiceFiscale.Trim().ToUpperInvariant();
            if (cf.Length == 11)
            {
                return IsPartitaIVAOk(cf);
            }

            if (cf.Length != 16 || !cf.All(char.IsLetterOrDigit))
            {
                return false;
            }

            int[] dispari = { 1, 0, 5, 7, 9, 13, 15, 17, 19, 21, 2, 4, 18, 20, 11, 3, 6, 8, 12, 14, 16, 10, 22, 25, 24, 23 };
            int somma = 0;
            for (int i = 0; i < 15; i++)
            {
                char c = cf[i];
                int valore = char.IsDigit(c) ? c - '0' : c - 'A';
                if (valore < 0 || valore > 25)
                {
                    return false;
                }

                // Positions are counted from 1: odd ones go through the table, even ones count as
                // they are.
                somma += i % 2 == 0 ? dispari[valore] : valore;
            }

            return cf[15] == (char)('A' + somma % 26);
        }

        /// <summary>
        /// An Italian IBAN from its parts, joined as they are in the order country code, check
        /// digits, CIN, ABI, CAB, account number (the order the bank tables compose it in SQL).
        /// </summary>
        public static string CreaCodiceIban(string checkDigit, string cin, string abi, string cab, string numeroConto, string paese)
        {
            return paese + checkDigit + cin + abi + cab + numeroConto;
        }

        /// <summary>
        /// An IBAN: country code, two check digits and the account, whose mod-97 check (ISO 13616)
        /// gives 1. Spaces are ignored.
        /// </summary>
        public static bool IbanValido(string iban)
        {
            if (string.IsNullOrWhiteSpace(iban))
            {
                return false;
            }

            string codice = iban.Replace(" ", string.Empty).ToUpperInvariant();
            if (codice.Length < 15 || codice.Length > 34 || !codice.All(char.IsLetterOrDigit))
            {
                return false;
            }

            string riordinato = codice.Substring(4) + codice.Substring(0, 4);
            int resto = 0;
            foreach (char c in riordinato)
            {
                int valore = char.IsDigit(c) ? c - '0' : c - 'A' + 10;
                resto = (valore > 9 ? resto * 100 + valore : resto * 10 + valore) % 97;
            }

            return resto == 1;
        }

        /// <summary>
        /// Check digit of an EAN-8 code given with (8 digits) or without (7 digits) its check
        /// digit, computed from the first seven; -1 when the text is not such a code.
        /// </summary>
        public static int ChecksumEan8(string barCode)
        {
            return ChecksumEan(barCode, 7);
        }

        /// <summary>
        /// Check digit of an EAN-13 code given with (13 digits) or without (12 digits) its check
        /// digit, computed from the first twelve; -1 when the text is not such a code.
        /// </summary>
        public static int ChecksumEan13(string barCode)
        {
            return ChecksumEan(barCode, 12);
        }

        /// <summary>
        /// An EAN-8 code whose check digit, when given (8 digits), is the right one; a 7-digit code
        /// has none to be wrong.
        /// </summary>
        public static bool IsCorrectEAN8(string barCode)
        {
            return IsCorrectEan(barCode, 7);
        }

        /// <summary>
        /// An EAN-13 code whose check digit, when given (13 digits), is the right one; a 12-digit
        /// code has none to be wrong.
        /// </summary>
        public static bool IsCorrectEAN13(string barCode)
        {
            return IsCorrectEan(barCode, 12);
        }

        private static int ChecksumEan(string barCode, int cifre)
        {
            if (barCode == null)
            {
                return -1;
            }

            string codice = barCode.Trim();
            if ((codice.Length != cifre && codice.Length != cifre + 1) || !codice.All(c => c >= '0' && c <= '9'))
            {
                return -1;
            }

            // From the right of the data digits, weights 3 and 1 alternate.
            int somma = 0;
            for (int i = 0; i < cifre; i++)
            {
                int peso = (cifre - i) % 2 == 1 ? 3 : 1;
                somma += (codice[i] - '0') * peso;
            }

            return (10 - somma % 10) % 10;
        }

        private static bool IsCorrectEan(string barCode, int cifre)
        {
            int check = ChecksumEan(barCode, cifre);
            if (check == -1)
            {
                return false;
            }

            string codice = barCode.Trim();
            return codice.Length == cifre || codice[cifre] - '0' == check;
        }

        #endregion

        #region Piano dei conti

        /// <summary>
        /// The ledger (mastro) of an account code: its first level, the text before the first
        /// dot ("01.05.003" gives "01"); a code without a dot is its own ledger.
        /// </summary>
        public static string GetMastro(string conto)
        {
            if (string.IsNullOrEmpty(conto))
            {
                return conto;
            }

            int pos = conto.IndexOf('.');
            return pos < 0 ? conto : conto.Substring(0, pos);
        }

        /// <summary>
        /// The account one level up: the code without its last level ("01.05.003" gives
        /// "01.05"); empty for a ledger, which has none above it.
        /// </summary>
        public static string GetLivelloSuperioreConto(string conto)
        {
            if (string.IsNullOrEmpty(conto))
            {
                return string.Empty;
            }

            int pos = conto.LastIndexOf('.');
            return pos < 0 ? string.Empty : conto.Substring(0, pos);
        }

        /// <summary>
        /// Level of an account code under the chart-of-accounts mask ("99.99.999"): a code
        /// without a dot is a ledger (Mastro), a code as long as the mask is an account of the
        /// lowest level (Normale), any other is a group (Gruppo).
        /// </summary>
        public static TipoConto CalcolaLivello(string conto, string mask)
        {
            if (string.IsNullOrWhiteSpace(conto) || conto.IndexOf('.') < 0)
            {
                return TipoConto.Mastro;
            }

            if (mask != null && conto.Length == mask.Length)
            {
                return TipoConto.Normale;
            }

            return TipoConto.Gruppo;
        }

        #endregion

        #region Articoli

        /// <summary>
        /// The base article of a variant code: the text before the first separator ("ART-ROSSO"
        /// with "-" gives "ART"); the whole code when the separator is empty or absent.
        /// </summary>
        public static string GetCodicaArticoloBaseVariante(string codiceArticolo, string separatore)
        {
            if (string.IsNullOrEmpty(codiceArticolo) || string.IsNullOrEmpty(separatore))
            {
                return codiceArticolo;
            }

            int pos = codiceArticolo.IndexOf(separatore, StringComparison.Ordinal);
            return pos < 0 ? codiceArticolo : codiceArticolo.Substring(0, pos);
        }

        #endregion

        #region Periodi IVA

        /// <summary>
        /// The IvaPeriodi code of a VAT period: a month (1 to 12) and the VAT advance (13) keep
        /// their number; under quarterly settlement a month gives its quarter as 20 plus the
        /// quarter's last month (23, 26, 29, 32, as TipoDecodificaPeriodo).
        /// </summary>
        public static short DecodificaPeriodo(bool trimestrale, short periodo)
        {
            if (trimestrale && periodo >= 1 && periodo <= 12)
            {
                return (short)(20 + DateUtility.UltimoMeseTrimestre(DateUtility.PeriodoTrimestre(periodo)));
            }

            return periodo;
        }

        /// <summary>
        /// The period number of an IvaPeriodi code, the reverse of DecodificaPeriodo: under
        /// quarterly settlement a quarter code (23 to 32) gives the quarter's last month; any
        /// other code is the month (or 13, the VAT advance) itself.
        /// </summary>
        public static short DecodificaPeriodoTabellato(bool trimestrale, short periodoTabellato)
        {
            if (trimestrale && periodoTabellato > 20)
            {
                return (short)(periodoTabellato - 20);
            }

            return periodoTabellato;
        }

        #endregion

        #region Contabilita

        /// <summary>
        /// The section of an account open to both sections (Ambo), from the sign of the balance
        /// (Dare minus Avere): a balance not below zero gives Attivo, a negative one Passivo.
        /// The register and the VAT sign do not change the result.
        /// </summary>
        public static SezioneBilancio GetSezioneBilancio(TipoRegistro tipoRegistro, Segno segno, decimal saldo)
        {
            return saldo >= 0 ? SezioneBilancio.Attivo : SezioneBilancio.Passivo;
        }

        /// <summary>
        /// The analytic causale of a register: the sales one for a sales or receipts register,
        /// the purchase one otherwise.
        /// </summary>
        public static string SetCausaleAnalitica(TipoRegistro tipoRegistro, string causaleAcquisti, string causaleVendite)
        {
            return GetTipoFamigliaRegistroVendite(tipoRegistro) ? causaleVendite : causaleAcquisti;
        }

        private static bool GetTipoFamigliaRegistroVendite(TipoRegistro tipoRegistro)
        {
            return tipoRegistro == TipoRegistro.Vendite || tipoRegistro == TipoRegistro.Corrispettivi;
        }

        /// <summary>
        /// Whether an account code matches the chart-of-accounts mask (parameter MaskConto).
        /// </summary>
        public static bool IsContoContabileOk(string conto)
        {
            return Consolidati.PianoDeiContiAggregatoEntity.IsContoOk(conto, UserContext.Current.MaskConto());
        }

        /// <summary>
        /// Whether an analytic account code matches the analytic mask (MaskContoAnalitica).
        /// </summary>
        public static bool IsContoAnaliticoOk(string conto)
        {
            return Consolidati.PianoDeiContiAggregatoEntity.IsContoOk(conto, UserContext.Current.MaskContoAnalitica());
        }

        #endregion

        #region Qualita

        /// <summary>
        /// The overall light of the samples: none without samples or while a sample has none;
        /// red when a sample is red or the yellows are more than those admitted; yellow for
        /// admitted yellows in a Semplice module; green otherwise.
        /// </summary>
        public static TipoSemaforo GetSemaforoTotale(List<TipoSemaforo> semafori, TipoModulo tipoModulo, int nrGialliAmmessi)
        {
            if (semafori == null || semafori.Count == 0 || semafori.Contains(TipoSemaforo.Nessuno))
                return TipoSemaforo.Nessuno;

            int gialli = semafori.Count(a => a == TipoSemaforo.Giallo);
            if (semafori.Contains(TipoSemaforo.Rosso) || gialli > nrGialliAmmessi)
                return TipoSemaforo.Rosso;

            if (gialli > 0 && tipoModulo == TipoModulo.Semplice)
                return TipoSemaforo.Giallo;

            return TipoSemaforo.Verde;
        }

        #endregion

        #region Anticipay

        /// <summary>
        /// Whether the Anticipay user may run an operation on a card with a tax code or VAT
        /// number: searching and updating the card need the view right, the credit check and the
        /// credit report their own right.
        /// </summary>
        public static bool AutorizzazioniAnticipay(TipoOperazioneAnticipay tipoOperazione, string codiceFiscale, string partitaIva,
            bool autorizzatoVisualizzazione, bool autorizzatoCreditCheck, bool autorizzatoCreditReport)
        {
            if (string.IsNullOrWhiteSpace(codiceFiscale) && string.IsNullOrWhiteSpace(partitaIva))
                return false;

            switch (tipoOperazione)
            {
                case TipoOperazioneAnticipay.CreditCheck:
                    return autorizzatoCreditCheck;
                case TipoOperazioneAnticipay.CreditReport:
                    return autorizzatoCreditReport;
                case TipoOperazioneAnticipay.CreditScore:
                case TipoOperazioneAnticipay.AggiornaAnagrafica:
                    return autorizzatoVisualizzazione;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The description of the service's legal-nature code. No part holds the service's
        /// table of codes, so the code is shown as it comes.
        /// </summary>
        public static string DecodificaNaturaGiuridicaAnticipay(string naturaGiuridica)
        {
            return naturaGiuridica;
        }

        /// <summary>
        /// The colour ("#RRGGBB") of a risk score given as a colour name (lower case); empty for
        /// any other value, which the caller leaves uncoloured.
        /// </summary>
        public static string DecodificaColoreRischioAnticipay(string punteggioRischio)
        {
            switch (punteggioRischio)
            {
                case "verde":
                case "green":
                    return "#00B050";
                case "giallo":
                case "yellow":
                    return "#FFFF00";
                case "arancione":
                case "orange":
                    return "#FFC000";
                case "rosso":
                case "red":
                    return "#FF0000";
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region Varie

        /// <summary>
        /// The JSON property name of a field code of the document rows: the rows are serialized
        /// under the fields' own names, so the code is the name.
        /// </summary>
        public static string GetNomeProprietaFromCodiceCampo(string codiceCampo)
        {
            return codiceCampo;
        }

        /// <summary>
        /// The bill-of-materials link type of an article by its production type: a
        /// semi-finished article is linked as Semilavorato, any other as MateriaPrima.
        /// </summary>
        public static TipoRigaLegameDistintaBase ArticoloProduzioneToLegame(TipoArticoloProduzione tipoArticoloProduzione)
        {
            return tipoArticoloProduzione == TipoArticoloProduzione.Semilavorato
                ? TipoRigaLegameDistintaBase.Semilavorato
                : TipoRigaLegameDistintaBase.MateriaPrima;
        }

        #endregion
    }
}
