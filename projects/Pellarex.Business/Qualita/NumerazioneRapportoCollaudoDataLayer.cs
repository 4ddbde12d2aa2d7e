/*
 * Works out the next number for a test-report document from the numbering-class row for the
 * document's fiscal year and class code. SetProssimoNumero fills a StrutturaDocumento from the
 * report entity and calls CalcolaProssimoNumero. That method builds the query and parameters,
 * reads the matching row, and gets the number in one of two ways: from the stored procedure
 * CalcolaProssimoNumero when the database is to be updated, or as the stored last number plus one.
 * The prefix, the number zero-padded to seven digits and the suffix are then joined, with year
 * tags replaced, and cut to at most 20 characters. The parameter collection from GetParametri is
 * reused and extended for the stored-procedure call.
 */
namespace Pellarex.Qualita
{
    using System;
    using System.Data;
    using System.Text;

    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    using Enum = Pellarex.Enum;

    /// <summary>
    /// Descrizione di riepilogo per NumerazioneRapportoCollaudoDataLayer.
    /// </summary>
    public class NumerazioneRapportoCollaudoDataLayer : DataLayerBase
    {
        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        /// <param name="itemName">
        /// Nome dell'istanza (adapter item).
        /// </param>
        /// ------------------------------------------------------------------------------------
        protected NumerazioneRapportoCollaudoDataLayer(string itemName) : base(itemName)
        {
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Obtiene el siguiente número.
        /// </summary>
        /// <param name="db">Parámetro para ejecución de consulta.</param>
        /// <param name="rapportoCollaudoEntity">Estructura della'entity del rapporto di collaudo.</param>
        /// <returns>Estructura del documento.</returns>
        /// ------------------------------------------------------------------------------------
        public NumerazioneDocumento SetProssimoNumero(DataDB db, RapportoCollaudoEntity rapportoCollaudoEntity)
        {
            // The number is always requested with the generic family and the test-report type; the
            // entity supplies the date, which selects the fiscal year, and the class code, which
            // selects the numbering row.
            var strutturaDocumento = new StrutturaDocumento();
            strutturaDocumento.TipoFamiglia = Enum.TipoFamigliaDocumento.Generico;
            strutturaDocumento.TipoDocumento = Enum.TipologiaDocumento.RapportoCollaudo;
            strutturaDocumento.DataRegistrazione = rapportoCollaudoEntity.DataRapporto;
            strutturaDocumento.CodiceNumerazione = rapportoCollaudoEntity.CodClasse;
            // Passing true takes the stored-procedure branch, so the number is obtained through
            // the database rather than only read from the class row.
            return this.CalcolaProssimoNumero(db, strutturaDocumento, true);
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce il sezionale selezionato in base ai parametri indicati.
        /// </summary>
        /// <param name="db">
        /// Database.
        /// </param>
        /// <param name="strutturaDocumento">
        /// Struttura documento.
        /// </param>
        /// <param name="aggiornaDB">
        /// Aggiorna DB.
        /// </param>
        /// <returns>
        /// Numerazione documento.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        protected virtual NumerazioneDocumento CalcolaProssimoNumero(DataDB db, StrutturaDocumento strutturaDocumento, bool aggiornaDB)
        {
            // Steps must run in this order: the query names @annoEsercizio and @codiceNumerazione,
            // which GetParametri supplies, and the same parameter collection is later extended for
            // the stored procedure.
            string query = GetQuery(strutturaDocumento);
            DataParameters par = GetParametri(db, strutturaDocumento);
            DataTable dt = GetDt(db, par, query);
            // The flag passed here is whether a class row exists for the year and code; when
            // IsValid is false the else branch fills an empty result instead of reading a row.
            NumerazioneDocumento res = new NumerazioneDocumento(dt.Rows.Count > 0);
            if (res.IsValid)
            {
                int numero = 0;
                if (aggiornaDB)
                {
                    // These parameters are added to the collection that already holds the year and
                    // code from GetParametri, so the procedure receives all of them in one call.
                    par.Add(new DataParameter("@TipoDocumento", DataType.Int, strutturaDocumento.TipoDocumento));
                    par.Add(new DataParameter("@TipoFamiglia", DataType.Int, strutturaDocumento.TipoFamiglia));
                    par.Add(new DataParameter("@DataRegistrazione", DataType.Date, strutturaDocumento.DataRegistrazione));
                    par.Add(new DataParameter("@tipoRegistroIva", DataType.Int, Enum.TipoRegistro.Nessuno));
                    // The procedure returns its number through this output parameter, which is
                    // read back right after the call.
                    par.Add(new DataParameter("@RetValue", DataType.Int, 0, StoredProcedureDirection.Output));
                    // Adds the numbering code only when the collection does not report it as
                    // present, since an override of GetParametri may leave it out.
                    if (!par.Contains("codiceNumerazione"))
                    {
                        par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));
                    }

                    db.ExecuteStoredProc("CalcolaProssimoNumero", par);
                    // The output value is cast straight to int, so the procedure must set it to an
                    // integer.
                    numero = (int)par["RetValue"].Value;
                }
                else
                {
                    // Without a database update the number is only computed from the row read
                    // above, so two callers in this branch can get the same number.
                    numero = GetNextNumero(dt, strutturaDocumento);
                }

                // Prefix and suffix come from the same row that decided validity, so they match
                // the year and class that produced the number.
                string prefisso = GetPrefisso(dt, strutturaDocumento);
                string suffisso = GetSuffisso(dt, strutturaDocumento);

                res.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
                res.Prefisso = prefisso;
                res.Suffisso = suffisso;
                res.NumerazioneManuale = false;
                res.UltimoNumero = numero;
                // Example: prefix "RC", number 42 and suffix "/24" give "RC0000042/24".
                res.NumeroCompleto = GetNumeroCompleto(prefisso, suffisso, numero);
            }
            else
            {
                // With no class row for the year and code, every text field is blank and the
                // number is zero, so callers can check IsValid or an empty NumeroCompleto.
                res.UltimoNumero = 0;
                res.NumeroCompleto = string.Empty;
                res.Partita = string.Empty;
                res.Prefisso = string.Empty;
                res.Riferimento = string.Empty;
                res.Suffisso = string.Empty;
                res.UsaSezionaleAutofatturaSpecifico = false;
                res.SezionaleAutofattura = string.Empty;
            }

            return res;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce il numero completo.
        /// </summary>
        /// <param name="prefisso">
        /// Prefisso.
        /// </param>
        /// <param name="suffisso">
        /// Suffisso.
        /// </param>
        /// <param name="ultimoNro">
        /// Ultimo numero.
        /// </param>
        /// <returns>
        /// Numero completo.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private string GetNumeroCompleto(string prefisso, string suffisso, int ultimoNro)
        {
            // The number is padded to seven digits before prefix and suffix are attached, so the
            // padding never counts the prefix or suffix.
            string res = FormattaNrDoc(ultimoNro.ToString());
            res = prefisso + res + suffisso;
            // Only the first 20 characters are kept, so a long prefix and suffix lose characters
            // from the end first; with a 10-character prefix, the 7 digits and a 5-character
            // suffix, the last 2 suffix characters are dropped.
            if (res.Length > 20)
            {
                res = res.Substring(0, 20);
            }

            return res;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Formatta il protocollo in 7 caratteri.
        /// </summary>
        /// <param name="NrDoc">
        /// Numero documento.
        /// </param>
        /// <returns>
        /// Numero doc formattato.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private string FormattaNrDoc(string NrDoc)
        {
            // Starts by keeping the whole string; the loop shortens the kept length at the first
            // character that is not a single digit.
            int nrCaratteriStringa = NrDoc.Length;
            // For a non-negative int every character is a digit, so the loop ends without breaking
            // and the whole string is kept.
            for (int j = 0; j < NrDoc.Length; j++)
            {
                int valore;
                if (!int.TryParse(NrDoc.Substring(j, 1), out valore))
                {
                    nrCaratteriStringa = j - 1;
                    break;
                }
            }

            // PadLeft only adds zeros up to seven characters, so "42" becomes "0000042" while an
            // eight-digit number stays eight characters long.
            return NrDoc.Substring(0, nrCaratteriStringa).PadLeft(7, '0');
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce la query da utilizzare.
        /// </summary>
        /// <param name="strutturaDocumento">
        /// Struttura documento.
        /// </param>
        /// <returns>
        /// Query.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        protected virtual string GetQuery(StrutturaDocumento strutturaDocumento)
        {
            StringBuilder query = new StringBuilder();
            // The row is chosen by fiscal year and class code; only the first row returned is used
            // by the other methods.
            query.Append("SELECT * FROM STDClassiRapportiCollaudo WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
            return query.ToString();
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce i parametri da utilizzare.
        /// </summary>
        /// <param name="db">
        /// Database.
        /// </param>
        /// <param name="strutturaDocumento">
        /// Struttura documento.
        /// </param>
        /// <returns>
        /// Parametri.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        protected virtual DataParameters GetParametri(DataDB db, StrutturaDocumento strutturaDocumento)
        {
            DataParameters par = new DataParameters();
            // The Anno filter gets the code of the fiscal year that contains the registration
            // date, as returned by GetEsercizio, not the calendar year of the date.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(base.AlbeTor, strutturaDocumento.DataRegistrazione);
            par.Add(new DataParameter("@annoEsercizio", DataType.Int, esercizio.CodiceEsercizio));
            par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));

            return par;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce una DataTable contenente il risultato della query su DB.
        /// </summary>
        /// <param name="db">
        /// Database.
        /// </param>
        /// <param name="par">
        /// Parametri.
        /// </param>
        /// <param name="query">
        /// Query.
        /// </param>
        /// <returns>
        /// DataTable con risultato della query.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private DataTable GetDt(DataDB db, DataParameters par, string query)
        {
            // A new table is filled on each call, so the result holds only rows for the current
            // year and code.
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, query, par);
            return dt;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce il prossimo numero risultante dalla query. 
        /// Indice calcolato come ultimo numero utilizzato nella stringa, più 1.
        /// </summary>
        /// <param name="dt">
        /// DataTable.
        /// </param>
        /// <param name="strutturaDocumento">
        /// Struttura documento.
        /// </param>
        /// <returns>
        /// Numero.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private int GetNextNumero(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            // Starts at zero so an empty table gives 0; CalcolaProssimoNumero calls this only
            // after it has found a row.
            int res = 0;

            if (dt.Rows.Count > 0)
            {
                // Example: a stored UltimoNumero of 41 gives 42 as the next number.
                res = DataTableHelper.GetField<int>(dt.Rows[0], "UltimoNumero") + 1;
            }

            return res;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Controlla se è stato indicato il tag {AAAA}, oppure {AA}, in tal caso inserisce l'anno.
        /// </summary>
        /// <param name="stringa">
        /// Stringa.
        /// </param>
        /// <param name="dataRegistrazione">
        /// Data registrazione.
        /// </param>
        /// <returns>
        /// Stringa corretta.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private string CheckTagAnno(string stringa, DateTime dataRegistrazione)
        {
            // A text that is only the tag, ignoring case and surrounding spaces, is replaced
            // outright, so "{AAAA}" with a date in 2024 gives "2024".
            if (stringa.ToUpper().Trim() == "{AAAA}")
            {
                return dataRegistrazione.Year.ToString();
            }
            else if (stringa.ToUpper().Trim() == "{AA}")
            {
                // Substring(2) keeps the last two digits of a four-digit year, so 2024 gives "24".
                return dataRegistrazione.Year.ToString().Substring(2);
            }
            else if (stringa.ToUpper().Trim().Contains("{AAAA}"))
            {
                // For a tag inside longer text, the braces are removed first and the bare letters
                // are then replaced, so "RC{AAAA}" with a date in 2024 gives "RC2024".
                stringa = UtilityGestionale.RemoveBraces(stringa);
                stringa = stringa.Replace("AAAA", dataRegistrazione.Year.ToString());
                return stringa;
            }
            else if (stringa.ToUpper().Trim().Contains("{AA}"))
            {
                stringa = UtilityGestionale.RemoveBraces(stringa);
                // Replace changes every "AA" left in the text, not only the one that came from the
                // tag.
                stringa = stringa.Replace("AA", dataRegistrazione.Year.ToString().Substring(2));
                return stringa;
            }

            // Text without a year tag is returned unchanged.
            return stringa;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce il prefisso.
        /// </summary>
        /// <param name="dt">
        /// DataTable.
        /// </param>
        /// <param name="strutturaDocumento">
        /// Struttura documento.
        /// </param>
        /// <returns>
        /// Prefisso.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private string GetPrefisso(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            // Reads the first row without checking the row count; this relies on
            // CalcolaProssimoNumero calling it only when a row was found.
            string res = DataTableHelper.GetField<string>(dt.Rows[0], "Prefisso");
            res = CheckTagAnno(res, strutturaDocumento.DataRegistrazione);
            return res;
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce il Suffisso.
        /// </summary>
        /// <param name="dt">
        /// DataTable.
        /// </param>
        /// <param name="strutturaDocumento">
        /// Struttura documento.
        /// </param>
        /// <returns>
        /// Suffisso.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        private string GetSuffisso(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            // Starts empty, so the suffix stays empty when no row exists or the document type is
            // one of those excluded below.
            string res = string.Empty;
            // The listed invoice, fee-note and legal-expense types never get a suffix; the
            // test-report type set by SetProssimoNumero is not among them, so its suffix is read
            // from the row.
            if (dt.Rows.Count > 0 &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.FatturaPerAutofattura &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.FatturaPerAutofatturaANumerazionePerRegistro &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.Parcella &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.ParcellaPassivaPerSaldoSRL &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.ParcellaPassivaPerSRL &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.ParcellaPerAutofattura &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.ParcellaPerAutofatturaANumerazionePerRegistro &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.AnticipoSpeseLegali &&
                strutturaDocumento.TipoDocumento != Enum.TipologiaDocumento.AnticipoSpeseLegaliInteressiLegali)
            {
                res = DataTableHelper.GetField<string>(dt.Rows[0], "Suffisso");
                // The suffix gets the same year-tag replacement as the prefix, using the
                // registration date.
                res = CheckTagAnno(res, strutturaDocumento.DataRegistrazione);
            }

            return res;
        }
    }
}
