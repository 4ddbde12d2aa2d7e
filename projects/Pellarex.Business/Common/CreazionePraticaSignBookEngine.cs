/*
 * Prepares and sends a SignBook signing request ("pratica") from a modal window. Read runs a chain
 * of gate checks: portal connection, licences, DMS type, operator role, PDF extension and document
 * class. Each failed check sets one Blocca… flag on the entity and returns at once. Otherwise Read
 * fills the entity's TemporaneoAllegati temp table from one of three sources (DMS files linked to
 * a record, a document-search temp table or a dashboard temp table), builds the request
 * description and pre-fills the two signers. Action("CreaPratica") later reads the selected rows
 * of that same temp table, saves accounting reports into the DMS, assembles the request with
 * GetParametri, checks the total size and calls the SignBook data layer, so Read must have run on
 * the entity first.
 */
using System.Collections.Generic;
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Text;
using Pellarex.Operativi;
using Pellarex.Servizi;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Modal engine behind the SignBook request window; every method works on the single
    /// CreazionePraticaSignBookEntity exposed by Entity, and Read/Action are the two entry points
    /// the base class drives.
    /// </summary>
    public class CreazionePraticaSignBookEngine : ModalEngineBase
    {
        /// <summary>
        /// Protected, so instances come only from derived types or the base framework; the item
        /// name is passed through unchanged.
        /// </summary>
        protected CreazionePraticaSignBookEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of the base mEntity field; the cast throws InvalidCastException if mEntity
        /// holds another entity type, and it returns the same object that Read finally returns as
        /// mEntity.
        /// </summary>
        protected CreazionePraticaSignBookEntity Entity
        {
            get { return (CreazionePraticaSignBookEntity)mEntity; }
        }

        /// <summary>
        /// Fills the entity for the window and returns it; a set Blocca… flag means the later steps
        /// did not run, so fields set after that point keep whatever values they already had.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base return value is discarded; every later step reads and writes mEntity
            // through Entity.
            base.Read(param);

            SignBookDataLayer datalayer = CreateDataLayer<SignBookDataLayer>("SignBookDataLayer");
            // The portal check comes first, so bad credentials block the window even when the
            // licence or operator checks would also fail.
            SignBookServiceResult result = datalayer.CheckConnessionePortale();
            if (result.HasErrors)
            {
                Entity.BloccaMascheraCredenzialiErrate = true;
                return Entity;
            }

            // Blocks when the SignBook module is not licensed; checked only after the portal
            // connection succeeded.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
            {
                Entity.BloccaMascheraLicenza = true;
                return Entity;
            }

            //verificare se DMS è embedded
            if (!LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale) && UserContext.Current.DatabaseInfo.DMSType == DMSType.ApplicationDB)
            {
                // Both conditions must hold to block: the document-management module is unlicensed
                // and the DMS type is ApplicationDB; with the module licensed, or any other DMS
                // type, the check passes.
                Entity.BloccaMascheraNoDMS = true;
                return Entity;
            }

            //verifico se l'operatore ha i permessi
            UtenteSignBook operatore = AlbeTorCommon.GetOperatoreSignBook(AlbeTor, UserContext.Current.User);
            // Passes only for an operator that is valid and whose type is Firmatario; an invalid
            // operator or any other type sets the operator flag.
            if (!operatore.IsValid || (operatore.IsValid && operatore.TipoUtenteSignBook != TipoUtenteSignBook.Firmatario))
            {
                Entity.BloccaMascheraOperatoreSignBook = true;
                return Entity;
            }

            // Operator preferences copied here are read later by GetParametri to fill the "S"/"N"
            // options of the request.
            Entity.InviaMailCompletamentoSignBook = operatore.InviaMailCompletamentoSignBook;
            Entity.PermettiDownloadDocumenti = operatore.PermettiDownloadDocumentiSignBook;

            // These defaults apply when param is null or a key is missing: empty item name and
            // key, class and single-file id 0, no temp tables and an empty FB filter set.
            bool fromRicercaDocumentale = false;
            bool fromCruscotto = false;
            string itemName = "";
            string pk = "";
            int idClasse = 0;
            int idDocSingoloFile = 0;
            string tempTable = "";
            DataParameters filters = new DataParameters();
            string tempTableCruscotto = "";
            
            if (param != null)
            {
                // Each value is unboxed with a direct cast, so a parameter present with another
                // runtime type throws InvalidCastException rather than falling back to the
                // default.
                if (param.Parameters.Contains("ItemName"))
                    itemName = (string)param.Parameters["ItemName"].Value;

                if (param.Parameters.Contains("Pk"))
                    pk = (string)param.Parameters["Pk"].Value;

                if (param.Parameters.Contains("IDClass"))
                    idClasse = (int)param.Parameters["IDClass"].Value;

                if (param.Parameters.Contains("IDDoc"))
                    idDocSingoloFile = (int)param.Parameters["IDDoc"].Value;

                // The mere presence of DocInfoTableName switches Read to the document-search path,
                // which skips the class lookup and the signer pre-fill.
                if (param.Parameters.Contains("DocInfoTableName"))
                {
                    tempTable = (string)param.Parameters["DocInfoTableName"].Value;
                    fromRicercaDocumentale = true;
                }

                // Every parameter whose Name begins with "FB" is kept, for example "FBNome" but
                // not "Pk"; they become extra WHERE conditions and their bound values when the
                // search temp table is built.
                foreach (DataParameter dataParameter in param.Parameters)
                {
                    if (dataParameter.Name.StartsWith("FB"))
                        filters.Add(dataParameter);
                }

                // With both DocInfoTableName and CruscottoTableName present, both flags are true;
                // later both fill methods run in turn, the dashboard one last, so its table is the
                // one left in TemporaneoAllegati.
                if (param.Parameters.Contains("CruscottoTableName"))
                {
                    tempTableCruscotto = (string)param.Parameters["CruscottoTableName"].Value;
                    fromCruscotto = true;
                }
                
            }

            //se ho idDocSingoloFile verifico che non si tratti di un file non pdf (Es. xml fattura elettronica)
            if(idDocSingoloFile > 0)
            {
                // A single-file call with an id whose DMS row has no 'PDF' extension blocks the
                // window; an id of 0 skips this check.
                if (!CheckEstensionePDF(idDocSingoloFile))
                {
                    Entity.BloccaMascheraNoPDF = true;
                    return Entity;
                }
            }
            
            // Stored before IsReportContabile runs, because that method reads Entity.ItemName
            // rather than a parameter.
            Entity.ItemName = itemName;
            Entity.IdClasseDocumentale = idClasse;
            Entity.IdDocDMSSingoloFile = idDocSingoloFile;
            // True only for the fixed list of accounting report item names; it later decides
            // between the single-file path and the attachment table.
            Entity.IsReportContabile = IsReportContabile();
            Entity.TempTableRicercaDocumentale = tempTable;
            Entity.FBFilters = filters;
            Entity.TempTableCruscotto = tempTableCruscotto;
           
            // Stays null on the search and dashboard paths; every later dereference sits behind
            // the same "not search and not dashboard" condition.
            ClasseDocumentale classeDocumentale = null;

            //se non arrivo da ricerca documentale o Cruscotto
            if (!fromRicercaDocumentale && !fromCruscotto)
            {
                // An IDClass of 0, whether missing or passed as 0, means the class is looked up by
                // item name; any other value looks it up by id.
                if(idClasse == 0)
                    classeDocumentale = AlbeTorCommon.GetClasseDocumentale(AlbeTor, itemName);
                else
                    classeDocumentale = AlbeTorCommon.GetClasseDocumentale(AlbeTor, Entity.IdClasseDocumentale);

                //se non ho trovato nessuna classe documentale
                //verifico se si tratta di una card report propagabile
                if (!classeDocumentale.IsValid)
                {
                    // When no class matched, a report card may still map to a class through its
                    // default menu item; IsDefaultCardReport overwrites idClasse through ref only
                    // when it returns true.
                    if (IsDefaultCardReport(itemName, ref idClasse))
                    {
                        // For example, if the report's default item maps to class 12 and that
                        // class is valid with SignBook enabled, the window is blocked with the
                        // report-class flag; if class 12 is invalid or not enabled,
                        // classeDocumentale keeps that result and the next check blocks with the
                        // generic class flag.
                        classeDocumentale = AlbeTorCommon.GetClasseDocumentale(AlbeTor, idClasse);
                        if (classeDocumentale.IsValid && classeDocumentale.AbilitaSignBook)
                        {
                            Entity.BloccaMascheraClasseDocumentaleReport = true;
                            return Entity;
                        }
                    }
                }
            }

            if (!fromRicercaDocumentale && !fromCruscotto)
            {
                // The class must be valid and SignBook-enabled; this also catches a class returned
                // by the report-card lookup that did not pass its own test.
                if (!classeDocumentale.IsValid || (classeDocumentale.IsValid && !classeDocumentale.AbilitaSignBook))
                {
                    Entity.BloccaMascheraClasseDocumentale = true;
                    return Entity;
                }
            }

            if (!fromRicercaDocumentale && !fromCruscotto)
            {
                // A free class counts only for non-report items, so an accounting report never
                // takes the free-class path even if its class is marked free.
                Entity.IsClasseLibera = classeDocumentale.ClasseLibera && !Entity.IsReportContabile;
            }

            // Record path: attachments come from DMS files linked to the record key. For example
            // pk "123" parses and uses the int overload, while pk "ART01" uses the string
            // overload; both filter on the same class id.
            if (!Entity.IsReportContabile && !Entity.IsClasseLibera && !fromRicercaDocumentale && !fromCruscotto)
            {
                int idDoc;
                if (int.TryParse(pk, out idDoc))
                    RiempiTemporaneoAllegati(idDoc, classeDocumentale.IDClasse);
                else
                    RiempiTemporaneoAllegati(pk, classeDocumentale.IDClasse);
            }
            else
            {
                // On the search and dashboard paths the table is built from the caller's temp
                // table instead; on the report or free-class path neither flag is set, so no table
                // is created here.
                if (fromRicercaDocumentale)
                    RiempiTemporaneoAllegati();
                if (fromCruscotto)
                    RiempiTemporaneoAllegatiDaCruscotto();
            }

            // Reports and free classes send one DMS file and need no table rows; any other item
            // with zero candidate attachments is blocked before the window opens.
            if ((!Entity.IsReportContabile && !Entity.IsClasseLibera) && Entity.TemporaneoAllegati.IsEmpty)
            {
                Entity.BloccaMascheraNoFiles = true;
                return Entity;
            }

            // The description depends on the path chosen above and, on the record path, on pk, so
            // it is built after the attachment table.
            ImpostaDescrizionePratica(fromRicercaDocumentale, fromCruscotto, pk);

            if (!fromRicercaDocumentale && !fromCruscotto)
            {
                int idAnagrafica = 0;

                // The family comes from the document type derived from the item name and decides
                // where the default signers are read from.
                TipoFamigliaDocumento tipoFamiglia = UtilityGestionale.TipoFamiglia(UtilityGestionale.GetTipoDocumentoFromItemName(itemName));
                switch (tipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        // On this path pk must be an integer string; int.Parse throws
                        // FormatException otherwise, and GetIdAnagraficaDocumento returns 0 when
                        // no document row is found.
                        idAnagrafica = this.GetIdAnagraficaDocumento(int.Parse(pk), tipoFamiglia);

                        //d'default impostiamo il primo e il secondo firmatario del documento
                        if (idAnagrafica > 0)
                        {
                            // Signer 1 comes from the first registry contact tagged Primo; when
                            // there is none, only the class signer code is stored, without
                            // SetFirmatario1, so the name, tax code and contact fields stay unset.
                            List<AnagraficaRiferimento> riferimenti = AlbeTorCommon.GetAnagraficaRiferimentoArray(AlbeTor, idAnagrafica);

                            AnagraficaRiferimento primoFirmatario = riferimenti.FirstOrDefault(a => a.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Primo);
                            if (primoFirmatario != null)
                            {
                                Entity.CodiceFiscaleFirmatario1 = primoFirmatario.CodiceFiscale;
                                Entity.NomeFirmatario1 = primoFirmatario.Nome;
                                Entity.CognomeFirmatario1 = primoFirmatario.Cognome;
                                Entity.EmailFirmatario1 = primoFirmatario.Mail;
                                Entity.CellulareFirmatario1 = primoFirmatario.Cellulare;
                            }
                            else
                            {
                                Entity.CodFirmatario1 = classeDocumentale.CodFirmatarioSignBook1;
                            }

                            // Signer 2 follows the same rule with contacts tagged Secondo and the
                            // class's second signer code.
                            AnagraficaRiferimento secondoFirmatario = riferimenti.FirstOrDefault(a => a.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Secondo);
                            if (secondoFirmatario != null)
                            {
                                Entity.CodiceFiscaleFirmatario2 = secondoFirmatario.CodiceFiscale;
                                Entity.NomeFirmatario2 = secondoFirmatario.Nome;
                                Entity.CognomeFirmatario2 = secondoFirmatario.Cognome;
                                Entity.EmailFirmatario2 = secondoFirmatario.Mail;
                                Entity.CellulareFirmatario2 = secondoFirmatario.Cellulare;
                            }
                            else
                            {
                                Entity.CodFirmatario2 = classeDocumentale.CodFirmatarioSignBook2;
                            }
                        }

                        // The signing types and the mail flag always come from the class on this
                        // branch, whether or not a contact was found.
                        Entity.TipoPraticaFirmatario1 = classeDocumentale.TipoFirmaSignBook1;
                        Entity.TipoPraticaFirmatario2 = classeDocumentale.TipoFirmaSignBook2;
                        Entity.InviaMailFirmaSignBook = classeDocumentale.InviaMailFirmaSignBook;

                        break;
                    case TipoFamigliaDocumento.CicloPassivo:
                        // Same integer requirement on pk as the active-cycle branch; the registry
                        // id is read from the passive document header table.
                        idAnagrafica = this.GetIdAnagraficaDocumento(int.Parse(pk), tipoFamiglia);

                        //d'default impostiamo il primo e il secondo firmatario del documento
                        if (idAnagrafica > 0)
                        {
                            // For each signer slot the supplier's own signer code wins over the
                            // class code; a slot stays untouched when both codes are blank or
                            // whitespace.
                            AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, idAnagrafica);
                            if (!string.IsNullOrWhiteSpace(anagraficaFornitore.CodFirmatarioSignBook1))
                            {
                                // The code is stored and the full signer is loaded by that code,
                                // so the entity carries both the code and the signer data.
                                Entity.CodFirmatario1 = anagraficaFornitore.CodFirmatarioSignBook1;
                                UtenteSignBook firmatario1 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, anagraficaFornitore.CodFirmatarioSignBook1);
                                Entity.SetFirmatario1(firmatario1);
                            }
                            else if (!string.IsNullOrWhiteSpace(classeDocumentale.CodFirmatarioSignBook1))
                            {
                                Entity.CodFirmatario1 = classeDocumentale.CodFirmatarioSignBook1;
                                UtenteSignBook firmatario1 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, classeDocumentale.CodFirmatarioSignBook1);
                                Entity.SetFirmatario1(firmatario1);
                            }

                            if (!string.IsNullOrWhiteSpace(anagraficaFornitore.CodFirmatarioSignBook2))
                            {
                                Entity.CodFirmatario2 = anagraficaFornitore.CodFirmatarioSignBook2;
                                UtenteSignBook firmatario2 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, anagraficaFornitore.CodFirmatarioSignBook2);
                                Entity.SetFirmatario2(firmatario2);
                            }
                            else if (!string.IsNullOrWhiteSpace(classeDocumentale.CodFirmatarioSignBook2))
                            {
                                Entity.CodFirmatario2 = classeDocumentale.CodFirmatarioSignBook2;
                                UtenteSignBook firmatario2 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, classeDocumentale.CodFirmatarioSignBook2);
                                Entity.SetFirmatario2(firmatario2);
                            }
                        }
                        else
                        {
                            // With no registry linked to the document, both slots fall back to the
                            // class signer codes.
                            if (!string.IsNullOrWhiteSpace(classeDocumentale.CodFirmatarioSignBook1))
                            {
                                Entity.CodFirmatario1 = classeDocumentale.CodFirmatarioSignBook1;
                                UtenteSignBook firmatario1 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, classeDocumentale.CodFirmatarioSignBook1);
                                Entity.SetFirmatario1(firmatario1);
                            }

                            if (!string.IsNullOrWhiteSpace(classeDocumentale.CodFirmatarioSignBook2))
                            {
                                Entity.CodFirmatario2 = classeDocumentale.CodFirmatarioSignBook2;
                                UtenteSignBook firmatario2 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, classeDocumentale.CodFirmatarioSignBook2);
                                Entity.SetFirmatario2(firmatario2);
                            }
                        }

                        Entity.TipoPraticaFirmatario1 = classeDocumentale.TipoFirmaSignBook1;
                        Entity.TipoPraticaFirmatario2 = classeDocumentale.TipoFirmaSignBook2;
                        Entity.InviaMailFirmaSignBook = classeDocumentale.InviaMailFirmaSignBook;

                        break;
                    default:
                        // Any other family uses only the class signer codes; a blank code leaves
                        // that slot unset.
                        if (!string.IsNullOrWhiteSpace(classeDocumentale.CodFirmatarioSignBook1))
                        {
                            Entity.CodFirmatario1 = classeDocumentale.CodFirmatarioSignBook1;
                            UtenteSignBook firmatario1 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, classeDocumentale.CodFirmatarioSignBook1);
                            Entity.SetFirmatario1(firmatario1);
                        }

                        if (!string.IsNullOrWhiteSpace(classeDocumentale.CodFirmatarioSignBook2))
                        {
                            Entity.CodFirmatario2 = classeDocumentale.CodFirmatarioSignBook2;
                            UtenteSignBook firmatario2 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, classeDocumentale.CodFirmatarioSignBook2);
                            Entity.SetFirmatario2(firmatario2);
                        }

                        Entity.TipoPraticaFirmatario1 = classeDocumentale.TipoFirmaSignBook1;
                        Entity.TipoPraticaFirmatario2 = classeDocumentale.TipoFirmaSignBook2;
                        Entity.InviaMailFirmaSignBook = classeDocumentale.InviaMailFirmaSignBook;

                        break;
                }

                // Authorisations are read only for an integer key and run after the switch, so
                // signers they assign overwrite the defaults set above.
                int idDocAutorizzazioni;
                if (int.TryParse(pk, out idDocAutorizzazioni))
                    LeggiAutorizzazionisuDocumento(itemName, idDocAutorizzazioni);
            }

            // Same object as Entity; returning here means no Blocca… flag was set by this method.
            return mEntity;
        }

        /// <summary>
        /// Only the "CreaPratica" action is handled; any other name returns an empty result with no
        /// messages.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "CreaPratica")
            {
                // Field validation fills the message list directly; any message stops the action
                // before files are touched.
                Entity.CheckCampi(result.MessageList);
                if (!result.MessageList.IsEmpty)
                    return result;

                // CheckEsistenzaAllegati returns true when no row is selected, which is the
                // warning case here; reports and free classes skip it because they do not use the
                // table.
                if(!Entity.IsReportContabile && !Entity.IsClasseLibera && this.CheckEsistenzaAllegati())
                {
                    result.MessageList.Add(new MessageItem("Selezionare almeno un allegato", -1, MessageType.Warning));
                    return result;
                }

                // Blocks when any selected row has a non-zero signing state in the temp table.
                if (!Entity.IsReportContabile && !Entity.IsClasseLibera && this.CheckAllegatiSelezionati())
                {
                    result.MessageList.Add(new MessageItem("Alcuni allegati selezionati sono già stati inviati a SignBook o sono già stati firmati", -1, MessageType.Warning));
                    return result;
                }

                ResultEntity resultSaveReport = new ResultEntity();
                if (Entity.IsReportContabile)
                {
                    // An accounting report is first stored in the DMS so it has a document id;
                    // GetFilesDaDMS later reads the file back by that id.
                    resultSaveReport = InviaReportContabileADMS(Entity.ItemName, Entity.ContenutoSingoloFile, (object[])Entity.MetadatiSingoloFile);
                    
                    //aggiornamento idDoc
                    Entity.IdDocDMSSingoloFile = resultSaveReport.Data.Get<int>("IDDoc");
                    
                    // The id from the save result is copied into the entity before this check;
                    // when the save reports messages the action stops with a generic DMS error.
                    if (resultSaveReport.HasMessages)
                    {
                        result.MessageList.Add(new MessageItem("Errore nel salvataggio sul DMS", -1, MessageType.Warning));
                        return result;
                    }

                }

                // Builds the whole request, including the byte content of every file, so the size
                // check below works on the real file sizes.
                SignBookCreaPraticaParams parameters = GetParametri();
                // True means over the limit: the summed content must not exceed 8,000,000 bytes.
                if (CheckDimensioneAllegati(parameters.DMSFilesList))
                {
                    result.MessageList.Add(new MessageItem("La dimensione totale degli allegati supera il limite di 8Mb", -1, MessageType.Warning));
                    return result;
                }

                // Errors and success data from the service are written into the same result object
                // returned below.
                this.CreaPratica(parameters, result);
            }

            return result;
        }

        /// <summary>
        /// Sets Entity.DescrizionePratica. Search and dashboard requests and accounting reports
        /// return early with fixed patterns; on the record path the item-specific branches below
        /// run in order, so a later match replaces an earlier one, and the generic fallback runs
        /// only when none of them assigned anything.
        /// </summary>
        private void ImpostaDescrizionePratica(bool fromRicercaDocumentale, bool fromCruscotto, string pk)
        {
            if (fromRicercaDocumentale || fromCruscotto)
            {
                // No single source record exists on these paths, so the text is "Pratica del "
                // followed by today's short date in the current culture.
                Entity.DescrizionePratica = "Pratica del " + DateTime.Now.ToShortDateString();
                return;
            }

            if (Entity.IsReportContabile)
            {
                // For example ItemName "RptLibroGiornale" gives "Pratica Libro Giornale del " plus
                // today's short date.
                Entity.DescrizionePratica = "Pratica " + GetNomeReportContabile(Entity.ItemName) + " del " + DateTime.Now.ToShortDateString();
                return;
            }

            RigaAllegatiSignBook allegatoSingoloFile;
            if (Entity.IsClasseLibera)
            {
                //leggiamo il nome e la descrizione dell'unico allegato
                allegatoSingoloFile = GetFileInfoDMS(Entity.IdDocDMSSingoloFile);
                Entity.DescrizionePratica = "Pratica " + allegatoSingoloFile.Nome + " del " + DateTime.Now.ToShortDateString();
                return;
            }

            allegatoSingoloFile = GetFileInfoDMS(Entity.IdDocDMSSingoloFile);
            int idDocInfo;
            // Requests for assistance and non-integer keys skip the generic document lookup;
            // LeggiInfoDocumento also returns "" for families it does not handle, and an empty
            // result leaves the description unset here.
            if (UtilityGestionale.GetTipoDocumentoFromItemName(Entity.ItemName) != TipologiaDocumento.RichiestaDiAssistenza && int.TryParse(pk, out idDocInfo))
            {
                string infoDocumento = LeggiInfoDocumento(idDocInfo, Entity.ItemName);
                if (!string.IsNullOrEmpty(infoDocumento))
                    Entity.DescrizionePratica = "Pratica " + infoDocumento;
            }

            // Each item-specific branch below parses pk with int.Parse, so for these item names a
            // non-integer key throws FormatException.
            if (Entity.ItemName == "MovimentiMagazzino")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoMovimentoMagazzino(int.Parse(pk));

			if (Entity.ItemName == "Contratti")
				Entity.DescrizionePratica = "Pratica " + LeggiInfoContratto(int.Parse(pk));

			if (Entity.ItemName == "Trasferte")
				Entity.DescrizionePratica = "Pratica " + LeggiInfoTrasferta(int.Parse(pk));

            if (Entity.ItemName == "Ticket")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoTicket(int.Parse(pk));

            if (Entity.ItemName == "Opportunita")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoOpportunita(int.Parse(pk));

            if (Entity.ItemName == "RegTrattamenti")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoRegistroTrattamenti(int.Parse(pk));

            if (Entity.ItemName == "PackingList")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoPackingList(int.Parse(pk));

            if (Entity.ItemName == "PreventiviPerCommessa")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoPreventiviPerCommessa(int.Parse(pk));

            if (Entity.ItemName == "RapportoCollaudo")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoRapportoDiCollaudo(int.Parse(pk));

            if (Entity.ItemName == "Modulo")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoModulo(int.Parse(pk));

            // Both prime-note items share one query; the flag only chooses the label between the
            // contabile and documento wording.
            if (Entity.ItemName == "PrimeNoteDocumenti" || Entity.ItemName == "PrimeNoteContabili")
                Entity.DescrizionePratica = "Pratica " + LeggiInfoPrimaNota(int.Parse(pk), Entity.ItemName == "PrimeNoteContabili");

            // For the six registry item names the description is the business name from the
            // registry table, with no type label.
            if (this.IsAnagrafica())
                Entity.DescrizionePratica = "Pratica " + LeggiInfoAnagrafica(int.Parse(pk));

            // Articles and services are keyed by the article code itself, so pk is passed as a
            // string without parsing.
            if (Entity.ItemName == "AnagraficaArticoli" || Entity.ItemName == "AnagraficaServizi")
                Entity.DescrizionePratica = string.Format("Pratica {0}", LeggiInfoAnagraficaProdotti(pk));

            // Commesse uses the raw key with no database lookup.
            if (Entity.ItemName == "Commesse")
                Entity.DescrizionePratica = "Pratica Commessa " + pk;

            // Every branch above assigns at least "Pratica ", even when its lookup returns "", so
            // this fallback applies only when none of them matched or the document lookup left the
            // description empty.
            if (string.IsNullOrEmpty(Entity.DescrizionePratica))
            {
                // For example ItemName "SchedaTecnica" with pk "X-7" gives "Pratica Scheda Tecnica
                // X-7", while pk "42" gives just "Pratica Scheda Tecnica" because integer keys are
                // not appended.
                Entity.DescrizionePratica = "Pratica " + GetNomeItemName(Entity.ItemName);

                int idChiave = 0;
                bool result = int.TryParse(pk, out idChiave); //testiamo se la chiave è un intero altrimenti la attacchiamo alla descrizione
                if (!result)
                    Entity.DescrizionePratica += " " + pk;
            }
        }

        /// <summary>
        /// Maps an item name to the header table its documents live in; families not listed return
        /// an empty string.
        /// </summary>
        private string GetTabellaTeste(string itemName)
        {
            TipologiaDocumento tipoDoc = UtilityGestionale.GetTipoDocumentoFromItemName(itemName);
            TipoFamigliaDocumento tipoFamiglia = UtilityGestionale.TipoFamiglia(UtilityGestionale.GetTipoDocumentoFromItemName(itemName));
            
            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.OrdineDiVendita_Archiviati:
                    return "ATTDocTeste";
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocTeste";
                case TipoFamigliaDocumento.Magazzino:
                    return "MAGMovTeste";
                case TipoFamigliaDocumento.Produzione:
                    // Production has two header tables: released production orders use
                    // PRDMPSTeste, every other production type uses PRDDocTeste.
                    if (tipoDoc == TipologiaDocumento.OrdineProduzioneRilasciato)
                        return "PRDMPSTeste";

                    return "PRDDocTeste";
                default:
                    break;
            }

            return "";
        }

        private string LeggiInfoDocumento(int idDoc, string itemName)
        {
            TipologiaDocumento tipologiaDoc = UtilityGestionale.GetTipoDocumentoFromItemName(itemName);

            switch (UtilityGestionale.TipoFamiglia(UtilityGestionale.GetTipoDocumentoFromItemName(itemName)))
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.OrdineDiVendita_Archiviati:
                case TipoFamigliaDocumento.CicloPassivo:
                case TipoFamigliaDocumento.Produzione:
                    // Every family that passes this switch has a table in GetTabellaTeste, so the
                    // FROM clause below is never built with an empty table name.
                    break;
                default:
                    return string.Empty;
            }

            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdDoc", DataType.Int, idDoc);
            // Supplier fee notes are dated by registration date; all other types use the document
            // date, and the same column name is used both in the SELECT and when reading the row.
            string dataDocumento = tipologiaDoc != TipologiaDocumento.ParcellaFornitore ? "DataDocumento" : "DataRegistrazione";

            sqlQuery.AppendFormat("SELECT NumeroDocumento, {0} ", dataDocumento);
            // Only the table name is inserted into the SQL text; the id is sent as the bound
            // @IdDoc parameter.
            sqlQuery.AppendFormat("FROM {0} ", GetTabellaTeste(itemName));
            sqlQuery.Append("WHERE IdDoc = @IdDoc ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                // Only the first row is read, and the label comes from GetNomeDocumento, so a type
                // named for example OrdineCliente would read "Ordine Cliente n. 15 del " plus the
                // date.
                return GetNomeDocumento(tipologiaDoc) + " n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumeroDocumento") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], dataDocumento).ToShortDateString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Describes a stock movement by its header row, or returns "" when the id matches no row.
        /// </summary>
        private string LeggiInfoMovimentoMagazzino(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdMovMag", DataType.Int, idDoc);

            sqlQuery.Append("SELECT NumDoc, DataDoc, DataReg ");
            sqlQuery.Append("FROM MAGMovTeste ");
            sqlQuery.Append("WHERE IdMovMag = @IdMovMag ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                // A movement without a document date is described by its registration date only,
                // with no number, as "Movimento di Magazzino del " plus that date.
                if (!DBHelper.IsNullDate(DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataDoc")))
                {
                    return "Movimento di Magazzino n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumDoc") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataDoc").ToShortDateString();
                }
                return "Movimento di Magazzino del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataReg").ToShortDateString();
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Same pattern on the contracts table: contract number and registration date, or "" when
        /// no row matches.
        /// </summary>
        private string LeggiInfoContratto(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdDoc", DataType.Int, idDoc);

            sqlQuery.Append("SELECT NumeroContratto, DataRegistrazione ");
            sqlQuery.Append("FROM CRMContratti ");
            sqlQuery.Append("WHERE IdDoc = @IdDoc ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Contratto n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumeroContratto") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataRegistrazione").ToShortDateString();
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Same pattern on the travel header table, keyed by IdTrasferta.
        /// </summary>
        private string LeggiInfoTrasferta(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdTrasferta", DataType.Int, idDoc);

            sqlQuery.Append("SELECT NumeroDocumento, DataDocumento ");
            sqlQuery.Append("FROM TSHTrasferteTeste ");
            sqlQuery.Append("WHERE IdTrasferta = @IdTrasferta ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Trasferta n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumeroDocumento") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataDocumento").ToShortDateString();
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Describes a ticket by its title, adding the insertion date only when that date is not
        /// the database's null date.
        /// </summary>
        private string LeggiInfoTicket(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdTicket", DataType.Int, idDoc);

            sqlQuery.Append("SELECT Titolo, DataInserimentoTicket ");
            sqlQuery.Append("FROM CRMTicket ");
            sqlQuery.Append("WHERE IdTicket = @IdTicket ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                if (!DBHelper.IsNullDate(DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataInserimentoTicket")))
                {
                    return "Ticket " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Titolo") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataInserimentoTicket").ToShortDateString();
                }

                return "Ticket " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Titolo");
            }

            return string.Empty;
        }

        /// <summary>
        /// Opportunities have no number or date here; the text is the fixed word plus the stored
        /// description.
        /// </summary>
        private string LeggiInfoOpportunita(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdOpportunita", DataType.Int, idDoc);

            sqlQuery.Append("SELECT Descrizione ");
            sqlQuery.Append("FROM CRMOpportunita ");
            sqlQuery.Append("WHERE IdOpportunita = @IdOpportunita ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Opportunità " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Descrizione");
            }

            return string.Empty;
        }

        /// <summary>
        /// Keyed by IdTrattamento; the date shown is the record's last update date.
        /// </summary>
        private string LeggiInfoRegistroTrattamenti(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdTrattamento", DataType.Int, idDoc);

            sqlQuery.Append("SELECT Trattamento, DataAggiornamento ");
            sqlQuery.Append("FROM STDRegistroTrattamenti ");
            sqlQuery.Append("WHERE IdTrattamento = @IdTrattamento ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Reg. Trattamenti " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Trattamento") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataAggiornamento").ToShortDateString();
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Packing lists are read from their own header table, with number and registration date.
        /// </summary>
        private string LeggiInfoPackingList(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdDoc", DataType.Int, idDoc);

            sqlQuery.Append("SELECT NumeroDocumento, DataRegistrazione ");
            sqlQuery.Append("FROM ATTPackingTeste ");
            sqlQuery.Append("WHERE IdDoc = @IdDoc ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Packing List n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumeroDocumento") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataRegistrazione").ToShortDateString();
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Quotes per job order use the quote number and registration date from the job quote
        /// table.
        /// </summary>
        private string LeggiInfoPreventiviPerCommessa(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdPreventivo", DataType.Int, idDoc);

            sqlQuery.Append("SELECT NumeroPreventivo, DataRegistrazione ");
            sqlQuery.Append("FROM ANAPreventiviCommessa ");
            sqlQuery.Append("WHERE IdPreventivo = @IdPreventivo ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Preventivo n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumeroPreventivo") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataRegistrazione").ToShortDateString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Test reports use their own number and report date.
        /// </summary>
        private string LeggiInfoRapportoDiCollaudo(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdRapporto", DataType.Int, idDoc);

            sqlQuery.Append("SELECT NumeroRapporto, DataRapporto ");
            sqlQuery.Append("FROM QLTRapportoCollaudoTesta ");
            sqlQuery.Append("WHERE IdRapporto = @IdRapporto ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return "Rapporto di Collaudo n. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "NumeroRapporto") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataRapporto").ToShortDateString();
            }

            return string.Empty;
        }

        /// <summary>
        /// A module is shown as code plus description in brackets, with the issue date appended
        /// only when it is not the null date.
        /// </summary>
        private string LeggiInfoModulo(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdModulo", DataType.Int, idDoc);

            sqlQuery.Append("SELECT CodModulo, Descrizione, DataEmissione ");
            sqlQuery.Append("FROM QLTModuloTesta ");
            sqlQuery.Append("WHERE IdModulo = @IdModulo ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                if (!DBHelper.IsNullDate(DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataEmissione")))
                {
                    return "Modulo " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "CodModulo") + " (" + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Descrizione") + ") del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataEmissione").ToShortDateString();
                }

                return "Modulo " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "CodModulo") + " (" + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Descrizione") + ")";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns only the business name; the caller adds the "Pratica " prefix.
        /// </summary>
        private string LeggiInfoAnagrafica(int idAnagrafica)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica);
            // Leads are stored in the CRM registry table, every other registry item name in the
            // standard one.
            string mansioneAnagrafica = Entity.ItemName == "AnagraficaLeads" ? "CRMAnagrafiche" : "STDAnagrafiche";

            sqlQuery.Append("SELECT RagioneSociale ");
            sqlQuery.AppendFormat("FROM {0} ", mansioneAnagrafica);
            sqlQuery.Append("WHERE IdAnagrafica = @IdAnagrafica ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return DataTableHelper.GetField<string>(dataPratica.Rows[0], "RagioneSociale");
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Both articles and services are read from the articles table by code, giving "CODE
        /// (Description)" or "" when the code is not found; the object return type is formatted by
        /// string.Format in the caller.
        /// </summary>
        private object LeggiInfoAnagraficaProdotti(string pk)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@CodArt", DataType.String, pk);

            sqlQuery.Append("SELECT CodArt, Descrizione ");
            sqlQuery.Append("FROM MAGAnagraficaArticoli ");
            sqlQuery.Append("WHERE CodArt = @CodArt ");

            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return DataTableHelper.GetField<string>(dataPratica.Rows[0], "CodArt") + " (" + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Descrizione") + ")";
            }

            return string.Empty;
        }

        /// <summary>
        /// Prime notes are described by their reference text and registration date; the flag
        /// changes only the label.
        /// </summary>
        private string LeggiInfoPrimaNota(int idPrimaNota, bool primaNotaContabile)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            StringBuilder sqlQuery = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNota);

            sqlQuery.Append("SELECT Riferimento, DataRegistrazione ");
            sqlQuery.Append("FROM COGPrimeNoteTeste ");
            sqlQuery.Append("WHERE IdPrimaNota = @IdPrimaNota ");

            string descrizioneCompleta = primaNotaContabile ? "Prima Nota Contabile" : "Prima Nota Documento";
            DataTable dataPratica = new DataTable();
            dataDb.ExecuteRead(dataPratica, sqlQuery.ToString(), dataParameter);
            if (dataPratica.Rows.Count > 0)
            {
                return descrizioneCompleta + " rif. " + DataTableHelper.GetField<string>(dataPratica.Rows[0], "Riferimento") + " del " + DataTableHelper.GetField<DateTime>(dataPratica.Rows[0], "DataRegistrazione").ToShortDateString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns an enum name into words by putting a space before each capital after the first
        /// character; for example OrdineCliente becomes "Ordine Cliente", and consecutive capitals
        /// are each split, so "DDT" becomes "D D T".
        /// </summary>
        private string GetNomeDocumento(TipologiaDocumento tipoDoc)
        {
            string tempString = tipoDoc.ToString();
            StringBuilder stringBuilder = new StringBuilder(tempString.Length);
            stringBuilder.Append(tempString[0]);

            for (int i = 1; i < tempString.Length; i++)
            {
                if (char.IsUpper(tempString[i]))
                {
                    stringBuilder.Append(' ');
                }

                stringBuilder.Append(tempString[i]);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same splitting applied to an item name, for example "MovimentiMagazzino" becomes
        /// "Movimenti Magazzino"; an empty string makes the index access throw
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetNomeItemName(string itemName)
        {
            string tempString = itemName;
            StringBuilder stringBuilder = new StringBuilder(tempString.Length);
            stringBuilder.Append(tempString[0]);

            for (int i = 1; i < tempString.Length; i++)
            {
                if (char.IsUpper(tempString[i]))
                {
                    stringBuilder.Append(' ');
                }

                stringBuilder.Append(tempString[i]);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Display names of the accounting reports; every name accepted by IsReportContabile has a
        /// case here, and an unknown name returns "".
        /// </summary>
        private string GetNomeReportContabile(string itemName)
        {
            string currentName = "";
            switch (itemName)
            {
                case "RptLibroGiornale":
                    currentName = "Libro Giornale";
                    break;
                case "RptBilancioRiclass":
                    currentName = "Bilancio Riclassificato";
                    break;
                case "RptBilancioVerifica":
                    currentName = "Bilancio di Verifica";
                    break;
                case "RptBilancioContrapposto":
                    currentName = "Bilancio di Verifica Contrapposto";
                    break;
                case "RptRiepRegIva":
                    currentName = "Riepilogo Registri Iva";
                    break;
                case "RptRegVendite":
                    currentName = "Registri Iva Vendite";
                    break;
                case "RptRegAcquisti":
                    currentName = "Registri Iva Acquisti";
                    break;
                case "RptRegCorrispettivi":
                    currentName = "Registri Iva Corrispettivi";
                    break;
                case "RptRegistroIvaAlMargine":
                    currentName = "Registro Iva al Margine Analitico";
                    break;
                case "RptRegistroIvaAlMargineGlobale":
                    currentName = "Registro Iva al Margine Globale";
                    break;
                case "RptLibroCespiti":
                    currentName = "Libro Cespiti";
                    break;
                case "RptSchedaContabile":
                    currentName = "Scheda Contabile";
                    break;
                case "RptGiornaleMag":
                    currentName = "Giornale di Magazzino";
                    break;
                case "RptValoriz":
                    currentName = "Valorizzazione di Magazzino";
                    break;
                case "RptLibroInventari":
                    currentName = "Libro Inventari";
                    break;
                case "RptCertifRitenute":
                    currentName = "Certificazione Ritenute";
                    break;
                default:
                    break;
            }

            return currentName;
        }

        /// <summary>
        /// Stores a generated report file in the DMS and returns the DMS result, with the file name
        /// and description added to its Data.
        /// </summary>
        private ResultEntity InviaReportContabileADMS(string itemName, byte[] contenutoFile, object[] metadati)
        {
            ResultEntity result = new ResultEntity();

            string descrizioneCompleta = "";
            int idClassificazione = 0;
            // Each report item has its own DMS classification id and description; an unknown item
            // keeps id 0 and an empty description.
            switch (itemName)
            {
                case "RptLibroGiornale":
                    idClassificazione = 50;
                    descrizioneCompleta = "Libro Giornale";
                    break;
                case "RptBilancioRiclass":
                    idClassificazione = 51;
                    descrizioneCompleta = "Bilancio Riclassificato";
                    break;
                case "RptBilancioVerifica":
                    idClassificazione = 65;
                    descrizioneCompleta = "Bilancio di Verifica";
                    break;
                case "RptBilancioContrapposto":
                    idClassificazione = 52;
                    descrizioneCompleta = "Bilancio di Verifica Contrapposto";
                    break;
                case "RptRiepRegIva":
                    idClassificazione = 53;
                    descrizioneCompleta = "Riepilogo Registri Iva";
                    break;
                case "RptRegVendite":
                    idClassificazione = 54;
                    descrizioneCompleta = "Registri Iva Vendite";
                    break;
                case "RptRegAcquisti":
                    idClassificazione = 55;
                    descrizioneCompleta = "Registri Iva Acquisti";
                    break;
                case "RptRegCorrispettivi":
                    idClassificazione = 56;
                    descrizioneCompleta = "Registri Iva Corrispettivi";
                    break;
                case "RptRegistroIvaAlMargine":
                    idClassificazione = 57;
                    descrizioneCompleta = "Registro Iva al Margine Analitico";
                    break;
                case "RptRegistroIvaAlMargineGlobale":
                    idClassificazione = 58;
                    descrizioneCompleta = "Registro Iva al Margine Globale";
                    break;
                case "RptLibroCespiti":
                    idClassificazione = 59;
                    descrizioneCompleta = "Libro Cespiti";
                    break;
                case "RptSchedaContabile":
                    idClassificazione = 60;
                    descrizioneCompleta = "Scheda Contabile";
                    break;
                case "RptGiornaleMag":
                    idClassificazione = 61;
                    descrizioneCompleta = "Giornale di Magazzino";
                    break;
                case "RptValoriz":
                    idClassificazione = 62;
                    descrizioneCompleta = "Valorizzazione di Magazzino";
                    break;
                case "RptLibroInventari":
                    idClassificazione = 63;
                    descrizioneCompleta = "Libro Inventari";
                    break;
                case "RptCertifRitenute":
                    idClassificazione = 64;
                    descrizioneCompleta = "Certificazione Ritenute";
                    break;
                default:
                    break;
            }

            DMSEngine engine = new DMSEngine();
            // The stored file name is the item name, an underscore and a 17-digit timestamp from
            // GetLongDateFormattedString.
            ResultEntity resultSave = engine.SaveAttachment(idClassificazione, metadati, descrizioneCompleta, "", contenutoFile, itemName + "_" + GetLongDateFormattedString(DateTime.Now));
            // NomeFile is computed from a second DateTime.Now call, so it is not taken from the
            // value passed to SaveAttachment.
            resultSave.Data.Add("NomeFile", itemName + "_" + GetLongDateFormattedString(DateTime.Now));
            resultSave.Data.Add("DescrizioneFile", descrizioneCompleta);

            return resultSave;
        }

        /// <summary>
        /// Builds yyyyMMddHHmmssfff from the date parts, zero-padded: month 3 becomes "03" and
        /// millisecond 7 becomes "007", giving 17 digits for a four-digit year.
        /// </summary>
        private string GetLongDateFormattedString(DateTime date)
        {
            return date.Year.ToString() + date.Month.ToString().PadLeft(2, '0') + date.Day.ToString().PadLeft(2, '0') + date.Hour.ToString().PadLeft(2, '0') + date.Minute.ToString().PadLeft(2, '0') + date.Second.ToString().PadLeft(2, '0') + date.Millisecond.ToString().PadLeft(3, '0');
        }
        
        /// <summary>
        /// Sends the request through the data layer; on failure it adds exactly one error message
        /// to result, on success it adds the two request URLs to result.Data.
        /// </summary>
        private void CreaPratica(SignBookCreaPraticaParams pars, ResultEntity result)
        {
            SignBookDataLayer datalayer = CreateDataLayer<SignBookDataLayer>("SignBookDataLayer");
            SignBookServiceResult resultCreaPratica;
            resultCreaPratica = datalayer.CreaPratica(pars);

            if (resultCreaPratica.HasErrors)
            {
                // The message starts as the service error text; each following rule may replace
                // it, so the last matching rule decides.
                string errorDesc = resultCreaPratica.ServiceResponse.MSG.ERRORDESC;
                // A request that reached the error state reports its status description instead of
                // the generic error text.
                if (resultCreaPratica.StatoPratica == StatoPraticaSignBook.InErrore)
                    errorDesc = resultCreaPratica.ServiceResponse.MSG.DESCSTATO;

                // Service code "88" is shown as a fixed message about the operator's mobile number
                // format.
                if (resultCreaPratica.ServiceResponse.MSG.ERRORCODE == "88")
                    errorDesc = "Il cellulare dell'Operatore SignBook, censito nella maschera Personale, non è nel formato corretto, utilizzare il prefisso internazionale (es. +39 per Italia)";

                // For code "100" the error text is searched for each signer's tax code; signer 2
                // is tested last, so if both codes appear the message names signer 2.
                if (resultCreaPratica.ServiceResponse.MSG.ERRORCODE == "100")
                {
                    if (resultCreaPratica.ServiceResponse.MSG.ERRORDESC.Contains(Entity.CodiceFiscaleFirmatario1))
                    {
                        errorDesc = "Il firmatario con codice fiscale " + Entity.CodiceFiscaleFirmatario1 + " è disabilitato sul portale";
                    }

                    if (!string.IsNullOrEmpty(Entity.CodiceFiscaleFirmatario2))
                    {
                        if (resultCreaPratica.ServiceResponse.MSG.ERRORDESC.Contains(Entity.CodiceFiscaleFirmatario2))
                            errorDesc = "Il firmatario con codice fiscale " + Entity.CodiceFiscaleFirmatario2 + " è disabilitato sul portale";
                    }
                }

                // Added as one message with code -1; Action returns this result, so a single
                // failed call shows one message.
                result.MessageList.Add(new MessageItem(errorDesc, -1));
                return;
            }

            // The caller receives both URLs under these keys only when the service reported no
            // errors.
            result.Data.Add("UrlPratica", resultCreaPratica.UrlPratica);
            result.Data.Add("UrlPratica2", resultCreaPratica.UrlPratica2);
        }

        /// <summary>
        /// Sums the byte lengths of all file contents; true means more than 8,000,000 bytes. For
        /// example 5,000,000 plus 3,000,001 gives 8,000,001 and blocks, while exactly 8,000,000
        /// passes.
        /// </summary>
        private bool CheckDimensioneAllegati(List<SignBookDMSFile> dMSFilesList)
        {
            return dMSFilesList.Sum(a => a.Content.Length) > 8000000;
        }

        /// <summary>
        /// Builds the request from the entity and the current operator; boolean options are sent as
        /// "S" or "N" strings.
        /// </summary>
        private SignBookCreaPraticaParams GetParametri()
        {
            // The operator is read again here rather than reused from Read, so it reflects the
            // current user at the time of the action.
            UtenteSignBook utenteSignBook = AlbeTorCommon.GetOperatoreSignBook(AlbeTor, UserContext.Current.User);

            SignBookCreaPraticaParams parameters = new SignBookCreaPraticaParams();
            
            parameters.PraticaParams.TipoPratica = UtilityGestionale.GetTipoPraticaSignBook(Entity.TipoPratica);
            parameters.PraticaParams.DescrizionePratica = Entity.DescrizionePratica;
            // GetFilesDaDMS loads every file's content now, which is what CheckDimensioneAllegati
            // measures.
            parameters.DMSFilesList = GetFilesDaDMS();

            //operatore
            parameters.OperatoreParams.CodiceFiscale = utenteSignBook.CodiceFiscaleSignBook.ToUpper();
            parameters.OperatoreParams.Nome = utenteSignBook.NomeSignBook;
            parameters.OperatoreParams.Cognome = utenteSignBook.CognomeSignBook;
            parameters.OperatoreParams.Email = utenteSignBook.EmailSignBook;
            parameters.OperatoreParams.Cellulare = utenteSignBook.CellulareSignBook;
            parameters.OperatoreParams.InviaMail = Entity.InviaMailCompletamentoSignBook ? "S" : "N"; ;
            
            //firmatario 1
            parameters.Firmatario1Params.CodiceFiscale = Entity.CodiceFiscaleFirmatario1.ToUpper();
            parameters.Firmatario1Params.Nome = Entity.NomeFirmatario1;
            parameters.Firmatario1Params.Cognome = Entity.CognomeFirmatario1;
            parameters.Firmatario1Params.Email = Entity.EmailFirmatario1;
            parameters.Firmatario1Params.Cellulare = Entity.CellulareFirmatario1;
            parameters.Firmatario1Params.RagioneSociale = Entity.RagioneSocialeFirmatario1;
            parameters.Firmatario1Params.PartitaIva = Entity.PartitaIvaFirmatario1;
            parameters.Firmatario1Params.InviaMail = Entity.InviaMailFirmaSignBook ? "S" : "N";
            parameters.Firmatario1Params.InviaSms = "N";
            
            //firmatario 2
            parameters.Firmatario2Params.CodiceFiscale = !string.IsNullOrEmpty(Entity.CodiceFiscaleFirmatario2) ? Entity.CodiceFiscaleFirmatario2.ToUpper() : Entity.CodiceFiscaleFirmatario2;
            parameters.Firmatario2Params.Nome = Entity.NomeFirmatario2;
            parameters.Firmatario2Params.Cognome = Entity.CognomeFirmatario2;
            parameters.Firmatario2Params.Email = Entity.EmailFirmatario2;
            parameters.Firmatario2Params.Cellulare = string.IsNullOrEmpty(Entity.CellulareFirmatario2) ? string.Empty : Entity.CellulareFirmatario2;
            parameters.Firmatario2Params.RagioneSociale = Entity.RagioneSocialeFirmatario2;
            parameters.Firmatario2Params.PartitaIva = Entity.PartitaIvaFirmatario2;
            // Both branches of the ternary give "S" whenever InviaMailFirmaSignBook is true, so
            // the value follows that flag alone, whatever the second signing type.
            parameters.Firmatario2Params.InviaMail = ((Entity.TipoPraticaFirmatario2 != TipoPraticaFirmatario2SignBook.Nessuna) && Entity.InviaMailFirmaSignBook) ? "S" : (Entity.InviaMailFirmaSignBook) ? "S" : "N";
            parameters.Firmatario2Params.InviaSms = "N";

            //opzioni
            parameters.OpzioniParams.PermettereDownloadDocumenti = Entity.PermettiDownloadDocumenti ? "S" : "N";
            // These option values are fixed and do not depend on the entity.
            parameters.OpzioniParams.ShowWelcomePage = "N";
            parameters.OpzioniParams.CategoriaPratica = "001";
            parameters.OpzioniParams.InviaInConservazione = Entity.InviaInConservazione ? "S" : "N";
            
            return parameters;
        }

        /// <summary>
        /// Exact, case-sensitive match of Entity.ItemName against the fixed list of accounting
        /// report items; the list is rebuilt on each call.
        /// </summary>
        private bool IsReportContabile()
        {
            List<string> itemReportContabili = new List<string>(new string[]
            {
                "RptLibroGiornale",
                "RptRiepRegIva",
                "RptRegVendite",
                "RptRegAcquisti",
                "RptRegCorrispettivi",
                "RptRegistroIvaAlMargine",
                "RptRegistroIvaAlMargineGlobale",
                "RptCertifRitenute",
                "RptCertifRitenute",
                "RptBilancioRiclass",
                "RptBilancioVerifica",
                "RptBilancioContrapposto",
                "RptLibroCespiti",
                "RptSchedaContabile",
                "RptGiornaleMag",
                "RptValoriz",
				"RptLibroInventari",
            });

            return itemReportContabili.Contains(Entity.ItemName);
        }

        /// <summary>
        /// Exact match against the six registry item names; a match makes ImpostaDescrizionePratica
        /// use the registry business name.
        /// </summary>
        private bool IsAnagrafica()
        {
            List<string> anagrafiche = new List<string>(new string[]
            {
                "AnagraficaAgenti",
                "AnagraficaClienti",
                "AnagraficaContatti",
                "AnagraficaFornitori",
                "AnagraficaLeads",
                "AnagraficaVettori"
            });

            return anagrafiche.Contains(Entity.ItemName);
        }

        /// <summary>
        /// Reports and free classes send the single file by IdDocDMSSingoloFile; every other case
        /// sends each row marked IsSelected in the temp table. One DMSDocInfo object is reused,
        /// with IDDoc reset before each read.
        /// </summary>
        private List<SignBookDMSFile> GetFilesDaDMS()
        {
            List<SignBookDMSFile> files = new List<SignBookDMSFile>();
            DMSEngine dmsEngine = new DMSEngine();
            DMSDocInfo docInfo = new DMSDocInfo();

            if (Entity.IsReportContabile || Entity.IsClasseLibera)
            {
                docInfo.IDDoc = Entity.IdDocDMSSingoloFile;

                SignBookDMSFile file = new SignBookDMSFile();
                file.IdFile = Entity.IdDocDMSSingoloFile;
                file.Content = dmsEngine.GetAttachment(docInfo);

                RigaAllegatiSignBook fileInfo = GetFileInfoDMS(Entity.IdDocDMSSingoloFile);
                
                // ".pdf" is appended to the stored name; with no description the name including
                // ".pdf" is used.
                file.Name = fileInfo.Nome + ".pdf";
                file.Description = !string.IsNullOrWhiteSpace(fileInfo.Descrizione) ? fileInfo.Descrizione : file.Name;

                files.Add(file);
            }
            else
            {
                // Only rows the user left selected are sent; for these rows a missing description
                // falls back to the name without the ".pdf" suffix.
                foreach (RigaAllegatiSignBook riga in DataDBFactory.DBCreate().ExecuteRead<List<RigaAllegatiSignBook>>($"SELECT * FROM {Entity.TemporaneoAllegati.TableName} WHERE IsSelected = 1"))
                {
                    docInfo.IDDoc = riga.IdDocDMS;

                    SignBookDMSFile file = new SignBookDMSFile();
                    file.IdFile = riga.IdDocDMS;
                    file.Content = dmsEngine.GetAttachment(docInfo);
                    file.Name = riga.Nome + ".pdf";
                    file.Description = !string.IsNullOrWhiteSpace(riga.Descrizione) ? riga.Descrizione : riga.Nome;

                    files.Add(file);
                }
            }

            return files;
        }

        /// <summary>
        /// True when at least one DMSDocInfo row has this id and the extension 'PDF'.
        /// </summary>
        private bool CheckEstensionePDF(int idDoc)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.String, idDoc));
            string query = "SELECT COUNT(IdDoc) FROM DMSDocInfo WHERE IdDoc = @IdDoc AND Estensione = 'PDF'";
            
            return dataDb.ExecuteScalar<int>(query, parameters) > 0;
        }

        /// <summary>
        /// Returns the first matching DMS row with name, description and link, or null when the id
        /// matches nothing.
        /// </summary>
        private RigaAllegatiSignBook GetFileInfoDMS(int idFile)
        {
            List<RigaAllegatiSignBook> infoFile = new List<RigaAllegatiSignBook>();

            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.String, idFile));
            string query = "SELECT IdDoc, Nome, Descrizione, IdLink FROM DMSDocInfo WHERE IdDoc = @IdDoc";
            
            infoFile = dataDb.ExecuteRead<List<RigaAllegatiSignBook>>(query, parameters);
            if (infoFile.Count > 0)
                return infoFile[0];

            return null;
        }

        /// <summary>
        /// Returns the registry id on the document header for active or passive cycle documents,
        /// and 0 for any other family or a missing row, which callers test with "&gt; 0".
        /// </summary>
        private int GetIdAnagraficaDocumento(int idDoc, TipoFamigliaDocumento tipoFamiglia)
        {
            if (tipoFamiglia != TipoFamigliaDocumento.CicloAttivo && tipoFamiglia != TipoFamigliaDocumento.CicloPassivo)
                return 0;

            string tabellaDocumento = "";
            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                tabellaDocumento = "ATTDocTeste";

            if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                tabellaDocumento = "PASDocTeste";

            DataTable tempTable = new DataTable();
            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("IdDoc", DataType.Int, idDoc);
            string query = "SELECT IdAnagrafica FROM " + tabellaDocumento + " WHERE IdDoc = @IdDoc";

            dataDb.ExecuteRead(tempTable, query, parameter);
            if (tempTable.Rows.Count > 0)
                return DataTableHelper.GetField<int>(tempTable.Rows[0], "IdAnagrafica");

            return 0;
        }

        /// <summary>
        /// Builds the attachment table for a record with an integer key. The empty SELECT INTO with
        /// "WHERE 0=1" creates a table with the DMSDocInfo column shapes and a 50-character class
        /// column but no rows; the attachments, marked Added, are then written into it.
        /// </summary>
        private void RiempiTemporaneoAllegati(int idDoc, int idClasse)
        {
            List<RigaAllegatiSignBook> allegati = GetListaAllegati(idDoc, idClasse);

            string query = "SELECT IdDoc, Nome, Descrizione, StatoFirmaSignBook, " +
                         "CAST('' AS VARCHAR(50)) AS ClasseDocumentale " +
                         "INTO " + TempTablePlaceHolder + " FROM DMSDocInfo " +
                         "WHERE 0=1";

            Entity.TemporaneoAllegati = CreateTempTable<RigaAllegatiSignBook>("TemporaneoAllegati", query);
            DataDB dataDb = DataDBFactory.DBCreate();
            // The rows are marked Added by GetListaAllegati, so this update inserts every one of
            // them into the new temp table.
            dataDb.ExecuteUpdate(allegati, "SELECT * FROM " + Entity.TemporaneoAllegati.TableName);

            query = "SELECT COUNT(*) FROM " + Entity.TemporaneoAllegati.TableName;
            // With exactly one attachment it is preselected; with two or more the user must pick,
            // and with none Read blocks on the empty table.
            if (dataDb.ExecuteScalar<int>(query) == 1)
            {
                query = "UPDATE " + Entity.TemporaneoAllegati.TableName + " SET IsSelected = 1";
                dataDb.ExecuteCommand(query);
            }

            // Refresh runs after the insert and the optional update, so the window sees the final
            // rows and selection.
            this.Refresh(Entity.TemporaneoAllegati);
        }

        /// <summary>
        /// Same as the integer overload, but the attachments are found by the string key.
        /// </summary>
        private void RiempiTemporaneoAllegati(string pk, int idClasse)
        {
            List<RigaAllegatiSignBook> allegati = GetListaAllegati(pk, idClasse);

            string query = "SELECT IdDoc, Nome, Descrizione, StatoFirmaSignBook, " +
                         "CAST('' AS VARCHAR(50)) AS ClasseDocumentale " +
                         "INTO " + TempTablePlaceHolder + " FROM DMSDocInfo " +
                         "WHERE 0=1";

            Entity.TemporaneoAllegati = CreateTempTable<RigaAllegatiSignBook>("TemporaneoAllegati", query);
            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteUpdate(allegati, "SELECT * FROM " + Entity.TemporaneoAllegati.TableName);
            
            query = "SELECT COUNT(*) FROM " + Entity.TemporaneoAllegati.TableName;
            if (dataDb.ExecuteScalar<int>(query) == 1)
            {
                query = "UPDATE " + Entity.TemporaneoAllegati.TableName + " SET IsSelected = 1";
                dataDb.ExecuteCommand(query);
            }

            this.Refresh(Entity.TemporaneoAllegati);
        }

        /// <summary>
        /// Builds the attachment table from the document-search temp table, keeping only search
        /// rows that join to a PDF with a SignBook-enabled class, DMS state 0 and signing state 0
        /// in the search table.
        /// </summary>
        private void RiempiTemporaneoAllegati()
        {
            #region Query
            string query = "SELECT TMP.IdDoc, TMP.Nome, TMP.Descrizione, DC.Descrizione AS ClasseDocumentale, TMP.StatoFirmaSignBook " +
                            "INTO " + TempTablePlaceHolder + " " +
                            "FROM " + Entity.TempTableRicercaDocumentale + " TMP\r\n" +
                            "INNER JOIN DMSDocInfo DI\r\n" +
                                "ON TMP.IdDoc = DI.IdDoc\r\n" +
                            "INNER JOIN DMSClassi DC\r\n" +
                                "ON DI.IDClasse = DC.IDClasse\r\n" +
                            "WHERE DI.Estensione = 'PDF' AND DC.AbilitaSignBook = 1 AND DI.Stato = 0 AND TMP.StatoFirmaSignBook = 0 ";
            #endregion

            // Starts empty, so without FB parameters the query is the base join alone.
            string filtro = "";
            // Each "FB" parameter adds one AND condition on the search table, and the value stays
            // a bound parameter. For example, FieldName "Nome", Name "FBNome" and
            // Operator.Greater add "AND TMP.Nome > @FBNome". Operators not listed add no
            // condition. The same FBFilters are handed to CreateTempTable so every @name has a
            // value.
            foreach (DataParameter filters in Entity.FBFilters)
            {
                switch (filters.Operator)
                {
                    case Operator.Equal:
                        filtro += "AND TMP." + filters.FieldName + " = @" + filters.Name + " ";
                        break;
                    case Operator.NotEqual:
                        filtro += "AND TMP." + filters.FieldName + " <> @" + filters.Name + " ";
                        break;
                    case Operator.Greater:
                        filtro += "AND TMP." + filters.FieldName + " > @" + filters.Name + " ";
                        break;
                    case Operator.GreatEqual:
                        filtro += "AND TMP." + filters.FieldName + " >= @" + filters.Name + " ";
                        break;
                    case Operator.Less:
                        filtro += "AND TMP." + filters.FieldName + " < @" + filters.Name + " ";
                        break;
                    case Operator.LessEqual:
                        filtro += "AND TMP." + filters.FieldName + " <= @" + filters.Name + " ";
                        break;
                    case Operator.StartsWith:
                        filtro += "AND TMP." + filters.FieldName + " LIKE @" + filters.Name + " ";
                        break;
                    case Operator.NotLike:
                        filtro += "AND TMP." + filters.FieldName + " NOT LIKE @" + filters.Name + " ";
                        break;
                    default:
                        break;
                }
            }

            // The conditions are appended after the base WHERE, so each one narrows the base
            // filter.
            query += filtro;
            Entity.TemporaneoAllegati = CreateTempTable<RigaAllegatiSignBook>("TemporaneoAllegati", query, Entity.FBFilters);

            query = "SELECT COUNT(*) FROM " + Entity.TemporaneoAllegati.TableName;

            DataDB dataDb = DataDBFactory.DBCreate();
            // As in the record path, a single remaining file is selected automatically.
            if (dataDb.ExecuteScalar<int>(query) == 1)
            {
                query = "UPDATE " + Entity.TemporaneoAllegati.TableName + " SET IsSelected = 1";
                dataDb.ExecuteCommand(query);
            }
            this.Refresh(Entity.TemporaneoAllegati);
        }

        /// <summary>
        /// Builds the attachment table from the dashboard temp table, copying only rows already
        /// selected there and copying IsSelected, so every row arrives selected; the signing state
        /// is set to 0 for each of them.
        /// </summary>
        private void RiempiTemporaneoAllegatiDaCruscotto()
        {
            string query = "SELECT TMP.IsSelected, TMP.IdDoc, TMP.Nome, TMP.Descrizione, TMP.DescrizioneClasse AS ClasseDocumentale, CAST(0 AS SMALLINT) AS StatoFirmaSignBook " +
                            "INTO " + TempTablePlaceHolder + " " +
                            "FROM " + Entity.TempTableCruscotto + " TMP\r\n" +
                            "WHERE TMP.IsSelected = 1";

            Entity.TemporaneoAllegati = CreateTempTable<RigaAllegatiSignBook>("TemporaneoAllegati", query);
            this.Refresh(Entity.TemporaneoAllegati);
        }

        /// <summary>
        /// Returns PDF files linked to the record whose class matches, whose DMS state is 0 and
        /// which are not yet in signing, marked Added so the caller's ExecuteUpdate inserts them.
        /// </summary>
        private List<RigaAllegatiSignBook> GetListaAllegati(int idDoc, int idClasse)
        {
            List<RigaAllegatiSignBook> allegatiDMSDocInfo = new List<RigaAllegatiSignBook>();

            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            // The integer key is sent as a string parameter, since IdLink is compared with the
            // same query shape as the string-key overload.
            parameters.Add(new DataParameter("IdDoc", DataType.String, idDoc.ToString()));
            parameters.Add(new DataParameter("IdClasse", DataType.Int, idClasse));
            string query = "SELECT DI.IdDoc, DI.Nome, DI.Descrizione, DI.StatoFirmaSignBook, DC.Descrizione AS ClasseDocumentale \r\n" +
                           "FROM DMSDocInfo DI\r\n" +
                           "INNER JOIN DMSClassi DC\r\n" +
                               "ON DI.IDClasse = DC.IDClasse\r\n" +
                           "WHERE DI.IdLink = @IdDoc AND DI.IdClasse = @IdClasse AND Estensione = 'PDF' AND DI.Stato = 0 AND DI.StatoFirmaSignBook = 0";
            
            allegatiDMSDocInfo = dataDb.ExecuteRead<List<RigaAllegatiSignBook>>(query, parameters);

            allegatiDMSDocInfo.ForEach(a => a.State = EntityState.Added);

            return allegatiDMSDocInfo;
        }

        private List<RigaAllegatiSignBook> GetListaAllegati(string pk, int idClasse)
        {
            List<RigaAllegatiSignBook> allegatiDMSDocInfo = new List<RigaAllegatiSignBook>();

            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Pk", DataType.String, pk));
            parameters.Add(new DataParameter("IdClasse", DataType.Int, idClasse));
            string query = "SELECT DI.IdDoc, DI.Nome, DI.Descrizione, DI.StatoFirmaSignBook, DC.Descrizione AS ClasseDocumentale \r\n" +
                           "FROM DMSDocInfo DI\r\n" +
                           "INNER JOIN DMSClassi DC\r\n" +
                               "ON DI.IDClasse = DC.IDClasse\r\n" +
                           "WHERE DI.IdLink = @Pk AND DI.IdClasse = @IdClasse AND Estensione = 'PDF' AND DI.Stato = 0 AND DI.StatoFirmaSignBook = 0";
                            
            allegatiDMSDocInfo = dataDb.ExecuteRead<List<RigaAllegatiSignBook>>(query, parameters);

            allegatiDMSDocInfo.ForEach(a => a.State = EntityState.Added);

            return allegatiDMSDocInfo;
        }

        /// <summary>
        /// True when at least one selected row has a non-zero signing state; Action then refuses to
        /// send.
        /// </summary>
        private bool CheckAllegatiSelezionati()
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable tempTable = new DataTable();

            string query = "SELECT * FROM " + Entity.TemporaneoAllegati.TableName + " WHERE IsSelected = 1 AND StatoFirmaSignBook <> 0";
            dataDb.ExecuteRead(tempTable, query);

            return tempTable.Rows.Count > 0;
        }

        /// <summary>
        /// True when no row is selected; Action uses true as the "select at least one attachment"
        /// case.
        /// </summary>
        private bool CheckEsistenzaAllegati()
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable tempTable = new DataTable();

            string query = "SELECT * FROM " + Entity.TemporaneoAllegati.TableName + " WHERE IsSelected = 1";
            dataDb.ExecuteRead(tempTable, query);

            return tempTable.Rows.Count == 0;
        }

        /// <summary>
        /// Looks up the default menu item of a report in the AppConfig database, then the DMS class
        /// linked to that item in the application database; idClasse is changed only when both
        /// lookups find a row, and only the first row of each is used.
        /// </summary>
        private bool IsDefaultCardReport(string rptItemName, ref int idClasse)
        {
            //leggiamo la connessione a AppConfig e leggiamo il codice di classificazione associato alla card report propagabile
            DataDB dataDb = DataDBFactory.DBCreate();
            // The report-to-item mapping lives in the database named by the "AppConfig" connection
            // string, separate from the application database used for the class mapping.
            DataDB dataDbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataTable tempTable = new DataTable();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("ReportItem", DataType.String, rptItemName));

            string query = "SELECT Item FROM MenuItemReport WHERE ReportItem = @ReportItem AND IsDefault = 1";
            dataDbConfig.ExecuteRead(tempTable, query, parameters);

            if (tempTable.Rows.Count > 0)
            {
                DataTable classTempTable = new DataTable();
                string item = DataTableHelper.GetField<string>(tempTable.Rows[0], "Item");

                DataParameters itemParameters = new DataParameters();
                itemParameters.Add(new DataParameter("Item", DataType.String, item));

                query = "SELECT IdClasse FROM DMSItemClasse WHERE ItemName = @Item";

                dataDb.ExecuteRead(classTempTable, query, itemParameters);
                if (classTempTable.Rows.Count > 0)
                {
                    idClasse = DataTableHelper.GetField<int>(classTempTable.Rows[0], "IdClasse");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies signers from the document's authorisation rows. Rows flagged FirmaSignBook are
        /// counted in query order; the first two set signer 1 or 2 by their type with the
        /// last-level signing type, and a third or later flagged row only raises the error flag.
        /// </summary>
        private void LeggiAutorizzazionisuDocumento(string itemName, int idDoc)
        {
            int firmaUltimoLivello = 0;

            List<RigaAutorizzazione> listUtenti = GetListUtenti(itemName, idDoc);

            // These counts include every authorisation row of each type, whether or not it is
            // flagged for SignBook.
            Entity.CountFirmatarioPrimo = listUtenti.Where(a => a.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Primo).Count();
            Entity.CountFirmatarioSecondo = listUtenti.Where(a => a.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Secondo).Count();        

            foreach (RigaAutorizzazione riga in listUtenti)
            {
                if (riga.FirmaSignBook)
                {
                    firmaUltimoLivello++;

                    // For example rows [Primo flagged, Secondo flagged, Primo flagged]: the first
                    // two set both signers, the third is only counted, so the counter reaches 3
                    // and NumeroFirmatariErrati becomes true. Two flagged Primo rows within the
                    // first two both write signer 1, the later one winning.
                    if (firmaUltimoLivello <= 2)
                    {
                        if (riga.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Primo)
                        { 
                            Entity.TipoPraticaFirmatario1 = TipoPraticaFirmatario1SignBook.FirmaUltimoLivello_FirmaTaratura;
                            Entity.CodFirmatario1 = riga.UtenteAutorizzazione;
                            UtenteSignBook firmatario1 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, riga.UtenteAutorizzazione);
                            Entity.SetFirmatario1(firmatario1);
                        }

                        if (riga.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Secondo)
                        {
                            Entity.TipoPraticaFirmatario2 = TipoPraticaFirmatario2SignBook.FirmaUltimoLivello_FirmaTaratura;
                            Entity.CodFirmatario2 = riga.UtenteAutorizzazione;
                            UtenteSignBook firmatario2 = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, riga.UtenteAutorizzazione);
                            Entity.SetFirmatario2(firmatario2);
                        }
                    }
                }
            }

            // True only when more than two rows were flagged for SignBook.
            Entity.NumeroFirmatariErrati = firmaUltimoLivello > 2;
        }

        /// <summary>
        /// Reads all authorisation rows of an active or passive cycle document from its own
        /// authorisation table; other families return an empty list without querying.
        /// </summary>
        private List<RigaAutorizzazione> GetListUtenti(string itemname, int iddoc)
        {
            List<RigaAutorizzazione> listUtenti = new List<RigaAutorizzazione>();
            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, iddoc));

            string query = "SELECT * FROM ";
            TipoFamigliaDocumento famigliaDoc = UtilityGestionale.TipoFamiglia(UtilityGestionale.GetTipoDocumentoFromItemName(itemname));

            if (famigliaDoc != TipoFamigliaDocumento.CicloAttivo && famigliaDoc != TipoFamigliaDocumento.CicloPassivo)
                return listUtenti;

            if (famigliaDoc == TipoFamigliaDocumento.CicloAttivo)
                query += "ATTDocAutorizzazioni ";

            if (famigliaDoc == TipoFamigliaDocumento.CicloPassivo)
                query += "PASDocAutorizzazioni ";

            query += "WHERE Iddoc = @Iddoc ";

            listUtenti = dataDb.ExecuteRead<List<RigaAutorizzazione>>(query, parameters);

            listUtenti.ForEach(a => a.State = EntityState.Added);

            return listUtenti;
        }
    }
}
