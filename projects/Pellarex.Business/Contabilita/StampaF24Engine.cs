/*
 * Fills the F24 PDF form with the company's anagraphic data and the bank payment rows of one year
 * and period, and returns the filled forms zipped. Read and ReadFromTemplate load a per-year
 * IvaTrimestrale flag and the company data into the entity. Action("Execute") uses that flag and
 * the chosen period to fetch the payment rows, splits them by bank, and calls CompilaModelloF24
 * once for each block of up to six rows. CompilaModelloF24 writes the header through
 * ImpostaDatiAnagrafici and each row through ImpostaDatiVersamento, which adds to debit and credit
 * totals passed by ref. GetParteDecimale splits amounts into integer and two-digit decimal fields,
 * and the PDFs are built in a temp folder that is zipped and then deleted.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellarex.Contabilita
{
    public class StampaF24Engine : ActionViewEngineBase
    {
        /// <summary>
        /// Names of the form fields in the template PDF, which SetField looks up by name, so each
        /// must match a field name in ModelloF24.pdf.
        /// </summary>
        const string TAG_NomeBanca = "TAG_NomeBanca";
        const string TAG_Agenzia = "TAG_Agenzia";
        const string TAG_ProvinciaBanca = "TAG_ProvinciaBanca";

        const string TAG_CF = "TAG_CF";
        const string TAG_RagioneSociale = "TAG_RagioneSociale";
        const string TAG_RagioneSociale2 = "TAG_RagioneSociale2";
        const string TAG_GG = "TAG_GG";
        const string TAG_MM = "TAG_MM";
        const string TAG_AAAA = "TAG_AAAA";
        const string TAG_Sesso = "TAG_Sesso";
        const string TAG_ComuneNascita = "TAG_ComuneNascita";
        const string TAG_ProvinciaNascita = "TAG_ProvinciaNascita";
        const string TAG_ComuneResidenza = "TAG_ComuneResidenza";
        const string TAG_ProvinciaResidenza = "TAG_ProvinciaResidenza";
        const string TAG_IndirizzoResidenza = "TAG_IndirizzoResidenza";

        /// <summary>
        /// Six numbered field sets, one per payment line on the form; each amount is split between
        /// an integer field and a _Dec field holding two decimal digits.
        /// </summary>
        const string TAG_Tributo1 = "TAG_Tributo1";
        const string TAG_Tributo2 = "TAG_Tributo2";
        const string TAG_Tributo3 = "TAG_Tributo3";
        const string TAG_Tributo4 = "TAG_Tributo4";
        const string TAG_Tributo5 = "TAG_Tributo5";
        const string TAG_Tributo6 = "TAG_Tributo6";
        const string TAG_Anno1 = "TAG_Anno1";
        const string TAG_Anno2 = "TAG_Anno2";
        const string TAG_Anno3 = "TAG_Anno3";
        const string TAG_Anno4 = "TAG_Anno4";
        const string TAG_Anno5 = "TAG_Anno5";
        const string TAG_Anno6 = "TAG_Anno6";
        const string TAG_Debito1 = "TAG_Debito1";
        const string TAG_Debito2 = "TAG_Debito2";
        const string TAG_Debito3 = "TAG_Debito3";
        const string TAG_Debito4 = "TAG_Debito4";
        const string TAG_Debito5 = "TAG_Debito5";
        const string TAG_Debito6 = "TAG_Debito6";
        const string TAG_Debito1_Dec = "TAG_Debito1_Dec";
        const string TAG_Debito2_Dec = "TAG_Debito2_Dec";
        const string TAG_Debito3_Dec = "TAG_Debito3_Dec";
        const string TAG_Debito4_Dec = "TAG_Debito4_Dec";
        const string TAG_Debito5_Dec = "TAG_Debito5_Dec";
        const string TAG_Debito6_Dec = "TAG_Debito6_Dec";
        const string TAG_Credito1 = "TAG_Credito1";
        const string TAG_Credito2 = "TAG_Credito2";
        const string TAG_Credito3 = "TAG_Credito3";
        const string TAG_Credito4 = "TAG_Credito4";
        const string TAG_Credito5 = "TAG_Credito5";
        const string TAG_Credito6 = "TAG_Credito6";
        const string TAG_Credito1_Dec = "TAG_Credito1_Dec";
        const string TAG_Credito2_Dec = "TAG_Credito2_Dec";
        const string TAG_Credito3_Dec = "TAG_Credito3_Dec";
        const string TAG_Credito4_Dec = "TAG_Credito4_Dec";
        const string TAG_Credito5_Dec = "TAG_Credito5_Dec";
        const string TAG_Credito6_Dec = "TAG_Credito6_Dec";
        /// <summary>
        /// Totals of the form: the debit and credit sums are written only when nonzero, the net
        /// Saldo always.
        /// </summary>
        const string TAG_SaldoCredito = "TAG_SaldoCredito";
        const string TAG_SaldoCredito_Dec = "TAG_SaldoCredito_Dec";
        const string TAG_SaldoDebito = "TAG_SaldoDebito";
        const string TAG_SaldoDebito_Dec = "TAG_SaldoDebito_Dec";
        const string TAG_Saldo = "TAG_Saldo";
        const string TAG_Saldo_Dec = "TAG_Saldo_Dec";

        /// <summary>
        /// Only derived types can call this constructor; item goes to the base unchanged.
        /// </summary>
        protected StampaF24Engine(string item) : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base's mEntity; the cast throws if mEntity holds another entity type.
        /// </summary>
        protected StampaF24Entity Entity
        {
            get
            {
                return (StampaF24Entity)mEntity;
            }
        }

        /// <summary>
        /// Anno is reset to the year of the application date on every read, while ReadFromTemplate
        /// leaves the year the base call set.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // RiempiIvaTrimestrale must fill the dictionary before Action, which looks Anno up in
            // it to decode the period.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            RiempiIvaTrimestrale();
            Entity.DatiAnagrafici = AlbeTorCommon.GetParametriAziendaAnagrafiche(AlbeTor);

            return this.Entity;
        }

        /// <summary>
        /// Same loading as Read, without overwriting Anno.
        /// </summary>
        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            RiempiIvaTrimestrale();
            Entity.DatiAnagrafici = AlbeTorCommon.GetParametriAziendaAnagrafiche(AlbeTor);

            return this.Entity;
        }

        /// <summary>
        /// Only "Execute" does work; any other action name returns an empty BinaryResultEntity with
        /// no messages.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            BinaryResultEntity resultEntity = new BinaryResultEntity();
            if (actionName == "Execute")
            {
                // If the dictionary has no entry for Anno, TryGetValue leaves this false, so the
                // period is decoded as for a false flag.
                bool annoBisestile = false;
                Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out annoBisestile);
                // The decoded period drives both the query below and the file names.
                short periodo = UtilityGestionale.DecodificaPeriodoTabellato(annoBisestile, Entity.PeriodoTabellato);

                // Rows come back for every bank; they are split by IdBanca below, and an empty
                // list ends in a warning with no file.
                List<VersamentiBanche> listaVersamenti = AlbeTorContabilita.GetVersamentiBancheArray(this.AlbeTor, Entity.Anno, periodo).ToList();
                if (listaVersamenti.Count > 0)
                {
                    // A template in the user report folder takes precedence over the one in the
                    // standard report folder.
                    string templateFileName = Path.Combine(ServerSettings.RptUserPath, "Contabilita", "ModelloF24.pdf");

                    if (!File.Exists(templateFileName))
                        templateFileName = Path.Combine(ServerSettings.RptPath, "Contabilita", "ModelloF24.pdf");

                    // GetTempPath ends with a separator, so this names a folder inside temp; the
                    // tick count keeps folders of different runs apart.
                    string outputFolder = Path.GetTempPath() + "F24_" + DateTime.Now.Ticks.ToString();
                    if (File.Exists(templateFileName))
                    {
                        Directory.CreateDirectory(outputFolder);

                        // One representative row per IdBanca, in the order banks first appear;
                        // only its IdBanca and Descrizione are used here for the file name.
                        foreach (VersamentiBanche banca in listaVersamenti.GroupBy(a => a.IdBanca).Select(group => group.First()).ToList())
                        {
                            string file = "F24_" + periodo.ToString() + "_" + Entity.Anno.ToString() + "_" + banca.IdBanca.ToString() + "_" + banca.Descrizione + ".pdf";
                            // Spaces and slashes become underscores, so "Banca Uno/A" yields
                            // "..._Banca_Uno_A.pdf" and a slash cannot create a subfolder. The bank
                            // ID in the name keeps banks whose descriptions map to the same text
                            // apart.
                            file = file.Replace(" ", "_").Replace("/", "_");
                            string outputFile = Path.Combine(outputFolder, file);
                            // All rows of this bank, in their original order, which is the order
                            // they take on the form lines.
                            List<VersamentiBanche> listaRighe = listaVersamenti.Where<VersamentiBanche>(a => a.IdBanca == banca.IdBanca).ToList<VersamentiBanche>();
                            // A form holds six rows, so a bank with more gets a further form for
                            // each next six, its file name ending in "_2", "_3" and so on.
                            for (int modulo = 0; modulo * 6 < listaRighe.Count; modulo++)
                                CompilaModelloF24(templateFileName, modulo == 0 ? outputFile : Path.Combine(outputFolder, Path.GetFileNameWithoutExtension(file) + "_" + (modulo + 1).ToString() + ".pdf"),
                                    Entity.DatiAnagrafici, listaRighe.Skip(modulo * 6).Take(6).ToList());
                        }

                        // comprimi e resituisci file
                        ZipHelper.Zip(outputFolder, outputFolder + ".zip", true);

                        // The zip lies beside the folder, not inside it, so it survives the Delete
                        // below and the result can still read it.
                        resultEntity = new BinaryResultEntity(outputFolder + ".zip");
                        Directory.Delete(outputFolder, true);

                        return resultEntity;
                    }
                    else
                    {
                        // Template found in neither folder: an error message is returned and no
                        // folder is created.
                        resultEntity.MessageList.Add(new MessageItem("Modello F24 non trovato", -1, MessageType.Error));
                    }
                }
                else
                {
                    // Nothing to print for this year and period, reported as a warning rather than
                    // an error.
                    resultEntity.MessageList.Add(new MessageItem("Non sono presenti dati da esportare", -1, MessageType.Warning));
                }
            }

            return resultEntity;
        }

        /// <summary>
        /// Writes one filled form to modelloF24FileName, creating or overwriting it;
        /// listaVersamenti must hold one to six rows of a single bank.
        /// </summary>
        private void CompilaModelloF24(string templateFileName,
                                       string modelloF24FileName,
                                       ParametriAziendaAnagrafiche azienda,
                                       List<VersamentiBanche> listaVersamenti)
        {
            // Running totals for this form only; each form's totals cover only its own up to six
            // rows.
            decimal saldoDebito = 0, saldoCredito = 0;
            PdfReader reader = null;
            PdfStamper pdfStamper = null;
            try
            {
                reader = new PdfReader(templateFileName);
                // The stamper reads the template and writes the filled copy to the new file
                // stream, so the template itself is never changed.
                pdfStamper = new PdfStamper(reader, new FileStream(modelloF24FileName, FileMode.Create));

                AcroFields pdfFormFields = pdfStamper.AcroFields;

                // The header is taken from the first row, which is why all rows passed in must
                // belong to one bank.
                ImpostaDatiAnagrafici(azienda, listaVersamenti, pdfFormFields);

                // The caller passes at most six rows of a bank, one per form line. Row 0 always
                // exists, because each bank group comes from a non-empty list.
                ImpostaDatiVersamento(listaVersamenti[0], ref saldoDebito, ref saldoCredito, pdfFormFields,
                    TAG_Tributo1, TAG_Anno1, TAG_Debito1, TAG_Debito1_Dec, TAG_Credito1, TAG_Credito1_Dec);

                if (listaVersamenti.Count() > 1)
                {
                    ImpostaDatiVersamento(listaVersamenti[1], ref saldoDebito, ref saldoCredito, pdfFormFields,
                        TAG_Tributo2, TAG_Anno2, TAG_Debito2, TAG_Debito2_Dec, TAG_Credito2, TAG_Credito2_Dec);
                }
                if (listaVersamenti.Count() > 2)
                {
                    ImpostaDatiVersamento(listaVersamenti[2], ref saldoDebito, ref saldoCredito, pdfFormFields,
                        TAG_Tributo3, TAG_Anno3, TAG_Debito3, TAG_Debito3_Dec, TAG_Credito3, TAG_Credito3_Dec);
                }
                if (listaVersamenti.Count() > 3)
                {
                    ImpostaDatiVersamento(listaVersamenti[3], ref saldoDebito, ref saldoCredito, pdfFormFields,
                        TAG_Tributo4, TAG_Anno4, TAG_Debito4, TAG_Debito4_Dec, TAG_Credito4, TAG_Credito4_Dec);
                }
                if (listaVersamenti.Count() > 4)
                {
                    ImpostaDatiVersamento(listaVersamenti[4], ref saldoDebito, ref saldoCredito, pdfFormFields,
                        TAG_Tributo5, TAG_Anno5, TAG_Debito5, TAG_Debito5_Dec, TAG_Credito5, TAG_Credito5_Dec);
                }
                if (listaVersamenti.Count() > 5)
                {
                    ImpostaDatiVersamento(listaVersamenti[5], ref saldoDebito, ref saldoCredito, pdfFormFields,
                        TAG_Tributo6, TAG_Anno6, TAG_Debito6, TAG_Debito6_Dec, TAG_Credito6, TAG_Credito6_Dec);
                }

                // Example: rows of 150.50 and -20.25 give saldoDebito 150.50 and saldoCredito
                // 20.25, so the fields show "150"/"50" and "20"/"25", and the net Saldo below
                // shows "130"/"25".
                if (saldoDebito != 0)
                {
                    pdfFormFields.SetField(TAG_SaldoDebito, Math.Truncate(saldoDebito).ToString());
                    pdfFormFields.SetField(TAG_SaldoDebito_Dec, GetParteDecimale(saldoDebito.ToString()));
                }
                if (saldoCredito != 0)
                {
                    pdfFormFields.SetField(TAG_SaldoCredito, Math.Truncate(saldoCredito).ToString());
                    pdfFormFields.SetField(TAG_SaldoCredito_Dec, GetParteDecimale(saldoCredito.ToString()));
                }
                // The net balance can be negative; Truncate moves toward zero, so -30.75 gives
                // "-30" and GetParteDecimale gives "75".
                pdfFormFields.SetField(TAG_Saldo, Math.Truncate(saldoDebito - saldoCredito).ToString());
                pdfFormFields.SetField(TAG_Saldo_Dec, GetParteDecimale((saldoDebito - saldoCredito).ToString()));
            }
            finally
            {
                if (pdfStamper != null)
                {
                    // Flattening must be set before Close, since the output is written at Close;
                    // the fields then become fixed page content. This runs in finally, so a
                    // failure while filling still closes the streams, leaving a partly filled
                    // file.
                    pdfStamper.FormFlattening = true;
                    pdfStamper.Close();
                    pdfStamper.Dispose();
                }

                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills one form line and adds its amount to one of the two ref totals; the column is
        /// chosen by the sign of Importo.
        /// </summary>
        private void ImpostaDatiVersamento(VersamentiBanche rigaVersamento, ref decimal saldoDebito, ref decimal saldoCredito, AcroFields pdfFormFields,
                string codiceTributo, string anno, string debito, string debitoDec, string credito, string creditoDec)
        {
            decimal importoCredito = 0;
            if (!string.IsNullOrWhiteSpace(rigaVersamento.CodiceTributo))
            {
                pdfFormFields.SetField(codiceTributo, rigaVersamento.CodiceTributo);
            }
            else
                pdfFormFields.SetField(codiceTributo, "");

            pdfFormFields.SetField(anno, rigaVersamento.Anno.ToString());

            // Positive amounts are debits; the credit columns are blanked so one line shows only
            // one amount.
            if (rigaVersamento.Importo > 0)
            {
                saldoDebito = saldoDebito + rigaVersamento.Importo;
                pdfFormFields.SetField(debito, Math.Truncate(rigaVersamento.Importo).ToString());
                pdfFormFields.SetField(debitoDec, GetParteDecimale(rigaVersamento.Importo.ToString()));

                pdfFormFields.SetField(credito, "");
                pdfFormFields.SetField(creditoDec, "");
            }
            else
            {
                // Zero or negative amounts go to the credit column as a positive value: -45.10
                // shows "45" and "10" and adds 45.10 to saldoCredito.
                importoCredito = -rigaVersamento.Importo;
                saldoCredito = saldoCredito + importoCredito;
                pdfFormFields.SetField(credito, Math.Truncate(importoCredito).ToString());
                pdfFormFields.SetField(creditoDec, GetParteDecimale(importoCredito.ToString()));

                pdfFormFields.SetField(debito, "");
                pdfFormFields.SetField(debitoDec, "");
            }
        }

        /// <summary>
        /// Writes the bank header and the taxpayer fields; strings with spaces between characters
        /// spread one character per position across the form.
        /// </summary>
        private static void ImpostaDatiAnagrafici(ParametriAziendaAnagrafiche azienda, List<VersamentiBanche> listaVersamenti, AcroFields pdfFormFields)
        {
            // Intestazione Banca
            pdfFormFields.SetField(TAG_NomeBanca, listaVersamenti[0].Descrizione);
            // Every row of a form belongs to one bank, so the first row stands for all of them.
            pdfFormFields.SetField(TAG_Agenzia, listaVersamenti[0].Agenzia);
            pdfFormFields.SetField(TAG_ProvinciaBanca, listaVersamenti[0].Provincia);

            // Impostazione dati anagrafici
            if (string.IsNullOrWhiteSpace(azienda.CodiceFiscale))
            {
                pdfFormFields.SetField(TAG_CF, "");
            }
            else
            {
                String cf = "";
                // Each character is followed by three, four or five spaces by its index: four
                // after indexes 1 to 5, 8 and 12, five after 6, 7, 9, 10, 13 and 14, three after
                // all others (0, 11 and 15 onward). For "AB..." this starts "A   B    ".
                for (int i = 0; i < azienda.CodiceFiscale.Length; i++)
                {
                    cf += azienda.CodiceFiscale.Substring(i, 1);
                    if (i == 1 || i == 2 || i == 3 || i == 4 || i == 5 || i == 8 || i == 12)
                    {
                        cf += "    ";
                    }
                    else if (i == 6 || i == 7 || i == 9 || i == 10 || i == 13 || i == 14)
                    {
                        cf += "     ";
                    }
                    else
                    {
                        cf += "   ";
                    }
                }

                pdfFormFields.SetField(TAG_CF, cf);
            }

            // For a natural person the two name fields hold surname and first name; otherwise they
            // hold the two company name lines.
            if (!azienda.PersonaFisica)
            {
                // Ragione Sociale
                if (string.IsNullOrWhiteSpace(azienda.RagioneSociale))
                {
                    pdfFormFields.SetField(TAG_RagioneSociale, "");
                }
                else
                {
                    pdfFormFields.SetField(TAG_RagioneSociale, azienda.RagioneSociale);
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(azienda.Cognome))
                {
                    pdfFormFields.SetField(TAG_RagioneSociale, "");
                }
                else
                {
                    pdfFormFields.SetField(TAG_RagioneSociale, azienda.Cognome);
                }
            }

            if (!azienda.PersonaFisica)
            {
                // Ragione Sociale 2
                if (string.IsNullOrWhiteSpace(azienda.RagioneSociale2))
                {
                    pdfFormFields.SetField(TAG_RagioneSociale2, "");
                }
                else
                {
                    pdfFormFields.SetField(TAG_RagioneSociale2, azienda.RagioneSociale2);
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(azienda.Nome))
                {
                    pdfFormFields.SetField(TAG_RagioneSociale2, "");
                }
                else
                {
                    pdfFormFields.SetField(TAG_RagioneSociale2, azienda.Nome);
                }
            }

            // Sesso
            pdfFormFields.SetField(TAG_Sesso, azienda.Sesso);

            // Comune Nascita
            if (string.IsNullOrWhiteSpace(azienda.LuogoNascita))
            {
                pdfFormFields.SetField(TAG_ComuneNascita, "");
            }
            else
            {
                pdfFormFields.SetField(TAG_ComuneNascita, azienda.LuogoNascita);
            }

            // Provincia Nascita
            if (string.IsNullOrWhiteSpace(azienda.ProvinciaNascita))
            {
                pdfFormFields.SetField(TAG_ProvinciaNascita, "");
            }
            else
            {
                String prov = "";
                for (int i = 0; i < azienda.ProvinciaNascita.Length; i++)
                {
                    // Each letter is followed by four spaces, so "MI" becomes "M    I    ".
                    prov += azienda.ProvinciaNascita.Substring(i, 1) + "    ";
                }
                pdfFormFields.SetField(TAG_ProvinciaNascita, prov);
            }

            // A null date blanks all three date fields; otherwise each digit is followed by four
            // spaces.
            if (DBHelper.IsNullDate(azienda.DataNascita))
            {
                pdfFormFields.SetField(TAG_GG, "");
                pdfFormFields.SetField(TAG_MM, "");
                pdfFormFields.SetField(TAG_AAAA, "");
            }
            else
            {
                //Anno Nascita
                String anno = "";
                for (int i = 0; i < azienda.DataNascita.Year.ToString().Length; i++)
                {
                    anno += azienda.DataNascita.Year.ToString().Substring(i, 1) + "    ";
                }
                pdfFormFields.SetField(TAG_AAAA, anno);

                //Mese Nascita
                String mese = "";
                for (int i = 0; i < azienda.DataNascita.Month.ToString().Length; i++)
                {
                    // A one-digit month gets a leading "0    ", so March becomes "0    3    " and
                    // November "1    1    ".
                    if (azienda.DataNascita.Month.ToString().Length == 1) mese = "0    ";

                    mese += azienda.DataNascita.Month.ToString().Substring(i, 1) + "    ";
                }
                pdfFormFields.SetField(TAG_MM, mese);

                //Giorno Nascita
                String giorno = "";
                // The day has no zero padding, so the fifth gives "5    " and the fifteenth "1
                // 5    ".
                for (int i = 0; i < azienda.DataNascita.Day.ToString().Length; i++)
                {
                    giorno += azienda.DataNascita.Day.ToString().Substring(i, 1) + "    ";
                }
                pdfFormFields.SetField(TAG_GG, giorno);
            }

            // Comune di Residenza
            if (string.IsNullOrWhiteSpace(azienda.Citta))
            {
                pdfFormFields.SetField(TAG_ComuneResidenza, "");
            }
            else
            {
                pdfFormFields.SetField(TAG_ComuneResidenza, azienda.Citta);
            }

            // Provincia Residenza
            if (string.IsNullOrWhiteSpace(azienda.Provincia))
            {
                pdfFormFields.SetField(TAG_ProvinciaResidenza, "");
            }
            else
            {
                String prov = "";
                for (int i = 0; i < azienda.Provincia.Length; i++)
                {
                    prov += azienda.Provincia.Substring(i, 1) + "    ";
                }
                pdfFormFields.SetField(TAG_ProvinciaResidenza, prov);

            }
            //indirizzo residenza
            pdfFormFields.SetField(TAG_IndirizzoResidenza, azienda.Indirizzo);
        }

        /// <summary>
        /// Returns the first two characters after the decimal separator of an amount string, or
        /// "00" when there is none. decimal.ToString follows the current culture, so a comma is
        /// tried first and then a dot.
        /// </summary>
        private string GetParteDecimale(string importo)
        {
            var stringhe = importo.Split(new char[] { ',' });
            if (stringhe.Count() == 2)
            {
                // Digits past the second are cut, not rounded: "1234.567" gives "56".
                return stringhe[1].Substring(0, 2);
            }

            stringhe = importo.Split(new char[] { '.' });
            if (stringhe.Count() == 2)
            {
                return stringhe[1].Substring(0, 2);
            }

            // No separator means a whole amount, so "100" gives "00".
            return "00";
        }

        /// <summary>
        /// Loads each year's IvaTrimestrale flag into the entity's dictionary, keyed by year.
        /// </summary>
        private void RiempiIvaTrimestrale()
        {
            foreach (ParametriIvaSemplificato item in AlbeTorCommon.GetParametriIvaSemplificatoArray(AlbeTor))
            {
                // The key check keeps Add from throwing on a year that is already present, so the
                // first value seen for a year, including one from an earlier read, is kept.
                if (!Entity.ParametriIvaTrimestrali.ContainsKey(item.Anno))
                {
                    Entity.ParametriIvaTrimestrali.Add(item.Anno, item.IvaTrimestrale);
                }
            }
        }
    }
}
