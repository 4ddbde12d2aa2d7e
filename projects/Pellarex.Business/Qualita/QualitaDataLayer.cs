/*
 * Works out quality-control declarations, inspection report numbers and inspection sampling, all
 * against the database through the DataDB passed in or one made by DataDBFactory. The declaration
 * methods share state held in the public properties: callers fill the caller ids, module and row
 * lists and the header and row entities, then call CancellaStatoDichiarazione to remove stored
 * declarations and SalvaStatoDichiarazione to insert the new ones under one freshly computed
 * IdDichiarazione. SetProssimoNumero builds a document structure and hands it to
 * CalcolaProssimoNumero, which reads the numbering class row, gets the counter and assembles
 * prefix, zero-padded number and suffix. The other methods read stock movement details, set sample
 * counts on them and decide from the product's inspection class and work phase whether an
 * inspection report is generated.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Produzione;

#endregion

namespace Pellarex.Qualita
{
    #region QualitaDataLayer
    /// <summary />
    public class QualitaDataLayer : DataLayerBase
    {
        #region Ctor
        /// <summary>
        /// Protected, so only derived classes build it; it creates the module list and the three
        /// entity lists empty, so their Count and foreach calls work before any caller assigns
        /// them.
        /// </summary>
        protected QualitaDataLayer(string itemName)
            : base(itemName)
        {
            IdModuloFornituraList = new List<int>();
            TesteDichiarazione = new List<TestaDichiarazione>();
            RigheDichiarazioneFornitura = new List<RigaDichiarazione>();
            RigheDichiarazioneCampione = new List<RigaDichiarazione>();
        }


        #endregion

        /// <summary>
        /// Together with TipoChiamante, selects which stored declaration headers
        /// CancellaStatoDichiarazionePrivate reads and deletes.
        /// </summary>
        public int IdChiamante { get; set; }
        public Pellarex.Enum.TipoChiamanteDichiarazione TipoChiamante { get; set; }
        /// <summary>
        /// Each module id here is paired with every caller row id when deleting; an empty list
        /// makes deletion run once per row with module 0.
        /// </summary>
        public List<int> IdModuloFornituraList { get; set; }
        public List<int> IdRigaChiamanteList { get; set; }
        /// <summary>
        /// Module id used in the IdModulo filter when deleting rows found in
        /// RigheDichiarazioneCampione.
        /// </summary>
        public int IdModuloCampione { get; set; }
        public List<TestaDichiarazione> TesteDichiarazione { get; set; }
        /// <summary>
        /// The supply and sample row lists are both saved to QLTDichiarazioneRighe; in the Modified
        /// delete, a row id found in either list decides which module filter is applied.
        /// </summary>
        public List<RigaDichiarazione> RigheDichiarazioneFornitura { get; set; }
        public List<RigaDichiarazione> RigheDichiarazioneCampione { get; set; }

        /// <summary>
        /// Metodo che cancella lo stato della dichiarazione
        /// </summary>
        /// <param name="db"></param>
        /// <param name="entityState"></param>
        public void CancellaStatoDichiarazione(DataDB db, CardEntityState entityState)
        {
            // Calls the private delete once for each (module, caller row) pair; for example 2
            // modules and 3 rows give 6 calls, each re-reading the declaration ids for the caller.
            if (IdModuloFornituraList.Count > 0)
            {
                foreach (int idModuloFornitura in IdModuloFornituraList)
                {
                    foreach (int idRigaChiamante in IdRigaChiamanteList)
                    {
                        CancellaStatoDichiarazionePrivate(db, entityState, idModuloFornitura, idRigaChiamante);
                    }
                }
            }
            else
            {
                // With no supply modules the module argument is 0, which only matters in the
                // Modified branch when a supply row matches the caller row.
                foreach (int idRigaChiamante in IdRigaChiamanteList)
                {
                    CancellaStatoDichiarazionePrivate(db, entityState, 0, idRigaChiamante);
                }
            }
        }

        /// <summary>
        /// Reads every distinct declaration id stored for the current caller type and id, then
        /// deletes per id according to entityState; states other than Modified and Deleted delete
        /// nothing.
        /// </summary>
        private void CancellaStatoDichiarazionePrivate(DataDB db, CardEntityState entityState, int idModuloFornitura, int idRigaChiamante)
        {
            DataParameters par = new DataParameters
            {
                  new DataParameter("TipoChiamante", DataType.Int, TipoChiamante)
                , new DataParameter("IdChiamante", DataType.Int, IdChiamante)
            };

            // The select does not filter by module or caller row, so the per-module and per-row
            // narrowing happens only in the Modified deletes.
            string query = "SELECT DISTINCT IdDichiarazione FROM QLTDichiarazioneTesta WHERE TipoChiamante = @TipoChiamante AND IdChiamante = @IdChiamante";
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, query, par);

            int idDic = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                idDic = dt.Rows[i].GetField<int>("IdDichiarazione");
                // A fresh parameter set per declaration id, so IdRigaChiamante and IdModulo added
                // in one iteration do not carry over to the next.
                DataParameters parCanc = new DataParameters
                {
                    new DataParameter("IdDichiarazione", DataType.Int, idDic)
                };

                string cancellaTestaDic = "DELETE QLTDichiarazioneTesta WHERE IdDichiarazione = @IdDichiarazione ";
                string cancellaRigaDic = "DELETE QLTDichiarazioneRighe WHERE IdDichiarazione = @IdDichiarazione ";
                switch (entityState)
                {
                    // Modified deletes only the header and rows of this caller row, and only for
                    // the kinds (supply, sample) that the in-memory lists still hold for that row,
                    // each filtered by its own module.
                    case CardEntityState.Modified:
                        // cancello le righe e le testate di DB
                        {
                            bool haveFornitura = RigheDichiarazioneFornitura.Any(a => a.IdRigaChiamante == idRigaChiamante);
                            bool haveCampione = RigheDichiarazioneCampione.Any(a => a.IdRigaChiamante == idRigaChiamante);
                            // IdRigaChiamante is added once and shared by both the supply and
                            // sample deletes that follow.
                            parCanc.Add(new DataParameter("IdRigaChiamante", DataType.Int, idRigaChiamante));
                            if (haveFornitura)
                            {                                
                                string cancellaTestaDicFornitura = cancellaTestaDic;
                                string cancellaRigaDicFornitura = cancellaRigaDic;
                                // The supply delete uses the module id passed in from the outer
                                // loop.
                                parCanc.Add(new DataParameter("IdModulo", DataType.Int, idModuloFornitura));
                                cancellaTestaDicFornitura += " AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
                                cancellaRigaDicFornitura += " AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
                                db.ExecuteCommand(cancellaTestaDicFornitura, parCanc);
                                db.ExecuteCommand(cancellaRigaDicFornitura, parCanc);
                            }
                            if (haveCampione)
                            {
                                string cancellaTestaDicCampione = cancellaTestaDic;
                                string cancellaRigaDicCampione = cancellaRigaDic;
                                // IdModulo may already exist from the supply branch; adding it
                                // twice would duplicate the parameter, so its value is overwritten
                                // with the sample module instead.
                                if (!haveFornitura) { parCanc.Add(new DataParameter("IdModulo", DataType.Int, IdModuloCampione)); }
                                else { parCanc.FindByName("IdModulo").Value = IdModuloCampione; }
                                cancellaTestaDicCampione += " AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
                                cancellaRigaDicCampione += " AND IdRigaChiamante = @IdRigaChiamante AND IdModulo = @IdModulo";
                                db.ExecuteCommand(cancellaTestaDicCampione, parCanc);
                                db.ExecuteCommand(cancellaRigaDicCampione, parCanc);
                            }
                        }
                        // continue inside the switch moves the enclosing for loop to the next
                        // declaration id.
                        continue;

                    // Deleted removes the header and all rows of the declaration with no row or
                    // module filter, so repeated calls for other module/row pairs find nothing
                    // more to delete.
                    case CardEntityState.Deleted:
                        // cancello tute le righe e le testate di DB
                        {
                            db.ExecuteCommand(cancellaTestaDic, parCanc);
                            db.ExecuteCommand(cancellaRigaDic, parCanc);
                        }
                        continue;
                }
            }
        }

        /// <summary>
        /// Salvataggio evento di controllo
        /// </summary>
        /// <param name="db"></param>
        public void SalvaStatoDichiarazione(DataDB db)
        {
            // The id is computed once before the loops, so every header and row that still has
            // IdDichiarazione 0 gets the same id; entities that already carry an id keep it.
            int idDichiarazione = GetNewIdDichiarazione(db);

            //Testa Dichiarazione
            foreach (TestaDichiarazione testaDic in TesteDichiarazione)
            {
                // Marking each header Added makes ExecuteUpdate treat it as a new record, whatever
                // state it had before.
                testaDic.State = EntityState.Added;
                if (testaDic.IdDichiarazione == 0)
                    testaDic.IdDichiarazione = idDichiarazione;
            }
            // Headers are written first, before the rows that carry the same declaration id.
            db.ExecuteUpdate(TesteDichiarazione, "SELECT * FROM QLTDichiarazioneTesta");

            //Riga Dichiarazione Fornitura
            if (RigheDichiarazioneFornitura.Count() > 0)
            {
                // Supply rows follow the same rule as headers: forced to Added and given the
                // shared id only when theirs is 0.
                foreach (RigaDichiarazione rigaDicFornitura in RigheDichiarazioneFornitura)
                {
                    rigaDicFornitura.State = EntityState.Added;
                    if (rigaDicFornitura.IdDichiarazione == 0)
                        rigaDicFornitura.IdDichiarazione = idDichiarazione;
                }
                db.ExecuteUpdate(RigheDichiarazioneFornitura, "SELECT * FROM QLTDichiarazioneRighe");
            }

            //Riga Dichiarazione Campione
            if (RigheDichiarazioneCampione.Count() > 0)
            {
                foreach (RigaDichiarazione rigaCampione in RigheDichiarazioneCampione)
                {
                    rigaCampione.State = EntityState.Added;
                    if (rigaCampione.IdDichiarazione == 0)
                        rigaCampione.IdDichiarazione = idDichiarazione;
                }
                // Sample rows go to the same rows table as supply rows; an empty list skips the
                // write.
                db.ExecuteUpdate(RigheDichiarazioneCampione, "SELECT * FROM QLTDichiarazioneRighe");
            }
        }

        /// <summary>
        /// Metodo che ridetermina la numerazione del rapporto in maniera transazionale
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public NumerazioneDocumento SetProssimoNumero(DataDB db, RapportoCollaudoEntity rapportoCollaudoEntity)
        {
            #region Parametri

            // The structure fixes family CicloAttivo and type RapportoCollaudo, takes the
            // registration date from the report date and uses the report's class code as the
            // numbering code.
            StrutturaDocumento strutturaDocumento = new StrutturaDocumento();
            strutturaDocumento.TipoFamiglia = Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo;
            strutturaDocumento.TipoDocumento = Pellarex.Enum.TipologiaDocumento.RapportoCollaudo;
            strutturaDocumento.DataRegistrazione = rapportoCollaudoEntity.DataRapporto;
            strutturaDocumento.CodiceNumerazione = rapportoCollaudoEntity.CodClasse;

            #endregion
            // Passing true makes CalcolaProssimoNumero update the counter in the database through
            // the stored procedure instead of only reading the next number.
            return CalcolaProssimoNumero(db, strutturaDocumento, true);
        }

        /// <summary>
        /// Metodo che calcola la proossima numerazione del rapporto.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strutturaDocumento"></param>
        /// <param name="aggiornaDB">true = aggiorna immediatamente il contatore in DB - false: restituisce solo il valore del prossimo numero</param>
        /// <returns></returns>
        protected virtual NumerazioneDocumento CalcolaProssimoNumero(DataDB db, StrutturaDocumento strutturaDocumento, bool aggiornaDB)
        {
            // Reads the numbering class row matching the fiscal year code and the numbering code;
            // whether any row comes back decides the result's IsValid.
            string query = GetQuery(strutturaDocumento);
            // parametri codice di numerazione  anno
            DataParameters par = GetParametri(db, strutturaDocumento);

            DataTable dt = GetDt(db, par, query);

            NumerazioneDocumento nd = new NumerazioneDocumento(dt.Rows.Count > 0);

            if (nd.IsValid)
            {
                int ultimoNro = 0;
                // With aggiornaDB the stored procedure CalcolaProssimoNumero produces the number
                // and returns it in the InputOutput RetValue parameter; without it the number is
                // the row's UltimoNumero plus one and nothing is written.
                if (aggiornaDB)
                {
                    par.Add(new DataParameter("@TipoDocumento", DataType.Int, strutturaDocumento.TipoDocumento));
                    par.Add(new DataParameter("@TipoFamiglia", DataType.Int, strutturaDocumento.TipoFamiglia));
                    par.Add(new DataParameter("@DataRegistrazione", DataType.Date, strutturaDocumento.DataRegistrazione));
                    par.Add(new DataParameter("@RetValue", DataType.Int, 0, StoredProcedureDirection.InputOutput));
                    // The numbering code is added only when Contains reports it missing, since
                    // GetParametri has already put one in the set.
                    if (!par.Contains("codiceNumerazione"))
                    {
                        par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));
                    }
                    db.ExecuteStoredProc("CalcolaProssimoNumero", par);
                    ultimoNro = (int)par["RetValue"].Value;
                }
                else
                {
                    ultimoNro = GetNextNumero(dt, strutturaDocumento);
                }

                // Prefix and suffix come from the first class row, which exists here because
                // IsValid means at least one row was read.
                string prefisso = GetPrefisso(dt, strutturaDocumento);
                string suffisso = GetSuffisso(dt, strutturaDocumento);

                nd.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
                nd.Prefisso = prefisso;
                nd.Suffisso = suffisso;
                nd.NumerazioneManuale = false;
                nd.UltimoNumero = ultimoNro;
                // For example prefix "RC", empty suffix and number 42 give "RC0000042".
                nd.NumeroCompleto = GetNumeroCompleto(prefisso, suffisso, ultimoNro);
            }
            else
            {
                // When no class row matches, every text field is empty and the number is 0, so
                // callers see a blank numbering.
                nd.UltimoNumero = 0;
                nd.NumeroCompleto = string.Empty;
                nd.Partita = string.Empty;
                nd.Prefisso = string.Empty;
                nd.Riferimento = string.Empty;
                nd.Suffisso = string.Empty;
                nd.UsaSezionaleAutofatturaSpecifico = false;
                nd.SezionaleAutofattura = string.Empty;
            }

            return nd;
        }

        /// <summary>
        /// Joins prefix, zero-padded number and suffix and cuts the result to its first 20
        /// characters, so a long prefix or suffix loses its trailing characters.
        /// </summary>
        private string GetNumeroCompleto(string prefisso, string suffisso, int ultimoNro)
        {
            string nrDoc = FormattaNrDoc(ultimoNro.ToString());
            nrDoc = prefisso + nrDoc + suffisso;

            if (nrDoc.Length > 20)
                nrDoc = nrDoc.Substring(0, 20);

            return nrDoc;
        }

        /*
         * Ricostruzione del numdoc
         */
        private string FormattaNrDoc(string NrDoc)
        {
            // Starts from the full length, so an all-digit input such as "42" is kept whole and
            // padded to "0000042"; numbers with more than 7 digits are not shortened by PadLeft.
            int indice = NrDoc.Length;
            for (int i = 0; i < NrDoc.Length; i++)
            {
                int r;
                if (!int.TryParse(NrDoc.Substring(i, 1), out r))
                {
                    indice = i - 1;
                    break;
                }
            }

            return NrDoc.Substring(0, indice).PadLeft(7, '0');
        }

        /// <summary>
        /// Parameter names here must match those added by GetParametri.
        /// </summary>
        private string GetQuery(StrutturaDocumento strutturaDocumento)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT * ");
            query.Append("FROM STDClassiRapportiCollaudo ");
            query.Append("WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
            return query.ToString();
        }

        private DataParameters GetParametri(DataDB db, StrutturaDocumento strutturaDocumento)
        {
            DataParameters par = new DataParameters();
            // The year parameter is CodiceEsercizio of the Esercizio returned for the registration
            // date, not the date's calendar year read directly.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, strutturaDocumento.DataRegistrazione);
            par.Add(new DataParameter("@annoEsercizio", DataType.Int, esercizio.CodiceEsercizio));
            par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));
            return par;
        }

        private DataTable GetDt(DataDB db, DataParameters par, string query)
        {
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, query, par);
            return dt;
        }

        /// <summary>
        /// Returns the first row's UltimoNumero plus one, for example 41 becomes 42, or 0 when
        /// there is no row.
        /// </summary>
        private int GetNextNumero(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<int>("UltimoNumero") + 1;
            }
            return 0;
        }

        /// <summary>
        /// Replaces a year tag in a prefix or suffix: a value that is just "{AAAA}" or "{AA}"
        /// becomes the four-digit year or its last two digits; a value containing a tag has braces
        /// removed and the letters replaced.
        /// </summary>
        private string CheckTagAnno(string stringa, DateTime dataRegistrazione)
        {
            if (stringa.ToUpper().Trim() == "{AAAA}")
                return dataRegistrazione.Year.ToString();

            if (stringa.ToUpper().Trim() == "{AA}")
                return dataRegistrazione.Year.ToString().Substring(2);

            // The four-letter tag is checked before the two-letter one, since replacing "AA" first
            // would turn "AAAA" into two copies of the short year.
            if (stringa.ToUpper().Trim().Contains("{AAAA}"))
            {
                stringa = UtilityGestionale.RemoveBraces(stringa);
                stringa = stringa.Replace("AAAA", dataRegistrazione.Year.ToString());
                return stringa;
            }


            if (stringa.ToUpper().Trim().Contains("{AA}"))
            {
                stringa = UtilityGestionale.RemoveBraces(stringa);
                // After the braces are removed every "AA" in the text is replaced, not only the
                // one that came from the tag.
                stringa = stringa.Replace("AA", dataRegistrazione.Year.ToString().Substring(2));
                return stringa;
            }
            return stringa;
        }

        /// <summary>
        /// Reads Rows[0] without checking the count, so it may only be called when the class row
        /// exists.
        /// </summary>
        private string GetPrefisso(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            return CheckTagAnno(dt.Rows[0].GetField<string>("Prefisso"), strutturaDocumento.DataRegistrazione);
        }

        private string GetSuffisso(DataTable dt, StrutturaDocumento strutturaDocumento)
        {
            // The suffix is used only when a class row exists and the document type is none of the
            // listed types; RapportoCollaudo, which SetProssimoNumero uses, is not in the list, so
            // reports do get the suffix.
            if (dt.Rows.Count > 0 &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.EVASIONEORDINIVENDITA &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.ConfermaOrdineCliente &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.FatturaImmediata &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.FatturaDifferita &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.NotaDiCreditoImmediata &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.GENERAZIONEDATIEINTRASTATVENDITA &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.ORDINEPOS &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.CORRISPETTIVOGIORNALIERO &&
                strutturaDocumento.TipoDocumento != Pellarex.Enum.TipologiaDocumento.RicevutaFiscale)
            {
                return CheckTagAnno(dt.Rows[0].GetField<string>("Suffisso"), strutturaDocumento.DataRegistrazione);
            }
            else
                return string.Empty;
        }

        private int GetNewIdDichiarazione(DataDB db)
        {
            // The new id is the highest one stored plus one, or 1 when the table is empty.
            // The read takes an update range lock held until the surrounding transaction ends, so a
            // concurrent save waits instead of reading the same id.
            string idLavorazioneQuery = "SELECT ISNULL(MAX(IdDichiarazione), 0) + 1 AS IdDichiarazione FROM QLTDichiarazioneTesta WITH (UPDLOCK, HOLDLOCK)";
            return db.ExecuteScalar<int>(idLavorazioneQuery);
        }

        /// <summary>
        /// Opens its own DataDB from the factory rather than taking the caller's, and returns the
        /// detail lines of one movement row with article, lot or serial data, coordinates, variants
        /// and, if enabled, attributes.
        /// </summary>
        public virtual List<Pellarex.Common.RigaDettaglioMovimentazioneBase> DeterminaDettagliMovimentazioneFromMovimentiMagazzino(int idMovMag, int idRiga)
        {
            #region Parametri
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters
            {
                new DataParameter("IdDocumento", DataType.Int, idMovMag),
                new DataParameter("IdRiga", DataType.Int, idRiga)
            };
            #endregion

            // The company setting AbilitaGestioneAttributiDettagli controls both the attribute
            // columns and the attribute joins below; the two blocks must stay in step, or the
            // select would name ATTL and ATTM without joining them.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            query.Append("SELECT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            // Each CASE picks the lot value when the detail has a lot id above 0, else the serial
            // value when it has a serial id, else NULL.
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            query.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            query.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            query.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            query.Append("C.FlagQtaDisponibile ");
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                // The comma is appended here because the FlagQtaDisponibile column above ends
                // without one.
                query.Append(",");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                query.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            query.Append("FROM MAGMovDettaglioMovimentazione DM ");
            // Inner joins keep only details that have a matching detail row and movement row.
            query.Append("INNER JOIN MAGMovDettaglioRighe DR ON DM.IdDoc = DR.IdMovMag AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            query.Append("INNER JOIN MAGMovRighe R ON DR.IdMovMag = R.IdMovMag AND DR.IdRiga = R.IdRiga ");
            query.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            query.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            query.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            query.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            query.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            query.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            query.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            // The causale join supplies FlagQtaDisponibile, which the WHERE clause requires to be
            // 1.
            query.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                query.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                query.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            // ISNULL drops details whose causale is missing, since a NULL flag counts as 0.
            query.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga AND ISNULL(C.FlagQtaDisponibile, 0) = 1 ");
            // NULL sort keys are replaced by a string of Z characters so rows lacking a value come
            // after those that have one.
            query.Append("ORDER BY ISNULL(R.CodArt,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AL.CodLotto,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricola,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricolaEsterna,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            query.Append("ISNULL(V1.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V2.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V3.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V4.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V5.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'),");
            query.Append("ISNULL(CX.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CY.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CZ.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CW.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            query.Append("ISNULL(DM.Attributo,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodSottoCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ') ");
           
            // ExecuteRead maps the result rows into the list of RigaDettaglioMovimentazioneBase
            // returned to the caller.
            return db.ExecuteRead<List<Pellarex.Common.RigaDettaglioMovimentazioneBase>>(query.ToString(), par);
        }
        /// <summary>
        /// Sets NumeroCampioni on the detail lines according to the sampling type; the inspection
        /// level's rule chooses whether percentages apply to the quantity or the base quantity.
        /// </summary>
        public virtual void ApplicaRegoleLivelloIntervento(List<RigaDettaglioMovimentazioneBase> righeDettaglioGenerazioneRapportiCollaudo, decimal quantitaRiga, decimal quantitaRigaBase, string livelloIspezione, Enum.TipoCampionamento tipoCampionamento, decimal percCampionamento, int numeroCampioni)
        {
            #region Parametri
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            #endregion

            par.Add(new DataParameter("Livello", DataType.String, livelloIspezione));

            // A NULL rule in the level row reads as 0, cast to SMALLINT to match the short read by
            // ExecuteScalar.
            string query = "SELECT TipoQuantitaApplicazioneRegole = ISNULL(TipoQuantitaApplicazioneRegole, CAST(0 AS SMALLINT)) FROM QLTLivelloIspezione WHERE CodLivello = @Livello ";
            Pellarex.Enum.TipoQuantitaApplicazioneRegole tipoQuantitaApplicazioneRegole = (Pellarex.Enum.TipoQuantitaApplicazioneRegole)(db.ExecuteScalar<short>(query, par));


            // The product is looked up from the first detail line's article, so all lines passed
            // in are treated as the same article.
            ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, righeDettaglioGenerazioneRapportiCollaudo.FirstOrDefault().Articolo);

            int campioni = 0;
            switch (tipoCampionamento)
            {
                // Percentage sampling rounds up: 45 units at 10 percent gives 4.5, which
                // Math.Ceiling turns into 5.
                case Enum.TipoCampionamento.PercentualeSulLotto:
                    // Placeholder details and serial-managed products use the whole row quantity;
                    // other products get a per-detail count in the else branch.
                    if (righeDettaglioGenerazioneRapportiCollaudo.FirstOrDefault().IsDettaglioFittizio || prodotto.GestitoMatricole)
                    {
                        if (righeDettaglioGenerazioneRapportiCollaudo.FirstOrDefault().IsDettaglioFittizio)
                        {
                            //controllo solo il primo perchè tanto poi assegno il valore a tutti i dettagli del documento
                            //Deve essere applicata la percentuale sulla quantità della singola riga e non sulla quantità generale del documento che ha tante righe
                            if (tipoQuantitaApplicazioneRegole == Pellarex.Enum.TipoQuantitaApplicazioneRegole.Quantita)
                                campioni = Convert.ToInt32(Math.Ceiling((quantitaRiga / 100) * percCampionamento));
                            else
                                campioni = Convert.ToInt32(Math.Ceiling((quantitaRigaBase / 100) * percCampionamento));
                            // Only the first placeholder detail gets the count.
                            righeDettaglioGenerazioneRapportiCollaudo.FirstOrDefault().NumeroCampioni = campioni;
                        }
                        // When the product is both serial-managed and the first detail is a
                        // placeholder, this block also runs after the one above.
                        if (prodotto.GestitoMatricole)
                        {
                            if (tipoQuantitaApplicazioneRegole == Pellarex.Enum.TipoQuantitaApplicazioneRegole.Quantita)
                                campioni = Convert.ToInt32(Math.Ceiling((quantitaRiga / 100) * percCampionamento));
                            else
                                campioni = Convert.ToInt32(Math.Ceiling((quantitaRigaBase / 100) * percCampionamento));
                            //IN QUESTO CASO VIENE PRESO IN CONSIDERAIZONE IL NUMERO DI CICLI PER OGNI DETTAGLIO
                            var detTemp = righeDettaglioGenerazioneRapportiCollaudo.Take(campioni);
                            foreach (var rigaDett in detTemp)
                            {
                                rigaDett.NumeroCampioni = 1;
                            }
                        }

                    }
                    else
                    {
                        // Each detail gets its own count from its own quantity, for example 250 at
                        // 2 percent gives 5.
                        foreach (var rigaDett in righeDettaglioGenerazioneRapportiCollaudo)
                        {
                            if (tipoQuantitaApplicazioneRegole == Pellarex.Enum.TipoQuantitaApplicazioneRegole.Quantita)
                                campioni = Convert.ToInt32(Math.Ceiling((rigaDett.QtaDettaglio / 100) * percCampionamento));
                            else
                                campioni = Convert.ToInt32(Math.Ceiling((rigaDett.QtaDettaglioBase / 100) * percCampionamento));                           
                            rigaDett.NumeroCampioni = campioni;
                        }
                    }
                    break;
                // Fixed-count sampling gives every detail the requested count, except
                // serial-managed products, where each detail gets 1.
                case Pellarex.Enum.TipoCampionamento.NumeroCampioni:
                    foreach (var rigaDett in righeDettaglioGenerazioneRapportiCollaudo)
                    {
                        if (prodotto.GestitoMatricole)
                        {
                            //è stato scelto così perchè cmq il cliclo dovrà controllare se l'articolo è gestita per lotti o biunivocamente
                            //in entrambi i casi fa un giro per dettaglio, quindi metto a uno e faccio fare all'ultima istanzia il conteggio restituendomi il nr di cicli
                            rigaDett.NumeroCampioni = 1;
                        }
                        else
                        {                            
                            rigaDett.NumeroCampioni = numeroCampioni;
                        }
                    }
                    break;

                // Any other sampling type leaves NumeroCampioni as it was.
                default:
                    break;
            }
        }

        /// <summary>
        /// Metodo che gestisce la generazione rapporto collaudo sulla base delle cessioni e delle richieste ricevute dalle fasi di recupero
        /// controllo la percentuale non c'è
        /// </summary>
        /// <param name="prodottoFinito"></param>
        /// <param name="idDocLink"></param>
        /// <param name="CodFaseRilavorazione"></param>
        /// <returns></returns>
        public bool GeneraRapportoCollaudo(string prodottoFinito, int idDocLink, string CodFaseRilavorazione)
        {
            // Returns true only when the product's inspection class has a production-control row
            // and the phase named by CodFaseRilavorazione is valid with a valid inspection phase
            // category; every other path returns false.
            bool generaRapporto = false;
            RigaCicliCollaudoEDI rigaCicli = GetRigaCicliCollaudoEDI(prodottoFinito);
            if (rigaCicli != null)
            {
                if (rigaCicli.ControlloProduzione)
                {
                    bool faseCollaudo = false;
                    AnagraficaFasiInterne fase = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, CodFaseRilavorazione);
                    if (fase.IsValid && AlbeTorGestioneQualita.GetCategoriaFasiCollaudo(AlbeTor, fase.CategoriaFasiCollaudo).IsValid)
                    {
                        faseCollaudo = true;
                    }
                    if (faseCollaudo)
                    {
                        //Fase di collaudo, salto il controllo sulla percentuale quando va in confliuo su applica regole durante il controlla prodotto
                        return true;
                    }
                }
            }
            return generaRapporto;
        }

        /// <summary>
        /// Metodo che gestisce la generazione rapporto collaudo generazione normale
        /// controllo la percentuale non c'è
        /// </summary>
        /// <param name="prodottoFinito"></param>
        /// <param name="idDocLink"></param>
        /// <param name="idRigaLink"></param>
        /// <returns></returns>
        public bool GeneraRapportoCollaudo(string prodottoFinito, int idDocLink, int idRigaLink)
        {
            // Same test as the overload above, but the phase code comes from the production order
            // phase row found by product, linked document and linked row.
            bool generaRapporto = false;
            RigaCicliCollaudoEDI rigaCicli = GetRigaCicliCollaudoEDI(prodottoFinito);
            if (rigaCicli != null)
            {
                if (rigaCicli.ControlloProduzione)
                {
                    bool faseCollaudo = false;
                    // Needs a database lookup for the phase row, which the overload taking
                    // RigaFaseOrdineProduzioneResult avoids.
                    RigaFaseOrdineProduzioneResult rigaLavorazione = AlbeTorProduzione.GetRigaFaseOrdineProduzioneResult(AlbeTor, prodottoFinito, idDocLink, idRigaLink);
                    AnagraficaFasiInterne fase = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, rigaLavorazione.CodFase);
                    if (fase.IsValid && AlbeTorGestioneQualita.GetCategoriaFasiCollaudo(AlbeTor, fase.CategoriaFasiCollaudo).IsValid)
                    {
                        faseCollaudo = true;
                    }
                    if (faseCollaudo)
                    {
                        //Fase di collaudo, salto il controllo sulla percentuale quando va in confliuo su applica regole durante il controlla prodotto
                        return true;
                    }
                }
            }
            return generaRapporto;
        }

        /// <summary>
        /// Metodo che gestisce la generazione rapporto collaudo generazione normale
        /// controllo la percentuale non c'è]
        /// DA GIRARA COME PARAMETRO PER EVITARE ACCESSI DB
        /// </summary>
        /// <param name="prodottoFinito"></param>
        /// <param name="rigaLavorazioneOrdineProduzione"></param>
        /// <returns></returns>
        public bool GeneraRapportoCollaudo(string prodottoFinito, RigaFaseOrdineProduzioneResult rigaLavorazioneOrdineProduzione)
        {
            // Same test again, using the phase code of the production order phase row passed in.
            bool generaRapporto = false;
            RigaCicliCollaudoEDI rigaCicli = GetRigaCicliCollaudoEDI(prodottoFinito);
            if (rigaCicli != null)
            {
                if (rigaCicli.ControlloProduzione)
                {
                    bool faseCollaudo = false;
                    AnagraficaFasiInterne fase = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, rigaLavorazioneOrdineProduzione.CodFase);
                    if (fase.IsValid && AlbeTorGestioneQualita.GetCategoriaFasiCollaudo(AlbeTor, fase.CategoriaFasiCollaudo).IsValid)
                    {
                        faseCollaudo = true;
                    }
                    if (faseCollaudo)
                    {
                        //Fase di collaudo, salto il controllo sulla percentuale quando va in confliuo su applica regole durante il controlla prodotto
                        return true;
                    }
                }
            }
            return generaRapporto;
        }

        /// <summary>
        /// Metodo che restituisce la riga del ciclo di collaudo associato alla produzione
        /// </summary>
        /// <param name="prodottoFinito"></param>
        /// <returns></returns>
        public RigaCicliCollaudoEDI GetRigaCicliCollaudoEDI(string prodottoFinito)
        {
            // Returns null when the product has no inspection class id, is managed by neither lots
            // nor serials, has an invalid class, or its class has no row with ControlloProduzione
            // set.
            RigaCicliCollaudoEDI rigaCicli = null;
            ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, prodottoFinito);
            if (prodotto.IdClasseCollaudo != 0)
            {
                if (prodotto.GestitoLotti || prodotto.GestitoMatricole)
                {
                    Pellarex.Qualita.ClasseCollaudi classeColl = Pellarex.Qualita.AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, prodotto.IdClasseCollaudo);
                    if (classeColl.IsValid)
                    {
                        // Only the first cycle row with ControlloProduzione is used if the class
                        // has several.
                        rigaCicli = classeColl.RigheCicliCollaudo.FirstOrDefault(a => a.ControlloProduzione == true);
                        if (rigaCicli != null)
                        {
                            // The product's lot and serial flags are copied onto the returned row
                            // so callers can read them from the cycle row alone.
                            rigaCicli.GestitoLotti = prodotto.GestitoLotti;
                            rigaCicli.GestitoMatricole = prodotto.GestitoMatricole;
                        }

                    }
                }
            }

            return rigaCicli;
        }



    }
    #endregion
}
