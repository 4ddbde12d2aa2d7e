/*
 * Produces the withholding-tax certifications for a chosen year as a single zip of filled PDF
 * forms. Read proposes the year, and Action with "Execute" calls GetDatiCertificazione to run one
 * aggregated query that returns a row per percipient. For each row, CompilaCertificazione fills a
 * PDF template through iTextSharp AcroFields into a temporary folder, and that folder is then
 * zipped. Company data comes from each row, while signer, intermediary and sede data come from the
 * shared Entity, so every file in a run carries the same signer block.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Pellarex.Percipienti
{
    /// <summary>
    /// Classe Engine per la compilazione delle certificazioni delle ritenute effettuate
    /// </summary>
    public class CertificazioneRitenuteEngine : ActionViewEngineBase
    {

        #region "--- Costanti ---"

        /// <summary>
        /// Names of the AcroForm fields in the PDF template. Each string must match a field name in
        /// the template exactly, or the value set on it does not appear.
        /// </summary>
        private const string TAG_0 = "TAG_0";
        private const string TAG_1 = "TAG_1";
        private const string TAG_2 = "TAG_2";
        private const string TAG_3 = "TAG_3";
        private const string TAG_4 = "TAG_4";
        private const string TAG_5 = "TAG_5";
        private const string TAG_6 = "TAG_6";
        private const string TAG_7 = "TAG_7";
        private const string TAG_8 = "TAG_8";
        private const string TAG_9 = "TAG_9";
        private const string TAG_A = "TAG_A";
        private const string TAG_B = "TAG_B";
        private const string TAG_C = "TAG_C";
        private const string TAG_D = "TAG_D";
        private const string TAG_E = "TAG_E";
        private const string TAG_F = "TAG_F";
        private const string TAG_CodFiscSost = "TAG_CodFiscSost";
        private const string TAG_NomeAzienda = "TAG_NomeAzienda";
        private const string TAG_RagioneSocialeAzienda = "TAG_RagioneSocialeAzienda";
        private const string TAG_CodFiscAz = "TAG_CodFiscAz";
        private const string TAG_Citta = "TAG_Citta";
        private const string TAG_Indirizzo = "TAG_Indirizzo";
        private const string TAG_Provincia = "TAG_Provincia";
        private const string TAG_Cap = "TAG_Cap";
        private const string TAG_DenominazionePerc = "TAG_DenominazionePerc";
        private const string TAG_NomePerc = "TAG_NomePerc";
        private const string TAG_SessoPerc = "TAG_SessoPerc";
        private const string TAG_GiornoPerc = "TAG_GiornoPerc";
        private const string TAG_MesePerc = "TAG_MesePerc";
        private const string TAG_AnnoPerc = "TAG_AnnoPerc";
        private const string TAG_LuogoNascitaPerc = "TAG_LuogoNascitaPerc";
        private const string TAG_ProvinciaNascitaPerc = "TAG_ProvinciaNascitaPerc";
        private const string TAG_TelefonoFax = "TAG_TelefonoFax";
        private const string TAG_Email = "TAG_Email";
        private const string TAG_CodFiscRapp = "TAG_CodFiscRapp";
        private const string TAG_CodCaricaRapp = "TAG_CodCaricaRapp";
        private const string TAG_G = "TAG_G";
        private const string TAG_H = "TAG_H";
        private const string TAG_I = "TAG_I";
        private const string TAG_L = "TAG_L";
        private const string TAG_M = "TAG_M";
        private const string TAG_N = "TAG_N";
        private const string TAG_O = "TAG_O";
        private const string TAG_P = "TAG_P";
        private const string TAG_Q = "TAG_Q";
        private const string TAG_R = "TAG_R";
        private const string TAG_S = "TAG_S";
        private const string TAG_Cognome = "TAG_Cognome";
        private const string TAG_Nome = "TAG_Nome";
        private const string TAG_XXX = "TAG_XXX";
        private const string TAG_CodFiscIntermed = "TAG_CodFiscIntermed";
        private const string TAG_ZZ = "TAG_ZZ";
        private const string TAG_GG = "TAG_GG";
        private const string TAG_MM = "TAG_MM";
        private const string TAG_ANNO = "TAG_ANNO";
        private const string TAG_WWW = "TAG_WWW";
        private const string TAG_AAAA = "TAG_AAAA";
        private const string TAG_CodFiscPerc = "TAG_CodFiscPerc";
        private const string TAG_CodFiscPercEstero = "TAG_CodFiscPercEstero";
        private const string TAG_LocalitaEsteraPerc = "TAG_LocalitaEsteraPerc";
        private const string TAG_IndirizzoEsteroPerc = "TAG_IndirizzoEsteroPerc";
        private const string TAG_CodiceStatoEsteroPerc = "TAG_CodiceStatoEsteroPerc";
        private const string TAG_SommeTot = "TAG_SommeTot";
        private const string TAG_SommeRegCon = "TAG_SommeRegCon";
        private const string TAG_SommeNonSog = "TAG_SommeNonSog";
        private const string TAG_Imponibili = "TAG_Imponibili";
        private const string TAG_Ritenuta = "TAG_Ritenuta";
        private const string TAG_CodiceAttivita = "TAG_CodiceAttivita";
        private const string TAG_CodiceSede = "TAG_CodiceSede";

        #endregion

        #region "--- Costruttori e distruttori ---"

        /// <summary>
        /// contruttore della classe 
        /// </summary>
        /// <param name="itemName">Nome del webmethod o dell'azione</param>
        protected CertificazioneRitenuteEngine(string itemName)
               : base(itemName)
        {

        }
        #endregion

        #region "--- Properties Protected ---"

        /// <summary>
        /// Proprietà che restituisce l'Entity di tipo CertificazioneRitenuteEntity.
        /// </summary>
        /// <returns>Oggetto di tipo CertificazioneRitenuteEntity</returns>
        protected CertificazioneRitenuteEntity Entity
        {
            get
            {
                return (CertificazioneRitenuteEntity)this.mEntity;
            }
        }
        #endregion

        #region "--- Method Protected ---"

        /// <summary>
        /// Caricamento pagina: propone l'anno precedente a quello di applicazione
        /// </summary>
        /// <param name="param">Oggetto contenente i dati per il caricamento della pagina</param>
        /// <returns>L'Entity</returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Proposes the year before the application date, so an application date in year N
            // preselects N-1. The user can still change it before running the action.
            Entity.Anno = UserContext.Current.DataApplicazione.Year - 1;

            return this.Entity;
        }

        /// <summary>
        /// Genera le certificazioni dei percipienti e le restituisce in un archivio zip
        /// </summary>
        /// <param name="actionName">Nome dell'azione</param>
        /// <returns>Il risultato dell'azione</returns>
        protected override ResultEntity Action(string actionName)
        {
            // Any action name other than "Execute" returns this empty result unchanged, with no
            // messages.
            BinaryResultEntity result = new BinaryResultEntity();

            if (actionName == "Execute")
            {
                List<RigaCertificazione> righe = GetDatiCertificazione();

                // With no rows, no template lookup or temp folder is made, and only an
                // informational message is returned.
                if (righe.Count > 0)
                {
                    string nomeModello = Entity.TipoCertificazione == TipoCertificazioneRitenute.Ordinaria
                        ? "CertificazioneRitenute.pdf"
                        : "CertificazioneRitenuteSintetica.pdf";

                    //  Il modello personalizzato dell'utente ha la precedenza su quello standard
                    string templateFileName = Path.Combine(ServerSettings.RptUserPath, "Percipienti", nomeModello);
                    // The template is looked up first under the user report path and then under
                    // the standard report path. If neither file exists, the error message below is
                    // returned instead of a zip.
                    if (!File.Exists(templateFileName))
                        templateFileName = Path.Combine(ServerSettings.RptPath, "Percipienti", nomeModello);

                    // The tick count makes the folder name unique for each run, and the same base
                    // name is reused for the zip next to it.
                    string cartellaTemp = Path.GetTempPath() + "CU_" + DateTime.Now.Ticks.ToString();

                    if (File.Exists(templateFileName))
                    {
                        Directory.CreateDirectory(cartellaTemp);

                        foreach (RigaCertificazione riga in righe)
                        {
                            // The IdAnagrafica suffix keeps names distinct when two percipients
                            // share a ragione sociale. Spaces and slashes become underscores, so
                            // "Rossi & C/Srl" with id 12 gives
                            // "Certificazione_Rossi_&_C_Srl_12.pdf".
                            string nomeFile = "Certificazione_" + riga.RagioneSocialePercipiente + "_" + riga.IdAnagrafica.ToString() + ".pdf";
                            nomeFile = nomeFile.Replace(" ", "_").Replace("/", "_");

                            CompilaCertificazione(templateFileName, Path.Combine(cartellaTemp, nomeFile), riga);
                        }

                        // The folder is zipped before it is deleted. The result points at the zip
                        // path, which sits outside the deleted folder.
                        ZipHelper.Zip(cartellaTemp, cartellaTemp + ".zip", true);
                        result = new BinaryResultEntity(cartellaTemp + ".zip");
                        Directory.Delete(cartellaTemp, true);

                        return result;
                    }

                    result.MessageList.Add(new MessageItem("Modello Certificazione Ritenute Effettuate non trovato", -1, MessageType.Error));
                }
                else
                {
                    result.MessageList.Add(new MessageItem("Non sono presenti dati da esportare", -1, MessageType.Info));
                }
            }

            // Reached after "not found", "no data" or an unknown action. All three cases return
            // the result with no binary content.
            return result;
        }
        #endregion

        #region "--- Method Private ---"

        /// <summary>
        /// Scrive i caratteri del valore, uno per campo, nei campi indicati
        /// </summary>
        private static void ImpostaCaratteri(AcroFields campi, string[] tags, string valore)
        {
            // The form has one box per character, so the value is spread one character per tag. A
            // 16-tag array with "ABC" sets A, B and C in the first three boxes and empties the
            // other thirteen, while characters beyond the tag count are dropped.
            for (int i = 0; i < tags.Length; i++)
            {
                if (i < valore.Length)
                    campi.SetField(tags[i], valore.Substring(i, 1));
                else
                    campi.SetField(tags[i], "");
            }
        }

        /// <summary>
        /// Restituisce il valore oppure una stringa vuota se il valore è zero
        /// </summary>
        private static string ValoreOVuoto(object valore)
        {
            // Compares the textual form with "0", so a zero numeric code such as CodiceSede leaves
            // the field blank instead of printing 0.
            return valore.ToString() == "0" ? "" : valore.ToString();
        }

        /// <summary>
        /// Restituisce il testo oppure una stringa vuota se il testo non è valorizzato
        /// </summary>
        private static string TestoOVuoto(string testo)
        {
            // Null and whitespace-only strings both become "", so the field is cleared and never
            // holds blanks.
            return string.IsNullOrWhiteSpace(testo) ? "" : testo;
        }

        /// <summary>
        /// Compila il modello PDF della certificazione con i dati del percipiente
        /// </summary>
        /// <param name="templateFileName">Percorso del modello</param>
        /// <param name="certificazioneFileName">Percorso del file da generare</param>
        /// <param name="riga">Dati della certificazione</param>
        private void CompilaCertificazione(string templateFileName, string certificazioneFileName, RigaCertificazione riga)
        {
            // The 16 boxes receive the sostituto's codice fiscale one character each. The other 11
            // boxes receive the codice fiscale of the declaring company.
            string[] tagsCodiceFiscale = new string[] { TAG_0, TAG_1, TAG_2, TAG_3, TAG_4, TAG_5, TAG_6, TAG_7, TAG_8, TAG_9, TAG_A, TAG_B, TAG_C, TAG_D, TAG_E, TAG_F };
            string[] tagsCodiceFiscaleSocieta = new string[] { TAG_G, TAG_H, TAG_I, TAG_L, TAG_M, TAG_N, TAG_O, TAG_P, TAG_Q, TAG_R, TAG_S };

            // Both start as null so the finally block can tell which objects were actually created
            // if construction fails partway.
            PdfReader reader = null;
            PdfStamper stamper = null;

            try
            {
                reader = new PdfReader(templateFileName);
                // The output file is created or overwritten at once. The stamper writes into it
                // only when it is closed in the finally block.
                stamper = new PdfStamper(reader, new FileStream(certificazioneFileName, FileMode.Create));
                AcroFields campi = stamper.AcroFields;

                //  Dati del sostituto d'imposta
                ImpostaCaratteri(campi, tagsCodiceFiscale, riga.CodiceFiscale);

                // The same company codice fiscale also goes into TAG_CodFiscAz further down, so
                // the form shows it in two places.
                campi.SetField(TAG_CodFiscSost, riga.CodiceFiscale);
                campi.SetField(TAG_RagioneSocialeAzienda, riga.RagioneSociale);
                campi.SetField(TAG_NomeAzienda, riga.Nome);
                // The query already chose Telefono, or Fax when Telefono is empty, so one field
                // covers both.
                campi.SetField(TAG_TelefonoFax, riga.Telefono);
                campi.SetField(TAG_Email, riga.EMail);
                campi.SetField(TAG_CodiceAttivita, riga.CodiceAttivita);
                // CodiceSede and the other Entity values come from the page, not from the row, so
                // they are identical in every certification of the run.
                campi.SetField(TAG_CodiceSede, ValoreOVuoto(Entity.CodiceSede));

                //  Dati del firmatario
                campi.SetField(TAG_CodFiscRapp, TestoOVuoto(Entity.CodiceFiscaleRappFirmatario));
                campi.SetField(TAG_CodCaricaRapp, ValoreOVuoto(Entity.CodiceCarica));

                // An empty company code still goes through ImpostaCaratteri, so all 11 boxes are
                // explicitly cleared.
                if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscaleSocDichiarante))
                    ImpostaCaratteri(campi, tagsCodiceFiscaleSocieta, Entity.CodiceFiscaleSocDichiarante);
                else
                    ImpostaCaratteri(campi, tagsCodiceFiscaleSocieta, "");

                campi.SetField(TAG_Cognome, TestoOVuoto(Entity.CognomeRappFirmatario));
                campi.SetField(TAG_Nome, TestoOVuoto(Entity.NomeRappFirmatario));
                campi.SetField(TAG_XXX, ValoreOVuoto(Entity.NumeroCertificazioni));

                //  Dati dell'intermediario
                campi.SetField(TAG_CodFiscIntermed, TestoOVuoto(Entity.CodiceFiscaleIntermediario));
                campi.SetField(TAG_ZZ, ValoreOVuoto(Entity.Impegno));

                // A null date clears the three parts. Otherwise day and month are padded to two
                // digits, so a fifth day of the third month prints as "05" and "03".
                if (DBHelper.IsNullDate(Entity.DataImpegno))
                {
                    campi.SetField(TAG_GG, "");
                    campi.SetField(TAG_MM, "");
                    campi.SetField(TAG_ANNO, "");
                }
                else
                {
                    // Birth date parts below use no padding, so day and month can print as single
                    // digits there.
                    campi.SetField(TAG_GG, Entity.DataImpegno.Day.ToString().PadLeft(2, '0'));
                    campi.SetField(TAG_MM, Entity.DataImpegno.Month.ToString().PadLeft(2, '0'));
                    campi.SetField(TAG_ANNO, Entity.DataImpegno.Year.ToString());
                }

                campi.SetField(TAG_CodFiscAz, riga.CodiceFiscale);
                campi.SetField(TAG_Citta, riga.Citta);
                campi.SetField(TAG_Provincia, riga.Provincia);
                campi.SetField(TAG_Cap, riga.Cap);
                campi.SetField(TAG_Indirizzo, riga.Indirizzo);

                //  Dati del percipiente
                campi.SetField(TAG_CodFiscPerc, riga.CodiceFiscalePercipiente);
                // CognomePerc from the query holds the surname for natural persons and the ragione
                // sociale otherwise, so this field covers both kinds of percipient.
                campi.SetField(TAG_DenominazionePerc, riga.CognomePercipiente);
                campi.SetField(TAG_NomePerc, riga.NomePercipiente);
                campi.SetField(TAG_SessoPerc, riga.SessoPercipiente);

                DateTime dataNascita = riga.DataNascitaPercipiente;
                if (DBHelper.IsNullDate(dataNascita))
                {
                    campi.SetField(TAG_GiornoPerc, "");
                    campi.SetField(TAG_MesePerc, "");
                    campi.SetField(TAG_AnnoPerc, "");
                }
                else
                {
                    campi.SetField(TAG_GiornoPerc, dataNascita.Day.ToString());
                    campi.SetField(TAG_MesePerc, dataNascita.Month.ToString());
                    campi.SetField(TAG_AnnoPerc, dataNascita.Year.ToString());
                }

                campi.SetField(TAG_LuogoNascitaPerc, riga.LuogoNascitaPercipiente);
                campi.SetField(TAG_ProvinciaNascitaPerc, riga.ProvinciaNascitaPercipiente);

                // The foreign block is filled only when Nazione is set, differs from "IT", and a
                // foreign state code exists. In every other case the four foreign fields are
                // cleared, and the codice fiscale stays only in TAG_CodFiscPerc.
                if (!string.IsNullOrWhiteSpace(riga.Nazione) && riga.Nazione != "IT" && !string.IsNullOrWhiteSpace(riga.CodiceStatoEstero))
                {
                    campi.SetField(TAG_CodFiscPercEstero, riga.CodiceFiscalePercipiente);
                    campi.SetField(TAG_LocalitaEsteraPerc, riga.LocalitaEstera);
                    campi.SetField(TAG_IndirizzoEsteroPerc, riga.IndirizzoEstero);
                    campi.SetField(TAG_CodiceStatoEsteroPerc, riga.CodiceStatoEstero);
                }
                else
                {
                    campi.SetField(TAG_CodFiscPercEstero, "");
                    campi.SetField(TAG_LocalitaEsteraPerc, "");
                    campi.SetField(TAG_IndirizzoEsteroPerc, "");
                    campi.SetField(TAG_CodiceStatoEsteroPerc, "");
                }

                //  Dati fiscali
                campi.SetField(TAG_WWW, riga.TipologiaReddituale);
                campi.SetField(TAG_AAAA, Entity.Anno.ToString());
                // Amounts are rounded to two decimals and printed with the default ToString of the
                // current culture, so the decimal separator follows the thread culture.
                campi.SetField(TAG_SommeTot, decimal.Round(riga.SommeTotali, 2).ToString());

                string sommeNonSoggette = decimal.Round(riga.SommeNonSoggette, 2).ToString();
                // Unlike the foreign-address test, this one does not require Nazione to be filled.
                // An empty Nazione with a state code still moves the non-subject amount into
                // TAG_SommeRegCon, and exactly one of the two fields is filled in each case.
                if (riga.Nazione != "IT" && !string.IsNullOrWhiteSpace(riga.CodiceStatoEstero))
                {
                    campi.SetField(TAG_SommeRegCon, sommeNonSoggette);
                    campi.SetField(TAG_SommeNonSog, "");
                }
                else
                {
                    campi.SetField(TAG_SommeNonSog, sommeNonSoggette);
                    campi.SetField(TAG_SommeRegCon, "");
                }

                campi.SetField(TAG_Imponibili, decimal.Round(riga.Imponibile, 2).ToString());
                campi.SetField(TAG_Ritenuta, decimal.Round(riga.Ritenuta, 2).ToString());
            }
            finally
            {
                if (stamper != null)
                {
                    // Flattening must be set before Close, because Close writes the output and
                    // turns the form fields into fixed page content. This runs even when filling
                    // throws, so a partial file can still be written.
                    stamper.FormFlattening = true;
                    stamper.Close();
                    stamper.Dispose();
                }

                // The reader is closed after the stamper, which reads template content from it
                // while writing.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Legge i dati delle certificazioni dell'anno selezionato, raggruppati per percipiente
        /// </summary>
        /// <returns>Lista delle righe di certificazione</returns>
        private List<RigaCertificazione> GetDatiCertificazione()
        {
            // Builds one aggregated query that returns a row per percipient and per group of the
            // selected columns, over instalments that fall due within the chosen year.
            StringBuilder sql = new StringBuilder();
            DataParameters parametri = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            // The IdAnagrafica parameter is always bound, but it is referenced only when the
            // filter below is appended.
            parametri.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            // The range runs from the first to the last day of Entity.Anno inclusive, because
            // BETWEEN includes both ends.
            parametri.Add(new DataParameter("@DataScadenzaDa", DataType.Date, new DateTime(Entity.Anno, 1, 1)));
            parametri.Add(new DataParameter("@DataScadenzaA", DataType.Date, new DateTime(Entity.Anno, 12, 31)));

            //  Quota della scadenza rispetto al totale del documento (al netto dell'imposta per reverse charge e intra)
            const string totaleDocumento = "ISNULL(PRCDatiParcelle.TotaleDocumentoVB - IsNull(PRCDatiParcelle.Imposta, 0) * CASE WHEN COGPrimeNoteTeste.ReverseCharge = 1 OR COGPrimeNoteTeste.Intra = 1 THEN 1 ELSE 0 END, 1)";
            // The document total falls back to 1 when it is NULL and is replaced by 1 when it is
            // zero, so the proportional split below never divides by zero.
            const string divisore = "CASE WHEN " + totaleDocumento + " = 0 THEN 1 ELSE " + totaleDocumento + " END";
            // A positive value means the child instalment carries more Dare than Avere. This is
            // the share of the document that the instalment represents.
            const string importoScadenza = "(ISNULL(COGScadenzeCh.ImportoDareVB, 0) - ISNULL(COGScadenzeCh.ImportoAvereVB, 0))";

            // Each amount is scaled by instalment/document before summing. For example, a document
            // totalling 1220 with imposta 220 under reverse charge has divisor 1000, so a 500
            // instalment on a 1000 subject fee adds 500 to Imponibile. When CassaSoggRit is 1,
            // CassaVB is subtracted from the subject part; otherwise it is subtracted from the
            // non-subject part.
            const string sommeNonSoggette = "Round(SUM((ISNULL(PRCDatiParcelle.CompensoNonSoggRaVB,0) - IsNull(PRCDatiParcelle.CassaVB,0) * CASE WHEN PRCCausaliPerc.CassaSoggRit = 1 THEN 0 ELSE 1 END) * "
                                          + importoScadenza + " / " + divisore + "), 2)";
            const string imponibile = "Round(SUM((ISNULL(PRCDatiParcelle.CompensoSoggRaVB,0) - IsNull(PRCDatiParcelle.CassaVB,0) * CASE WHEN PRCCausaliPerc.CassaSoggRit = 1 THEN 1 ELSE 0 END) * "
                                    + importoScadenza + " / " + divisore + "), 2)";

            // Company name fields depend on PersonaFisica. A natural-person company gets its
            // Cognome, or its RagioneSociale when the Cognome is empty, and has Nome filled;
            // otherwise Nome is ''. The percipient name and surname follow the same rule.
            sql.Append(@"SELECT COGScadenzeCh.IdAnagrafica, STDAnagrafiche.CodiceFiscale As CodiceFiscalePerc, STDAnagrafiche.CodNazione, STDAnagraficaFornitori.CodiceStatoEstero, STDAnagraficaFornitori.LocalitaEstera, STDAnagraficaFornitori.IndirizzoEstero, STDParametriAzienda.CodiceFiscale, 
                            Nome = CASE WHEN STDParametriAzienda.PersonaFisica = 1 THEN STDParametriAziendaExt.Nome ELSE '' END,
                            RagioneSociale = CASE WHEN STDParametriAzienda.PersonaFisica = 1 THEN 
                                                    CASE WHEN ISNULL(STDParametriAziendaExt.Cognome,'') <> '' THEN STDParametriAziendaExt.Cognome 
                                                         ELSE STDParametriAzienda.RagioneSociale 
                                                    END 
                                                  ELSE STDParametriAzienda.RagioneSociale
                                             END, 
                            STDParametriAzienda.Citta, STDParametriAzienda.Provincia, STDParametriAzienda.Cap, STDParametriAzienda.Indirizzo, STDAnagrafiche.RagioneSociale AS RagioneSocialePerc, 
                            NomePerc = CASE WHEN STDAnagraficaFornitori.PersonaFisica = 1 THEN STDAnagraficaFornitori.Nome 
                                            ELSE '' 
                                       END,
                            CognomePerc = CASE WHEN STDAnagraficaFornitori.PersonaFisica = 1 THEN 
                                                    CASE WHEN ISNULL(STDAnagraficaFornitori.Cognome,'') <> '' THEN STDAnagraficaFornitori.Cognome 
                                                         ELSE STDAnagrafiche.RagioneSociale 
                                                    END 
                                               ELSE STDAnagrafiche.RagioneSociale 
                                          END, ");
            sql.Append(@"Telefono = CASE
                                WHEN ISNULL(STDParametriAzienda.Telefono, '') <> '' THEN STDParametriAzienda.Telefono
                                ELSE STDParametriAzienda.Fax
                            END, ");
            sql.Append("STDAnagraficaFornitori.Sesso As SessoPerc, STDAnagraficaFornitori.DataNascita As DataNascitaPerc, STDAnagraficaFornitori.LuogoNascita As LuogoNascitaPerc, STDAnagraficaFornitori.ProvNascita As ProvNascitaPerc, STDParametriAzienda.E_mail, STDParametriAziendaExt.CodAttivita, STDAnagraficaFornitori.CodTipologiaReddituale, ");
            // SommeTotali repeats both rounded sums instead of reusing their aliases, because the
            // SQL SELECT list cannot reference an alias defined in the same list.
            sql.Append(sommeNonSoggette + " + " + imponibile + " AS SommeTotali, ");
            sql.Append(sommeNonSoggette + " AS SommeNonSoggette, ");
            sql.Append(imponibile + " AS Imponibile, ");
            // The ritenuta is summed straight from the child instalments, without the proportional
            // scaling used for the two amounts above.
            sql.Append("Round(SUM(ISNULL(COGScadenzeCh.ImportoIrpefVB, 0)), 2) As Ritenuta ");
            sql.Append("FROM COGScadenze AS COGScadenzeCh ");
            // Child instalments link to the opening instalment through LinkApertura and
            // RataApertura. From there the joins reach the prima nota, the parcella and its
            // causale.
            sql.Append("INNER JOIN COGScadenze ON COGScadenzeCh.LinkApertura = COGScadenze.IdScadenza AND COGScadenzeCh.RataApertura = COGScadenze.NrRata ");
            sql.Append("INNER JOIN COGPrimeNoteRCont ON COGScadenze.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            sql.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteTeste.IdPrimaNota = COGPrimeNoteRCont.IdPrimaNota ");
            sql.Append("INNER JOIN PRCDatiParcelle ON COGPrimeNoteRCont.IdParcella = PRCDatiParcelle.IdParcella AND COGPrimeNoteRCont.IdPrimaNota = PRCDatiParcelle.IdPrimaNota ");
            sql.Append("INNER JOIN PRCCausaliPerc ON PRCDatiParcelle.CodCausale = PRCCausaliPerc.CodCausale ");
            sql.Append("INNER JOIN STDAnagraficaFornitori ON PRCDatiParcelle.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
            sql.Append("INNER JOIN STDAnagrafiche ON STDAnagraficaFornitori.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // The company parameters are joined on the fixed IdParametri 1, so every row carries
            // the same company data.
            sql.Append("INNER JOIN STDParametriAzienda ON STDParametriAzienda.IdParametri = 1 ");
            sql.Append("INNER JOIN STDParametriAziendaExt ON STDParametriAziendaExt.IdParametri = 1 ");
            // The date filter applies to the child instalment, which is the one that falls in the
            // year, not to the opening instalment.
            sql.Append("WHERE ISNULL(COGScadenzeCh.DataScadenza, 0) BETWEEN @DataScadenzaDa AND @DataScadenzaA ");

            // With IdAnagrafica 0, the run covers every percipient that has data in the year.
            if (Entity.IdAnagrafica != 0)
                sql.Append("AND ISNULL(STDAnagrafiche.IdAnagrafica, 0) = @IdAnagrafica ");

            // The GROUP BY must list every non-aggregated column of the SELECT list, or the query
            // fails. A percipient yields more than one row if any grouped attribute differs across
            // its records.
            sql.Append("GROUP BY COGScadenzeCh.IdAnagrafica, STDAnagrafiche.CodiceFiscale, STDAnagrafiche.CodNazione, STDAnagraficaFornitori.CodiceStatoEstero, STDAnagraficaFornitori.LocalitaEstera, STDAnagraficaFornitori.IndirizzoEstero, STDParametriAzienda.CodiceFiscale, STDParametriAzienda.PersonaFisica, STDParametriAziendaExt.Nome, STDParametriAziendaExt.Cognome, STDParametriAzienda.RagioneSociale, ");
            sql.Append("STDAnagraficaFornitori.PersonaFisica, STDAnagraficaFornitori.Nome, STDAnagraficaFornitori.Cognome, STDAnagrafiche.RagioneSociale, STDParametriAzienda.Citta, STDParametriAzienda.Provincia, STDParametriAzienda.Cap, STDParametriAzienda.Indirizzo, STDAnagrafiche.RagioneSociale, STDParametriAzienda.Telefono, STDParametriAzienda.Fax, STDAnagraficaFornitori.Sesso, STDAnagraficaFornitori.DataNascita, STDAnagraficaFornitori.LuogoNascita, STDAnagraficaFornitori.ProvNascita, STDParametriAzienda.E_mail, STDParametriAziendaExt.CodAttivita, STDAnagraficaFornitori.CodTipologiaReddituale");

            // The rows are read into the list in one call. Action treats an empty list as "no data
            // to export".
            return db.ExecuteRead<List<RigaCertificazione>>(sql.ToString(), parametri);
        }
        #endregion

    }
}
