/*
 * Prepares documents and accounting prints for the portal reached through CSProxy, sends them as
 * one ZIP per macro class, and later polls that portal to update each document's preservation
 * state in DMSDocInfo. Rows selected in a temp table are split by TipoMacroClasse. Each row
 * becomes a PDF plus an XML metadata file in a fresh folder, and that folder is zipped and sent in
 * fragments. The ZIP name is then stored on every row as its shipment code, which
 * AggiornaStatoFile later uses to ask the portal for results. Outcomes go into the result temp
 * tables exposed as properties. Each table must be created by its Crea method before any Riempi,
 * Svuota or id lookup reads its TableName. The send and state-update entry points create their own
 * tables on first use.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.Linq;
using System.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Linq;
using System.Diagnostics;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
    /// <summary>
    /// DataLayer del Servizio di Conservazione Sostitutiva
    /// </summary>
    public partial class ConservazioneSostitutivaDataLayer : DataLayerBase
    {
        /// <summary>
        /// CF azienda
        /// </summary>
        private string mCodiceFiscaleAzienda;

        /// <summary>
        /// Ambiente di Test (Sviluppo)
        /// </summary>
        private bool mIsDebugMode;

        #region Temp Tables Risultato

        /// <summary>
        /// Temp Tables Esito Positivo Invio
        /// </summary>
        public TempTable EsitoPositivoInvio { get; set; }

        /// <summary>
        /// Temp Tables Esito Negativo Invio
        /// </summary>
        public TempTable1N EsitoNegativoInvio { get; set; }

        /// <summary>
        /// Temp Tables Esito Positivo Aggiornamento Stato
        /// </summary>
        public TempTable EsitoPositivoAggiornamentoStato { get; set; }

        /// <summary>
        /// Temp Tables Esito Negativo Aggiornamento Stato
        /// </summary>
        public TempTable1N EsitoNegativoAggiornamentoStato { get; set; }

        /// <summary>
        /// Esito Spdizione
        /// </summary>
        public TempTable1N EsitoSpedizione { get; set; }

        #endregion

        #region Debug/Test
        /// <summary>
        /// Salva il percorso di generazione del file ZIP per controlli rapidi in fase di test
        /// </summary>
        private string mPath = @"C:\TEMP\_ConservazioneSostitutiva_ZIP";

        /// <summary>
        /// Salva il percorso di generazione del file ZIP per controlli rapidi in fase di test
        /// </summary>
        private string mTempZipPath = "";

        /// <summary>
        /// Attiva Log
        /// </summary>
        private bool mLogEnabled = true;

        /// <summary>
        /// Percorso Log
        /// </summary>
        private string mLogPath = @"C:\TEMP\Conservazione.txt";
        #endregion

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName"></param>
        protected ConservazioneSostitutivaDataLayer(string itemName)
            : base(itemName)
        {
            // The company tax code is read once, when the instance is built, and reused by every
            // Compila method as the CODFISCAZI value. A later change to the company parameters is
            // not seen by an instance that already exists.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            mCodiceFiscaleAzienda = parametriAzienda.CodiceFiscale;

            ParametriAziendaIntegrazioni parametriAziendaIntegrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
            // Test mode is switched on only when the portal user name, upper-cased, equals
            // TESTEDI001; otherwise mIsDebugMode keeps its default of false. The flag is handed to
            // every CSProxy built here and makes GeneraFileZIP keep the ZIP under mPath rather
            // than in a throwaway temp folder.
            if (!string.IsNullOrWhiteSpace(parametriAziendaIntegrazioni.UserNameConservazioneSostitutiva) && parametriAziendaIntegrazioni.UserNameConservazioneSostitutiva.ToUpper() == "TESTEDI001")
            {
                mIsDebugMode = true;
            }
        }

        #region Public Methods

        /// <summary>
        /// Verifica la connessione e la corretta impostazione dei dati di accesso al portale
        /// </summary>
        /// <returns>Messaggio Errore</returns>
        public string CheckConnessionePortale()
        {
            // Credentials are re-read from the company parameters on each call, so the check
            // always reflects the current settings rather than values cached in this instance.
            ParametriAziendaIntegrazioni parametriAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
            // A null, empty or whitespace-only user name or password fails here, before any
            // network call is made.
            if (string.IsNullOrWhiteSpace(parametriAzienda.UserNameConservazioneSostitutiva) || string.IsNullOrWhiteSpace(parametriAzienda.PasswordConservazioneSostitutiva))
            {
                return "Verificare le credenziali nei Parametri Integrazioni";
            }

            // A single ticket request serves only as a login probe: its data is discarded and only
            // HasErrors is looked at.
            CSProxy proxy = new CSProxy(parametriAzienda.UserNameConservazioneSostitutiva, parametriAzienda.PasswordConservazioneSostitutiva, mIsDebugMode);
            if (proxy.GetTicketGuidSingolo().HasErrors)
            {
                // Missing credentials and a refused ticket return the same text, so a caller
                // cannot tell the two cases apart from the message.
                return "Verificare le credenziali nei Parametri Integrazioni";
            }

            // An empty string is the success value that callers test for; any non-empty text is a
            // message meant for the user.
            return string.Empty;
        }

        /// <summary>
        /// Verifica la presenza del file nel portale di CS
        /// </summary>
        /// <param name="idDoc">Id File in archivio</param>
        /// <returns>Messaggio Errore</returns>
        public string CheckFileOnPortal(int idDoc)
        {
            // The license is checked first, so with the module disabled no database or portal
            // access takes place at all.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva))
            {
                return "La funzionalità di Conservazione Sostitutiva non abilitata";
            }

            // The document is loaded together with the AbilitaConservSost flag of its DMS class,
            // joined in by GetDocumentoDMS.
            DocumentoDMS documentoDMS = GetDocumentoDMS(idDoc);
            if (!documentoDMS.AbilitaConservazioneSostitutiva)
            {
                return "Documento senza Conservazione Sostitutiva abilitata";
            }

            // A document that was never sent needs no portal check, so the method succeeds at once
            // and leaves its state as it is.
            if (documentoDMS.StatoConservazione == DMSStatoConservazioneEnum.NonInviato)
            {
                return string.Empty;
            }

            ParametriAziendaIntegrazioni parametriAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
            // The shipment is looked up by the CodiceSpedizione stored on the document, which is
            // the ZIP name written by AggiornaCodiceSpedizione.
            CSProxy proxy = new CSProxy(parametriAzienda.UserNameConservazioneSostitutiva, parametriAzienda.PasswordConservazioneSostitutiva, mIsDebugMode);
            SoapResult soapResult = proxy.GetEsitoSpedizione(documentoDMS.CodiceSpedizione);

            if (!soapResult.HasErrors)
            {
                // The portal entry is matched on ExtCode against idDoc; GeneraFileXML writes the
                // document's IdFile into the extcode attribute, so the two sides agree when idDoc
                // is that IdFile.
                EsitoSpedizioneDocumento esitoSpedizione = ((EsitoSpedizione)soapResult.Data).EsitoSpedizioneDocumenti.FirstOrDefault(a => a.ExtCode == idDoc);
                // A match whose original file name starts with an underscore is handled like no
                // match at all and the reset goes ahead; any other match blocks the reset and the
                // state stays unchanged.
                if (esitoSpedizione != null && !esitoSpedizione.NomeFileOriginale.StartsWith("_"))
                {
                    return "Impossibile aggiornare lo stato del documento in quanto presente nel portale di Conservazione Sostitutiva";
                }

                // Resetting to NonInviato lets the document be picked up again by a normal send.
                AggiornaStatoConservazione(idDoc, DMSStatoConservazioneEnum.NonInviato);
                return string.Empty;
            }
            else
            {
                // On a failed call only two response bodies count as the shipment not existing on
                // the portal: an empty ticket reply, or a shipment reply with state SPDNEX and an
                // empty code. They must match the response text exactly, character for character,
                // for the reset to happen.
                if (soapResult.Result == @"<risposta servizio=""ws_as_ticket.singolo"" />" ||
                    soapResult.Result == @"<risposta servizio=""ws_as_servizio.esitospedizione""><spedizione codicespedizione="""" naturaspedizione="""" statospedizione=""SPDNEX"" /></risposta>")
                {
                    AggiornaStatoConservazione(idDoc, DMSStatoConservazioneEnum.NonInviato);
                    return string.Empty;
                }

                // Any other failed response leaves the stored state untouched and returns a
                // generic message without the portal's text.
                return "Impossibile aggiornare lo stato del documento";
            }
        }

        /// <summary>
        /// Invoca il servizio di gestione Report di Stampa di Estro ed invia uno dei documentiPrimari al DMS
        /// </summary>
        /// <param name="nomeFileZipNoExt">Descrizione del file zip</param>
        /// <param name="tipoMacroClasse">Tipo Macro Classe</param>
        /// <param name="rigaCS"></param>
        public void InviaReportDocumentoADMS(string nomeFileZipNoExt, TipoMacroClasse tipoMacroClasse, RigaDocumentoConservazioneSostitutiva rigaCS, ref bool reportVuoto)
        {
            // Errors from printing or from the DMS save are caught and filed as a negative row for
            // this document, so GeneraZipMacroclasse can move on to the next row. In that case
            // IdFile and ContenutoFile stay as they were before the call.
            try
            {
                // The attachment description is the name chosen by GeneraZipMacroclasse plus .pdf,
                // the same name later used for the PDF inside the ZIP.
                string description = rigaCS.NomeAllegato + ".pdf";
                byte[] contenutoFile = GetPDFDocumento(rigaCS.IdDoc, rigaCS.TipoDocumento, rigaCS.ReportItem, ref reportVuoto);

                // An empty print is not saved to the DMS; the negative row is written here and the
                // ref flag tells GeneraZipMacroclasse to skip this row entirely.
                if (reportVuoto)
                {
                    RiempiTabelleEsitoNegativo(nomeFileZipNoExt, tipoMacroClasse, new Exception("La stampa è vuota"), rigaCS);
                    reportVuoto = true;
                    return;
                }

                DMSEngine engine = new DMSEngine();
                // SaveCardAttachment attaches the PDF to the card identified by ItemName and
                // IdDoc; the operation tickets it returns carry the id of the new attachment.
                List<DMSOperationTicket> tickets = engine.SaveCardAttachment(rigaCS.ItemName, rigaCS.IdDoc.ToString(), description, contenutoFile, true, FeAttachmentType.Pdf, false)
                                                         .Data.Get<List<DMSOperationTicket>>("OperationTickets");

                // Only the first ticket is used. Its IDDoc becomes the row's IdFile, which is then
                // the DMSDocInfo key, the XML extcode and the key the portal results are matched
                // on. With no tickets the row keeps its previous IdFile and no content.
                if (tickets != null && tickets.Count > 0)
                {
                    rigaCS.IdFile = tickets.First().IDDoc;
                    rigaCS.ContenutoFile = contenutoFile;
                }
            }
            catch (Exception ex)
            {
                RiempiTabelleEsitoNegativo(nomeFileZipNoExt, tipoMacroClasse, ex, rigaCS);
            }
        }

        /// <summary>
        /// Stampa in PDF il documento idDoc con la stampa reportItem (the document's layout print). reportVuoto
        /// is set when the print gives no content.
        /// </summary>
        private byte[] GetPDFDocumento(int idDoc, TipologiaDocumento tipoDocumento, string reportItem, ref bool reportVuoto)
        {
            // The report engine is built for the layout item named on the row, and its default
            // entity is read first so every other print option keeps its configured value.
            var engineReport = Pellarex.EstroAF.Engines.Factory.EngineFactory.CreateEngine<Pellarex.Operativi.FincatoDocumentoOperativoEngine>(reportItem);
            var entityReport = (Pellarex.Operativi.FincatoDocumentoOperativoEntity)engineReport.ExecuteRead(new GenericParamEntity());
            // Type and id narrow the print to the single document being archived.
            entityReport.TipoDocumento = tipoDocumento;
            entityReport.IdDocumento = idDoc;
            // Both date bounds are set to the null date so that only TipoDocumento and IdDocumento
            // decide which document is printed.
            entityReport.DaDataDocumento = DBHelper.NullDateValue;
            entityReport.ADataDocumento = DBHelper.NullDateValue;

            // The print is produced straight to PDF in memory; nothing is written to disk at this
            // point.
            BinaryResultEntity result = engineReport.Execute(entityReport, ReportOuputType.PdfFormat);
            // A null or zero-length byte array both count as an empty print; the returned array
            // may be null, and callers must check the flag before using it.
            reportVuoto = result.Bytes == null || result.Bytes.Length == 0;
            return result.Bytes;
        }

        /// <summary>
        /// Invoca il servizio di gestione Report di Stampa di Estro ed invia uno dei documentiContabili al DMS
        /// </summary>
        public ResultEntity InviaReportContabileADMS(string itemName, byte[] contenutoFile, object[] metadati)
        {
            // The result starts empty, so any message in it at return comes from the save or from
            // the duplicate check below.
            ResultEntity resultEntity = new ResultEntity();
            string decrizioneFile = "";
            int idClasse = 0;
            // Each report item maps to a DMS class id and a file description. An item not listed
            // here keeps class 0 and an empty description, and none of the cases in
            // CheckAllegatoEsistente handles class 0.
            switch (itemName)
            {
                // Class 50 expects metadati as year then month, both short, as read by
                // CheckAllegatoEsistente.
                case "RptLibroGiornale":
                    idClasse = 50;
                    decrizioneFile = "Libro Giornale";

                    break;
                // Class 51 expects metadati as schema id (short), start date and end date.
                case "RptBilancioRiclass":
                    idClasse = 51;
                    decrizioneFile = "Bilancio Riclassificato";

                    break;

                // RptBilancioVerifica uses class 65, which CheckAllegatoEsistente handles together
                // with 52, so both expect the same two-date metadata layout.
                case "RptBilancioVerifica":
                    idClasse = 65;
                    decrizioneFile = "Bilancio di Verifica";
                    break;

                case "RptBilancioContrapposto":
                    idClasse = 52;
                    decrizioneFile = "Bilancio di Verifica Contrapposto";

                    break;

                // Class 53 expects year and month as shorts, the same layout used by the IVA
                // register classes 54 to 58.
                case "RptRiepRegIva":
                    idClasse = 53;
                    decrizioneFile = "Riepilogo Registri Iva";

                    break;

                case "RptRegVendite":
                    idClasse = 54;
                    decrizioneFile = "Registri Iva Vendite";

                    break;

                case "RptRegAcquisti":
                    idClasse = 55;
                    decrizioneFile = "Registri Iva Acquisti";

                    break;

                case "RptRegCorrispettivi":
                    idClasse = 56;
                    decrizioneFile = "Registri Iva Corrispettivi";

                    break;

                case "RptRegistroIvaAlMargine":

                    idClasse = 57;
                    decrizioneFile = "Registro Iva al Margine Analitico";

                    break;

                case "RptRegistroIvaAlMargineGlobale":

                    idClasse = 58;
                    decrizioneFile = "Registro Iva al Margine Globale";

                    break;

                // Class 59 expects year, category code (string, may be empty) and tax type
                // (short).
                case "RptLibroCespiti":
                    idClasse = 59;
                    decrizioneFile = "Libro Cespiti";

                    break;

                // Class 60 expects four dates: period start and end, then registration start and
                // end, where a null date means no filter on that bound.
                case "RptSchedaContabile":

                    idClasse = 60;
                    decrizioneFile = "Scheda Contabile";

                    break;

                // Class 61 expects year, month and warehouse code; class 62 below expects year and
                // warehouse code.
                case "RptGiornaleMag":
                    idClasse = 61;
                    decrizioneFile = "Giornale di Magazzino";

                    break;
                case "RptValoriz":
                    idClasse = 62;
                    decrizioneFile = "Valorizzazione di Magazzino";

                    break;

                // Class 63 expects only the year; class 64 below expects year and month.
                case "RptLibroInventari":
                    idClasse = 63;
                    decrizioneFile = "Libro Inventari";

                    break;

                case "RptCertifRitenute":
                    idClasse = 64;
                    decrizioneFile = "Certificazione Ritenute";

                    break;
            }

            // The duplicate check looks for an active DMS document of the same class with matching
            // metadata; when one exists nothing is saved and a message is returned instead.
            if (!CheckAllegatoEsistente(idClasse, metadati))
            {
                // The stored name is MC_, the report item and a 17-digit timestamp from
                // GetLongDateFormattedString, so two saves of the same report in different
                // milliseconds get different names.
                resultEntity = SaveAttachment(idClasse, metadati, decrizioneFile, "", contenutoFile, "MC_" + itemName + "_" + GetLongDateFormattedString(DateTime.Now));
                // The info message is added only when SaveAttachment returned no messages, so any
                // warning or error from the save is returned on its own.
                if (!resultEntity.HasMessages)
                {
                    resultEntity.MessageList.Add(new MessageItem("File aggiunto al documentale, pronto per l'invio in Conservazione Sostitutiva", -1, MessageType.Info));
                }
            }
            else
            {
                // This message carries no explicit type, unlike the info message added after a
                // successful save.
                resultEntity.MessageList.Add(new MessageItem("Allegato già presente", -1));
            }

            return resultEntity;
        }

        /// <summary>
        /// Crea e riempie la tabella dei documenti da inviare
        /// </summary>
        /// <param name="anno">Anno su cui cercare i documenti</param>
        /// <param name="tipoMacroClasse">Macroclasse</param>
        /// <returns></returns>
        public TempTable GetTempTableDocumenti(int anno, TipoMacroClasse tipoMacroClasse, bool rinvio)
        {
            // Parameters go to the stored procedure by name; the macro class is cast to its int
            // value and the resend flag passed as a boolean.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, (int)tipoMacroClasse));
            parameters.Add(new DataParameter("Rinvio", DataType.Boolean, rinvio));

            // The rows are sorted by registration date and then document number;
            // InviaDocumentiSelezionati later reads back from this table only the rows whose
            // IsSelected is 1.
            return CreateTempTableSP<RigaDocumentoConservazioneSostitutiva>("RigheDocumentiConservazioneSostitutiva", "DMSConservazioneSostitutiva", parameters, "DataRegistrazione, NumeroDocumento");
        }

        /// <summary>
        /// Invia i documenti selezionati
        /// </summary>
        /// <param name="tempTableName">Nome della table temporanea</param>
        /// <param name="rinvio">True, rinvio</param>
        /// <returns></returns>
        public void InviaDocumentiSelezionati(string tempTableName, bool rinvio)
        {
            ParametriAziendaIntegrazioni parametriAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
            // One proxy, and so one set of credentials and one test flag, serves every macro class
            // in this call.
            CSProxy proxy = new CSProxy(parametriAzienda.UserNameConservazioneSostitutiva, parametriAzienda.PasswordConservazioneSostitutiva, mIsDebugMode);

            string zipName = "";
            string tempZipDestinationDirectory = "";
            string compressedFilePath = "";

            // Macro classes are processed in this fixed order, one ZIP and one shipment each; a
            // class with no selected rows is skipped without creating a folder.
            TipoMacroClasse[] tipoMacroClasseArray = { TipoMacroClasse.AltroDocumentoCicloAttivo, TipoMacroClasse.AltroDocumentoCicloPassivo, TipoMacroClasse.AltroDocumento, TipoMacroClasse.LibroContabile };
            // Remembers the class currently being processed so the outer catch can file the
            // failure under it; it stays 0 if the failure happens before the loop.
            TipoMacroClasse tipoMacroClasseErrore = 0;

            try
            {
                // The two send tables are created only while the negative one does not exist yet,
                // so repeated calls on the same instance keep adding to the same tables until
                // SvuotaTabelleEsitoInvio clears them.
                if (EsitoNegativoInvio == null)
                {
                    CreaTabelleEsitoPositivoInvio();
                    CreaTabelleEsitoNegativoInvio();
                }

                // The table name is placed directly into the SQL text, so it must be the name of
                // the temp table filled by GetTempTableDocumenti.
                string sql = "SELECT * FROM " + tempTableName + " WHERE IsSelected = 1";
                List<RigaDocumentoConservazioneSostitutiva> righeSelezionate = DataDBFactory.DBCreate().ExecuteRead<List<RigaDocumentoConservazioneSostitutiva>>(sql);

                foreach (TipoMacroClasse tipoMacroClasse in tipoMacroClasseArray)
                {
                    tipoMacroClasseErrore = tipoMacroClasse;
                    if (righeSelezionate.Any(a => a.TipoMacroClasse == tipoMacroClasse))
                    {
                        // The ZIP name doubles as the shipment code that AggiornaCodiceSpedizione
                        // stores on each row and that AggiornaStatoFile later queries.
                        zipName = GetNomeFileZIP(tipoMacroClasse);
                        // Each class gets its own fresh folder, so PDF and XML files of different
                        // classes never end up in the same ZIP.
                        tempZipDestinationDirectory = GetTemporaryDirectory();

                        // An empty path comes back when no file was added for the class or when
                        // zipping failed, and in both cases nothing is sent.
                        compressedFilePath = GeneraZipMacroclasse(righeSelezionate.Where(a => a.TipoMacroClasse == tipoMacroClasse).ToList(), zipName, tipoMacroClasse, tempZipDestinationDirectory, rinvio);

                        if (!string.IsNullOrWhiteSpace(compressedFilePath))
                        {
                            // The whole ZIP is sent in fragments; the reply only says whether the
                            // shipment as a whole was accepted.
                            SoapResult rispostaSpedizione = proxy.SpedisciFileInFrammenti(compressedFilePath, tipoMacroClasse);

                            if (rispostaSpedizione.HasErrors)
                            {
                                // A refused shipment is filed with the raw portal response as the
                                // message text.
                                RiempiTabelleEsitoNegativo(zipName + ".zip", tipoMacroClasse, rispostaSpedizione.Result);
                            }
                            else
                            {
                                // An accepted shipment is recorded once per ZIP, not once per
                                // document.
                                RiempiTabellaEsitoPositivo(zipName + ".zip", tipoMacroClasse);
                            }

                            // The shipment code is written whatever the send outcome, and for
                            // every selected row of the class as passed to GeneraZipMacroclasse.
                            AggiornaCodiceSpedizione(righeSelezionate.Where(a => a.TipoMacroClasse == tipoMacroClasse).ToList(), zipName, tipoMacroClasse);

                            // The per-class folder is always deleted. The ZIP folder set by
                            // GeneraFileZIP is removed only outside test mode, where it is a fresh
                            // temp folder; in test mode it is mPath and the ZIP is kept there for
                            // inspection.
                            Directory.Delete(tempZipDestinationDirectory, true);
                            if (!mIsDebugMode)
                            {
                                Directory.Delete(mTempZipPath, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining classes; it is filed under the last ZIP name
                // and class reached, with .zip appended to the name here.
                RiempiTabelleEsitoNegativo(zipName + ".zip", tipoMacroClasseErrore, ex);
            }
        }

        /// <summary>
        /// Aggiorna lo stato dei file
        /// </summary>
        public void AggiornaStatoFile()
        {
            // As with sending, the state-update tables are created only once per instance and then
            // keep growing until SvuotaTabelleEsitoAggiornamentoStato clears them.
            if (EsitoNegativoAggiornamentoStato == null)
            {
                CreaTabelleEsitoPositivoAggiornamentoStato();
                CreaTabelleEsitoNegativoAggiornamentoStato();
            }

            ParametriAziendaIntegrazioni parametriAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
            CSProxy proxy = new CSProxy(parametriAzienda.UserNameConservazioneSostitutiva, parametriAzienda.PasswordConservazioneSostitutiva, mIsDebugMode);
            // Only shipments that still hold at least one document not in Conservato state are
            // polled.
            List<string> codiciSpedizione = GetCodiciSpedizione();

            foreach (string codiceSpedizione in codiciSpedizione)
            {
                // The documents are read before the portal call and exclude those already
                // Conservato, so archived documents are never touched again.
                List<DocumentoDMS> listaDocumentiDMS = GetDocumentiDMS(codiceSpedizione);

                // One portal query per shipment code returns the state of every document in that
                // shipment.
                SoapResult rispostaEsitoSpedizione = proxy.GetEsitoSpedizione(codiceSpedizione);
                if (!rispostaEsitoSpedizione.HasErrors)
                {
                    EsitoSpedizione esitoSpedizione = (EsitoSpedizione)rispostaEsitoSpedizione.Data;

                    foreach (DocumentoDMS documentoDMS in listaDocumentiDMS)
                    {
                        // The first attempt matches by ExtCode against IdFile, the value
                        // GeneraFileXML wrote into extcode.
                        EsitoSpedizioneDocumento esitoDoc = esitoSpedizione.EsitoSpedizioneDocumenti.FirstOrDefault(a => a.ExtCode == documentoDMS.IdFile);
                        if (esitoDoc != null)
                        {
                            // A rejection date in year 1900 is taken as no rejection, and the
                            // portal state then decides between Conservato for DOCSIGN and Inviato
                            // for anything else. Any other year marks the document Errato with the
                            // rejection message.
                            if (esitoDoc.DataRifiuto.Year == 1900)
                            {
                                DMSStatoConservazioneEnum statoConservazione = GetStatoConservazione(esitoDoc.Stato);
                                AggiornaStatoConservazione(documentoDMS.IdFile, statoConservazione);
                                RiempiTabellaEsitoPositivoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, statoConservazione);
                            }
                            else
                            {
                                AggiornaStatoConservazione(documentoDMS.IdFile, DMSStatoConservazioneEnum.Errato);
                                string message = "Documento rifiutato dal portale di Conservazione Sostitutiva";
                                RiempiTabelleEsitoNegativoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, message, DMSStatoConservazioneEnum.Errato);
                            }
                        }
                        else
                        {
                            // When no entry carries the IdFile, the document is matched by name
                            // instead: the portal's original file name up to its first dot is
                            // compared with NomeFilePortale, so a portal name ABC.pdf.xml is
                            // compared as ABC.
                            EsitoSpedizioneDocumento esitoSpedizioneDocumento = esitoSpedizione.EsitoSpedizioneDocumenti.FirstOrDefault(a => a.NomeFileOriginale.Substring(0, a.NomeFileOriginale.IndexOf(".")) == documentoDMS.NomeFilePortale);
                            if (esitoSpedizioneDocumento != null)
                            {
                                // On this name-matched path only DOCSIGN counts as success; any
                                // other state, even one still in progress, is recorded as Errato.
                                if (esitoSpedizioneDocumento.Stato == "DOCSIGN")
                                {
                                    DMSStatoConservazioneEnum statoConservazione = GetStatoConservazione(esitoSpedizioneDocumento.Stato);
                                    AggiornaStatoConservazione(documentoDMS.IdFile, statoConservazione);
                                    RiempiTabellaEsitoPositivoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, statoConservazione);
                                }
                                else if (esitoSpedizioneDocumento.Stato == "34")
                                {
                                    AggiornaStatoConservazione(documentoDMS.IdFile, DMSStatoConservazioneEnum.Errato);
                                    string message = "Il codice fiscale dell'azienda, impostato nei Parametri Azienda, non corrisponde a quello impostato sul portale";
                                    RiempiTabelleEsitoNegativoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, message, DMSStatoConservazioneEnum.Errato);
                                }
                                else
                                {
                                    AggiornaStatoConservazione(documentoDMS.IdFile, DMSStatoConservazioneEnum.Errato);
                                    string message = "Documento rifiutato dal portale di Conservazione Sostitutiva";
                                    RiempiTabelleEsitoNegativoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, message, DMSStatoConservazioneEnum.Errato);
                                }
                            }
                            else
                            {
                                // Found neither by id nor by name, the document is marked Errato
                                // and the user is told to reset it from the document search.
                                AggiornaStatoConservazione(documentoDMS.IdFile, DMSStatoConservazioneEnum.Errato);
                                string message = "Documento non presente sul portale di Conservazione Sostitutiva. Effettuare il Reset dello stato dalla Ricerca Documentale";
                                RiempiTabelleEsitoNegativoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, message, DMSStatoConservazioneEnum.Errato);
                            }
                        }
                    }
                }
                else
                {
                    // On a failed query the raw response is searched for the shipment state:
                    // SPDNEX marks every document of the shipment as missing, SPDALLKO as
                    // rejected. Any other failure leaves the documents untouched until the next
                    // run.
                    if (rispostaEsitoSpedizione.Result.Contains("statospedizione=\"SPDNEX"))
                    {
                        foreach (DocumentoDMS documentoDMS in listaDocumentiDMS)
                        {
                            AggiornaStatoConservazione(documentoDMS.IdFile, DMSStatoConservazioneEnum.Errato);
                            string message = "Documento non presente sul portale di Conservazione Sostitutiva. Effettuare il Reset dello stato dalla Ricerca Documentale";
                            RiempiTabelleEsitoNegativoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, message, DMSStatoConservazioneEnum.Errato);
                        }
                    }
                    else if (rispostaEsitoSpedizione.Result.Contains("statospedizione=\"SPDALLKO"))
                    {
                        foreach (DocumentoDMS documentoDMS in listaDocumentiDMS)
                        {
                            AggiornaStatoConservazione(documentoDMS.IdFile, DMSStatoConservazioneEnum.Errato);
                            string message = "Documento rifiutato dal portale di Conservazione Sostitutiva";
                            RiempiTabelleEsitoNegativoAggiornamentoStato(documentoDMS.Nome, documentoDMS.DataCreazione, documentoDMS.TipoMacroClasse, message, DMSStatoConservazioneEnum.Errato);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Crea le tabelle per l'esito positivo di spedizione del file
        /// </summary>
        public void CreaTabelleEsitoPositivoInvio()
        {
            // SELECT INTO with WHERE 0 = 1 copies only the column layout, so the temp table starts
            // empty with these names and types, and IdEsito holds the ids assigned by
            // GetNewIdEsitoPositivo.
            string emptyPositiveReturnSelectsqlString =
                @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS " + StaticHelper.Varchar + @"(100)) AS NomeFileZip, 
                                   CAST(NULL As Smallint) AS TipoMacroClasse
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            EsitoPositivoInvio = CreateTempTable<RigaEsitoConservazioneSostituitivaInvio>("EsitoPositivoInvio", emptyPositiveReturnSelectsqlString);
        }

        /// <summary>
        /// Crea le tabelle per l'esito negativo dell'invio del file
        /// </summary>
        public void CreaTabelleEsitoNegativoInvio()
        {
            // The master layout matches the positive table, one row per ZIP and class.
            string emptyNegativeReturnReportsqlString =
                @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS " + StaticHelper.Varchar + @"(100)) AS NomeFileZip, 
                                   CAST(NULL As Smallint) AS TipoMacroClasse
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            // The detail row carries the document data that RiempiTabelleEsitoNegativo copies from
            // a RigaDocumentoConservazioneSostitutiva, plus error type and message; a ZIP-level
            // error fills it with zeros, empty strings and null dates.
            string emptyNegativeReturnReportDetailsqlString =
                @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS " + StaticHelper.Varchar + @"(100)) AS NomeFile, CAST(0 As Int) AS IdDoc, CAST('' AS " + StaticHelper.Varchar + @"(70)) AS ItemName, 
                                         CAST(NULL As " + StaticHelper.DateTime + @") AS DataDocumento, CAST(NULL As " + StaticHelper.DateTime + @") AS DataRegistrazione, 
                                         CAST('' AS " + StaticHelper.Varchar + @"(20)) AS NumeroDocumento, CAST('' AS " + StaticHelper.Varchar + @"(16)) AS CodiceFiscale,
                                         CAST('' AS " + StaticHelper.Varchar + @"(16)) AS PartitaIva, CAST('' AS " + StaticHelper.Varchar + @"(80)) AS RagioneSociale, 
                                         CAST(0 As Int) AS AnnoFiscale, CAST(0 As Bit) AS ClasseLibera,  
                                         CAST(0 As Smallint) AS TipoErrore, CAST('' As " + StaticHelper.Varchar + @"(255)) AS Messaggio
                                  INTO " + TempTablePlaceHolder + @" 
                                  WHERE 0 = 1";

            // Master and detail are linked on IdEsito on both sides, so every detail row must
            // reuse an IdEsito already present in the master.
            PropertyRelation propertyRelation = new PropertyRelation("IdEsito", "IdEsito", DataType.Int);

            EsitoNegativoInvio = CreateTempTable1N<RigaEsitoConservazioneSostituitivaInvio, RigaEsitoNegativoConservazioneSostituitivaInvio>("EsitoNegativoInvio",
                                                                                                                                                emptyNegativeReturnReportsqlString, null,
                                                                                                                                                emptyNegativeReturnReportDetailsqlString, null,
                                                                                                                                                propertyRelation);
        }

        /// <summary>
        /// Crea le tabelle per l'esito positivo dell'aggiornamento dello stato del file
        /// </summary>
        public void CreaTabelleEsitoPositivoAggiornamentoStato()
        {
            // One row per document whose state was read successfully, with the stored state as its
            // int value.
            string emptyPositiveReturnSelectsqlString =
                @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS " + StaticHelper.Varchar + @"(100)) AS Nome, CAST(NULL AS " + StaticHelper.DateTime + @") AS DataCreazione,
                                   CAST(0 As Smallint) AS TipoMacroClasse, CAST(0 As Smallint) AS StatoConservazione
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            EsitoPositivoAggiornamentoStato = CreateTempTable<RigaEsitoConservazioneAggiornamentoStato>("EsitoPositivoAggiornamentoStato", emptyPositiveReturnSelectsqlString);
        }

        /// <summary>
        /// Crea le tabelle per l'esito negativo dell'aggiornamento dello stato del file
        /// </summary>
        public void CreaTabelleEsitoNegativoAggiornamentoStato()
        {
            string emptyNegativeReturnReportsqlString =
                @"SELECT CAST(0 As Int) AS IdEsito, CAST('' AS " + StaticHelper.Varchar + @"(100)) AS Nome, CAST(NULL AS " + StaticHelper.DateTime + @") AS DataCreazione,
                                   CAST(0 As Smallint) AS TipoMacroClasse, CAST(0 As Smallint) AS StatoConservazione
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            // Here the detail holds only error type and message; the document's identity lives in
            // the master row.
            string emptyNegativeReturnReportDetailsqlString =
                @"SELECT CAST(0 As Int) AS IdEsito, CAST(0 As Smallint) AS TipoErrore, CAST('' As " + StaticHelper.Varchar + @"(255)) AS Messaggio
                                  INTO " + TempTablePlaceHolder + @" 
                                  WHERE 0 = 1";

            PropertyRelation propertyRelation = new PropertyRelation("IdEsito", "IdEsito", DataType.Int);

            EsitoNegativoAggiornamentoStato = CreateTempTable1N<RigaEsitoConservazioneAggiornamentoStato, RigaEsitoNegativoConservazioneAggiornamentoStato>("EsitoNegativoAggiornamentoStato",
                                                                                                                                                emptyNegativeReturnReportsqlString, null,
                                                                                                                                                emptyNegativeReturnReportDetailsqlString, null,
                                                                                                                                                propertyRelation);
        }

        /// <summary>
        /// Crea le tabelle per l'esito della spedizione del file
        /// </summary>
        public void CreaTabelleEsitoSpedizione()
        {
            // Head and detail are keyed by the shipment code as a string instead of a numeric id,
            // as RiempiTabelleEsitoSpedizione writes them.
            string emptyNegativeReturnReportsqlString =
                @"SELECT CAST('' AS " + StaticHelper.Varchar + @"(100)) AS CodiceSpedizione, CAST(NULL AS " + StaticHelper.DateTime + @") AS DataPresaInCarico, 
                                   CAST('' AS " + StaticHelper.Varchar + @"(20)) AS StatoSpedizione, CAST('' AS " + StaticHelper.Varchar + @"(50)) AS CodiceClasseDocumentale
                            INTO " + TempTablePlaceHolder + @" 
                            WHERE 0 = 1";

            string emptyNegativeReturnReportDetailsqlString =
                @"SELECT CAST('' AS " + StaticHelper.Varchar + @"(100)) AS CodiceSpedizione, CAST(NULL AS " + StaticHelper.DateTime + @") AS DataArchiviazioneDocumentale, 
                                         CAST(NULL AS " + StaticHelper.DateTime + @") AS DataConservazioneSostitutiva, CAST('' AS " + StaticHelper.Varchar + @"(100)) AS NomeFileOriginale,
                                         CAST('' AS " + StaticHelper.Varchar + @"(20)) AS Stato, CAST('' AS " + StaticHelper.Varchar + @"(50)) AS Errore
                                  INTO " + TempTablePlaceHolder + @" 
                                  WHERE 0 = 1";

            // The relation is typed as a string to match the CodiceSpedizione column on both
            // sides.
            PropertyRelation propertyRelation = new PropertyRelation("CodiceSpedizione", "CodiceSpedizione", DataType.String);

            EsitoSpedizione = CreateTempTable1N<EsitoSpedizioneTesta, EsitoSpedizioneDocumento>("EsitoSpedizione",
                                                                                                emptyNegativeReturnReportsqlString, null,
                                                                                                emptyNegativeReturnReportDetailsqlString, null,
                                                                                                propertyRelation);
        }

        /// <summary>
        /// Svuota le tabelle d'esito con dati da eccezione
        /// </summary>
        public void SvuotaTabelleEsitoSpedizione()
        {
            // TableName is read from the properties, so this must run after
            // CreaTabelleEsitoSpedizione has set them. Only rows are deleted; the tables
            // themselves remain for the next fill.
            DataDB db = DataDBFactory.DBCreate();
            string sql = "";

            if (!string.IsNullOrWhiteSpace(EsitoSpedizione.Master.TableName))
            {
                sql = "DELETE FROM " + EsitoSpedizione.Master.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(EsitoSpedizione.Slave.TableName))
            {
                sql = "DELETE FROM " + EsitoSpedizione.Slave.TableName;
                db.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Svuota le tabelle d'esito con dati da eccezione
        /// </summary>
        public void SvuotaTabelleEsitoInvio()
        {
            // The three send tables are emptied in turn, each only when it has a name; the
            // properties must already be set by the Crea methods.
            DataDB db = DataDBFactory.DBCreate();
            string sql = "";

            if (!string.IsNullOrWhiteSpace(EsitoPositivoInvio.TableName))
            {
                sql = "DELETE FROM " + EsitoPositivoInvio.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(EsitoNegativoInvio.Master.TableName))
            {
                sql = "DELETE FROM " + EsitoNegativoInvio.Master.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(EsitoNegativoInvio.Slave.TableName))
            {
                sql = "DELETE FROM " + EsitoNegativoInvio.Slave.TableName;
                db.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Svuota le tabelle d'esito con dati da eccezione
        /// </summary>
        public void SvuotaTabelleEsitoAggiornamentoStato()
        {
            // Same pattern for the state-update tables; emptying them also restarts the ids handed
            // out by the GetNewIdEsito methods at 1.
            DataDB db = DataDBFactory.DBCreate();
            string sql = "";

            if (!string.IsNullOrWhiteSpace(EsitoPositivoAggiornamentoStato.TableName))
            {
                sql = "DELETE FROM " + EsitoPositivoAggiornamentoStato.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(EsitoNegativoAggiornamentoStato.Master.TableName))
            {
                sql = "DELETE FROM " + EsitoNegativoAggiornamentoStato.Master.TableName;
                db.ExecuteCommand(sql);
            }

            if (!string.IsNullOrWhiteSpace(EsitoNegativoAggiornamentoStato.Slave.TableName))
            {
                sql = "DELETE FROM " + EsitoNegativoAggiornamentoStato.Slave.TableName;
                db.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Riempie la tabella d'esito positivo con dati da eccezione
        /// </summary>
        /// <param name="nomeFileZip"></param>
        /// <param name="tipoMacroClasse"></param>
        public void RiempiTabellaEsitoPositivo(string nomeFileZip, TipoMacroClasse tipoMacroClasse)
        {
            // The id is the current highest IdEsito plus one, so it is unique only while rows are
            // added one at a time through these methods.
            int idEsito = GetNewIdEsitoPositivo();
            string sql = "";

            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters.Add(new DataParameter("NomeFileZip", DataType.String, nomeFileZip));
            // The macro class is passed as the enum value itself into an Int parameter.
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
            sql = @"INSERT INTO " + EsitoPositivoInvio.TableName + @" (IdEsito, NomeFileZip, TipoMacroClasse)
                     VALUES (@IdEsito, @NomeFileZip, @TipoMacroClasse)";

            dataDB.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Riempie le tabelle d'esito negativo con dati da plugin
        /// </summary>
        /// <param name="nomeFileZip"></param>
        /// <param name="tipoMacroClasse"></param>
        /// <param name="soapResult"></param>
        public void RiempiTabelleEsitoNegativo(string nomeFileZip, TipoMacroClasse tipoMacroClasse, string soapResult)
        {
            // .zip is appended when missing, so callers may pass the name with or without it while
            // the stored value always ends in .zip.
            if (!nomeFileZip.EndsWith(".zip"))
            {
                nomeFileZip += ".zip";
            }

            // This overload always adds a new master row, even if one already exists for the same
            // ZIP and class.
            int idEsito = GetNewIdEsitoNegativo();
            string sql = "";

            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters.Add(new DataParameter("NomeFileZip", DataType.String, nomeFileZip));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
            sql = @"INSERT INTO " + EsitoNegativoInvio.Master.TableName + @" (IdEsito, NomeFileZip, TipoMacroClasse)
                     VALUES (@IdEsito, @NomeFileZip, @TipoMacroClasse)";

            dataDB.ExecuteCommand(sql, parameters);

            // A ZIP-level failure still writes one detail row, with placeholder document data and
            // the portal response as its message, so the master row is never left without detail.
            sql = @"INSERT INTO " + EsitoNegativoInvio.Slave.TableName + @" 
                     (IdEsito, NomeFile, IdDoc, ItemName, DataDocumento, DataRegistrazione, 
                      NumeroDocumento, CodiceFiscale, PartitaIva, RagioneSociale, 
                      AnnoFiscale, ClasseLibera, TipoErrore, Messaggio)
                     VALUES (@IdEsito, @NomeFile, @IdDoc, @ItemName, @DataDocumento, @DataRegistrazione, 
                             @NumeroDocumento, @CodiceFiscale, @PartitaIva, @RagioneSociale, 
                             @AnnoFiscale, @ClasseLibera, @TipoErrore, @Messaggio)";

            DataParameters parameters1 = new DataParameters();
            parameters1 = new DataParameters();
            parameters1.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters1.Add(new DataParameter("NomeFile", DataType.String, nomeFileZip));
            // Id 0, empty strings and null dates mark the row as not tied to any document.
            parameters1.Add(new DataParameter("IdDoc", DataType.Int, 0));
            parameters1.Add(new DataParameter("ItemName", DataType.String, ""));
            parameters1.Add(new DataParameter("DataDocumento", DataType.Date, DBHelper.NullDateValue));
            parameters1.Add(new DataParameter("DataRegistrazione", DataType.Date, DBHelper.NullDateValue));
            parameters1.Add(new DataParameter("NumeroDocumento", DataType.String, ""));
            parameters1.Add(new DataParameter("CodiceFiscale", DataType.String, ""));
            parameters1.Add(new DataParameter("PartitaIva", DataType.String, ""));
            parameters1.Add(new DataParameter("RagioneSociale", DataType.String, ""));
            parameters1.Add(new DataParameter("AnnoFiscale", DataType.Int, 0));
            parameters1.Add(new DataParameter("ClasseLibera", DataType.Boolean, false));
            // TipoErrore is always 1 in every detail row written by this class.
            parameters1.Add(new DataParameter("@TipoErrore", DataType.Int, 1));
            parameters1.Add(new DataParameter("@Messaggio", DataType.String, soapResult));
            dataDB.ExecuteCommand(sql, parameters1);
        }

        /// <summary>
        /// Riempie le tabelle d'esito negativo con dati da plugin
        /// </summary>
        /// <param name="nomeFileZip"></param>
        /// <param name="tipoMacroClasse"></param>
        /// <param name="ex"></param>
        public void RiempiTabelleEsitoNegativo(string nomeFileZip, TipoMacroClasse tipoMacroClasse, Exception ex)
        {
            // Same normalisation as the string overload, so both produce identical ZIP names in
            // the master table.
            if (!nomeFileZip.EndsWith(".zip"))
            {
                nomeFileZip += ".zip";
            }

            // A new master row on every call, as in the string overload.
            int idEsito = GetNewIdEsitoNegativo();
            string sql = "";

            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters.Add(new DataParameter("NomeFileZip", DataType.String, nomeFileZip));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
            sql = @"INSERT INTO " + EsitoNegativoInvio.Master.TableName + @" (IdEsito, NomeFileZip, TipoMacroClasse)
                     VALUES (@IdEsito, @NomeFileZip, @TipoMacroClasse)";

            dataDB.ExecuteCommand(sql, parameters);

            sql = @"INSERT INTO " + EsitoNegativoInvio.Slave.TableName + @" 
                     (IdEsito, NomeFile, IdDoc, ItemName, DataDocumento, DataRegistrazione, 
                      NumeroDocumento, CodiceFiscale, PartitaIva, RagioneSociale, 
                      AnnoFiscale, ClasseLibera, TipoErrore, Messaggio)
                     VALUES (@IdEsito, @NomeFile, @IdDoc, @ItemName, @DataDocumento, @DataRegistrazione, 
                             @NumeroDocumento, @CodiceFiscale, @PartitaIva, @RagioneSociale, 
                             @AnnoFiscale, @ClasseLibera, @TipoErrore, @Messaggio)";

            DataParameters parameters1 = new DataParameters();
            parameters1 = new DataParameters();
            parameters1.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters1.Add(new DataParameter("NomeFile", DataType.String, nomeFileZip));
            parameters1.Add(new DataParameter("IdDoc", DataType.Int, 0));
            parameters1.Add(new DataParameter("ItemName", DataType.String, ""));
            parameters1.Add(new DataParameter("DataDocumento", DataType.Date, DBHelper.NullDateValue));
            parameters1.Add(new DataParameter("DataRegistrazione", DataType.Date, DBHelper.NullDateValue));
            parameters1.Add(new DataParameter("NumeroDocumento", DataType.String, ""));
            parameters1.Add(new DataParameter("CodiceFiscale", DataType.String, ""));
            parameters1.Add(new DataParameter("PartitaIva", DataType.String, ""));
            parameters1.Add(new DataParameter("RagioneSociale", DataType.String, ""));
            parameters1.Add(new DataParameter("AnnoFiscale", DataType.Int, 0));
            parameters1.Add(new DataParameter("ClasseLibera", DataType.Boolean, false));
            parameters1.Add(new DataParameter("@TipoErrore", DataType.Int, 1));
            // Only the exception message is kept; type and stack trace are not stored.
            parameters1.Add(new DataParameter("@Messaggio", DataType.String, ex.Message));
            dataDB.ExecuteCommand(sql, parameters1);
        }

        /// <summary>
        /// Riempie le tabelle d'esito negativo con dati da plugin
        /// </summary>
        /// <param name="nomeFileZip"></param>
        /// <param name="tipoMacroClasse"></param>
        /// <param name="ex"></param>
        public void RiempiTabelleEsitoNegativo(string nomeFileZip, TipoMacroClasse tipoMacroClasse, Exception ex, RigaDocumentoConservazioneSostitutiva riga)
        {
            // Names arrive both with and without .zip, so normalising first lets
            // CheckEsitoPresente find rows written by either kind of call.
            if (!nomeFileZip.EndsWith(".zip"))
            {
                nomeFileZip += ".zip";
            }

            DataDB dataDB = DataDBFactory.DBCreate();
            string sql = "";

            int idEsito = 0;

            // Rows from the same ZIP and class share one master row: an existing IdEsito is reused
            // and only a detail row is added, so the report groups all failing documents under
            // their ZIP.
            if (!CheckEsitoPresente(nomeFileZip, tipoMacroClasse, ref idEsito))
            {
                idEsito = GetNewIdEsitoNegativo();

                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
                parameters.Add(new DataParameter("NomeFileZip", DataType.String, nomeFileZip));
                parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
                sql = @"INSERT INTO " + EsitoNegativoInvio.Master.TableName + @" (IdEsito, NomeFileZip, TipoMacroClasse)
                     VALUES (@IdEsito, @NomeFileZip, @TipoMacroClasse)";

                dataDB.ExecuteCommand(sql, parameters);
            }

            sql = @"INSERT INTO " + EsitoNegativoInvio.Slave.TableName + @" 
                     (IdEsito, NomeFile, IdDoc, ItemName, DataDocumento, DataRegistrazione, 
                      NumeroDocumento, CodiceFiscale, PartitaIva, RagioneSociale, 
                      AnnoFiscale, ClasseLibera, TipoErrore, Messaggio)
                     VALUES (@IdEsito, @NomeFile, @IdDoc, @ItemName, @DataDocumento, @DataRegistrazione, 
                             @NumeroDocumento, @CodiceFiscale, @PartitaIva, @RagioneSociale, 
                             @AnnoFiscale, @ClasseLibera, @TipoErrore, @Messaggio)";

            DataParameters parameters1 = new DataParameters();
            parameters1 = new DataParameters();
            parameters1.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            // The file name shown is the attachment name plus .pdf, or empty when the row has no
            // name yet, for instance when the failure happened before GeneraZipMacroclasse
            // assigned one.
            parameters1.Add(new DataParameter("NomeFile", DataType.String, !string.IsNullOrWhiteSpace(riga.NomeAllegato) ? riga.NomeAllegato + ".pdf" : string.Empty));
            // Document data is copied from the row so the user can identify which document failed.
            parameters1.Add(new DataParameter("IdDoc", DataType.Int, riga.IdDoc));
            parameters1.Add(new DataParameter("ItemName", DataType.String, riga.ItemName));
            parameters1.Add(new DataParameter("DataDocumento", DataType.Date, riga.DataDocumento));
            parameters1.Add(new DataParameter("DataRegistrazione", DataType.Date, riga.DataRegistrazione));
            parameters1.Add(new DataParameter("NumeroDocumento", DataType.String, riga.NumeroDocumento));
            parameters1.Add(new DataParameter("CodiceFiscale", DataType.String, riga.CodiceFiscale));
            parameters1.Add(new DataParameter("PartitaIva", DataType.String, riga.PartitaIva));
            parameters1.Add(new DataParameter("RagioneSociale", DataType.String, riga.RagioneSociale));
            parameters1.Add(new DataParameter("AnnoFiscale", DataType.Int, riga.AnnoFiscale));
            parameters1.Add(new DataParameter("ClasseLibera", DataType.Boolean, riga.ClasseLibera));
            parameters1.Add(new DataParameter("@TipoErrore", DataType.Int, 1));
            parameters1.Add(new DataParameter("@Messaggio", DataType.String, ex.Message));
            dataDB.ExecuteCommand(sql, parameters1);
        }

        /// <summary>
        /// Riempie le tabelle d'esito positivo dell'aggiornamento dello stato con dati da plugin
        /// </summary>
        /// <param name="nomeFile"></param>
        /// <param name="tipoMacroClasse"></param>
        public void RiempiTabellaEsitoPositivoAggiornamentoStato(string nomeFile, DateTime dataCreazione, TipoMacroClasse tipoMacroClasse, DMSStatoConservazioneEnum statoConservazione)
        {
            // Ids come from the positive state-update table, independently of the negative one, so
            // the two can hold the same IdEsito values.
            int idEsito = GetNewIdEsitoPositivoAggiornamentoStato();
            string sql = "";

            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            // .pdf is appended to the DMS document name, so the caller passes the name without
            // extension.
            parameters.Add(new DataParameter("Nome", DataType.String, nomeFile + ".pdf"));
            parameters.Add(new DataParameter("DataCreazione", DataType.Date, dataCreazione));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
            parameters.Add(new DataParameter("StatoConservazione", DataType.Int, statoConservazione));
            sql = @"INSERT INTO " + EsitoPositivoAggiornamentoStato.TableName + @" (IdEsito, Nome, DataCreazione, TipoMacroClasse, StatoConservazione)
                     VALUES (@IdEsito, @Nome, @DataCreazione, @TipoMacroClasse, @StatoConservazione)";

            dataDB.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Riempie le tabelle d'esito negativo dell'aggiornamento dello stato con dati da plugin
        /// </summary>
        /// <param name="nomeFile"></param>
        /// <param name="tipoMacroClasse"></param>
        /// <param name="message"></param>
        public void RiempiTabelleEsitoNegativoAggiornamentoStato(string nomeFile, DateTime dataCreazione, TipoMacroClasse tipoMacroClasse, string message, DMSStatoConservazioneEnum statoConservazione)
        {
            // Master and detail share the id fetched from the negative master table before either
            // insert runs.
            int idEsito = GetNewIdEsitoNegativoAggiornamentoStato();
            string sql = "";

            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            // As in the positive table, .pdf is appended to the name.
            parameters.Add(new DataParameter("Nome", DataType.String, nomeFile + ".pdf"));
            parameters.Add(new DataParameter("DataCreazione", DataType.Date, dataCreazione));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
            parameters.Add(new DataParameter("StatoConservazione", DataType.Int, statoConservazione));
            sql = @"INSERT INTO " + EsitoNegativoAggiornamentoStato.Master.TableName + @" (IdEsito, Nome, DataCreazione, TipoMacroClasse, StatoConservazione)
                     VALUES (@IdEsito, @Nome, @DataCreazione, @TipoMacroClasse, @StatoConservazione)";

            dataDB.ExecuteCommand(sql.ToString(), parameters);

            sql = @"INSERT INTO " + EsitoNegativoAggiornamentoStato.Slave.TableName + @" 
                     (IdEsito, TipoErrore, Messaggio)
                     VALUES (@IdEsito, @TipoErrore, @Messaggio)";

            DataParameters parameters1 = new DataParameters();
            parameters1 = new DataParameters();
            parameters1.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters1.Add(new DataParameter("@TipoErrore", DataType.Int, 1));
            parameters1.Add(new DataParameter("@Messaggio", DataType.String, message));
            dataDB.ExecuteCommand(sql, parameters1);
        }

        /// <summary>
        /// Riempie le tabelle d'esito negativo dell'aggiornamento dello stato con dati da plugin
        /// </summary>
        /// <param name="nomeFile"></param>
        /// <param name="tipoMacroClasse"></param>
        /// <param name="ex"></param>
        public void RiempiTabelleEsitoNegativoAggiornamentoStato(string nomeFile, DateTime dataCreazione, TipoMacroClasse tipoMacroClasse, Exception ex)
        {
            // This overload stores the name as given, without adding .pdf, and leaves
            // StatoConservazione out of the insert.
            int idEsito = GetNewIdEsitoNegativoAggiornamentoStato();
            string sql = "";

            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters.Add(new DataParameter("Nome", DataType.String, nomeFile));
            parameters.Add(new DataParameter("DataCreazione", DataType.Date, dataCreazione));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));
            sql = @"INSERT INTO " + EsitoNegativoAggiornamentoStato.Master.TableName + @" (IdEsito, Nome, DataCreazione, TipoMacroClasse)
                     VALUES (@IdEsito, @Nome, @DataCreazione, @TipoMacroClasse)";

            dataDB.ExecuteCommand(sql.ToString(), parameters);

            sql = @"INSERT INTO " + EsitoNegativoAggiornamentoStato.Slave.TableName + @" 
                     (IdEsito, TipoErrore, Messaggio)
                     VALUES (@IdEsito, @TipoErrore, @Messaggio)";

            DataParameters parameters1 = new DataParameters();
            parameters1 = new DataParameters();
            parameters1.Add(new DataParameter("IdEsito", DataType.Int, idEsito));
            parameters1.Add(new DataParameter("@TipoErrore", DataType.Int, 1));
            parameters1.Add(new DataParameter("@Messaggio", DataType.String, ex.Message));
            dataDB.ExecuteCommand(sql, parameters1);
        }

        /// <summary>
        /// Riempie le tabelle d'esito negativo dell'aggiornamento dello stato con dati da plugin
        /// </summary>
        /// <param name="esitoSpedizione">Dati esito spedizione</param>
        public void RiempiTabelleEsitoSpedizione(EsitoSpedizione esitoSpedizione)
        {
            // One head row from the shipment's head, then one detail row per document, each keyed
            // by the document's own CodiceSpedizione; CreaTabelleEsitoSpedizione must have run
            // first.
            string sql = "";
            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("CodiceSpedizione", DataType.String, esitoSpedizione.EsitoSpedizioneTesta.CodiceSpedizione));
            parameters.Add(new DataParameter("DataPresaInCarico", DataType.Date, esitoSpedizione.EsitoSpedizioneTesta.DataPresaInCarico));
            parameters.Add(new DataParameter("StatoSpedizione", DataType.String, esitoSpedizione.EsitoSpedizioneTesta.StatoSpedizione));
            parameters.Add(new DataParameter("CodiceClasseDocumentale", DataType.String, esitoSpedizione.EsitoSpedizioneTesta.CodiceClasseDocumentale));
            sql = @"INSERT INTO " + EsitoSpedizione.Master.TableName + @" 
                     (CodiceSpedizione, DataPresaInCarico, StatoSpedizione, CodiceClasseDocumentale)
                     VALUES (@CodiceSpedizione, @DataPresaInCarico, @StatoSpedizione, @CodiceClasseDocumentale)";

            dataDB.ExecuteCommand(sql, parameters);

            sql = @"INSERT INTO " + EsitoSpedizione.Slave.TableName + @" 
                     (CodiceSpedizione, DataArchiviazioneDocumentale, DataConservazioneSostitutiva, NomeFileOriginale, Stato, Errore) 
                     VALUES (@CodiceSpedizione, @DataArchiviazioneDocumentale, @DataConservazioneSostitutiva, @NomeFileOriginale, @Stato, @Errore)";

            // An empty document list leaves only the head row in the tables.
            foreach (EsitoSpedizioneDocumento riga in esitoSpedizione.EsitoSpedizioneDocumenti)
            {
                DataParameters parameters1 = new DataParameters();
                parameters1 = new DataParameters();
                parameters1.Add(new DataParameter("CodiceSpedizione", DataType.String, riga.CodiceSpedizione));
                parameters1.Add(new DataParameter("DataArchiviazioneDocumentale", DataType.Date, riga.DataArchiviazioneDocumentale));
                parameters1.Add(new DataParameter("DataConservazioneSostitutiva", DataType.Date, riga.DataConservazioneSostitutiva));
                parameters1.Add(new DataParameter("NomeFileOriginale", DataType.String, riga.NomeFileOriginale));
                parameters1.Add(new DataParameter("Stato", DataType.String, riga.Stato));
                parameters1.Add(new DataParameter("Errore", DataType.String, riga.Errore));
                dataDB.ExecuteCommand(sql, parameters1);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Verifica se è già presente nella tabella di esiti una riga di esito con lo stesso nome di file ZIP
        /// </summary>
        /// <param name="nomeFileZip">Nome del file Zip</param>
        /// <param name="tipoMacroClasse"></param>
        /// <param name="idEsito">Passa l'idEsito nel caso sia già presente</param>
        /// <returns>True, presente</returns>
        private bool CheckEsitoPresente(string nomeFileZip, TipoMacroClasse tipoMacroClasse, ref int idEsito)
        {
            // Both the ZIP name and the macro class must match, so the same ZIP name under two
            // classes gives two separate master rows.
            string sql = @"SELECT IdEsito FROM " + EsitoNegativoInvio.Master.TableName + @" WHERE NomeFileZip = @NomeFileZip AND TipoMacroClasse = @TipoMacroClasse";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("NomeFileZip", DataType.String, nomeFileZip));
            parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, tipoMacroClasse));

            DataTable dataTable = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            dataDB.ExecuteRead(dataTable, sql, parameters);

            // When several rows match, the first row returned decides the id.
            if (dataTable.Rows.Count > 0)
            {
                idEsito = dataTable.Rows[0].GetField<int>("IdEsito");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ritorna lo stato corretto di conservazione, a partire dallo stato restituito dal portale
        /// </summary>
        /// <param name="stato"></param>
        /// <returns></returns>
        private DMSStatoConservazioneEnum GetStatoConservazione(string stato)
        {
            // Only DOCSIGN maps to Conservato; every other portal state, including empty or null,
            // maps to Inviato and never to Errato.
            DMSStatoConservazioneEnum statoConservazione = DMSStatoConservazioneEnum.Inviato;
            if (stato == "DOCSIGN")
            {
                statoConservazione = DMSStatoConservazioneEnum.Conservato;
            }

            return statoConservazione;
        }

        /// <summary>
        /// Genera il file Zip della macroclasse con nome di formato MC_YYMMDD_NN.zip
        /// </summary>
        /// <param name="righeSelezionate">Righe selezionate</param>
        /// <param name="tipoMacroClasse">Macroclasse del file zip da generare</param>
        /// <param name="tempDirectory">Stringa del percorso di dove andare a mettere il file Zip</param>
        private string GeneraZipMacroclasse(List<RigaDocumentoConservazioneSostitutiva> righeSelezionate, string nomeFileNoExt, TipoMacroClasse tipoMacroClasse, string tempDirectory, bool rinvio)
        {
            // Set once at least one row has had its PDF and XML written; it decides whether a ZIP
            // is built at all.
            bool fileAggiunto = false;
            // An empty list yields an empty path, which the caller treats as nothing to send.
            if (righeSelezionate.Count == 0)
            {
                return "";
            }

            foreach (RigaDocumentoConservazioneSostitutiva rigaCS in righeSelezionate)
            {
                // On a first send each row is taken as Inviato without asking the portal; on
                // resend the portal is asked for the row's current state, one call per row.
                DMSStatoConservazioneEnum statoConservazione = DMSStatoConservazioneEnum.Inviato;
                if (rinvio)
                {
                    statoConservazione = GetStatoDocumentoPortale(rigaCS.IdFile);
                }

                // Only rows in NonInviato or Inviato are built; Conservato and Errato fall to the
                // else branch below.
                if (statoConservazione == DMSStatoConservazioneEnum.NonInviato || statoConservazione == DMSStatoConservazioneEnum.Inviato)
                {
                    // Without an existing attachment, a row flagged GeneraFincato has its PDF
                    // printed and saved to the DMS now; the same timestamped name serves as both
                    // attachment name and portal name.
                    if (!rigaCS.AllegatoPresente)
                    {
                        if (rigaCS.GeneraFincato)
                        {
                            rigaCS.NomeAllegato = "MC_" + rigaCS.ItemName + "_" + GetLongDateFormattedString(DateTime.Now);
                            rigaCS.NomeFilePortale = rigaCS.NomeAllegato;
                            bool reportVuoto = false;
                            InviaReportDocumentoADMS(nomeFileNoExt, tipoMacroClasse, rigaCS, ref reportVuoto);
                            // The negative row for an empty print was already written by
                            // InviaReportDocumentoADMS, so the row is just skipped and its stored
                            // state is left unchanged.
                            if (reportVuoto)
                            {
                                continue;
                            }

                            // Stores the portal name on the new attachment's DMSDocInfo row, keyed
                            // by the IdFile that InviaReportDocumentoADMS has just set.
                            AggiornaNomeAllegato(rigaCS.IdFile, rigaCS.NomeFilePortale);
                        }
                    }
                    else
                    {
                        // An existing attachment gets a fresh portal name on a first send; on
                        // resend NomeFilePortale is left as the row carries it.
                        if (!rinvio)
                        {
                            rigaCS.NomeFilePortale = "MC_" + rigaCS.ItemName + "_" + GetLongDateFormattedString(DateTime.Now);
                            AggiornaNomeAllegato(rigaCS.IdFile, rigaCS.NomeFilePortale);
                        }
                    }

                    // A row with neither an attachment nor a print to generate has no PDF to send
                    // and is reported as missing its primary PDF.
                    if (!rigaCS.AllegatoPresente && !rigaCS.GeneraFincato)
                    {
                        RiempiTabelleEsitoNegativo(nomeFileNoExt, tipoMacroClasse, new Exception("Documento primario PDF assente"), rigaCS);
                    }
                    else
                    {
                        // PDF and XML go into the class folder, and the state becomes Inviato
                        // before the ZIP is even built or sent. GeneraFilePDF and GeneraFileXML
                        // catch their own errors, so fileAggiunto is set even when one of them
                        // failed.
                        GeneraFilePDF(nomeFileNoExt, tipoMacroClasse, rigaCS, tempDirectory);
                        GeneraFileXML(nomeFileNoExt, tipoMacroClasse, rigaCS, tempDirectory, rinvio);
                        AggiornaStatoConservazione(rigaCS.IdFile, DMSStatoConservazioneEnum.Inviato);
                        fileAggiunto = true;
                    }
                }
                else
                {
                    // After GetStatoDocumentoPortale only Conservato or Errato can reach this
                    // branch, and each gets its own message under the ZIP name.
                    if (statoConservazione == DMSStatoConservazioneEnum.Conservato)
                    {
                        RiempiTabelleEsitoNegativo(nomeFileNoExt + ".zip", tipoMacroClasse, new Exception("Impossibile rinviare il documento perché già in stato Conservato. Utilizzare Aggiornamento Stato Documenti"), rigaCS);
                    }

                    if (statoConservazione == DMSStatoConservazioneEnum.Errato)
                    {
                        RiempiTabelleEsitoNegativo(nomeFileNoExt + ".zip", tipoMacroClasse, new Exception("Impossibile rinviare il documento. Effettuare il Reset dello stato dalla Ricerca Documentale e utilizzare Invio Documenti"), rigaCS);
                    }
                }
            }

            // The ZIP is built only when at least one pair was written; otherwise an empty path
            // stops the send.
            if (fileAggiunto)
            {
                return GeneraFileZIP(nomeFileNoExt, tipoMacroClasse, tempDirectory);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Verifica lo stato del documento all'interno del portale
        /// </summary>
        /// <param name="idFile">Id File</param>
        /// <returns>Stato conservazione</returns>
        private DMSStatoConservazioneEnum GetStatoDocumentoPortale(int idFile)
        {
            // The document is loaded to obtain the shipment code it was last sent with, which is
            // the code the portal is asked about.
            DocumentoDMS documentoDMS = GetDocumentoDMS(idFile);
            ParametriAziendaIntegrazioni parametriAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);
            CSProxy proxy = new CSProxy(parametriAzienda.UserNameConservazioneSostitutiva, parametriAzienda.PasswordConservazioneSostitutiva, mIsDebugMode);
            // Every resent row costs a separate portal query for its whole shipment.
            SoapResult soapResult = proxy.GetEsitoSpedizione(documentoDMS.CodiceSpedizione);

            if (!soapResult.HasErrors)
            {
                // The match uses the document's IdFile against ExtCode, the same key
                // AggiornaStatoFile tries first.
                EsitoSpedizioneDocumento esitoSpedizione = ((EsitoSpedizione)soapResult.Data).EsitoSpedizioneDocumenti.FirstOrDefault(a => a.ExtCode == documentoDMS.IdFile);
                if (esitoSpedizione != null)
                {
                    return GetStatoConservazione(esitoSpedizione.Stato);
                }
            }

            // A failed query or no entry carrying the IdFile both return Errato, which blocks the
            // resend and asks the user for a reset.
            return DMSStatoConservazioneEnum.Errato;
        }

        /// <summary>
        /// Aggiorna il nome del file sul DMS
        /// </summary>
        /// <param name="idFile">Id File</param>
        /// <param name="nome">Nome file</param>
        private void AggiornaNomeAllegato(int idFile, string nome)
        {
            // The portal name is stored on DMSDocInfo, where AggiornaStatoFile later reads it back
            // for matching by name.
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Nome", DataType.String, nome));
            parameters.Add(new DataParameter("IdFile", DataType.Int, idFile));
            string sql = @"UPDATE DMSDocInfo SET NomeFilePortale = @Nome WHERE IdDoc = @IdFile";
            dataDB.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Aggiorna lo stato del documento in base allo stato ed all'errore sul portale di Conservazione Sostitutiva
        /// </summary>
        /// <param name="idFile">IdFile</param>
        /// <param name="statoConservazione">Stato conservazione</param>
        private void AggiornaStatoConservazione(int idFile, DMSStatoConservazioneEnum statoConservazione)
        {
            // Every state change made by this class passes through here, keyed by
            // DMSDocInfo.IdDoc; GetCodiciSpedizione and GetDocumentiDMS filter on the same column
            // to choose what to poll.
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("StatoConservazione", DataType.Int, statoConservazione));
            parameters.Add(new DataParameter("IdFile", DataType.Int, idFile));
            string sql = @"UPDATE DMSDocInfo SET StatoConservazione = @DMSStatoConservazioneEnum WHERE IdDoc = @IdFile";
            dataDB.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Aggiorna il codice spedizione e la macroclasse dei documenti inviati
        /// </summary>
        /// <param name="rigaDocumentoConservazioneSostitutiva">Righe inviate</param>
        /// <param name="nomeFileNoExt">Codice spedizione</param>
        /// <param name="tipoMacroClasse">Macroclasse</param>
        private void AggiornaCodiceSpedizione(List<RigaDocumentoConservazioneSostitutiva> rigaDocumentoConservazioneSostitutiva, string nomeFileNoExt, TipoMacroClasse tipoMacroClasse)
        {
            // Stores the ZIP name without extension as the shipment code together with the macro
            // class as an int, with one UPDATE per row.
            DataDB dataDB = DataDBFactory.DBCreate();

            foreach (RigaDocumentoConservazioneSostitutiva riga in rigaDocumentoConservazioneSostitutiva)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdFile", DataType.Int, riga.IdFile));
                parameters.Add(new DataParameter("CodiceSpedizione", DataType.String, nomeFileNoExt));
                parameters.Add(new DataParameter("TipoMacroClasse", DataType.Int, (int)tipoMacroClasse));
                string sql = @"UPDATE DMSDocInfo 
                               SET CodiceSpedizione = @CodiceSpedizione,
                                   TipoMacroClasse = @TipoMacroClasse
                               WHERE IdDoc = @IdFile";
                dataDB.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Ritorna il path della cartella temporanea
        /// </summary>
        /// <returns></returns>
        private string GetTemporaryDirectory()
        {
            // A random name under the system temp path; the folder is created empty here and
            // deleting it is left to the caller.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Genera il file ZIP e ritorna il percorso di quest'ultimo
        /// </summary>
        /// <param name="fileNameNoExt">Nome del file senza estensione</param>
        /// <param name="tipoMacroClasse">Macroclasse</param>
        /// <param name="tempPath">Percorso della directory temporanea</param>
        /// <returns>Percorso del file ZIP con estensione</returns>
        private string GeneraFileZIP(string fileNameNoExt, TipoMacroClasse tipoMacroClasse, string tempPath)
        {
            try
            {
                // Test mode writes into the fixed mPath folder, creating it on first use, so ZIPs
                // stay there between runs.
                if (mIsDebugMode)
                {
                    if (!Directory.Exists(mPath))
                    {
                        Directory.CreateDirectory(mPath);
                    }

                    // mTempZipPath is shared state: InviaDocumentiSelezionati deletes the folder
                    // it points to after sending, and only outside test mode.
                    mTempZipPath = mPath;
                }
                else
                {
                    // Outside test mode each ZIP gets its own fresh temp folder, separate from the
                    // folder holding the PDF and XML files.
                    mTempZipPath = GetTemporaryDirectory();
                }

                string fileZipFullPath = Path.Combine(mTempZipPath, fileNameNoExt + ".zip");
                // Every file in the class folder goes into the ZIP at its root, under its own file
                // name.
                string[] files = Directory.GetFiles(tempPath);
                ZipArchiveMode zipArchiveMode = ZipArchiveMode.Create;
                // If a ZIP with the same name already exists, which can only happen in the shared
                // mPath folder, it is opened for update and the entries are added to it.
                if (File.Exists(fileZipFullPath))
                {
                    zipArchiveMode = ZipArchiveMode.Update;
                }

                // The using block closes the archive before the path is returned, so the ZIP is
                // complete on disk when the send starts.
                using (ZipArchive compresedFile = ZipFile.Open(fileZipFullPath, zipArchiveMode))
                {
                    foreach (string file in files)
                    {
                        compresedFile.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }

                return fileZipFullPath;
            }
            catch (Exception ex)
            {
                // A zipping failure is filed under the ZIP name, and the empty return makes the
                // caller skip the send.
                RiempiTabelleEsitoNegativo(fileNameNoExt, tipoMacroClasse, ex);
                return "";
            }
        }

        /// <summary>
        /// Ritorna il nome del file ZIP da generare, in base alla macroclasse passata
        /// </summary>
        /// <param name="tipoMacroClasse">Macro classe del file zip</param>
        /// <returns>Nome del file</returns>
        private string GetNomeFileZIP(TipoMacroClasse tipoMacroClasse)
        {
            // The enum member name is used as text, so LibroContabile gives MC_LibroContabile_
            // followed by the 17 timestamp digits.
            return "MC_" + tipoMacroClasse.ToString() + "_" + GetLongDateFormattedString(DateTime.Now);
        }

        /// <summary>
        /// Genera il file XML e lo scrive nella cartella temporanea
        /// </summary>
        /// <param name="tipoMacroClasse">Macro Classe</param>
        /// <param name="rigaCS">File Riga</param>
        /// <param name="tempPath">Directory temporranea di output dove salvare il file </param>
        /// <param name="rinvio"></param>
        private void GeneraFileXML(string nomeFileNoExt, TipoMacroClasse tipoMacroClasse, RigaDocumentoConservazioneSostitutiva rigaCS, string tempPath, bool rinvio)
        {
            try
            {
                string filename = "";
                XDocument xDoc;
                TipoRegistro tipoRegistro;

                // The template follows the document family: active and passive cycles share one
                // template, accounting documents use the book template and everything else the
                // generic one.
                TipoFamigliaDocumento ciclo = UtilityGestionale.TipoFamiglia(rigaCS.TipoDocumento);
                if (ciclo == TipoFamigliaDocumento.CicloAttivo)
                {
                    filename = "Pellarex.Servizi.XML.TemplateAltroDocumentoCicloAttivoPassivo.xml";
                }
                else if (ciclo == TipoFamigliaDocumento.CicloPassivo)
                {
                    filename = "Pellarex.Servizi.XML.TemplateAltroDocumentoCicloAttivoPassivo.xml";
                }
                else if (ciclo == TipoFamigliaDocumento.Contabile)
                {
                    filename = "Pellarex.Servizi.XML.TemplateLibroContabile.xml";
                }
                else
                {
                    filename = "Pellarex.Servizi.XML.TemplateAltroDocumento.xml";
                }

                // When the embedded template is missing no XML is written and no error row is
                // recorded, and the caller still counts the row as added.
                if (EmbeddedResourceHelper.GetResource(filename, this.GetType().Assembly) == null)
                {
                    return;
                }

                xDoc = XDocument.Parse(EmbeddedResourceHelper.GetStringResource(filename, this.GetType().Assembly));
                // extcode carries IdFile, the key that CheckFileOnPortal, GetStatoDocumentoPortale
                // and AggiornaStatoFile match on; description names the PDF that sits beside this
                // XML.
                xDoc.Root.SetAttributeValue("extcode", rigaCS.IdFile);
                xDoc.Root.SetAttributeValue("description", rigaCS.NomeFilePortale + ".pdf");

                // The fill step follows the row's macro class while the template followed the
                // document family, so the two are chosen independently; a macro class not listed
                // leaves the template unfilled.
                switch (rigaCS.TipoMacroClasse)
                {
                    case TipoMacroClasse.AltroDocumentoCicloAttivo:
                        // The active cycle is filed under TipoRegistro.Vendite and the passive
                        // cycle under TipoRegistro.ContoTerzi, written into REGIVA as numbers.
                        tipoRegistro = TipoRegistro.Vendite;
                        CompilaXMLAltroDocumentoAttiviPassivi(xDoc, rigaCS, tipoRegistro, rinvio);
                        break;
                    case TipoMacroClasse.AltroDocumentoCicloPassivo:
                        tipoRegistro = TipoRegistro.ContoTerzi;
                        CompilaXMLAltroDocumentoAttiviPassivi(xDoc, rigaCS, tipoRegistro, rinvio);
                        break;
                    case TipoMacroClasse.LibroContabile:
                        CompilaXMLLibroContabile(xDoc, rigaCS, rinvio);
                        break;
                    case TipoMacroClasse.AltroDocumento:
                        CompilaXMLAltroDocumento(xDoc, rigaCS, rinvio);
                        break;
                }
                // Saved as the portal name plus .pdf.xml next to the portal name plus .pdf, so
                // each PDF's metadata file lies beside it in the ZIP.
                xDoc.Save(Path.Combine(tempPath, rigaCS.NomeFilePortale + ".pdf.xml"));
            }
            catch (Exception ex)
            {
                // An XML failure is filed under the row; the PDF already written stays in the
                // folder.
                RiempiTabelleEsitoNegativo(nomeFileNoExt, tipoMacroClasse, ex, rigaCS);
            }
        }

        /// <summary>
        /// Compila l'xml di alcuni tipi di documento Attivi e Passivi
        /// </summary>
        /// <param name="xDoc">Xml Doc</param>
        /// <param name="rigaCS">Riga Conservazione sostitutiva</param>
        /// <param name="tipoRegIva">Tipo Registro Iva</param>
        /// <param name="rinvio">True, rinvio</param>
        private void CompilaXMLAltroDocumentoAttiviPassivi(XDocument xDoc, RigaDocumentoConservazioneSostitutiva rigaCS, TipoRegistro tipoRegIva, bool rinvio)
        {
            // Outside received invoices and received credit notes, the macro class follows the
            // document family; of those two, a received invoice gets FatturaRicevuta and a
            // received credit note AltroDocumentoCicloPassivo.
            if (rigaCS.TipoDocumento != TipologiaDocumento.FatturaRicevuta && rigaCS.TipoDocumento != TipologiaDocumento.NotaDiCreditoRicevuta)
            {
                xDoc.XPathSetValue("//*[@name='MACROCLASSE']", UtilityGestionale.TipoFamiglia(rigaCS.TipoDocumento) == TipoFamigliaDocumento.CicloAttivo ? "AltroDocumentoCicloAttivo" : "AltroDocumentoCicloPassivo");
            }
            else
            {
                xDoc.XPathSetValue("//*[@name='MACROCLASSE']", rigaCS.TipoDocumento == TipologiaDocumento.FatturaRicevuta ? "FatturaRicevuta" : "AltroDocumentoCicloPassivo");
            }

            // Each field is found by its name attribute anywhere in the template, so the template
            // must contain these names for the values to land.
            xDoc.XPathSetValue("//*[@name='CODFISCAZI']", mCodiceFiscaleAzienda);
            xDoc.XPathSetValue("//*[@name='DATDOC']", GetShortDateFormattedString(rigaCS.DataDocumento));
            xDoc.XPathSetValue("//*[@name='ANNFISC']", rigaCS.AnnoFiscale.ToString());
            xDoc.XPathSetValue("//*[@name='CODFISC']", rigaCS.CodiceFiscale);
            xDoc.XPathSetValue("//*[@name='PARTIVA']", rigaCS.PartitaIva);
            xDoc.XPathSetValue("//*[@name='RAGSOC']", rigaCS.RagioneSociale);
            // The register is written as its short number, not its name.
            xDoc.XPathSetValue("//*[@name='REGIVA']", ((short)tipoRegIva).ToString());
            // The document number fills both NUMPROT and NUMDOC.
            xDoc.XPathSetValue("//*[@name='NUMPROT']", rigaCS.NumeroDocumento);
            xDoc.XPathSetValue("//*[@name='TIPDOC']", GetTipoDocumentoString(rigaCS.TipoDocumento));
            xDoc.XPathSetValue("//*[@name='DATREG']", GetShortDateFormattedString(rigaCS.DataRegistrazione));
            xDoc.XPathSetValue("//*[@name='NUMDOC']", rigaCS.NumeroDocumento);

            // On resend the first change element is set to S; the template must contain one, since
            // First throws when there is none.
            if (rinvio)
            {
                xDoc.Descendants("change").First().Value = "S";
            }
        }

        /// <summary>
        /// Compila l'xml di un Libro Contabile
        /// </summary>
        /// <param name="xDoc">Xml Doc</param>
        /// <param name="rigaCS">Riga Conservazione sostitutiva</param>
        /// <param name="rinvio">True, rinvio</param>
        private void CompilaXMLLibroContabile(XDocument xDoc, RigaDocumentoConservazioneSostitutiva rigaCS, bool rinvio)
        {
            xDoc.XPathSetValue("//*[@name='MACROCLASSE']", "LibroContabile");
            xDoc.XPathSetValue("//*[@name='CODFISCAZI']", mCodiceFiscaleAzienda);
            xDoc.XPathSetValue("//*[@name='ANNFISC']", rigaCS.AnnoFiscale.ToString());
            // The period runs from the first of the document's month to the document date itself,
            // so a document dated the 17th gives DATINI as the 1st of that same month and year.
            xDoc.XPathSetValue("//*[@name='DATINI']", GetShortDateFormattedString(new DateTime(rigaCS.DataDocumento.Year, rigaCS.DataDocumento.Month, 1)));
            xDoc.XPathSetValue("//*[@name='DATFIN']", GetShortDateFormattedString(rigaCS.DataDocumento));
            xDoc.XPathSetValue("//*[@name='TIPDOC']", GetTipoDocumentoString(rigaCS.TipoDocumento));
            if (rinvio)
            {
                xDoc.Descendants("change").First().Value = "S";
            }
        }

        /// <summary>
        /// Compila l'xml di un Altro Documento
        /// </summary>
        /// <param name="xDoc">Xml Doc</param>
        /// <param name="rigaCS">Riga Conservazione sostitutiva</param>
        /// <param name="rinvio">True, rinvio</param>
        private void CompilaXMLAltroDocumento(XDocument xDoc, RigaDocumentoConservazioneSostitutiva rigaCS, bool rinvio)
        {
            // Generic documents carry only macro class, company tax code, fiscal year and document
            // type.
            xDoc.XPathSetValue("//*[@name='MACROCLASSE']", "AltroDocumento");
            xDoc.XPathSetValue("//*[@name='CODFISCAZI']", mCodiceFiscaleAzienda);
            xDoc.XPathSetValue("//*[@name='ANNFISC']", rigaCS.AnnoFiscale.ToString());
            xDoc.XPathSetValue("//*[@name='TIPDOC']", GetTipoDocumentoString(rigaCS.TipoDocumento));
            if (rinvio)
            {
                xDoc.Descendants("change").First().Value = "S";
            }
        }

        /// <summary>
        /// Ritorna la stringa da inserire nell'XML come tipo di documento
        /// </summary>
        /// <param name="tipoDocumento">Tipo documento</param>
        /// <returns></returns>
        private string GetTipoDocumentoString(TipologiaDocumento tipoDocumento)
        {
            // Any type not listed here, such as FatturaRicevuta, is written as ND.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente: return "ORDCLI";
                case TipologiaDocumento.NotaDiCreditoEmessa: return "NCCLI";
                case TipologiaDocumento.OrdineAFornitore: return "ORDFOR";
                case TipologiaDocumento.NotaDiCreditoRicevuta: return "NCFOR";
                case TipologiaDocumento.LibroContabile: return "LIBCON";
                case TipologiaDocumento.Contratto: return "CONTR";
                case TipologiaDocumento.Preventivo: return "PREV";
                case TipologiaDocumento.IntProduzioneOdl: return "INTERV";
                case TipologiaDocumento.RapportoColloquio: return "RAPCOL";
                default: return "ND";
            }
        }

        /// <summary>
        /// Ritorna la stringa della data nel formato compattabile con DMS (AAAAMMGG)
        /// </summary>
        /// <param name="date">Data</param>
        /// <returns>Data con stringa formattata</returns>
        private string GetShortDateFormattedString(DateTime date)
        {
            // Gives yyyyMMdd with month and day padded to two digits, so the 5th of month 7 gives
            // 07 and 05; the year is not padded.
            return date.Year.ToString() +
                   date.Month.ToString().PadLeft(2, '0') +
                   date.Day.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Ritorna la stringa della data nel primo formato compattabile con DMS (AAAAMMGGHMMSmmm)
        /// </summary>
        /// <param name="date">Data</param>
        /// <returns>Data con stringa formattata</returns>
        private string GetLongDateFormattedString(DateTime date)
        {
            // Gives 17 digits, yyyyMMddHHmmss followed by milliseconds padded to three, used in
            // every MC_ name built here.
            return date.Year.ToString() +
                   date.Month.ToString().PadLeft(2, '0') +
                   date.Day.ToString().PadLeft(2, '0') +
                   date.Hour.ToString().PadLeft(2, '0') +
                   date.Minute.ToString().PadLeft(2, '0') +
                   date.Second.ToString().PadLeft(2, '0') +
                   date.Millisecond.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// Ritorna i valori dei metadati da tavola 2.
        /// </summary>
        /// <param name="itemName">Itme name</param>
        /// <param name="reportEntity">Report entity</param>
        private object[] GetValoriMetadati(string itemName, AbstractReportEntity reportEntity)
        {
            // Any item other than RptLibroGiornale gets one empty slot; RptLibroGiornale gets year
            // and period from its entity, which must be a LibroGiornaleEntity or the cast throws.
            object[] valoriMetadati = new object[1];

            if (itemName == "RptLibroGiornale")
            {
                valoriMetadati = new object[2];
                Pellarex.Contabilita.LibroGiornaleEntity entity = (Pellarex.Contabilita.LibroGiornaleEntity)reportEntity;
                valoriMetadati[0] = entity.Anno;
                valoriMetadati[1] = entity.Periodo;
            }

            return valoriMetadati;
        }

        /// <summary>
        /// A thin pass-through to DMSEngine.SaveAttachment; the class id, metadata and file name
        /// without extension go through unchanged.
        /// </summary>
        private ResultEntity SaveAttachment(int idClasseDocumentale, object[] valoriMetadati, string descrizioneFile, string paroleChiaveLibere, byte[] contenutoFile, String nomeFileNoExt)
        {
            DMSEngine dmsEngine = new DMSEngine();
            return dmsEngine.SaveAttachment(idClasseDocumentale, valoriMetadati, descrizioneFile, paroleChiaveLibere, contenutoFile, nomeFileNoExt);
        }

        /// <summary>
        /// Genera il DocInfo ed ottiene le informazioni dal DMS
        /// </summary>
        /// <param name="idFile"></param>
        /// <returns></returns>
        private AllegatoDMS GetReportDaDMS(int idFile)
        {
            // Builds a DMSDocInfo holding only the id and asks DMSEngine for the stored bytes of
            // that attachment.
            DMSEngine engine = new DMSEngine();
            DMSDocInfo generator = new DMSDocInfo();
            generator.IDDoc = idFile;
            AllegatoDMS allegato = new AllegatoDMS();
            if (generator != null)
            {
                allegato.ContenutoFile = engine.GetAttachment(generator);
                allegato.IdFile = idFile;
            }
            return allegato;
        }

        /// <summary>
        /// Verifica se è presente l'allegato
        /// </summary>
        /// <param name="idClasseDocumentale">Id classe documentale</param>
        /// <param name="metadati">Metadati</param>
        /// <returns>Allegato Presente</returns>
        private bool CheckAllegatoEsistente(int idClasseDocumentale, object[] metadati)
        {
            // Metadata entries are read by position and cast to fixed types: short for years,
            // months and ids, DateTime for dates, string for codes. A boxed value of another type
            // throws InvalidCastException. Only documents with Stato 0 count.
            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IDClasse", DataType.Int, idClasseDocumentale));

            DataTable dataTable = new DataTable();
            int count = 0;

            string sql = "";

            switch (idClasseDocumentale)
            {
                // Libro giornale
                case 50:
                    // Metadata rows 1 and 2 of the DMS document must hold the same year and month;
                    // TRY_CAST makes a non-numeric value simply not match.
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("Mese", DataType.Int, (short)metadati[1]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           WHERE DI.IDClasse = @IDClasse AND  TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM2.Valore AS INT) = @Mese AND DI.Stato = 0";
                    break;

                //Bilancio verificato riclassificato
                case 51:
                    // Schema id and both dates must match metadata rows 1 to 3.
                    parameters.Add(new DataParameter("IdSchema", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("DataInizio", DataType.Date, (DateTime)metadati[1]));
                    parameters.Add(new DataParameter("DataFine", DataType.Date, (DateTime)metadati[2]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           INNER JOIN DMSDocInfoMetadati DM3
	                           ON DI.IDDoc = DM3.IDDoc AND DM3.IDRiga = 3
                           WHERE DI.IDClasse = @IDClasse AND 
                                 TRY_CAST(DM1.Valore AS INT) = @IdSchema AND TRY_CAST(DM2.Valore AS DATETIME) = @DataInizio AND TRY_CAST(DM3.Valore AS DATETIME) = @DataFine AND DI.Stato = 0";
                    break;

                //Bilancio verificato
                case 65:
                // Classes 65 and 52 share this query: start and end dates in metadata rows 1 and
                // 2.
                case 52:
                    parameters.Add(new DataParameter("DataInizio", DataType.Date, (DateTime)metadati[0]));
                    parameters.Add(new DataParameter("DataFine", DataType.Date, (DateTime)metadati[1]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           WHERE DI.IDClasse = @IDClasse AND 
                                 TRY_CAST(DM1.Valore AS DATETIME) = @DataInizio AND TRY_CAST(DM2.Valore AS DATETIME) = @DataFine AND DI.Stato = 0";
                    break;

                //Riepilogo registri iva
                case 53:
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("Mese", DataType.Int, (short)metadati[1]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           WHERE DI.IDClasse = @IDClasse AND  TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM2.Valore AS INT) = @Mese AND DI.Stato = 0";
                    break;

                // Stampa registri IVA, Registro Iva Vendite, registro iva acquisti, registro iva corrispettivi, registro iva margine analitico
                case 54:
                // The five IVA register classes share the year and month query of class 53.
                case 55:
                case 56:
                case 57:
                case 58:
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("Mese", DataType.Int, (short)metadati[1]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           WHERE DI.IDClasse = @IDClasse AND  TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM2.Valore AS INT) = @Mese AND DI.Stato = 0";
                    break;

                // Stampa Libro Cespiti
                case 59:
                    // The tax type always filters, while the category filters only when the code
                    // is not empty; with an empty code row 2 must still exist because of the inner
                    // join.
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("CodCategoria", DataType.String, (string)metadati[1]));
                    parameters.Add(new DataParameter("TipoFiscalita", DataType.Int, (short)metadati[2]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           INNER JOIN DMSDocInfoMetadati DM3
	                           ON DI.IDDoc = DM3.IDDoc AND DM3.IDRiga = 3
                           WHERE DI.IDClasse = @IDClasse AND 
                                 TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM3.Valore AS SMALLINT) = @TipoFiscalita AND DI.Stato = 0";
                    if (!string.IsNullOrWhiteSpace((string)metadati[1]))
                    {
                        sql += " AND TRY_CAST(DM2.Valore AS VARCHAR(12)) = @CodCategoria";
                    }
                    break;

                // Schede contabili
                case 60:
                    // The two registration dates are optional: a null date drops both the join and
                    // the filter for its metadata row.
                    parameters.Add(new DataParameter("DataInizio", DataType.Date, (DateTime)metadati[0]));
                    parameters.Add(new DataParameter("DataFine", DataType.Date, (DateTime)metadati[1]));
                    DateTime dataInizioReg = (DateTime)metadati[2];
                    DateTime dataFineReg = (DateTime)metadati[3];

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2 ";
                    // The join is added only when the date filters, so documents saved without
                    // that metadata row still match an unfiltered search.
                    if (!DBHelper.IsNullDate(dataInizioReg))
                    {
                        sql += @" INNER JOIN DMSDocInfoMetadati DM3
                                    ON DI.IDDoc = DM3.IDDoc AND DM3.IDRiga = 3 ";
                    }
                    if (!DBHelper.IsNullDate(dataFineReg))
                    {
                        sql += @" INNER JOIN DMSDocInfoMetadati DM4
                                    ON DI.IDDoc = DM4.IDDoc AND DM4.IDRiga = 4 ";
                    }
                    sql += @" WHERE DI.IDClasse = @IDClasse AND 
                              TRY_CAST(DM1.Valore AS DATETIME) = @DataInizio AND TRY_CAST(DM2.Valore AS DATETIME) = @DataFine  AND DI.Stato = 0 ";

                    if (!DBHelper.IsNullDate(dataInizioReg))
                    {
                        parameters.Add(new DataParameter("DataInizioReg", DataType.Date, dataInizioReg));
                        sql += @" AND TRY_CAST(DM3.Valore AS DATETIME) = @DataInizioReg ";
                    }

                    if (!DBHelper.IsNullDate(dataFineReg))
                    {
                        parameters.Add(new DataParameter("DataFineReg", DataType.Date, dataFineReg));
                        sql += @" AND TRY_CAST(DM4.Valore AS DATETIME) = @DataFineReg ";
                    }

                    break;

                // Giornale di magazzino
                case 61:
                    // Year, month and warehouse code must all match.
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("Mese", DataType.Int, (short)metadati[1]));
                    parameters.Add(new DataParameter("Magazzino", DataType.String, (string)metadati[2]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           INNER JOIN DMSDocInfoMetadati DM3
	                           ON DI.IDDoc = DM3.IDDoc AND DM3.IDRiga = 3
                           WHERE DI.IDClasse = @IDClasse AND TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM2.Valore AS INT) = @Mese AND TRY_CAST(DM3.Valore AS VARCHAR(10)) = @Magazzino  AND DI.Stato = 0";

                    break;

                // Valorizzazione di magazzino
                case 62:
                    // Year and warehouse code must both match.
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("Magazzino", DataType.String, (string)metadati[1]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           WHERE DI.IDClasse = @IDClasse AND TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM2.Valore AS VARCHAR(10)) = @Magazzino AND DI.Stato = 0";
                    break;

                // Libro Inventari
                case 63:
                    // Only the year is compared.
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           WHERE DI.IDClasse = @IDClasse AND TRY_CAST(DM1.Valore AS INT) = @Anno AND DI.Stato = 0";
                    break;

                // Certificazione ritenute
                case 64:
                    // Year and month in rows 1 and 2, as for class 53.
                    parameters.Add(new DataParameter("Anno", DataType.Int, (short)metadati[0]));
                    parameters.Add(new DataParameter("Mese", DataType.Int, (short)metadati[1]));

                    sql = @"SELECT COUNT(DI.IdDoc) AS Cnt
                           FROM DMSDocInfo DI
                           INNER JOIN DMSDocInfoMetadati DM1
	                           ON DI.IDDoc = DM1.IDDoc AND DM1.IDRiga = 1
                           INNER JOIN DMSDocInfoMetadati DM2
	                           ON DI.IDDoc = DM2.IDDoc AND DM2.IDRiga = 2
                           WHERE DI.IDClasse = @IDClasse AND  TRY_CAST(DM1.Valore AS INT) = @Anno AND TRY_CAST(DM2.Valore AS INT) = @Mese AND DI.Stato = 0";
                    break;
            }

            // The count query returns a single row, and any count above zero means the attachment
            // already exists.
            dataDB.ExecuteRead(dataTable, sql, parameters);
            if (dataTable.Rows.Count > 0)
            {
                count = dataTable.Rows[0].GetField<int>("Cnt");
            }

            return count > 0;
        }

        /// <summary>
        /// Genera il file Pdf
        /// </summary>
        /// <param name="tipoMacroClasse">Macro Classe</param>
        /// <param name="rigaCS">File Riga</param>
        /// <param name="tempDirectory">Directory temporranea di output dove salvare il file </param>
        private void GeneraFilePDF(string nomeFileNoExt, TipoMacroClasse tipoMacroClasse, RigaDocumentoConservazioneSostitutiva rigaCS, string tempDirectory)
        {
            try
            {
                // An existing attachment is read back from the DMS; otherwise the bytes stored on
                // the row by InviaReportDocumentoADMS are used.
                if (rigaCS.AllegatoPresente)
                {
                    AllegatoDMS allegato = GetReportDaDMS(rigaCS.IdFile);
                    rigaCS.ContenutoFile = allegato.ContenutoFile;
                }

                // The file name matches the one GeneraFileXML uses minus .xml, pairing the PDF
                // with its metadata inside the ZIP.
                File.WriteAllBytes(Path.Combine(tempDirectory, rigaCS.NomeFilePortale + ".pdf"), rigaCS.ContenutoFile);
            }
            catch (Exception ex)
            {
                // A write failure is filed under the row and the loop in GeneraZipMacroclasse
                // carries on.
                RiempiTabelleEsitoNegativo(nomeFileNoExt, tipoMacroClasse, ex, rigaCS);
            }
        }

        /// <summary>
        /// Ritorna i Codici spedizione da verificare
        /// </summary>
        /// <returns></returns>
        private List<string> GetCodiciSpedizione()
        {
            List<string> codiciSpedizione = new List<string>();
            DataTable dataTable = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            // Groups the non-Conservato DMSDocInfo rows by shipment code and keeps only non-empty
            // codes, so each shipment is polled once however many documents it holds; null codes
            // count as empty and are left out.
            string sql = @"SELECT ISNULL(CodiceSpedizione,'') AS CodiceSpedizione, COUNT(*) 
                           FROM DMSDocInfo
                           WHERE StatoConservazione <> " + (int)DMSStatoConservazioneEnum.Conservato + @"
                           GROUP BY ISNULL(CodiceSpedizione, '')
                           HAVING COUNT(*) > 0 AND ISNULL(CodiceSpedizione, '') <> ''";

            dataDB.ExecuteRead(dataTable, sql);

            foreach (DataRow row in dataTable.Rows)
            {
                // Only the code column is used; the count exists just for the grouping.
                codiciSpedizione.Add(row.GetField<string>("CodiceSpedizione"));
            }

            return codiciSpedizione;
        }

        /// <summary>
        /// Ritorna i documenti DMS da verificare del codice spedizione
        /// </summary>
        /// <param name="codiceSpedizione">Codice Spedizione</param>
        private List<DocumentoDMS> GetDocumentiDMS(string codiceSpedizione)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("CodiceSpedizione", DataType.String, codiceSpedizione);
            // AbilitaConservSost is returned as the constant 1 for every row, with no join to the
            // class table.
            string sql = @"SELECT IdDoc, Nome, TipoMacroClasse, DataInserimento, StatoConservazione, CodiceSpedizione, AbilitaConservSost = 1, NomeFilePortale
                           FROM DMSDocInfo
                           WHERE StatoConservazione <> " + (int)DMSStatoConservazioneEnum.Conservato + @" AND CodiceSpedizione = @CodiceSpedizione";
            return dataDB.ExecuteRead<List<DocumentoDMS>>(sql, parameter);
        }

        /// <summary>
        /// Ritorna il documento DMS
        /// </summary>
        /// <param name="idFile">Id File</param>
        /// <returns></returns>
        private DocumentoDMS GetDocumentoDMS(int idFile)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("IdDoc", DataType.Int, idFile);
            // The inner join with DMSClassi supplies the enable flag, so a document whose class
            // row is missing yields no result.
            string sql = @"SELECT DI.IdDoc, DI.Nome, DI.TipoMacroClasse, DI.DataInserimento, DI.StatoConservazione, DI.CodiceSpedizione, DC.AbilitaConservSost, DI.NomeFilePortale 
                           FROM DMSDocInfo DI
		                   INNER JOIN DMSClassi DC
			                   ON DI.IDClasse = DC.IDClasse
                           WHERE IdDoc = @IdDoc";
            return dataDB.ExecuteRead<DocumentoDMS>(sql, parameter);
        }

        /// <summary>
        /// Ritorna il nuovo Id Esito Positivo
        /// </summary>
        /// <returns>Nuovo id esito</returns>
        private int GetNewIdEsitoPositivo()
        {
            DataTable dataTable = new DataTable();
            // Reads every id in descending order and takes the first plus one; an empty table
            // gives 1, and ids 1, 2 and 5 give 6.
            string sql = @"SELECT IdEsito FROM " + EsitoPositivoInvio.TableName + @" ORDER BY IdEsito DESC";
            DataDBFactory.DBCreate().ExecuteRead(dataTable, sql);

            if (dataTable.Rows.Count == 0)
            {
                return 1;
            }

            return dataTable.Rows[0].GetField<int>("IdEsito") + 1;
        }

        /// <summary>
        /// Ritorna il nuovo Id Esito Negativo
        /// </summary>
        /// <returns>Nuovo id esito</returns>
        private int GetNewIdEsitoNegativo()
        {
            DataTable dataTable = new DataTable();
            // Same max plus one rule on the negative master table, shared by the three
            // RiempiTabelleEsitoNegativo overloads.
            string sql = @"SELECT IdEsito FROM " + EsitoNegativoInvio.Master.TableName + @" ORDER BY IdEsito DESC";
            DataDBFactory.DBCreate().ExecuteRead(dataTable, sql);

            if (dataTable.Rows.Count == 0)
            {
                return 1;
            }

            return dataTable.Rows[0].GetField<int>("IdEsito") + 1;
        }

        /// <summary>
        /// Ritorna il nuovo Id Esito Positivo Aggiornamento Stato
        /// </summary>
        /// <returns>Nuovo id esito</returns>
        private int GetNewIdEsitoPositivoAggiornamentoStato()
        {
            DataTable dataTable = new DataTable();
            // Same rule on the positive state-update table, independent of every other table.
            string sql = @"SELECT IdEsito FROM " + EsitoPositivoAggiornamentoStato.TableName + @" ORDER BY IdEsito DESC";
            DataDBFactory.DBCreate().ExecuteRead(dataTable, sql);

            if (dataTable.Rows.Count == 0)
            {
                return 1;
            }

            return dataTable.Rows[0].GetField<int>("IdEsito") + 1;
        }

        /// <summary>
        /// Ritorna il nuovo Id Esito Negativo Aggiornamento Stato
        /// </summary>
        /// <returns>Nuovo id esito</returns>
        private int GetNewIdEsitoNegativoAggiornamentoStato()
        {
            DataTable dataTable = new DataTable();
            // Same rule on the negative state-update master, whose id both the master and the
            // detail insert then use.
            string sql = @"SELECT IdEsito FROM " + EsitoNegativoAggiornamentoStato.Master.TableName + @" ORDER BY IdEsito DESC";
            DataDBFactory.DBCreate().ExecuteRead(dataTable, sql);

            if (dataTable.Rows.Count == 0)
            {
                return 1;
            }

            return dataTable.Rows[0].GetField<int>("IdEsito") + 1;
        }
        #endregion
    }
}
