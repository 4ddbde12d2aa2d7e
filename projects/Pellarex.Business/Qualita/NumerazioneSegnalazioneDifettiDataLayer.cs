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
    /// Descrizione di riepilogo per NumerazioneSegnalazioneDifettiDataLayer.
    /// </summary>
    public class NumerazioneSegnalazioneDifettiDataLayer : DataLayerBase
    {
        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        /// <param name="itemName">
        /// Nome dell'istanza (adapter item).
        /// </param>
        /// ------------------------------------------------------------------------------------
        protected NumerazioneSegnalazioneDifettiDataLayer(string itemName) : base(itemName)
        {
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Restituisce il sezionale selezionato in base ai parametri indicati.
        /// </summary>
        /// <param name="dataRegistrazione">
        /// Data Registrazione.
        /// </param>
        /// <param name="codiceNumerazione">
        /// Codice Numerazione.
        /// </param>
        /// <param name="mantieniProtocollo">
        /// Bool manteinro protocollo.
        /// </param>
        /// <returns>
        /// Entity della numerazione.
        /// </returns>
        /// ------------------------------------------------------------------------------------
        public NumerazioneDocumento GetNumerazioneDocumento(DateTime dataRegistrazione, string codiceNumerazione, bool mantieniProtocollo)
        {
            // Builds the numbering key for a defect and non-conformity report: generic family, a
            // fixed document type, the date that selects the fiscal year, and the numbering class
            // code.
            StrutturaDocumento strutturaDocumento = new StrutturaDocumento();
            strutturaDocumento.TipoFamiglia = Enum.TipoFamigliaDocumento.Generico;
            strutturaDocumento.TipoDocumento = Enum.TipologiaDocumento.SegnalazioneDifetti;
            strutturaDocumento.DataRegistrazione = dataRegistrazione;
            strutturaDocumento.CodiceNumerazione = codiceNumerazione;
            DataDB db = DataDBFactory.DBCreate();
            // Passing false makes this a preview: the number is read from the class row and
            // nothing is written. Two previews in a row return the same number, and the number
            // reserved later can be higher if another save runs in between.
            return CalcolaProssimoNumero(db, strutturaDocumento, false);
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Obtiene el siguiente número.
        /// </summary>
        /// <param name="db">Parámetro para ejecución de consulta.</param>
        /// <param name="segnalazioneDifettiNonConformitaEntity">Estructura della'entity della segnalazione difetti.</param>
        /// <returns>Estructura del documento.</returns>
        /// ------------------------------------------------------------------------------------
        public NumerazioneDocumento SetProssimoNumero(DataDB db, SegnalazioneDifettiNonConformitaEntity segnalazioneDifettiNonConformitaEntity)
        {
            var strutturaDocumento = new StrutturaDocumento();
            strutturaDocumento.TipoFamiglia = Enum.TipoFamigliaDocumento.Generico;
            strutturaDocumento.TipoDocumento = Enum.TipologiaDocumento.SegnalazioneDifetti;
            // The report date decides which fiscal year's class row supplies the counter, so a
            // report dated in a new fiscal year uses that year's row.
            strutturaDocumento.DataRegistrazione = segnalazioneDifettiNonConformitaEntity.DataSegnalazione;
            strutturaDocumento.CodiceNumerazione = segnalazioneDifettiNonConformitaEntity.CodClasse;
            // Passing true takes the number from the stored procedure instead of from the row read
            // here. Call it only from the save that stores the report.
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
            // The select has to find the class row for the fiscal year and code. If it does not,
            // the result is invalid and every field is empty.
            string query = GetQuery(strutturaDocumento);
            DataParameters par = GetParametri(db, strutturaDocumento);
            DataTable dt = GetDt(db, par, query);
            // IsValid is true exactly when at least one class row was found. The later reads of
            // Rows[0] rely on this check.
            NumerazioneDocumento res = new NumerazioneDocumento(dt.Rows.Count > 0);
            if (res.IsValid)
            {
                int numero = 0;
                if (aggiornaDB)
                {
                    // This reuses the parameter set from the select, so @annoEsercizio and
                    // @codiceNumerazione are already in it. Only the extra inputs for the stored
                    // procedure are added here.
                    par.Add(new DataParameter("@TipoDocumento", DataType.Int, strutturaDocumento.TipoDocumento));
                    par.Add(new DataParameter("@TipoFamiglia", DataType.Int, strutturaDocumento.TipoFamiglia));
                    par.Add(new DataParameter("@DataRegistrazione", DataType.Date, strutturaDocumento.DataRegistrazione));
                    par.Add(new DataParameter("@tipoRegistroIva", DataType.Int, Enum.TipoRegistro.Nessuno));
                    // Output parameter that receives the number assigned by the stored procedure.
                    par.Add(new DataParameter("@RetValue", DataType.Int, 0, StoredProcedureDirection.Output));
                    // Keeps the class code from being added a second time when it is already in
                    // the set.
                    if (!par.Contains("codiceNumerazione"))
                    {
                        par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));
                    }

                    db.ExecuteStoredProc("CalcolaProssimoNumero", par);
                    // The number comes from the procedure, not from UltimoNumero in the row read
                    // above.
                    numero = (int)par["RetValue"].Value;
                }
                else
                {
                    // Preview path: the last used number in the row plus one, with no write.
                    numero = GetNextNumero(dt, strutturaDocumento);
                }

                // On both paths the prefix and suffix come from the row read at the start, with
                // year tags replaced by the year of the date.
                string prefisso = GetPrefisso(dt, strutturaDocumento);
                string suffisso = GetSuffisso(dt, strutturaDocumento);

                res.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
                res.Prefisso = prefisso;
                res.Suffisso = suffisso;
                res.NumerazioneManuale = false;
                res.UltimoNumero = numero;
                // Example: prefix "NC", number 42 and an empty suffix give "NC0000042".
                res.NumeroCompleto = GetNumeroCompleto(prefisso, suffisso, numero);
            }
            else
            {
                // No class row was found for this year and code. Every text field is set to empty
                // rather than left null, so callers can concatenate without checks.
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
            // The number is zero-padded to at least 7 digits. Longer numbers are kept whole.
            string res = FormattaNrDoc(ultimoNro.ToString());
            res = prefisso + res + suffisso;
            // The result is capped at 20 characters and cut from the right, so the suffix is
            // shortened first. Example: an 8-character prefix, 7 digits and an 8-character suffix
            // make 23 characters, and the last 3 of the suffix are dropped.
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
            int nrCaratteriStringa = NrDoc.Length;
            // Every character of a non-negative number is a digit, so the whole string is kept. 42
            // becomes "0000042", and 12345678 stays "12345678".
            for (int j = 0; j < NrDoc.Length; j++)
            {
                int valore;
                if (!int.TryParse(NrDoc.Substring(j, 1), out valore))
                {
                    nrCaratteriStringa = j - 1;
                    break;
                }
            }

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
            // Callers use only the first row, so one row is expected per fiscal year and class
            // code.
            query.Append("SELECT * FROM QLTClassiSegnalazioneDifettiNonConformita WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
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
            // The year parameter is the fiscal year code resolved from the date, not the calendar
            // year of the date.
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
            int res = 0;

            // Returns 0 when there is no row, though CalcolaProssimoNumero calls this only after
            // finding one. Example: UltimoNumero 41 gives 42.
            if (dt.Rows.Count > 0)
            {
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
            // The match ignores case and surrounding blanks, so " {aaaa} " is replaced as a whole
            // by "2024".
            if (stringa.ToUpper().Trim() == "{AAAA}")
            {
                return dataRegistrazione.Year.ToString();
            }
            else if (stringa.ToUpper().Trim() == "{AA}")
            {
                // Two-digit year: 2024 becomes "24".
                return dataRegistrazione.Year.ToString().Substring(2);
            }
            else if (stringa.ToUpper().Trim().Contains("{AAAA}"))
            {
                // The tag is inside longer text. Braces are removed and the letters are replaced
                // by the year, keeping the rest of the text.
                stringa = UtilityGestionale.RemoveBraces(stringa);
                stringa = stringa.Replace("AAAA", dataRegistrazione.Year.ToString());
                return stringa;
            }
            else if (stringa.ToUpper().Trim().Contains("{AA}"))
            {
                stringa = UtilityGestionale.RemoveBraces(stringa);
                stringa = stringa.Replace("AA", dataRegistrazione.Year.ToString().Substring(2));
                return stringa;
            }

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
            // Reads Rows[0] without checking the count. Callers must make sure a row exists, as
            // CalcolaProssimoNumero does through IsValid.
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
            string res = string.Empty;
            // The document type set in this class is not among the excluded ones, so here the
            // suffix is read from the row whenever a row exists.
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
                res = CheckTagAnno(res, strutturaDocumento.DataRegistrazione);
            }

            return res;
        }
    }
}
