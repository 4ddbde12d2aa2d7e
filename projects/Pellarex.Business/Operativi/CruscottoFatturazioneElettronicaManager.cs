using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Contabilita;
using Pellarex.Acquisti;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Text;

namespace Pellarex.Operativi
{
    /// <summary>Manager del cruscotto della fatturazione elettronica per la gestione dei documenti ricevuti.</summary>
    public class CruscottoFatturazioneElettronicaManager : UIManagerBase
    {
        private ActionViewCommand mServerCommand;

        #region Code Control Descriptor

        /// <summary>
        ///     Codice Cliente/Fornitore Code Control
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        ///     Tipo Documento Code Control
        /// </summary>
        public CodeControlDescriptor TipoDocumento { get; protected set; }

        /// <summary>
        ///     Righe Documenti Ricevuti List View Control
        /// </summary>
        public ListViewControlDescriptor RigheDocumentiRicevuti { get; protected set; }

        /// <summary>
        ///     Codice Proprietà Fatture Code Control
        /// </summary>
        public CodeControlDescriptor CodProprietaFatture { get; protected set; }

        /// <summary>
        ///     Codice Proprietà Note di Credito Code Control
        /// </summary>
        public CodeControlDescriptor CodProprietaNote { get; protected set; }

        /// <summary>
        ///     Codice Proprietà Prima Nota Documento Code Control
        /// </summary>
        public CodeControlDescriptor CodProprietaPNDocumento { get; protected set; }

        /// <summary>Accesso al entity corrente del manager</summary>
        public new CruscottoFatturazioneElettronicaEntity Entity
        {
            get
            {
                return ((CruscottoFatturazioneElettronicaEntity)(this.mEntity));
            }
        }

        #endregion Code Control Descriptor

        /// <summary> Costruttore.</summary>
        public CruscottoFatturazioneElettronicaManager()
            : base()
        {
        }

        #region overridables

        public override void OnInit()
        {
            base.OnInit();
            this.CodProprietaFatture.ViewName = "ProprietaFattureRicevute";
            this.CodProprietaNote.ViewName = "ProprietaNoteDiCreditoRicevute";
            this.CodProprietaPNDocumento.ViewName = "ProprietaPrimeNoteDoc";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
        }

        /// <summary>Inizializzazione dopo il caricmaneto dei dati.
        /// <para>Inserisce il filtro per le anagrafiche fornitori sulla ricerca.</para></summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.IdAnagrafica.ViewName = "AnagraficaFornitori";
            this.TipoDocumento.ViewName = "TipologieDocumentoPA";
            this.Entity.AssegnaContropartite = true;
        }

        /// <summary>
        /// Utilizzato per bloccare l'azione prima della sua esecuzione.
        /// </summary>
        /// <param name="action">Indica l'azione corrente.</param>
        /// <returns>
        /// Lista dei messaggi di validazione.
        /// </returns>
        protected override MessageList OnBeforeAction(string action)
        {
            var msgs = new MessageList();

            return msgs;
        }

        /// <summary>
        /// Indica se nella maschera deve essere visibile o nascosto un controllo, utilizzato in validazione condivisa.
        /// </summary>
        /// <param name="action">Indica l'azione corrente.</param>
        /// <returns>
        /// True se l'azione corrente è visibile, False se l'azione corrente non è visibile.
        /// </returns>
        protected override bool OnAllowAction(string action)
        {
            // Conversione dell'elemento corrente della riga in un Item del grid.
            var Riga = this.RigheDocumentiRicevuti.CurrentItem as RigaDocumentiRicevuti;
            switch (action)
            {
                case "VisualizzaAllegato":
                    if (Riga != null)
                    {
                        return (Riga.AllegatoPresente);
                    }

                    break;
                
                case "SalvaFileXML":
                case "MarcaImportato":
                    return EsisteRigaSelezionata();

                default:
                    return base.OnAllowAction(action);
            }

            return false;
        }

        /// <summary>Azioni del Manager.</summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {
            DataParameters Param = new DataParameters();
            var Riga = this.RigheDocumentiRicevuti.CurrentItem as RigaDocumentiRicevuti;
                
