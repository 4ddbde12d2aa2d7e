/*
 * Builds refund document numbers from the TRANumerazioneRimborsi row for the registration year.
 * GetNumerazioneDocumento previews the next number, while SetProssimoNumero gets it from the
 * TRSCalcolaProssimoNumeroRimborsi stored procedure on the caller's DataDB; both go through
 * CalcolaProssimoNumero. CalcolaNumerazione describes a number the caller already holds instead of
 * producing a new one. Every path reads the row through the overridable GetQuery and GetParametri,
 * and a prefix or suffix that is a year tag is replaced with the registration year.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Tabelle
{
    public class NumerazioneRimborsiDataLayer : DataLayerBase
    {
        protected NumerazioneRimborsiDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Returns true when TRAGiacenzeTrasportiTeste has at least one row registered in the given
        /// year; TOP 1 keeps the read to a single row.
        /// </summary>
        public bool NumerazioneGiacenzaUtilizzata(int anno)
        {
            DataTable dt = new DataTable();
            DataParameters par = new DataParameters();
            StringBuilder strSQL = new StringBuilder();

            strSQL.Clear();
            strSQL.Append("SELECT TOP 1 IdGiacenza ");
            strSQL.Append("FROM ");
            strSQL.Append("TRAGiacenzeTrasportiTeste ");
            strSQL.Append("WHERE YEAR(DataRegistrazione) = @Anno ");

            par.Add(new DataParameter("@Anno", DataType.Int, anno));

            DataDBFactory.DBCreate().ExecuteRead(dt, strSQL.ToString(), par);

            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Preview only: opens its own connection from DataDBFactory and passes aggiornaDB false,
        /// so the result is the stored UltimoNumero plus one and no stored procedure runs.
        /// TipoFamiglia Nessuno has no effect here because GetQuery and GetParametri read only the
        /// year.
        /// </summary>
        public NumerazioneDocumento GetNumerazioneDocumento(DateTime dataRegistrazione, string numeroDocumento)
        {
            var sd = new StrutturaDocumento();
            sd.TipoFamiglia = TipoFamigliaDocumento.Nessuno;
            sd.DataRegistrazione = dataRegistrazione;
            sd.NumeroDocumento = numeroDocumento;

            var db = DataDBFactory.DBCreate();
            return CalcolaProssimoNumero(db, sd, false);
        }

        /// <summary>
        /// Takes the caller's DataDB so the stored procedure runs on the connection supplied rather
        /// than on a new one.
        /// </summary>
        public NumerazioneDocumento SetProssimoNumero(DataDB db, DateTime dataNumerazione, string numeroDocumento)
        {
            var sd = new StrutturaDocumento();
            sd.TipoFamiglia = TipoFamigliaDocumento.Nessuno;
            sd.DataRegistrazione = dataNumerazione;
            sd.NumeroDocumento = numeroDocumento;

            return CalcolaProssimoNumero(db, sd, true);
        }

        /// <summary>
        /// Describes an existing number rather than producing one: NumeroCompleto is the caller's
        /// NumeroDocumento as given, no stored procedure runs, and IsValid depends only on whether
        /// a numbering row exists for the year.
        /// </summary>
        public NumerazioneDocumento CalcolaNumerazione(DataDB db, StrutturaDocumento strutturaDocumento)
        {
            var query = GetQuery(strutturaDocumento);
            var par = GetParametri(db, strutturaDocumento);

            DataTable dt = GetDt(db, par, query);
            var out_numDoc = new NumerazioneDocumento(dt.Rows.Count > 0);

            if (out_numDoc.IsValid)
            {
                out_numDoc.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
                out_numDoc.Prefisso = GetPrefisso(dt, strutturaDocumento);
                out_numDoc.Suffisso = GetSuffisso(dt, strutturaDocumento);
                out_numDoc.NumerazioneManuale = dt.Rows[0].GetField<bool>("NumerazioneManuale");
                out_numDoc.NumeroCompleto = strutturaDocumento.NumeroDocumento;

                // GetUltimoNumero is called only after NumeroCompleto, prefix and suffix are
                // filled in, and only when the caller asks for it and the row is not manual;
                // otherwise the caller's Protocollo is kept.
                if (strutturaDocumento.ProtocolloDaNumeroDocumento && !out_numDoc.NumerazioneManuale)
                    out_numDoc.UltimoNumero = out_numDoc.GetUltimoNumero();
                else
                    out_numDoc.UltimoNumero = strutturaDocumento.Protocollo;

                out_numDoc.Riferimento = string.Empty;
                out_numDoc.Partita = string.Empty;
                out_numDoc.SezionaleAutofattura = string.Empty;
            }
            else
            {
                // With no row for the year every text field is blanked and the number is zero;
                // CodiceNumerazione and SezionaleAutofattura are not assigned here.
                out_numDoc.Prefisso = string.Empty;
                out_numDoc.Suffisso = string.Empty;
                out_numDoc.NumerazioneManuale = false;
                out_numDoc.UltimoNumero = 0;
                out_numDoc.NumeroCompleto = string.Empty;
                out_numDoc.Riferimento = string.Empty;
                out_numDoc.Partita = string.Empty;
            }

            return out_numDoc;
        }

        public NumerazioneDocumento CalcolaProssimoNumero(DataDB db, StrutturaDocumento strutturaDocumento, bool aggiornaDB)
        {
            var query = GetQuery(strutturaDocumento);
            var par = GetParametri(db, strutturaDocumento);

            DataTable dt = GetDt(db, par, query);
            var out_numDoc = new NumerazioneDocumento(dt.Rows.Count > 0);

            if (out_numDoc.IsValid)
            {
                int UltNr;

                if (aggiornaDB)
                {
                    par.Add(new DataParameter("@DataRegistrazione", DataType.Date, strutturaDocumento.DataRegistrazione));
                    par.Add(new DataParameter("@RetValue", DataType.Int, 0, StoredProcedureDirection.Output));

                    db.ExecuteStoredProc("TRSCalcolaProssimoNumeroRimborsi", par);

                    UltNr = (int)par["RetValue"].Value;
                }
                else
                {
                    UltNr = GetNextNumero(dt, strutturaDocumento);
                }

                var prefisso = GetPrefisso(dt, strutturaDocumento);
                var suffisso = GetSuffisso(dt, strutturaDocumento);

                out_numDoc.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
                out_numDoc.Prefisso = prefisso;
                out_numDoc.Suffisso = suffisso;

                // NumerazioneManuale is fixed to false here, so NumeroCompleto is always built
                // from prefix, padded number and suffix, and the row's NumerazioneManuale column
                // is not read in this path.
                var numerazioneManuale = false;
                out_numDoc.NumerazioneManuale = numerazioneManuale;
                out_numDoc.UltimoNumero = UltNr;

                if (numerazioneManuale)
                    out_numDoc.NumeroCompleto = strutturaDocumento.NumeroDocumento;
                else
                    out_numDoc.NumeroCompleto = GetNumeroCompleto(prefisso, suffisso, UltNr);
            }
            else
            {
                out_numDoc.UltimoNumero = 0;
                out_numDoc.NumeroCompleto = string.Empty;
                out_numDoc.Partita = string.Empty;
                out_numDoc.Prefisso = string.Empty;
                out_numDoc.Riferimento = string.Empty;
                out_numDoc.Suffisso = string.Empty;
                out_numDoc.UsaSezionaleAutofatturaSpecifico = false;
                out_numDoc.SezionaleAutofattura = string.Empty;
            }

            return out_numDoc;
        }

        private DataTable GetDt(DataDB db, DataParameters par, string query)
        {
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, query, par);
            return dt;
        }

        private string GetPrefisso(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            if (dt.Rows.Count > 0)
                return CheckTagAnno(dt.Rows[0].GetField<string>("Prefisso"), strutturaDocumento.DataRegistrazione);
            return string.Empty;
        }

        private string GetSuffisso(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            if (dt.Rows.Count > 0)
                return CheckTagAnno(dt.Rows[0].GetField<string>("Suffisso"), strutturaDocumento.DataRegistrazione);
            return string.Empty;
        }

        /// <summary>
        /// A prefix or suffix that is exactly {AAAA} or {AA}, ignoring case and surrounding spaces,
        /// becomes the four- or two-digit registration year; for example {aa} with a date in 2031
        /// gives 31. Any other text, including text that only contains a tag, is returned
        /// unchanged.
        /// </summary>
        private string CheckTagAnno(string stringa, DateTime dataRegistrazione)
        {
            if (stringa.ToUpper().Trim() == "{AAAA}")
                return dataRegistrazione.Year.ToString();
            else if (stringa.ToUpper().Trim() == "{AA}")
                return dataRegistrazione.Year.ToString().Substring(2);

            return stringa;
        }

        /// <summary>
        /// The next progressive is the stored UltimoNumero plus one, for example 41 becomes 42;
        /// nothing is written back.
        /// </summary>
        private int GetNextNumero(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            if (dt.Rows.Count > 0)
                return dt.Rows[0].GetField<int>("UltimoNumero") + 1;
            return 0;
        }

        /// <summary>
        /// The number is zero-padded to seven characters before the prefix and suffix are added,
        /// and the whole string is cut to its first 20 characters, so a long suffix loses its tail
        /// first. Example: prefix R, number 42 and suffix /31 give R0000042/31.
        /// </summary>
        private string GetNumeroCompleto(string prefisso, string suffisso, int ultimoNro)
        {
            var numeroCompletoDocumento = FormattaNrDoc(ultimoNro.ToString());
            numeroCompletoDocumento = prefisso + numeroCompletoDocumento + suffisso;

            if (numeroCompletoDocumento.Length > 20)
                numeroCompletoDocumento = numeroCompletoDocumento.Substring(0, 20);

            return numeroCompletoDocumento;
        }

        private string FormattaNrDoc(string NrDoc)
        {
            // Prende solo i caratteri iniziali numerici e li trasforma in numero
            int posiz = NrDoc.Length;
            // For an all-digit input the loop never breaks, so the whole string is kept and
            // padded; seven or more digits are left unpadded.
            for (int fi = 0; fi < NrDoc.Length; fi++)
            {
                int cif = 0;
                if (!int.TryParse(NrDoc.Substring(fi, 1), out cif))
                {
                    posiz = fi - 1;
                    break;
                }
            }
            return NrDoc.Substring(0, posiz).PadLeft(7, '0');
        }

        /// <summary>
        /// Virtual together with GetQuery, so an override must keep both in step: the query's
        /// parameter names are filled from this set, and CalcolaProssimoNumero adds its stored
        /// procedure parameters to the same object.
        /// </summary>
        protected virtual DataParameters GetParametri(DataDB db, StrutturaDocumento strutturaDocumento)
        {
            var par = new DataParameters();

            par.Add(new DataParameter("@annoEsercizio", DataType.Int, strutturaDocumento.DataRegistrazione.Year));
            return par;
        }


        protected virtual string GetQuery(StrutturaDocumento strutturaDocumento)
        {
            StringBuilder strSQL = new StringBuilder();

            // The table is keyed by year only; the first returned row supplies Prefisso, Suffisso,
            // UltimoNumero and NumerazioneManuale.
            strSQL.Append("SELECT * FROM TRANumerazioneRimborsi WHERE Anno = @annoEsercizio ");
            return strSQL.ToString();
        } 
    }
}