            switch (action)
            {
                //Azione che Aggiorna il dataset di riferimento
                case "Refresh":
                    {
                        this.mServerCommand.ExecuteAction("Refresh", this.Entity);
                        this.DynamicContainers.Show("Griglia");
                        break;
                    }

                case "CreaPrimaNota":
                    {
                        if (Riga != null)
                        {
                            this.CreaPrimaNota(Riga);
                        }

                        break;
                    }

                case "VisualizzaXml":
                    {
                        this.Action_VisualizzaXml(Riga);
                        break;
                    }

                case "VisualizzaAllegato":
                    {
                        this.Action_VisualizzaAllegato(Riga);
                        break;
                    }

                case "CreaDocumento":
                    {
                        if (Riga != null)
                        {
                            this.CreaDocumento(Riga);
                        }
                        break;
                    }

                case "MarcaImportato":
                    {
                        this.Action_MarcaImportato(Riga);
                        break;
                    }

                case "SalvaFileXML":
                    {
                        this.Action_SalvaFileXML(Riga);
                        break;
                    }
            }
        }
        #endregion overridables

        #region helper

        /// <summary>
        /// Indica se è presente una riga selezionata nel cruscotto.
        /// </summary>
        private bool EsisteRigaSelezionata()
        {
            if (this.Entity.RigheDocumentiRicevuti != null)
            {
                foreach (RigaDocumentiRicevuti item in (this.Entity.RigheDocumentiRicevuti))
                {
                    if (item.IsSelected == TempTableColumnIsSelected.Selected)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Crea la prima nota di una fattura elettronica. Esegue una validazione dell'anagrafica e passa i parametri necessari all'apertura del modale
        /// AssegnaContropartiteFattEl che restituisce in caso di conferma i parametri inseriti.
        /// Questi parametri inseriti dallutente vengono analizzati dal metodo per effettuare un'ultima validazione e quindi creare la prima nota
        /// che sarà pronta per l'inserimento.
        /// </summary>
        /// <param name="riga"></param>
        private void CreaPrimaNota(RigaDocumentiRicevuti riga)
        {
            var DA = this.GetPNDAL(riga);

            // Validazioni Anagrafiche
            if (riga.FornitoreAssente)
            {
                this.AssegnaIdAnagraficaRiga(riga);
                // Se non troviamo l'anagrafica, ne creiamo una nuova
                if (riga.IdAnagrafica == 0 && this.ClientCommand.ShowUserMessage(new TextItem("Anagrafica non censita, si vuole aprire la maschera delle Anagrafiche?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    var ParamTE = SetParamEntity();
                    var Xml = DA.Read();
                    SetCausalePercipiente(ParamTE, Xml);
                    this.ClientCommand.ShowCard("AnagraficaFornitori", null, ParamTE);
                }
                else
                {
                    if (riga.IdAnagrafica != 0)
                    {
                        riga.FornitoreAssente = false;
                    }
                }
            }

            if (!riga.FornitoreAssente)
            {
                PrimaNotaFatturazioneElettronicaEDI pm = null;

                if (riga.IdAnagrafica == 0)
                {
                    AssegnaIdAnagraficaRiga(riga);
                }

                if (this.Entity.AssegnaContropartite)
                {
                    if (UtilityGestionale.IsFatturaElettronicaSemplificata(riga.TipoDocumento))
                    {
                        if (!this.ClientCommand.IsEditingCard("PrimeNoteDocumenti"))
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Il documento selezionato è un documento semplificato, non sarà possibile assegnare le contropartite", -1), UserMessageButton.OK);
                            pm = AlbeTorFatturazioneElettronica.GetPrimaNotaFatturazioneElettronicaEDI(this.mServerCommand.AlbeTor, riga.IdAnagrafica, riga.IdFile, this.Entity.ForzaScalataProprieta, this.Entity.CodProprietaPNDocumento, null);
                        }
                        else
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Il Card della prima nota è aperto in modifica, salvare o chiudere la maschera delle prime note per procedere", -1), UserMessageButton.OK);
                            return;
                        }
                    }
                    else
                    {
                        // Apertura Modale Assegna Contropartiti
                        var p = SetParamEntity(riga);
                        var param = this.ClientCommand.ShowModal<AssegnaContropartiteResult>("AssegnaContropartiteFattEl", null, null, p);
                        if (param != null)
                        {
                            if (!this.ClientCommand.IsEditingCard("PrimeNoteDocumenti"))
                            {
                                pm = AlbeTorFatturazioneElettronica.GetPrimaNotaFatturazioneElettronicaEDI(this.mServerCommand.AlbeTor, param.IdAnagrafica, riga.IdFile, this.Entity.ForzaScalataProprieta, this.Entity.CodProprietaPNDocumento, param);
                            }
                            else
                            {
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Il Card della prima nota è aperto in modifica, salvare o chiudere la maschera delle prime note per procedere", -1), UserMessageButton.OK);
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (riga.IdAnagrafica == 0)
                    {
                        this.ApriModaleSelezioneAnagrafiche(riga);
                    }

                    if (!this.ClientCommand.IsEditingCard("PrimeNoteDocumenti"))
                    {
                        pm = AlbeTorFatturazioneElettronica.GetPrimaNotaFatturazioneElettronicaEDI(this.mServerCommand.AlbeTor, riga.IdAnagrafica, riga.IdFile, this.Entity.ForzaScalataProprieta, this.Entity.CodProprietaPNDocumento, null);
                    }
                    else
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Il Card della prima nota è aperto in modifica, salvare o chiudere la maschera delle prime note per procedere", -1), UserMessageButton.OK);
                        return;
                    }
                }

                // Innesco apertura card
                this.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Nessuno), null, pm);
            }
        }

        /// <summary>
        /// Crea il gestionale del documento elettronico con la casual Fattura o Nota di Credito a seconda della tipologia del documento selezionato
        /// </summary>
        /// <param name="riga"></param>
        private void CreaDocumento(RigaDocumentiRicevuti riga)
        {
            var DA = this.GetPNDAL(riga);

            // Validazioni Anagrafiche
            if (riga.FornitoreAssente)
            {
                this.AssegnaIdAnagraficaRiga(riga);
                // Se non troviamo l'anagrafica, ne creiamo una nuova
                if (riga.IdAnagrafica == 0 && this.ClientCommand.ShowUserMessage(new TextItem("Anagrafica non censita, si vuole aprire la maschera delle Anagrafiche?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    var ParamTE = SetParamEntity();
                    var Xml = DA.Read();
                    ParamTE.Percipiente = (!string.IsNullOrEmpty(Xml.TipoCassaPrevidenziale) || !string.IsNullOrEmpty(Xml.TipoRitenuta));
                    if (ParamTE.Percipiente)
                    {
                        this.GetCausalePercipiente(ParamTE, Xml);
                    }

                    this.ClientCommand.ShowCard("AnagraficaFornitori", null, ParamTE);
                }
                else
                {
                    if (riga.IdAnagrafica != 0)
                    {
                        riga.FornitoreAssente = false;
                    }
                }
            }

            if (!riga.FornitoreAssente)
            {
                DocumentoFatturazioneElettronica df = null;

                if (riga.IdAnagrafica == 0)
                {
                    this.AssegnaIdAnagraficaRiga(riga);
                }

                if (riga.IdAnagrafica == 0)
                {
                    this.ApriModaleSelezioneAnagrafiche(riga);
                }

                if (riga.TipoDocumento == "TD04" || riga.TipoDocumento == "TD08")
                {
                    if (!this.ClientCommand.IsEditingCard("NoteAccreditoRicevute"))
                    {
                        df = AlbeTorAcquisti.GetDocumentoFatturazioneElettronica(this.mServerCommand.AlbeTor, riga.IdAnagrafica, riga.IdFile, this.Entity.CodiceProprietaNote);
                    }
                    else
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Il Card della nota di credito è aperto in modifica, salvare o chiudere la maschera delle note di credito ricevute per procedere", -1), UserMessageButton.OK);
                        return;
                    }

                    // Innesco apertura card con Nota di Credito
                    this.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.NotaDiCredito), null, df);
                }
                else
                {
                    if (!this.ClientCommand.IsEditingCard("FattureRicevute"))
                    {
                        df = AlbeTorAcquisti.GetDocumentoFatturazioneElettronica(this.mServerCommand.AlbeTor, riga.IdAnagrafica, riga.IdFile, this.Entity.CodiceProprietaFatture);
                    }
                    else
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Il Card della fattura è aperto in modifica, salvare o chiudere la maschera delle fatture ricevute per procedere", -1), UserMessageButton.OK);
                        return;
                    }

                    // Innesco apertura card con Fattura
                    this.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.Fattura), null, df);
                }

            }
        }


        /// <summary>
        /// Apre la modale di selezione anagrafiche con filtri validi e restituisce l'IdAnagrafica scelta dall'utente
        /// </summary>
        /// <param name="riga">riga di riferimento dei dati per passare i parametri corretti alla modale</param>
        private void ApriModaleSelezioneAnagrafiche(RigaDocumentiRicevuti riga)
        {
            var p = new ParamSelezioneAnagraficheFattEle();
            p.PartitaIva = riga.PartitaIva;
            p.CodiceFiscale = Entity.XmlFatturazioneElettronicaAnagrafica.CodiceFiscale;
            riga.IdAnagrafica = this.ClientCommand.ShowModal<int>("SelezioneAnagraficaFattElettronica", null, this.Entity, p);
        }

        /// <summary>
        /// Dato il contenuto del file xml in stringa, legge e restituisce il nomefile dell'allegato,
        /// se presente.
        /// </summary>
        /// <param name="contenuto">Stringa che rappresenta il contenuto del file xml</param>
        /// <returns>Nome file dell'allegato se esso esiste,stringa vuota se non presente</returns>
        private string LeggiNomeFile(string contenuto)
        {
            string NomeFile = string.Empty;
            string Algoritmo = string.Empty;
            string Formato = string.Empty;
            var PND = new XmlFatturaElettronicaPNDal(contenuto);
            Entity.XmlFatturazioneElettronicaAllegati = PND.ReadNomeAllegato();
            Algoritmo = Entity.XmlFatturazioneElettronicaAllegati.AlgoritmoCompressione;
            Formato = Entity.XmlFatturazioneElettronicaAllegati.Formato;
            NomeFile = Entity.XmlFatturazioneElettronicaAllegati.NomeFileAllegato;

            if (!string.IsNullOrWhiteSpace(Algoritmo))
            {
                if (Algoritmo.Substring(0, 1) != ".")
                {
                    Algoritmo = "." + Algoritmo;
                }
            }

            if (!string.IsNullOrWhiteSpace(Formato))
            {
                if (Formato.Substring(0, 1) != ".")
                {
                    Formato = "." + Formato;
                }
            }

            if (!string.IsNullOrWhiteSpace(Algoritmo) || !string.IsNullOrWhiteSpace(Formato))
            {
                if (!string.IsNullOrWhiteSpace(Algoritmo))
                {
                    if (Algoritmo.ToLower() != NomeFile.Substring(NomeFile.Length - Algoritmo.Length, Algoritmo.Length).ToLower())
                    {
                        NomeFile += Algoritmo;
                    }
                }

                if (!string.IsNullOrWhiteSpace(Formato))
                {
                    if (Formato.ToLower() != NomeFile.Substring(NomeFile.Length - Formato.Length, Formato.Length).ToLower())
                    {
                        NomeFile += Formato;
                    }
                }
            }

            return NomeFile;
        }

        /// <summary>
        /// Rimuove dal nome del file i caratteri non validi, compresi i separatori di percorso.
        /// </summary>
        /// <param name="nomeFile">Nome del file</param>
        /// <returns>Nome del file senza caratteri non validi</returns>
        private static string PulisciNomeFile(string nomeFile)
        {
            if (string.IsNullOrEmpty(nomeFile))
            {
                return nomeFile;
            }

            foreach (var item in Path.GetInvalidFileNameChars())
            {
                nomeFile = nomeFile.Replace(item.ToString(), "");
            }

            return nomeFile;
        }

        /// <summary>
        /// Indica se il file ha un'estensione di programma o script eseguibile.
        /// </summary>
        /// <param name="path">Percorso del file</param>
        /// <returns>True se l'estensione è di tipo eseguibile</returns>
        private static bool IsEstensioneEseguibile(string path)
        {
            string[] estensioni = { ".exe", ".com", ".bat", ".cmd", ".scr", ".pif", ".cpl", ".msi", ".msp", ".msc", ".js", ".jse", ".vbs", ".vbe", ".wsf", ".wsh", ".hta", ".ps1", ".psm1", ".jar", ".lnk", ".url", ".reg", ".inf", ".dll", ".application", ".appref-ms", ".chm", ".gadget", ".scf", ".settingcontent-ms" };
            string estensione = Path.GetExtension(path.TrimEnd('.', ' ')).ToLowerInvariant();
            return Array.IndexOf(estensioni, estensione) >= 0;
        }

        protected virtual bool IsFileinUse(string path)
        {
            var fi = new FileInfo(path);
            FileStream fs = null;
            try
            {
                fs = fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException ex)
            {
                if (ex.GetType() == typeof(IOException))
                {
                    return true;
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Recupera l'allegato del documento scelto, lo salva nella cartella temporanea e lo apre con l'applicazione predefinita
        /// </summary>
        /// <param name="riga">Oggetto riga selezionata dal grid</param>
        private void Action_VisualizzaAllegato(RigaDocumentiRicevuti riga)
        {
            riga.Attachment = AlbeTorCommon.GetRigaCruscottoFattElettronica(mServerCommand.AlbeTor, riga.IdFile).Attachment;
            if (!string.IsNullOrWhiteSpace(riga.Attachment))
            {
                // Stampo il file in formato binario
                byte[] bytes = Convert.FromBase64String(riga.Attachment);

                string TempPath = System.IO.Path.GetTempPath();
                string PathFile = string.Empty;
                if (string.IsNullOrWhiteSpace(riga.NomeFileAttachment))
                {
                    // Ricava il nome del file dal file XML, se il campo NomeFileAttachment non è stato settato correttamente
                    riga.NomeFileAttachment = LeggiNomeFile(AlbeTorCommon.GetRigaCruscottoFattElettronica(mServerCommand.AlbeTor, riga.IdFile).Contenuto);
                }

                // Pulizia del nome del file da caratteri non validi
                riga.NomeFileAttachment = PulisciNomeFile(riga.NomeFileAttachment);

                PathFile = System.IO.Path.Combine(TempPath, riga.NomeFileAttachment);

                // Visualizzo il file stampato
                if (!string.IsNullOrWhiteSpace(riga.NomeFileAttachment) && riga.NomeFileAttachment.Trim('.', ' ').Length > 0 && !string.IsNullOrWhiteSpace(PathFile))
                {
                    if (IsFileinUse(PathFile))
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, PathFile));
                    }
                    else if (IsEstensioneEseguibile(PathFile))
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Il file {0} non può essere aperto automaticamente", -1, PathFile));
                    }
                    else
                    {
                        File.Delete(PathFile);
                        File.WriteAllBytes(PathFile, bytes);
                        Process.Start(PathFile);
                    }
                }
            }
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Non sono presenti allegati da visualizzare"));
            }
        }

        /// <summary>
        /// Previa conferma dell'utente, marca i documenti selezionati come importati manualmente
        /// </summary>
        /// <param name="riga">Oggetto riga selezionata dal grid</param>
        private void Action_MarcaImportato(RigaDocumentiRicevuti riga)
        {
            if (this.ClientCommand.ShowUserMessage(new TextItem("L'operazione indicherà i documenti selezionati come manualmente importati e non saranno più visibili nella griglia. Si vuole continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
            {
                this.mServerCommand.ExecuteAction("MarcaImportato", this.Entity);
            }
        }


        /// <summary>
        /// Recupera i file XML dei documenti selezionati e li salva nel percorso scelto dall'utente
        /// </summary>
        /// <param name="riga">Oggetto riga selezionata dal grid</param>
        private void Action_SalvaFileXML(RigaDocumentiRicevuti riga)
        {
            var Result = this.mServerCommand.ExecuteAction("SalvaFileXML", this.Entity);

            
            if (Result != null)
            {
                Entity.ListaFileXML = Result.Data.Get<List<RigaFileXML>>("ListaFileXML");
            }

            if (Entity.ListaFileXML.Count > 0)
            {
                var SalvaFileXMLCruscotto = new SalvaFileXMLCruscottoFattElEntity();
                SalvaFileXMLCruscotto.ListaFileXML = Entity.ListaFileXML;

                var result = this.ClientCommand.ShowModal<SalvaFileXMLCruscottoFattElEntity>("SalvaFileXMLCruscottoFattEl", SalvaFileXMLCruscotto);

                if (result != null)
                {
                    SalvaFileXML(result);
                    this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio Effettuato"));
                    return;
                }
                else
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio Annullato"));
                }
            }
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Selezionare almeno un file XML da salvare."));
            }
        }


        private void SalvaFileXML(SalvaFileXMLCruscottoFattElEntity result)
        {
            foreach (var fileXML in Entity.ListaFileXML)
            {
                if (!fileXML.NomeFileXML.EndsWith(".xml")) { fileXML.NomeFileXML += ".xml"; }
                string path = result.PercorsoSalvataggioFile + "//" + PulisciNomeFile(fileXML.NomeFileXML);
                var xDoc = new XDocument(XDocument.Parse(fileXML.ContenutoFileXML));
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";
                settings.OmitXmlDeclaration = true;
                settings.Encoding = new UTF8Encoding(false);

                using (XmlWriter writer = XmlWriter.Create(path, settings))
                {
                    xDoc.Save(writer);
                }
            }
        }


        /// <summary>
        /// Recupera e visualizza il documento PND del documento selezionato in una pagina di visualizzazione dell'XML
        /// </summary>
        /// <param name="riga">Oggetto riga selezionata dal grid</param>
        private void Action_VisualizzaXml(RigaDocumentiRicevuti riga)
        {
            if (riga == null)
            {
                return;
            }

            var p = new VisualizzaXmlParam();
            p.TestoXML = AlbeTorCommon.GetRigaCruscottoFattElettronica(mServerCommand.AlbeTor, riga.IdFile).Contenuto;
            this.ClientCommand.ShowModal("VisualizzaXmlFatturazioneElettronica", null, p, null);
        }

        /// <summary>
        /// Applicazione della percipienza all'anagrafica che verrà creata, assegnando causali e terminali dalle tabelle
        /// delle percipienze
        /// </summary>
        /// <param name="ParamEntity">Entity associata all'anagrafica che verrà creata</param>
        /// <param name="xml">Oggetto xml con i dati delle percipienze</param>
        /// <returns></returns>
        private CausaliPercipienti GetCausalePercipiente(ParametriAnagraficaFornitori ParamEntity, XmlFatturazioneElettronica xml)
        {
            CausaliPercipienti Percipienti = AlbeTorCommon.GetCausaliPercipienti(mServerCommand.AlbeTor,
                                                xml.TipoCassaPrevidenziale, xml.AliquotaRitenuta, xml.AliquotaCassaAlbo, xml.CassaSoggettaRitenuta);

            ParamEntity.CausalePercipiente = Percipienti.CodiceCausale;

            return Percipienti;
        }

        #region Validazioni

        /// <summary>
        /// Ritorna l'oggetto XmlFatturaElettronicaPNDAL che contiene il gestionale dell'xml e imposta sull'entity l'anagrafica da validare
        /// </summary>
        /// <param name="riga">Oggetto riga selezionata dal grid</param>
        /// <returns></returns>
        private XmlFatturaElettronicaPNDal GetPNDAL(RigaDocumentiRicevuti riga)
        {
            riga.Contenuto = AlbeTorCommon.GetRigaCruscottoFattElettronica(mServerCommand.AlbeTor, riga.IdFile).Contenuto;
            var DA = new XmlFatturaElettronicaPNDal(riga.Contenuto);
            Entity.XmlFatturazioneElettronicaAnagrafica = DA.ReadAnagrafica();
            return DA;
        }

        /// <summary>
        /// Prepara l'entity dell'anagrafica, recuperando le informazioni dall'anagrafica letta dall'xml.
        /// </summary>
        /// <returns></returns>
        private ParametriAnagraficaFornitori SetParamEntity()
        {
            var ParamTE = new ParametriAnagraficaFornitori();
            ParamTE.RagioneSociale = Entity.XmlFatturazioneElettronicaAnagrafica.RagioneSociale;
            ParamTE.PartitaIva = Entity.XmlFatturazioneElettronicaAnagrafica.PartitaIva;
            ParamTE.CodiceFiscale = Entity.XmlFatturazioneElettronicaAnagrafica.CodiceFiscale;

            ParamTE.Nome = Entity.XmlFatturazioneElettronicaAnagrafica.Nome;
            ParamTE.Cognome = Entity.XmlFatturazioneElettronicaAnagrafica.Cognome;
            ParamTE.Cap = Entity.XmlFatturazioneElettronicaAnagrafica.Cap;
            ParamTE.Comune = Entity.XmlFatturazioneElettronicaAnagrafica.Comune;
            ParamTE.Email = Entity.XmlFatturazioneElettronicaAnagrafica.Email;
            ParamTE.Fax = Entity.XmlFatturazioneElettronicaAnagrafica.Fax;
            ParamTE.Indirizzo = Entity.XmlFatturazioneElettronicaAnagrafica.Indirizzo + " " + Entity.XmlFatturazioneElettronicaAnagrafica.NumeroCivico;
            ParamTE.Provincia = Entity.XmlFatturazioneElettronicaAnagrafica.Provincia;
            ParamTE.Telefono = Entity.XmlFatturazioneElettronicaAnagrafica.Telefono;
            this.SetNazione(ParamTE);

            return ParamTE;
        }

        /// <summary>
        /// Recupera e imposta l'entity della nazione in base al codice della nazione preso dall'anagrafica
        /// </summary>
        /// <param name="paramEntity">Parametri gestione anagrafica preso in riferimento della nazione</param>
        private void SetNazione(ParametriAnagraficaFornitori paramEntity)
        {
            var NazioneEntity = Common.AlbeTorCommon.GetNazioneFromCodIso(mServerCommand.AlbeTor, Entity.XmlFatturazioneElettronicaAnagrafica.Nazione);
            paramEntity.NazioneEdi = NazioneEntity;
        }

        /// <summary>
        /// Assegna l'id dell'anagrafica cercata tramite i metodi presenti in AlbeTorFatturazioneElettronica
        /// </summary>
        /// <param name="riga">riga di riferimento dell'anagrafica</param>
        private void AssegnaIdAnagraficaRiga(RigaDocumentiRicevuti riga)
        {
            AnagraficaFatturazioneElettronicaEDI AnEl = AlbeTorFatturazioneElettronica.GetAnagraficaFatturazioneElettronica(mServerCommand.AlbeTor, riga.DataRicezione, riga.PartitaIva, Entity.XmlFatturazioneElettronicaAnagrafica.CodiceFiscale);
            riga.IdAnagrafica = AnEl.IdAnagrafica;
        }

        /// <summary>
        /// Recupera e imposta la causale percipiente da applicare all'anagrafica
        /// </summary>
        /// <param name="ParamEntity">Entity associata all'anagrafica che verrà creata</param>
        /// <param name="xml">Oggetto xml con i dati delle percipienze</param>
        private void SetCausalePercipiente(ParametriAnagraficaFornitori ParamEntity, XmlFatturazioneElettronica xml)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                ParamEntity.Percipiente = (!string.IsNullOrEmpty(xml.TipoCassaPrevidenziale) ||
                                            !string.IsNullOrEmpty(xml.TipoRitenuta));
                if (ParamEntity.Percipiente)
                {
                    this.GetCausalePercipiente(ParamEntity, xml);
                }
            }
            else
            {
                ParamEntity.Percipiente = false;
                ParamEntity.CausalePercipiente = string.Empty;
            }
        }

        /// <summary>
        /// Preparazione dei parametri per l'apertura della modale di collegamento tra righe dell'xml e relativi codici di costoi, conti di ricavo e analitiche.
        /// </summary>
        /// <param name="riga"></param>
        /// <returns></returns>
        private AssegnaContropartiteFattElParam SetParamEntity(RigaDocumentiRicevuti riga)
        {
            return new AssegnaContropartiteFattElParam()
            {
                IdAnagrafica = riga.IdAnagrafica,
                IdFIle = riga.IdFile,
                ForzaScalataProprieta = this.Entity.ForzaScalataProprieta,
                PartitaIva = riga.PartitaIva,
                TipoDocumento = riga.TipoDocumento,
                CodiceFiscale = Entity.XmlFatturazioneElettronicaAnagrafica.CodiceFiscale,
                CodProprieta = Entity.CodProprietaPNDocumento,
            };
        }

        #endregion Validazioni

        #endregion helper
    }
}
