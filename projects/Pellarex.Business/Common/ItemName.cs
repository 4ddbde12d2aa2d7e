/*
 * Holds the string keys by which the UI names its views, navigation targets and reports, and turns
 * a document type into the key of the view that opens it. Every key is a public const string,
 * grouped in three regions plus Root, so the class keeps no state and nothing is computed at run
 * time. GetItemName(tipo) maps each listed TipologiaDocumento to one of the view constants with a
 * switch. GetItemName(tipo, registro) hands the Operativo register to that method and otherwise
 * maps only the two journal-entry types. Both return string.Empty for anything they do not map,
 * and six constants are empty as well, so an empty result has to be read as "no view" rather than
 * as an error.
 */
using Pellarex.Enum;

namespace Pellarex.Common
{
   /// <summary>
   /// Classe Utilitaria di nomi di Item di UI.
   /// Definisce nomi logici delle views e dei commands sul frame
   /// </summary>
   public static class ItemName
   {
      #region Nomi delle Views
      /// <summary>
      /// The strings, not the field names, are the item keys, and several differ. For example,
      /// Preventivo is "PreventiviPerCommessa", Personale is "Operai", and AnagraficaLavorazioni is
      /// "AnagraficaFasi", so search by value. Because these are const, C# copies each value into
      /// every assembly compiled against this class. Changing a value needs those assemblies
      /// rebuilt, or they keep the old string. Nessuno is string.Empty and is what GetItemName
      /// returns for TipologiaDocumento.Nessuno.
      /// </summary>
      public const string Nessuno = "";
      /// <summary>
      /// OffertaDiVendita through NotaDiCreditoRicevuta are what GetItemName returns for the
      /// TipologiaDocumento members of the same names. Most values are the plural of the field
      /// name: OrdineDaCliente is "OrdiniCliente" and FatturaEmessa is "FattureEmesse", and the
      /// Provvisoria forms append "Provvisorie". The switch returns these fields by name, so
      /// editing a string here changes the view that every caller of GetItemName opens for that
      /// type, with no edit to the method.
      /// </summary>
      public const string OffertaDiVendita = "OfferteVendita";
      public const string OrdineDaCliente = "OrdiniCliente";
      /// <summary>
      /// The value writes "Ddt" in mixed case, while the print report for the same document,
      /// FincatoDDTEmesso, writes "DDT" in capitals ("RptStampaDDTEmessi"). Keep each string's
      /// exact casing instead of copying the form of a neighbour.
      /// </summary>
      public const string DDTEmesso = "DdtEmessi";
      public const string FatturaEmessa = "FattureEmesse";
      public const string FatturaEmessaProvvisoria = "FattureEmesseProvvisorie";
      /// <summary>
      /// The credit-note values use "NoteAccredito" rather than the "NotaDiCredito" of the field
      /// names, so searching the stored strings by the field name finds nothing. The printed
      /// counterpart, FincatoNotaDiCreditoEmessa, also drops "Emesse" and stores just
      /// "RptStampaNoteAccredito".
      /// </summary>
      public const string NotaDiCreditoEmessa = "NoteAccreditoEmesse";
      public const string NotaDiCreditoEmessaProvvisoria = "NoteAccreditoEmesseProvvisorie";
      public const string RicevutaFiscale = "RicevuteFiscali";
      public const string RicevutaFiscaleProvvisoria = "RicevuteFiscaliProvvisorie";
      /// <summary>
      /// DdtEmessiAFornitore, DdtRicevuti and DdtRicevutiDaCliente are three distinct strings, each
      /// returned by its own case in GetItemName. A document of one of these types therefore gets
      /// its own key and not that of a similarly named type.
      /// </summary>
      public const string DDTEmessoAFornitore = "DdtEmessiAFornitore";
      public const string OrdineAFornitore = "OrdiniFornitore";
      public const string DDTRicevuto = "DdtRicevuti";
      public const string FatturaRicevuta = "FattureRicevute";
      public const string FatturaRicevutaProvvisoria = "FattureRicevuteProvvisorie";
      public const string NotaDiCreditoRicevuta = "NoteAccreditoRicevute";
      /// <summary>
      /// This value ends in "Provvisor", unlike the "Provvisorie" of its siblings. GetItemName
      /// returns it as is for NotaDiCreditoRicevutaProvvisoria, so the exact string has to be kept.
      /// </summary>
      public const string NotaDiCreditoRicevutaProvvisoria = "NoteAccreditoRicevuteProvvisor";
      public const string DDTRicevutoDaCliente = "DdtRicevutiDaCliente";
      public const string RichiestaDiAcquisto = "RichiesteAcquisto";
      /// <summary>
      /// Unlike its neighbours, this value is singular and identical to the field name. GetItemName
      /// returns it for TipologiaDocumento.OrdineLavorazione, and the matching print key,
      /// FincatoOrdineDiLavorazione, stores "RptStampaOrdineLavorazione", which also lacks the "Di"
      /// of its field name.
      /// </summary>
      public const string OrdineLavorazione = "OrdineLavorazione";
      /// <summary>
      /// GetItemName returns this for TipologiaDocumento.RichiestaDiOffertaFornitore. Its print
      /// key, FincatoRichiestaDiOffertaFornitore, shortens the same words to
      /// "RptStampaRichOffertaFornitore", so the view and report strings cannot be derived from
      /// each other.
      /// </summary>
      public const string RichiestaDiOffertaFornitore = "RichiesteOffertaFornitore";
      /// <summary>
      /// This is the value GetItemName returns for TipologiaDocumento.Preventivo.
      /// </summary>
      public const string Preventivo = "PreventiviPerCommessa";
      /// <summary>
      /// The four journal-entry views split between the overloads. The two Contabile names come
      /// from GetItemName(tipo), and the two Documento names from GetItemName(tipo, registro) with
      /// a register other than Operativo.
      /// </summary>
      public const string PrimaNotaContabileDefinitiva = "PrimeNoteContabili";
      /// <summary>
      /// The Documento pair mirrors the Contabile pair above, swapping "Contabili" for "Documenti".
      /// Both Provvisoria values end in the short "Provv" and not in the "Provvisorie" used by the
      /// document views earlier in the region.
      /// </summary>
      public const string PrimaNotaDocumentoDefinitiva = "PrimeNoteDocumenti";
      public const string PrimaNotaContabileProvvisoria = "PrimeNoteContabiliProvv";
      public const string PrimaNotaDocumentoProvvisoria = "PrimeNoteDocumentiProvv";
      /// <summary>
      /// This value starts with the same text as PrimaNotaContabileDefinitiva
      /// ("PrimeNoteContabili") and then adds "Rett", just as PrimaNotaContabileProvvisoria adds
      /// "Provv". Whole-string comparison keeps the three apart; a test on the leading text alone
      /// would match all three.
      /// </summary>
      public const string PrimaNotaRettifica = "PrimeNoteContabiliRett";
      /// <summary>
      /// GetItemName returns this for TipologiaDocumento.DistintaEffetti.
      /// DistinteEffettiImportaScadenze and ContabilizzazioneDistinteEffetti
      /// ("ContabilizzazioneEffetti") are separate keys, and neither overload returns them.
      /// </summary>
      public const string DistintaEffetti = "DistintaEffetti";
      /// <summary>
      /// DistintaIncassi and DistintaPagamenti carry the same values as GestioneIncassi and
      /// GestionePagamenti in the Navigation Keys region. Both pairs name the same item.
      /// </summary>
      public const string DistintaIncassi = "GestioneIncassi";
      public const string DistintaPagamenti = "GestionePagamenti";
      /// <summary>
      /// The value drops the "Di" of the field name, as InventarioDiMagazzino does with
      /// "InventarioMagazzino". GetItemName returns each of the two for the TipologiaDocumento
      /// member of the same name, and Scontrini stores a value equal to its field name.
      /// </summary>
      public const string MovimentoDiMagazzino = "MovimentiMagazzino";
      public const string Scontrini = "Scontrini";
      public const string InventarioDiMagazzino = "InventarioMagazzino";
      /// <summary>
      /// Sollecito, SituazioneInizialeDepositi, MRP, Segnalazione and ConguaglioKM are empty here.
      /// GetItemName returns them for their document types, which callers then see as no view.
      /// </summary>
      public const string Sollecito = "";
      /// <summary>
      /// GenerazioneSolleciti has a real value even though Sollecito is empty. This key can open
      /// its item, while GetItemName returns "" for a document of type Sollecito.
      /// </summary>
      public const string GenerazioneSolleciti = "GenerazioneSolleciti";
      public const string SituazioneInizialeDepositi = "";      
      /// <summary>
      /// MovimentoCDC and MovimentoCommessa are the only constants in this group that GetItemName
      /// returns. The Collegati and Dettagli keys that follow are reached only through their field
      /// names. Casing is not consistent: "MovCDCCollegati" uses capitals, while "MovCdc" and
      /// "MovCdcCollegatiDettagli" do not.
      /// </summary>
      public const string MovimentoCDC = "MovCdc";
      public const string MovimentoCommessa = "MovCommesse";
      public const string MovimentiAnaliticiCDCCollegati = "MovCDCCollegati";
      public const string MovimentiAnaliticiComCollegati = "MovCommesseCollegati";
      public const string MovimentiAnaliticiCdcDettagliCollegati = "MovCdcCollegatiDettagli";
      /// <summary>
      /// The Scollegati field's value, "MovCdcDettagli", contains no "Scollegati". It is the
      /// Collegati value "MovCdcCollegatiDettagli" with "Collegati" removed, so compare by the
      /// stored strings and not by the field names.
      /// </summary>
      public const string MovimentiAnaliticiCdcDettagliScollegati = "MovCdcDettagli";
      /// <summary>
      /// MOVCOMMESSE holds "MovCommesse", the same string as MovimentoCommessa, so both fields name
      /// one item. What GetItemName returns for TipologiaDocumento.MovimentoCommessa therefore
      /// equals this constant. Changing one value without the other sends the two fields to
      /// different items.
      /// </summary>
      public const string MOVCOMMESSE = "MovCommesse";
      /// <summary>
      /// GetItemName returns this for TipologiaDocumento.MovimentoCespite. The other Cespiti keys
      /// further down, such as DatiCespiti and CespitiInAmmortamento, are separate items that
      /// neither overload returns.
      /// </summary>
      public const string MovimentoCespite = "MovimentiCespiti";     
      public const string MRP = "";
      /// <summary>
      /// OrdineProduzione and AvanzamentoFeedBack are returned by GetItemName for their document
      /// types. AvanzamentoFeedBack stores "AvanzamentoFasi", not its own name.
      /// AvanzamentoMultiploFasi is a separate key that neither overload returns.
      /// </summary>
      public const string OrdineProduzione = "OrdineProduzione";
      public const string AvanzamentoFeedBack = "AvanzamentoFasi";
      public const string AvanzamentoMultiploFasi = "AvanzamentoMultiploFasi";
      /// <summary>
      /// The four DistintaBase views share the "GestioneDistintaBase" prefix and add Neutra, Kit or
      /// Bundle. The field Boundle stores "GestioneDistintaBaseBundle", so a search of the stored
      /// text has to use "Bundle". The Esplosione keys further down, such as
      /// EsplosioneDistintaBaseKit, are separate items.
      /// </summary>
      public const string DistintaBase = "GestioneDistintaBase";
      public const string DistintaBaseNeutra = "GestioneDistintaBaseNeutra";
      public const string Kit = "GestioneDistintaBaseKit";
      public const string Boundle = "GestioneDistintaBaseBundle";
      /// <summary>
      /// The value is in capitals, "MPS", and ImportatoreOrdiniClienteInPianiMPS keeps the same
      /// capitals. GetItemName returns it for TipologiaDocumento.Mps.
      /// </summary>
      public const string Mps = "MPS";
      /// <summary>
      /// RapportoIntervento stores "Interventi" and Contratto stores "Contratti". GetItemName
      /// returns each of them for the document type of the same name. Their print keys are
      /// FincatoIntervento ("RptStampaInterventi") and FincatoContrattoCRM ("RptStampaContratti").
      /// </summary>
      public const string RapportoIntervento = "Interventi";
      public const string Contratto = "Contratti";
      public const string Segnalazione = "";
      public const string ConguaglioKM = "";
      /// <summary>
      /// The value drops "Consolidati", and neither overload returns this key.
      /// DettaglioScrittureBilanci is a different item with its own string.
      /// </summary>
      public const string ScrittureBilanciConsolidati = "ScrittureBilanci";
      /// <summary>
      /// GetItemName returns this for TipologiaDocumento.PackingList. The other PackingList keys
      /// (ProprietaPackingList, AssegnazioneColliPackingList and the rest) are separate items that
      /// neither overload returns. PickingList in the report region is a different string.
      /// </summary>
      public const string PackingList = "PackingList";
      public const string ComandoProduzione = "ComandoProduzione";
      /// <summary>
      /// In the rest of this region, GetItemName returns only NoteSpese, Trasferte and TimeSheet.
      /// Every other constant from here to the end of the region is reached only by its field name,
      /// so editing its value affects only the code that references it directly.
      /// </summary>
      public const string PianoDeiConti = "PianoDeiConti";
      public const string FidoClienti = "FidoClienti";
      /// <summary>
      /// This constant carries the "Rpt" prefix of the report region even though it is declared
      /// among the views. The region a constant sits in does not reliably tell what kind of item it
      /// names.
      /// </summary>
      public const string ReportSituazioneFidoClienti = "RptSituazioneFidoClienti";
      /// <summary>
      /// AnagraficaClienti and AnagraficaFornitori are separate items from the CruscottoCliente and
      /// CruscottoFornitore navigation keys, even though they concern the same parties.
      /// </summary>
      public const string AnagraficaClienti = "AnagraficaClienti";
      public const string AnagraficaFornitori = "AnagraficaFornitori";
      /// <summary>
      /// The value is plural ("CasseCorrispettivi") where the field name is singular. The same
      /// applies to AnagraficaLibera ("AnagraficheLibere") and CondizionePagamento
      /// ("CondizioniPagamento") below.
      /// </summary>
      public const string CassaCorrispettivi = "CasseCorrispettivi";
      public const string AnagraficaVettori = "AnagraficaVettori";
      public const string AnagraficaAgenti = "AnagraficaAgenti";
      public const string AnagraficaLeads = "AnagraficaLeads";
      public const string AnagraficaArticoli = "AnagraficaArticoli";
      public const string AnagraficaLotti = "AnagraficaLotti";
      public const string AnagraficaMatricole = "AnagraficaMatricole";
      public const string AnagraficaServizi = "AnagraficaServizi";
      public const string AnagraficaLavorazioni = "AnagraficaFasi";
      public const string AnagraficaCosti = "AnagraficaCosti";
      public const string AnagraficaCespiti = "AnagraficaCespiti";
      public const string Depositi = "Depositi";
      public const string ConfigurazioniProdotto = "ConfigurazioniProdotto";
      public const string AnagraficaLibera = "AnagraficheLibere";
      public const string ParametriAzienda = "ParametriAzienda";
      public const string ProprietaInterventi = "ProprietaInterventi";
      public const string ProprietaContratti = "ProprietaContratti";
      public const string ProprietaPackingList = "ProprietaPackingList";
      public const string Esercizi = "Esercizi";
      public const string CondizionePagamento = "CondizioniPagamento";
      public const string AliquoteIva = "AliquoteIva";
      public const string NatureFornitore = "NatureFornitore";
      public const string Personale = "Operai";
      public const string CategorieVarianti = "CategorieVarianti";
      public const string Coordinate = "Coordinate";
      /// <summary>
      /// The value goes the other way to most neighbours: the field is plural and the value
      /// singular ("RapportoProvvigioneAgente"). The report version,
      /// ReportRapportoProvvigioneAgenti, shortens to "RptRapportoProvvigioni".
      /// </summary>
      public const string RapportoProvvigioneAgenti = "RapportoProvvigioneAgente";
      public const string ReportRapportoProvvigioneAgenti = "RptRapportoProvvigioni";
      /// <summary>
      /// Again the field is plural and the value singular ("VersamentoIva"), so the value cannot be
      /// derived from the field name by a fixed rule.
      /// </summary>
      public const string VersamentiIva = "VersamentoIva";
      /// <summary>
      /// Attivita stores "GestioneEventi", which contains no "Attivita". AttivitaCalendario,
      /// AttivitaCollegate and AttivitaTicket keep "Attivita" in their values and are separate
      /// items.
      /// </summary>
      public const string Attivita = "GestioneEventi";
      public const string Opportunita = "Opportunita";
      public const string OperatoriCalendario = "OperatoriCalendario";
      public const string Ticket = "Ticket";
      public const string Prodotti = "Prodotti";
      public const string BancheDitta = "BancheDitta";
      public const string AggiornaBancheAbiCab = "AggiornaBancheAbiCab";
      public const string PianoProduzione = "PianoProduzione";
      public const string NoteSpese = "NoteSpese";
      public const string Trasferte = "Trasferte";
      public const string TimeSheet = "TimeSheet";
      public const string ImportazioneDatiAzienda = "ImportazioneDatiAzienda";
      public const string RapportoCollaudo = "RapportoCollaudo";
      public const string ConfermaRapportoCollaudo = "ConfermaRapportoCollaudo";
      public const string SegnalazioneDifetti = "SegnalazioneDifetti";
      public const string DocumentoResoVendite = "DocumentoReso";
      public const string AggiornaAnagraficaAnticipay = "AggiornaAnagraficaAnticipay";
      public const string AggiornaAnagraficaDigitalHub = "AggiornaAnagraficaDigitalHub";
      public const string DatiRegistrazione = "DatiRegistrazione";
      public const string SelezioneSchemaImportazioneFile = "SelezioneSchemaImportazioneFile";
      public const string SelezioneSchemaIncollaRigheXls = "SelezioneSchemaIncollaRigheXls";
      /// <summary>
      /// The Inventario schema keys differ only in their Importazione, Esportazione or BarCode
      /// part. Each names its own item, so keep the full strings distinct when adding a new
      /// variant.
      /// </summary>
      public const string SelezioneSchemaImportazioneFileInventario = "SelezioneSchemaImportazioneFileInventario";
      public const string SelezioneSchemaEsportazioneFileInventario = "SelezioneSchemaEsportazioneFileInventario";
      public const string SelezioneSchemaImportazioneFilePrelievoMateriali = "SelezioneSchemaImportazioneFilePrelievoMateriali";
      public const string SelezioneSchemaImportazioneBarCodeInventario = "SelezioneSchemaImportazioneBarCodeInventario";
      public const string SelezioneSchemaImportazioneBarCodeDaFileInventario = "SelezioneSchemaImportazioneBarCodeDaFileInventario";
      public const string AggiungiArticoliInventario = "AggiungiArticoliInventario";
      /// <summary>
      /// The value doesn't follow the field name. Look it up by the string.
      /// </summary>
      public const string SalvataggioTrasformazioneDocumenti = "DocumentMorphingSaveState";
      /// <summary>
      /// This value puts "SaveState" first ("SaveStateInventarioMagazzino"), while
      /// SalvataggioTrasformazioneDocumenti puts "SaveState" last. The two saving items share no
      /// common prefix.
      /// </summary>
      public const string SalvataggioInventarioMagazzino = "SaveStateInventarioMagazzino";
      public const string ArticoliEquivalenti = "ArticoliEquivalenti";
      public const string ListiniArticolo = "ListiniArticolo";
      /// <summary>
      /// Every DettagliMovimentazione value equals its field name. Several extend a shorter
      /// sibling, for example GenerazioneOrdini and GenerazioneOrdiniDepADep, so code telling them
      /// apart must compare whole strings.
      /// </summary>
      public const string DettagliMovimentazione = "DettagliMovimentazione";
      public const string DettagliMovimentazioneDepADep = "DettagliMovimentazioneDepADep";
      public const string DettagliMovimentazioneSostituzione = "DettagliMovimentazioneSostituzione";
      public const string DettagliMovimentazioneSelezioneSostituzione = "DettagliMovimentazioneSelezioneSostituzione";
      public const string DettagliMovimentazioneGenerazioneOrdini = "DettagliMovimentazioneGenerazioneOrdini";
      public const string DettagliMovimentazioneGenerazioneOrdiniDepADep = "DettagliMovimentazioneGenerazioneOrdiniDepADep";
      public const string DettagliMovimentazioneAnalisiFabbisogni = "DettagliMovimentazioneAnalisiFabbisogni";
      public const string DettagliMovimentazioneAnalisiFabbisogniFabbisogno = "DettagliMovimentazioneAnalisiFabbisogniFabbisogno";
      public const string DettagliMovimentazioneAnalisiFabbisogniProposta = "DettagliMovimentazioneAnalisiFabbisogniProposta";
      public const string DettagliMovimentazioneDatiAnagrafici = "DettagliMovimentazioneDatiAnagrafici";
      public const string DettagliMovimentazioneGenerazioneRapportiCollaudo = "DettagliMovimentazioneGenerazioneRapportiCollaudo";
      public const string DettagliMovimentazioneAvanzamentoFasi = "DettagliMovimentazioneAvanzamentoFasi";
      public const string CruscottoArticoliIndici = "CruscottoArticoliIndici";
      public const string CruscottoArticoliDettagli = "CruscottoArticoliDettagli";
      public const string EreditaElementiDistintaBase = "EreditaElementiDistintaBase";
      /// <summary>
      /// The six Esplosione keys store values equal to their field names, differing only by the
      /// final word (Operativi, Magazzino, Kit, Bundle, Terzisti, Produzione). Neither GetItemName
      /// overload returns them.
      /// </summary>
      public const string EsplosioneDistintaBaseOperativi = "EsplosioneDistintaBaseOperativi";
      public const string EsplosioneDistintaBaseMagazzino = "EsplosioneDistintaBaseMagazzino";
      public const string EsplosioneDistintaBaseKit = "EsplosioneDistintaBaseKit";
      public const string EsplosioneDistintaBaseBundle = "EsplosioneDistintaBaseBundle";
      public const string EsplosioneDistintaBaseTerzisti = "EsplosioneDistintaBaseTerzisti";
      public const string EsplosioneDistintaBaseProduzione = "EsplosioneDistintaBaseProduzione";
      public const string InserimentoMultiploProdottiAcquisti = "InserimentoMultiploProdottiAcquisti";
      public const string InserimentoMultiploProdottiVendite = "InserimentoMultiploProdottiVendite";
      public const string InserimentoMultiploProdottiMagazzino = "InserimentoMultiploProdottiMagazzino";
      public const string DettaglioAgenti = "DettaglioAgenti";
      public const string DettaglioConai = "DettaglioConai";
      /// <summary>
      /// PrezziProdotto and ScontiProdotto store "Articolo" in place of "Prodotto"
      /// ("PrezziArticolo", "ScontiArticolo"). The Lavorazione pair and ScontoAValoreArticolo keep
      /// the words of their field names.
      /// </summary>
      public const string PrezziProdotto = "PrezziArticolo";
      public const string PrezziLavorazione = "PrezziLavorazione";
      public const string ScontiProdotto = "ScontiArticolo";
      public const string ScontiLavorazione = "ScontiLavorazione";
      public const string ScontoAValoreArticolo = "ScontoAValoreArticolo";
      public const string ScontoAValoreLavorazione = "ScontoAValoreLavorazione";
      /// <summary>
      /// The "Key" suffix on this and a few other values (RicercaBanche,
      /// VerificaEsistenzaAnagrafica, RicalcolaRate) is part of the item name and must be kept.
      /// </summary>
      public const string PeriodoIvaTrimestrale = "PeriodoIvaTrimestraleKey";
      public const string PeriodoIvaMensile = "PeriodoIvaMensileKey";
      public const string InformazioniCreditoUtilizzato = "InformazioniCreditoUtilizzato";
		public const string RicercaBanche = "RicercaBancheKey";
      /// <summary>
      /// ConfermaAnagrafica stores "OperazioniAnagrafica" and SalvaStoricoAnagrafica stores
      /// "StoricoAnagrafiche". Neither contains its field's first word, so look these two up by
      /// value.
      /// </summary>
      public const string ConfermaAnagrafica = "OperazioniAnagrafica";
      public const string SalvaStoricoAnagrafica = "StoricoAnagrafiche";
      /// <summary>
      /// SaveLayoutPivot and LoadLayoutPivot differ only in the first word. They name two separate
      /// items.
      /// </summary>
      public const string SaveLayoutPivot = "SaveLayoutPivot";
      public const string LoadLayoutPivot = "LoadLayoutPivot";
      public const string VerificaEsistenzaAnagrafica = "VerificaEsistenzaAnagraficaKey";
      public const string DescrizioneLingua = "DescrizioneLingua";
      /// <summary>
      /// ConfermaDocumento and ConfermaDocumentoOrdineProduzione are separate items. The second
      /// extends the first, so only whole-string comparison keeps them apart.
      /// </summary>
      public const string ConfermaDocumento = "ConfermaDocumento";
      public const string ConfermaDocumentoOrdineProduzione = "ConfermaDocumentoOrdineProduzione";
      public const string NavigazioneDocumento = "NavigazioneDocumento";
      /// <summary>
      /// The field ends in "IVA" in capitals, but the value is "CastellettoIva". Field references
      /// use the field spelling, because C# names are case-sensitive.
      /// </summary>
      public const string CastellettoIVA = "CastellettoIva";
      public const string BrowserMatricole = "BrowserMatricole";
      public const string BrowserLotti = "BrowserLotti";
      public const string Intrastat = "Intrastat";
      public const string RicalcolaRate = "RicalcolaRateKey";
      public const string AssociaOrdineProduzioneImpegni = "AssociaOrdineProduzioneImpegni";
      /// <summary>
      /// The Importatore values match their field names, except
      /// ImportatoreNoteCreditoRicevuteProvvisorie (noted below) and
      /// ImportatoreOrdClienteDDTEmessoAFornitore. Neither GetItemName overload returns any of
      /// them.
      /// </summary>
      public const string ImportatoreOrdiniDaCliente = "ImportatoreOrdiniDaCliente";
      public const string ImportatoreDDTRicevutiDaCliente = "ImportatoreDDTRicevutiDaCliente";
      public const string ImportatoreDDTEmessi = "ImportatoreDDTEmessi";
      public const string ImportatoreFattureEmesse = "ImportatoreFattureEmesse";
      public const string ImportatoreFattureEmesseProvvisorie = "ImportatoreFattureEmesseProvvisorie";
      public const string ImportatoreOfferteDiVendita = "ImportatoreOfferteDiVendita";
      public const string ImportatoreOfferteInOrdiniClienti = "ImportatoreOfferteInOrdiniClienti";
      public const string ImportatoreNoteCreditoEmesseProvvisorie = "ImportatoreNoteCreditoEmesseProvvisorie";
      public const string ImportatoreNoteCreditoEmesse = "ImportatoreNoteCreditoEmesse";
      public const string ImportatoreRicevuteFiscaliProvvisorie = "ImportatoreRicevuteFiscaliProvvisorie";
      public const string FiscalitaAgevolata = "FiscalitaAgevolata";
      public const string DefinizioneRateiRisconti = "DefinizioneRateiRisconti";
      public const string ScadenzeAperture = "ScadenzeAperture";
      public const string ScadenzeChiusureSintetico = "ScadenzeChiusureSintetico";
      public const string ScadenzeChiusure = "ScadenzeChiusure";
      public const string ScadenzeChiusureClienti = "ScadenzeChiusureClienti";
      public const string ScadenzeDettaglioPercipiente = "ScadenzeDettaglioPercipiente";
      /// <summary>
      /// MovimentiAnaliticiCDC stores "MovimentiAnaliticiCDC", while MovimentoCDC stores "MovCdc"
      /// and MovimentiAnaliticiCDCCollegati stores "MovCDCCollegati". Similar field names here do
      /// not mean the same item.
      /// </summary>
      public const string MovimentiAnaliticiCDC = "MovimentiAnaliticiCDC";
      public const string MovimentoAnaliticoCom = "MovimentoAnaliticoCom";
      public const string MovimentoAnaliticoCdcDettagli = "MovimentoAnaliticoCdcDettagli";
      public const string DatiAnalitica = "DatiAnalitica";
      public const string ScadenzeProvvigioni = "ScadenzeProvvigioni";
      public const string ImportatoreOrdiniAFornitore = "ImportatoreOrdiniAFornitore";
      /// <summary>
      /// The OrdLavorazione importers keep the short "OrdLavorazione" in their values.
      /// ImportatoreDDTRicevutidaOrdLav below writes "da" in lower case, and that exact casing is
      /// part of its key.
      /// </summary>
      public const string ImportatoreOrdLavorazioneDDTRicevuto = "ImportatoreOrdLavorazioneDDTRicevuto";
      public const string ImportatoreOrdLavorazioneDDTRicevutoReso = "ImportatoreOrdLavorazioneDDTRicevutoReso";
      public const string ImportatoreOrdLavorazioneDDTEmessoAFornitore = "ImportatoreOrdLavorazioneDDTEmessoAFornitore";
      public const string ImportatoreOrdLavorazioneFATRicevute = "ImportatoreOrdLavorazioneFATRicevute";
      public const string ImportatoreDDTRicevuti = "ImportatoreDDTRicevuti";
      public const string ImportatoreFattureRicevute = "ImportatoreFattureRicevute";
		public const string ImportatoreOrdiniClienteInOrdiniAFornitore = "ImportatoreOrdiniClienteInOrdiniAFornitore";
		public const string ImportatoreRichiesteDiOffertaFornitore = "ImportatoreRichiesteDiOffertaFornitore";
		public const string ImportatoreFattureRicevuteProvvisorie = "ImportatoreFattureRicevuteProvvisorie";
		/// <summary>
		/// The value ends in "Provv" rather than repeating the field name. Refer to the string
		/// exactly as written.
		/// </summary>
		public const string ImportatoreNoteCreditoRicevuteProvvisorie = "ImportatoreNoteCreditoRicevuteProvv";
		public const string ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore = "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore";
		public const string ImportatoreOrdiniClienteInPianiMPS = "ImportatoreOrdiniClienteInPianiMPS";
		public const string ImportatoreRichiesteDiAcquisto = "ImportatoreRichiesteDiAcquisto";
		public const string ImportatoreOrdiniInOrdiniClienti = "ImportatoreOrdiniInOrdiniClienti";
		public const string ImportatoreDDTRicevutidaOrdLav = "ImportatoreDDTRicevutidaOrdLav";
		/// <summary>
		/// The field is ImportatoreOrdClienteDDTEmessoAFornitore, but the value spells out
		/// "ImportatoreOrdiniClienteDDTEmessoAFornitore". Search by the stored string.
		/// </summary>
		public const string ImportatoreOrdClienteDDTEmessoAFornitore = "ImportatoreOrdiniClienteDDTEmessoAFornitore";
		/// <summary>
		/// The Distinte keys name import and currency steps. The Distinta document types use the
		/// separate constants DistintaEffetti, DistintaIncassi and DistintaPagamenti, which
		/// GetItemName returns.
		/// </summary>
		public const string DistinteImpostaDivisa = "DistinteImpostaDivisa";
		public const string DistinteIncassiImportaScadenze = "DistinteIncassiImportaScadenze";
		public const string DistintePagamentiImportaScadenze = "DistintePagamentiImportaScadenze";
		public const string DistinteEffettiImportaScadenze = "DistinteEffettiImportaScadenze";
		public const string PortafoglioBanche = "PortafoglioBanche";
      public const string PortafoglioBancheAnticipi = "PortafoglioBancheAnticipi";
      public const string AnnullaPresentazione = "AnnullaPresentazione";
      public const string AnnullaDistintaAnticipi = "AnnullaDistintaAnticipi";
      public const string DistinteAnticipiImportaDocumenti = "DistinteAnticipiImportaDocumenti";
      public const string ConfermaDistintaAnticipi = "ConfermaDistintaAnticipi";
      public const string LiquidazioniIva = "LiquidazioniIva";
      /// <summary>
      /// The value swaps the word order of the field name ("ChiusuraAutomaticaScadenze"). A search
      /// for "ChiusuraScadenze" in the stored strings does not find it.
      /// </summary>
      public const string ChiusuraScadenzeAutomatica = "ChiusuraAutomaticaScadenze";
      public const string RiclassificazioneBilancio = "RiclassificazioneBilancio";
      public const string RiclassificazioneBilancioConti = "RiclassificazioneBilancioConti";
      public const string RiclassificazioneBilancioRiga = "RiclassificazioneBilancioRiga";
      public const string RiclassificazioneBilancioRigaTotale = "RiclassificazioneBilancioRigaTotale";
      public const string RiclassificazioneBilancioEsportaStruttura = "RiclassificazioneBilancioEsportaStruttura";
      public const string RiclassificazioneBilancioPeriodo = "RiclassificazioneBilancioPeriodo";      
      public const string ConvertiProprietaPrimeNote = "ConvertiProprietaPrimeNote";
      /// <summary>
      /// These four keys differ from the Listino navigation keys in the next region only by
      /// "Quantita". For example, "ListinoQuantitaAnagraficoCliente" and "ListinoAnagraficoCliente"
      /// are separate items.
      /// </summary>
      public const string ListinoQuantitaAnagraficoCliente = "ListinoQuantitaAnagraficoCliente";
      public const string ListinoQuantitaAziendaleCliente = "ListinoQuantitaAziendaleCliente";
      public const string ListinoQuantitaAnagraficoFornitore = "ListinoQuantitaAnagraficoFornitore";
      public const string ListinoQuantitaAziendaleFornitore = "ListinoQuantitaAziendaleFornitore";
      public const string CalcoloQuoteAmmortamento = "CalcoloQuoteAmmortamento";
      public const string DatiAmmortamentoCivilistico = "DatiAmmortamentoCivilistico";
      public const string DatiCespiti = "DatiCespiti";
      public const string DismissioneMatricoleCespiti = "DismissioneMatricoleCespiti";
      /// <summary>
      /// CespitiInAmmortamento and DeterminazioneQuote store shortened values ("CespitiInAmm",
      /// "DeterminazQuote"). ContabilizzazioniQuote stores the singular "ContabilizzazioneQuote",
      /// and ReportDeterminazioneQuote spells its words in full.
      /// </summary>
      public const string CespitiInAmmortamento = "CespitiInAmm";
      public const string DeterminazioneQuote = "DeterminazQuote";
      public const string ContabilizzazioniQuote = "ContabilizzazioneQuote";
      public const string DatiAnagraficiCespiti = "DatiAnagraficiCespiti";
      public const string DatiAmmortamentoCespiti = "DatiAmmortamentoCespiti";
		/// <summary>
		/// The field name has a lower-case "p" (DefinizioneDatiparcella), while the value has
		/// "DefinizioneDatiParcella". Code has to reference the field with its own spelling.
		/// </summary>
		public const string DefinizioneDatiparcella = "DefinizioneDatiParcella";
      /// <summary>
      /// The value is just "ConfermaDistinta". ConfermaDistintaAnticipi
      /// ("ConfermaDistintaAnticipi") is a separate item whose value starts with the same text.
      /// </summary>
      public const string ConfermaDistintaBase = "ConfermaDistinta";
      public const string FaseCollegata = "FaseCollegata";
      public const string GenerazioneSollecitiDettaglio = "GenerazioneSollecitiDettaglio";
      public const string DettaglioScadenzeSolleciti = "DettaglioScadenzeSolleciti";
      public const string AnagraficheInvioMail = "AnagraficheInvioMail";
      public const string ImportXMLMovimentiCespiti = "ImportXMLMovimentiCespiti";
      public const string ImportXMLCespitiInAmmortamento = "ImportXMLCespitiInAmmortamento";
      public const string VisualizzaErroreImportazione = "VisualizzaErroreImportazione";
      public const string ModelliRipartoConti = "ModelliRipartoConti";
      public const string ConfermaBonificiLiberi = "ConfermaBonificiLiberi";
      /// <summary>
      /// The value inserts "IncPag" ("AnalisiRitardiIncPagDettaglio"), which the field name lacks.
      /// </summary>
      public const string AnalisiRitardiDettaglio = "AnalisiRitardiIncPagDettaglio";
      public const string CruscottoScadenze = "CruscottoScadenze";
      public const string ModificaEMail = "ModificaEMail";
      public const string ErroreEMail = "ErroreEMail";
      public const string ErroreSchedulazioneReport = "ErroreSchedulazioneReport";
      public const string TrasformaOffertaCliente = "TrasformaOffertaCliente";
      public const string TrasformaRichiestaOffertaFornitore = "TrasformaRichiestaOffertaFornitore";
      public const string AssociazioneElementi = "AssociazioneElementi";
      public const string AssociazioneElementiCommon = "AssociazioneElementiCommon";
      public const string AssociazioneNote = "AssociazioneNote";
      public const string AssociazioneNoteServiziNonCensiti = "AssociazioneNoteServiziNonCensiti";
      public const string AttivitaCollegate = "AttivitaCollegate";
      public const string ScadenzeCollegate = "ScadenzeCollegate";
      public const string RighePNCollegate = "RighePNCollegate";
      public const string LeadsDuplicati = "LeadsDuplicati";
      public const string ReminderAttivitaCalendario = "ReminderAttivitaCalendario";
      public const string AttivitaCalendario = "AttivitaCalendario";
      public const string ConfermaAttivitaCalendario = "ConfermaAttivitaCalendario";
      public const string RicorrenzeAttivitaCalendario = "RicorrenzeAttivitaCalendario";
      public const string SelezioneFileSchemaImportazioneLeads = "SelezioneFileSchemaImportazioneLeads";
      public const string FidoDettaglioDocumenti = "FidoDettaglioDocumenti";
      /// <summary>
      /// ImportatoreBarCode and ImportatoreBarCodeFile resolve to
      /// "SelezioneSchemaImportazioneBarCode..." strings. These are distinct from the Inventario
      /// variants above, which add "Inventario" to the end.
      /// </summary>
      public const string ImportatoreBarCode = "SelezioneSchemaImportazioneBarCode";
      public const string ImportatoreBarCodeFile = "SelezioneSchemaImportazioneBarCodeDaFile";
      public const string AttribuzioneMatricole = "AttribuzioneMatricole";
      /// <summary>
      /// These four file-selection keys pair with the AnalisiDinamiche navigation keys in the next
      /// region. They are separate items whose values add the "SelezioneFile" prefix.
      /// </summary>
      public const string SelezioneFileAnalisiDinamicheVendite = "SelezioneFileAnalisiDinamicheVendite";
      public const string SelezioneFileAnalisiDinamicheAcquisti = "SelezioneFileAnalisiDinamicheAcquisti";
      public const string SelezioneFileAnalisiDinamicheBudgetVendite = "SelezioneFileAnalisiDinamicheBudgetVendite";
      public const string SelezioneFileAnalisiDinamicheBudgetAcquisti = "SelezioneFileAnalisiDinamicheBudgetAcquisti";
      public const string TrasformazioneLeads = "TrasformazioneLeads";
      public const string AttivitaTicket = "AttivitaTicket";
      public const string DescrizioneTicket = "DescrizioneTicket";
      public const string TrasformaOpportunita = "TrasformaOpportunita";
      public const string AssociazioneTicket = "AssociazioneTicket";
      public const string ControlloAvanzamentoFasi = "ControlloAvanzamentoFasi";
      public const string ControlloAvanzamentoProduzione = "ControlloAvanzamentoProduzione";
      public const string EsportaGantt = "EsportaGantt";
      public const string ImportaGantt = "ImportaGantt";
      public const string EsportaGanttControlloAvanzamentoProduzione = "EsportaGanttControlloAvanzamentoProduzione";
      public const string DisponibilitaDettagli = "DisponibilitaDettagli";
      public const string DisponibilitaDettagliScaricoMultiplo = "DisponibilitaDettagliScaricoMultiplo";
      public const string DettaglioScrittureBilanci = "DettaglioScrittureBilanci";
      public const string NotaIntegrativaDettaglioConti = "NotaIntegrativaDettaglioConti";
      public const string ContrattiSelezioneCanoni = "ContrattiSelezioneCanoni";
      public const string ImportatoreProdotti = "ImportatoreProdotti";
      public const string SelezioneProdotti = "SelezioneProdotti";
      public const string CreaFatturaPrepagatoDaContratto = "CreaFatturaPrepagatoDaContratto";
      public const string PreventiviSelezioneSAL = "PreventiviSelezioneSAL";
      public const string SelezioneFileAnalisiRedditivita = "SelezioneFileAnalisiRedditivita";
      public const string CancellazioneImmaginiArticolo = "CancellazioneImmaginiArticolo";
      public const string AllegaDocumentoPDFVendite = "AllegaDocumentoPDFVendite";
      public const string AllegaDocumentoPDFAcquisti = "AllegaDocumentoPDFAcquisti";
      public const string AssegnaContropartiteFattEl = "AssegnaContropartiteFattEl";
      public const string VisualizzaXmlFatturazioneElettronica = "VisualizzaXmlFatturazioneElettronica";
      public const string DettaglioPianoFatturazione = "DettaglioPianoFatturazione";
      public const string SalvaFileXMLCruscottoFattEl = "SalvaFileXMLCruscottoFattEl";
      public const string StoricoPrezzi = "StoricoPrezzi";
      public const string TrasformaScontrino = "TrasformaScontrino";
      public const string TrasformaScontrinoInDDT = "TrasformaScontrinoInDDT";
      public const string RicalcolaPlafondDichiarazione = "RicalcolaPlafondDichiarazione";
      /// <summary>
      /// InserimentoBudgetCdc, SelezioneFileBudgetCdc and the BudgetCdc navigation key are three
      /// separate items sharing "BudgetCdc" in their values.
      /// </summary>
      public const string InserimentoBudgetCdc = "InserimentoBudgetCdc";
      public const string ConfiguratoreProdotto = "ConfiguratoreProdotto";
      public const string GeneraScrittureExtraContabili = "GeneraScrittureExtraContabili";
      public const string SelezioneFileBudgetCdc = "SelezioneFileBudgetCdc";
      public const string AssegnaBancaDitta = "AssegnaBancaDitta";
      public const string ModificaScadenze = "ModificaScadenze";
      public const string CompensaPartite = "CompensaPartite";
      public const string StampaScontrino = "StampaScontrino";
		/// <summary>
		/// The Xls keys put "Xls" at different positions (ImportazioneListinoXls,
		/// ImportazioneXlsDistintaBase, SelezioneFileXlsListini), so copy each value exactly and do
		/// not derive it.
		/// </summary>
		public const string ImportazioneListinoXls = "ImportazioneListinoXls";
      public const string ImportazioneXlsDistintaBase = "ImportazioneXlsDistintaBase";
      public const string ImportazioneXlsMovimentoMagazzino = "ImportazioneXlsMovimentoMagazzino";
      public const string EsportazioneTemplateXls = "EsportazioneTemplateXls";
      public const string EsportazioneTemplateXlsMovimentoMagazzino = "EsportazioneTemplateXlsMovimentoMagazzino";
      public const string ImportazioneXlsPreventiviPerCommessa = "ImportazioneXlsPreventiviPerCommessa";
      public const string SelezioneFileXlsListini = "SelezioneFileXlsListini";
      /// <summary>
      /// The Trasformazione values write the joining "in" in lower case (for example
      /// "TrasformazioneOrdineClienteinDdtEmesso"). That casing is part of each key.
      /// </summary>
      public const string TrasformazioneDdtEmesso = "TrasformazioneDdtEmesso";
      public const string TrasformazioneOrdineClienteinDdtEmesso = "TrasformazioneOrdineClienteinDdtEmesso";
      public const string TrasformazioneOrdineClienteinFatturaEmessa = "TrasformazioneOrdineClienteinFatturaEmessa";
      public const string TrasformazioneOrdineClienteinRicevutaFiscale = "TrasformazioneOrdineClienteinRicevutaFiscale";
      public const string TrasformazioneDdtRicevuto = "TrasformazioneDdtRicevuto";
      public const string TrasformazioneOrdineFornitoreinDdtRicevuto = "TrasformazioneOrdineFornitoreinDdtRicevuto";
      public const string TrasformazioneOrdineFornitoreinFatturaRicevuta = "TrasformazioneOrdineFornitoreinFatturaRicevuta";
      public const string TrasformazioneFatturaEmessainNotaCreditoEmessa = "TrasformazioneFatturaEmessainNotaCreditoEmessa";
      public const string TrasformazioneFatturaRicevutainNotaCreditoRicevuta = "TrasformazioneFatturaRicevutainNotaCreditoRicevuta";
      public const string DettaglioLiquidazione = "DettaglioLiquidazione";
      public const string ModificaMassivaRigheDocumento = "ModificaMassivaRigheDocumento";
      public const string ImpostaPagamentoScontrino = "ImpostaPagamentoScontrino";
      public const string ModificaMassivaParamIntra = "ModificaMassivaParamIntra";
      public const string RegistrazioniMargineGlobale = "RegistrazioniMargineGlobale";
      public const string DettaglioIvaMargine = "DettaglioIvaMargine";
      public const string AssegnazioneColliPackingList = "AssegnazioneColliPackingList";
      public const string AssegnazioneColliPackingListSemplificata = "AssegnazioneColliPackingListSemplificata";
      public const string CreazioneColloPackingList = "CreazioneColloPackingList";
      public const string SelezioneColloPackingList = "SelezioneColloPackingList";
      public const string ManutenzioneColliPackingList = "ManutenzioneColliPackingList";
      public const string SpostamentoArticoloPackingList = "SpostamentoArticoloPackingList";
      public const string SelezioneAnagraficaFattElettronica = "SelezioneAnagraficaFattElettronica";
      public const string Dichiarazione = "Dichiarazione";
      public const string DocumentazioneQualita = "DocumentazioneQualita";
      public const string NotaAutorizzazione = "NotaAutorizzazione";
      public const string DichiarazioneFornitore = "DichiarazioneFornitore";
      public const string ScaricoAnticipatoDettagli = "ScaricoAnticipatoDettagli";
      public const string ConfermaModulo = "ConfermaModulo";
      public const string ConfermaDocumentazioneQualita = "ConfermaDocumentazioneQualita";
      public const string DuplicaValiditaListino = "DuplicaValiditaListino";
      public const string TrasformazioneOrdineDiLavorazione = "TrasformazioneOrdineDiLavorazione";
      public const string InformazioniAggiuntiveRubricaAziendale = "InformazioniAggiuntiveRubricaAziendale";
      public const string InformazioniAggiuntiveRubricaAziendaleAgenti = "InformazioniAggiuntiveRubricaAziendaleAgenti";
      public const string InformazioniAggiuntiveRubricaAziendaleLibere = "InformazioniAggiuntiveRubricaAziendaleLibere";
      public const string SelezioneFileAnalisiBudgetEconomico = "SelezioneFileAnalisiBudgetEconomico";
      public const string SelezioneFileBudgetEconomicoImportazione = "SelezioneFileBudgetEconomicoImportazione";
      public const string SelezioneFileBudgetEconomicoEsportazione = "SelezioneFileBudgetEconomicoEsportazione";
      public const string ImportatoreProdottiDaOpi = "ImportatoreProdottiDaOpi";
      public const string GenerazioneDocumentoDaTicket = "GenerazioneDocumentoDaTicket";
      public const string ImportazioneNoteFile = "ImportazioneNoteFile";
      public const string CreazionePraticaSignBook = "CreazionePraticaSignBook";
      public const string DettagliPraticaSignBook = "DettagliPraticaSignBook";
      public const string RicalcolaFixing = "RicalcolaFixing";
      /// <summary>
      /// The field says "Seleziona" but the value says "SelezioneModelloRiparto".
      /// ModelliRipartoConti is a separate item.
      /// </summary>
      public const string SelezionaModelloRiparto = "SelezioneModelloRiparto";
      public const string ImportazioneXlsScrittureExtraContabili = "ImportazioneXlsScrittureExtraContabili";
      public const string EsportazioneXlsScrittureExtraContabili = "EsportazioneXlsScrittureExtraContabili";
      public const string ApriPrimaNotaEstrattoConto = "ApriPrimaNotaEstrattoConto";
      public const string AssegnaBancaDittaTipologiaPagamento = "AssegnaBancaDittaTipologiaPagamento";
      public const string CalcolaSpeseTrasporto = "CalcolaSpeseTrasporto";
      public const string CausaliAvanzamentoFasi = "CausaliAvanzamentoFasi";
      public const string CentriLavoro = "CentriLavoro";
      public const string Macchinari = "Macchinari";
      public const string RepartiAziendali = "RepartiAziendali";
      /// <summary>
      /// The value "ClasseCollaudi" differs from the field name. RapportoCollaudo and
      /// ConfermaRapportoCollaudo are separate items.
      /// </summary>
      public const string CodClasseRapportiCollaudo = "ClasseCollaudi";
      #endregion

      #region Navigation Keys
      /// <summary>
      /// "MonitorArticoli" is a separate item from the CruscottoArticoliIndici and
      /// CruscottoArticoliDettagli views, despite the shared field prefix.
      /// </summary>
      public const string CruscottoArticoli = "MonitorArticoli";
      /// <summary>
      /// The value is shortened to "ScContabileVideo", unlike the report key ReportSchedaContabile
      /// ("RptSchedaContabile"). The two name different items.
      /// </summary>
      public const string SchedaContabileVideo = "ScContabileVideo";
      /// <summary>
      /// These four navigation keys match their field names. The file-selection keys with the same
      /// endings in the views region add a "SelezioneFile" prefix and name different items.
      /// </summary>
      public const string AnalisiDinamicheAcquisti = "AnalisiDinamicheAcquisti";
      public const string AnalisiDinamicheVendite = "AnalisiDinamicheVendite";
      public const string AnalisiDinamicheBudgetAcquisti = "AnalisiDinamicheBudgetAcquisti";
      public const string AnalisiDinamicheBudgetVendite = "AnalisiDinamicheBudgetVendite";
      /// <summary>
      /// The three AnalisiRedditivita keys differ only in the last word.
      /// SelezioneFileAnalisiRedditivita in the views region is a separate item.
      /// </summary>
      public const string AnalisiRedditivitaCommessa = "AnalisiRedditivitaCommessa";
      public const string AnalisiRedditivitaPreventivo = "AnalisiRedditivitaPreventivo";
      public const string AnalisiRedditivitaCdc = "AnalisiRedditivitaCdc";
      /// <summary>
      /// The Cruscotto navigation values equal their field names, apart from CruscottoArticoli
      /// above. CruscottoScadenze and the CruscottoArticoli views are declared in the views region
      /// instead.
      /// </summary>
      public const string CruscottoCRMAttivita = "CruscottoCRMAttivita";
      public const string CruscottoCRMOpportunita = "CruscottoCRMOpportunita";
      public const string CruscottoGestioneAssistenza = "CruscottoGestioneAssistenza";
      public const string CruscottoLead = "CruscottoLead";
      public const string CruscottoCliente = "CruscottoCliente";
      public const string CruscottoFornitore = "CruscottoFornitore";
      public const string CruscottoContratti = "CruscottoContratti";
      /// <summary>
      /// ProdottiClienti and ProdottiFornitori are separate from the Prodotti view and from
      /// ProdottiListini, which stores "ArticoloListini".
      /// </summary>
      public const string ProdottiClienti = "ProdottiClienti";
      public const string ProdottiFornitori = "ProdottiFornitori";
      /// <summary>
      /// These two share their values with DistintaIncassi and DistintaPagamenti, which GetItemName
      /// returns for those document types.
      /// </summary>
      public const string GestioneIncassi = "GestioneIncassi";
      public const string GestionePagamenti = "GestionePagamenti";
      /// <summary>
      /// Listino anagrafico cliente
      /// </summary>
      public const string ListinoAnagraficoCliente = "ListinoAnagraficoCliente";
      /// <summary>
      /// Listino aziendale cliente
      /// </summary>
      public const string ListinoAziendaleCliente = "ListinoAziendaleCliente";
      /// <summary>
      /// Listino anagrafico fornitore
      /// </summary>
      public const string ListinoAnagraficoFornitore = "ListinoAnagraficoFornitore";
      /// <summary>
      /// Listino aziendale fornitore
      /// </summary>
      public const string ListinoAziendaleFornitore = "ListinoAziendaleFornitore";
      /// <summary>
      /// Articolo/Listino
      /// </summary>
      public const string ProdottiListini = "ArticoloListini";

      /// <summary>
      /// This navigation key holds the bare "BudgetCdc". The insert and file-selection items in the
      /// views region have longer values.
      /// </summary>
      public const string BudgetCdc = "BudgetCdc";
      #endregion

      #region Nomi delle Report
      /// <summary>
      /// Most report names start with "Rpt", but several entries in this region do not
      /// (ContabilizzazioneDistinteIncPag, StampaF24, PickingList and others). The prefix is not a
      /// reliable test for a report.
      /// </summary>
      public const string ReportSchedaContabile = "RptSchedaContabile";
      /// <summary>
      /// Many report values abbreviate the field words, for example "RptAnaDataConsConfPerCli" and
      /// "RptArtDaConsegnare". Look them up by the stored strings.
      /// </summary>
      public const string ReportAnalisiDataConsegnaConfermataPerCliente = "RptAnaDataConsConfPerCli";
      public const string ReportSchedaMovimentoArticolo = "RptSchedaArt";
      public const string ReportArticoliDaConsegnare = "RptArtDaConsegnare";
      public const string ReportArticoliDaConsegnareACliente = "RptArtDaConsegnareACliente";
      public const string ReportPrevistaConsegnaAClienti = "RptPrevConsClienti";
      /// <summary>
      /// The value "RptConsegnaArtCliente" contains no "Ritardo", and ReportSituazioneOrdiniCliente
      /// drops "Situazione". Field and value do not follow one another.
      /// </summary>
      public const string ReportRitardoConsegneperCliente = "RptConsegnaArtCliente";
      public const string ReportSituazioneOrdiniCliente = "RptOrdiniCliente";
      public const string ReportPickingList = "RptPickingList";
      public const string ReportOrdineBonifico = "RptBonifici";
      public const string ReportListaArticoliInventario = "RptListaArticoliInventario";
      public const string ReportEtichetteClienti = "RptEtichetteClienti";
      public const string ReportEtichetteFornitori = "RptEtichetteFornitori";
		public const string ReportEtichetteClientiDaDoc = "RptEtichetteClientiDaDoc";
      public const string ReportEtichetteFornitoriDaDoc = "RptEtichetteFornitoriDaDoc";
		public const string ReportPregressoCespiti = "RptPregressoCespiti";
		public const string ReportPregressoSpese = "RptPregressoSpese";
		/// <summary>
		/// The value is singular ("RptLetteraSollecito") while the field is plural.
		/// GenerazioneSolleciti and the Sollecito constants are separate keys.
		/// </summary>
		public const string ReportLettereSolleciti = "RptLetteraSollecito";
      public const string ReportSpuntaRateiRisconti = "RptSpuntaRateiRisconti";
      /// <summary>
      /// These two values differ only by "Per" ("RptProdFinDaRicPerTerzista" vs
      /// "RptProdFinDaRicTerzista"). They name different reports, so keep them distinct when
      /// editing either.
      /// </summary>
      public const string ReportProdottiFinitiDaRiceverePerTerzista = "RptProdFinDaRicPerTerzista";
      public const string ReportProdottiFinitiDaRicevere = "RptProdFinDaRicTerzista";
      public const string ReportMateriePrimeDaConsegnare = "RptMatPrimeDaCons";
      public const string ReportSpuntaAnticipiPosticipi = "RptSpuntaAnticipiPosticipi";
      public const string ReportListaPrelievo = "RptListaPrelievo";
      public const string ReportAnalisiFabbisogni = "RptAnalisiFabbisogni";
      public const string ReportDeterminazioneQuote = "RptDeterminazioneQuote";
      public const string ReportSituazioneClienti = "RptSituazioneClienti";
      public const string ReportSituazioneFornitori = "RptSituazioneFornitori";
      /// <summary>
      /// This field keeps the "Rpt" prefix in its own name, unlike the other report fields, which
      /// start with "Report".
      /// </summary>
      public const string RptListinoXArticolo = "RptListinoXArticolo";
      /// <summary>
      /// Fincato values follow "RptStampa" plus the plural view name in most cases.
      /// FincatoDichiarazioniIntento and BorderauxReport do not, so copy values rather than derive
      /// them.
      /// </summary>
      public const string FincatoDDTEmessoAFornitore = "RptStampaDdtEmessiaFornitore";
      /// <summary>
      /// The fields write "DDT", but values mix "Ddt" and "DDT" ("RptStampaDdtEmessiaFornitore"
      /// against "RptStampaDDTEmessi"). The first also has a lower-case "a" before "Fornitore".
      /// </summary>
      public const string FincatoSchedaDiTrasporto = "RptStampaSchedaTrasporto";
      public const string FincatoDDTEmesso = "RptStampaDDTEmessi";
      public const string FincatoFatturaEmessa = "RptStampaFattureEmesse";
      public const string FincatoFatturaEmessaProvvisoria = "RptStampaFattureEmesseProvvisorie";
      /// <summary>
      /// This value lacks the "Emesse" that the Provvisoria variant also lacks, and the received
      /// credit note adds "Ricevute". The three strings therefore differ only in their later parts.
      /// </summary>
      public const string FincatoNotaDiCreditoEmessa = "RptStampaNoteAccredito";
      public const string FincatoNotaDiCreditoEmessaProvvisoria = "RptStampaNoteAccreditoProvvisorie";
      /// <summary>
      /// FincatoRicevutaFiscaleEmessa and FincatoRicevutaFiscale share the value
      /// "RptStampaRicevuteFiscali". Both open the same report.
      /// </summary>
      public const string FincatoRicevutaFiscaleEmessa = "RptStampaRicevuteFiscali";
      public const string FincatoRicevutaFiscaleEmessaProvvisoria = "RptStampaRicevuteFiscaliProvvisorie";
      public const string FincatoOffertaACliente = "RptStampaOfferteDiVendita";
      public const string FincatoOrdineDaCliente = "RptStampaOrdiniCliente";
      public const string FincatoRicevutaFiscale = "RptStampaRicevuteFiscali";
      public const string FincatoDDTRicevutoDaCliente = "RptStampaDDTRicevutiDaCliente";
      public const string FincatoDDTRicevuto = "RptStampaDDTRicevuti";
      public const string FincatoFatturaRicevuta = "RptStampaFattureRicevute";
      public const string FincatoFatturaRicevutaProvvisoria = "RptStampaFattureRicevuteProvvisorie";
      public const string FincatoNotaDiCreditoRicevuta = "RptStampaNoteAccreditoRicevute";
      public const string FincatoNotaDiCreditoRicevutaProvvisoria = "RptStampaNoteAccreditoRicevuteProvvisorie";
      public const string FincatoOrdineAFornitore = "RptStampaOrdiniFornitore";
      public const string FincatoOrdineDiLavorazione = "RptStampaOrdineLavorazione";
      /// <summary>
      /// The supplier request and purchase request reports shorten to "Rich"
      /// ("RptStampaRichOffertaFornitore", "RptStampaRichAcquisto"), unlike their view values.
      /// </summary>
      public const string FincatoRichiestaDiOffertaFornitore = "RptStampaRichOffertaFornitore";
      public const string FincatoDichiarazioniIntento = "RptDichiarazioniIntento";
      public const string FincatoIntervento = "RptStampaInterventi";
      public const string FincatoRichiestaDiAcquisto = "RptStampaRichAcquisto";
      public const string FincatoContrattoCRM = "RptStampaContratti";
      public const string BorderauxReport = "RptBorderauxReport";
      /// <summary>
      /// ContabilizzazioneDistinteIncPag stores "ContabilizzazioneDistinte", and
      /// ContabilizzazioneDistinteEffetti stores "ContabilizzazioneEffetti". Neither contains the
      /// full field name.
      /// </summary>
      public const string ContabilizzazioneDistinteIncPag = "ContabilizzazioneDistinte";
      public const string ContabilizzazioneDistinteEffetti = "ContabilizzazioneEffetti";
      /// <summary>
      /// The GenerazioneFile values shorten or rename their endings ("GenerazioneFileBL",
      /// "GenerazioneFileRibaRid"). GenerazioneFileSEPA below keeps its full name.
      /// </summary>
      public const string GenerazioneFileBlackList = "GenerazioneFileBL";
      public const string GenerazioneFileBonificiRiba = "GenerazioneFileRibaRid";
      public const string GenerazioneDichiarazioniIntento = "GeneraDichiarazioniIntento";
      public const string ImportazioneContiDaPianoContiContabile = "ImportazioneContiAnalitici";
      /// <summary>
      /// The BarCode print keys are separate from the ImportatoreBarCode keys in the views region.
      /// Those resolve to "SelezioneSchemaImportazioneBarCode..." strings.
      /// </summary>
      public const string StampaEtichetteBarCode = "StampaEtichetteBarCode";
      public const string StampaEtichetteBarCodeDocumenti = "StampaEtichetteBarCodeDocumenti";
      public const string AggiornamentoSpeseScontiAcquisti = "AggiornamentoSpeseScontiAcquisti";
      public const string AggiornamentoSpeseScontiVendite = "AggiornamentoSpeseScontiVendite";
      /// <summary>
      /// The eight budget keys follow one pattern (operation, then "Budget", then Acquisti or
      /// Vendite), and each value equals its field name.
      /// </summary>
      public const string ImportazioneBudgetAcquisti = "ImportazioneBudgetAcquisti";
      public const string ImportazioneBudgetVendite = "ImportazioneBudgetVendite";
      public const string EsportazioneBudgetAcquisti = "EsportazioneBudgetAcquisti";
      public const string EsportazioneBudgetVendite = "EsportazioneBudgetVendite";
      public const string ConsultazioneBudgetAcquisti = "ConsultazioneBudgetAcquisti";
      public const string ConsultazioneBudgetVendite = "ConsultazioneBudgetVendite";
      public const string CancellazioneBudgetAcquisti = "CancellazioneBudgetAcquisti";
      public const string CancellazioneBudgetVendite = "CancellazioneBudgetVendite";
      public const string StampaF24 = "StampaF24";
      public const string CaricamentoImmaginiArticoloSingolo = "CaricamentoImmaginiArticoloSingolo";
      public const string EstrattoContoPrevisionale = "EstrattoContoPrevisionale";
      public const string FlussiDocFinance = "FlussiDocFinance";
      public const string AutorizzazioneDocumenti = "AutorizzazioneDocumenti";
      public const string AggiornamentoSpeseScontiScontrini = "AggiornamentoSpeseScontiScontrini";
      public const string AnalisiAgeing = "AnalisiAgeing";
		/// <summary>
		/// PickingList here is a different string from ReportPickingList ("RptPickingList"). The
		/// two open different items.
		/// </summary>
		public const string PickingList = "PickingList";
		public const string FatturazioneDifferita = "FatturazioneDifferita";
		public const string AggiornaScopertoFido = "AggiornaScopertoFido";
		/// <summary>
		/// The Attivo and Passivo variants are told apart only by the "PAS" suffix on the Passivo
		/// value.
		/// </summary>
		public const string OperazioniMassiveAttivo = "OperazioniDifferite";
        public const string OperazioniMassivePassivo = "OperazioniDifferitePAS";
        /// <summary>
        /// ContabilizzazioneExtraOrdini extends ContabilizzazioneExtra. The two are separate items
        /// and are distinguished only by the whole string.
        /// </summary>
        public const string ContabilizzazioneExtra = "ContabilizzazioneExtra";
        public const string ContabilizzazioneExtraOrdini = "ContabilizzazioneExtraOrdini";
        public const string GenerazioneFileSEPA = "GenerazioneFileSEPA";
		/// <summary>
		/// InvioMailCRM and InvioMailInterventi are separate items from AnagraficheInvioMail in the
		/// views region.
		/// </summary>
		public const string InvioMailCRM = "InvioMailCRM";
		public const string PrelievoMaterialiTerzista = "PrelievoMaterialiTerzista";
		public const string PrelievoMateriali = "PrelievoMateriali";
		public const string VersamentoProdottiFiniti = "VersamentoProdottiFiniti";
		public const string InvioMailInterventi = "InvioMailInterventi";
		public const string FatturazioneInterventi = "FatturazioneInterventi";
		public const string BilanciaValutaria = "BilanciaValutaria";
		/// <summary>
		/// These values mix "Generazione" and "Genera". GenerazioneOrdiniProduzionePreventivi
		/// stores "GeneraOrdiniProduzionePreventivi", unlike the
		/// "GenerazioneOrdiniFatturazionePreventivi" just above it.
		/// </summary>
		public const string GenerazioneOrdiniFatturazione = "GenerazioneOrdiniFatturazione";
		public const string GenerazioneOrdiniFatturazionePreventivi = "GenerazioneOrdiniFatturazionePreventivi";
		public const string GenerazioneOrdiniProduzionePreventivi = "GeneraOrdiniProduzionePreventivi";
		public const string GeneraOrdineProduzione = "GeneraOrdineProduzione";
		public const string ChiudiProduzione = "ChiudiProduzione";
      /// <summary>
      /// Both values end in "Info", and SaldoAnagrafica shortens to "SaldoAnag".
      /// </summary>
      public const string SaldoConti = "SaldoContiInfo";
      public const string SaldoAnagrafica = "SaldoAnagInfo";
      #endregion

      /// <summary>
      /// Root sits outside the three regions and is not returned by either GetItemName overload.
      /// </summary>
      public const string Root = "Root";

      /// <summary>
      /// Maps a document type to the logical view name that opens it. The enum and these constants
      /// have to be kept in step by hand. A TipologiaDocumento value with no case here falls to
      /// default and yields string.Empty; nothing is thrown.
      /// </summary>
      public static string GetItemName(TipologiaDocumento tipoDocumento)
      {
         // Each case returns one constant directly, with no fall-through, so the result depends
         // only on the enum value. Example: TipologiaDocumento.FatturaEmessa matches its case and
         // returns FatturaEmessa, that is "FattureEmesse".
         switch(tipoDocumento)
         {
            // Nessuno returns "", the same value default returns. A caller cannot tell "no
            // document type" from an unmapped one.
            case Pellarex.Enum.TipologiaDocumento.Nessuno:
               return ItemName.Nessuno;
            case Pellarex.Enum.TipologiaDocumento.OffertaDiVendita:
               return OffertaDiVendita;
            case Pellarex.Enum.TipologiaDocumento.OrdineDaCliente:
               return OrdineDaCliente;
            case Pellarex.Enum.TipologiaDocumento.DDTEmesso:
               return DDTEmesso;
            case Pellarex.Enum.TipologiaDocumento.FatturaEmessa:
               return FatturaEmessa;
            case Pellarex.Enum.TipologiaDocumento.FatturaEmessaProvvisoria:
               return FatturaEmessaProvvisoria;
            case Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa:
               return NotaDiCreditoEmessa;
            case Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
               return NotaDiCreditoEmessaProvvisoria;
            case Pellarex.Enum.TipologiaDocumento.RicevutaFiscale:
               return RicevutaFiscale;
            case Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleProvvisoria:
               return RicevutaFiscaleProvvisoria;
            case Pellarex.Enum.TipologiaDocumento.DDTEmessoAFornitore:
               return DDTEmessoAFornitore;
            case Pellarex.Enum.TipologiaDocumento.OrdineAFornitore:
               return OrdineAFornitore;
            case Pellarex.Enum.TipologiaDocumento.DDTRicevuto:
               return DDTRicevuto;
            case Pellarex.Enum.TipologiaDocumento.FatturaRicevuta:
               return FatturaRicevuta;
            case Pellarex.Enum.TipologiaDocumento.FatturaRicevutaProvvisoria:
               return FatturaRicevutaProvvisoria;
            case Pellarex.Enum.TipologiaDocumento.NotaDiCreditoRicevuta:
               return NotaDiCreditoRicevuta;
            case Pellarex.Enum.TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
               return NotaDiCreditoRicevutaProvvisoria;
            case Pellarex.Enum.TipologiaDocumento.DDTRicevutoDaCliente:
               return DDTRicevutoDaCliente;
            case Pellarex.Enum.TipologiaDocumento.RichiestaDiAcquisto:
               return RichiestaDiAcquisto;
            case Pellarex.Enum.TipologiaDocumento.OrdineLavorazione:
               return OrdineLavorazione;
            case Pellarex.Enum.TipologiaDocumento.RichiestaDiOffertaFornitore:
               return RichiestaDiOffertaFornitore;
            case Pellarex.Enum.TipologiaDocumento.Preventivo:
               return Preventivo;
            // The single-argument overload always returns the Contabile journal-entry views.
            // PrimeNoteDocumenti and PrimeNoteDocumentiProvv are returned only by the overload
            // that takes a TipoRegistro, and only when it is not Operativo.
            case Pellarex.Enum.TipologiaDocumento.PrimaNotaDefinitiva:
               return PrimaNotaContabileDefinitiva;
            case Pellarex.Enum.TipologiaDocumento.PrimaNotaProvvisoria:
               return PrimaNotaContabileProvvisoria;
            // PrimaNotaRettifica maps only here. The register overload returns "" for it whenever
            // the register is not Operativo.
            case Pellarex.Enum.TipologiaDocumento.PrimaNotaRettifica:
               return PrimaNotaRettifica;
            // DistintaEffetti, MovimentoDiMagazzino, Scontrini and InventarioDiMagazzino return
            // constants whose values match the plain view names declared in the views region.
            case Pellarex.Enum.TipologiaDocumento.DistintaEffetti:
               return DistintaEffetti;
            case Pellarex.Enum.TipologiaDocumento.MovimentoDiMagazzino:
               return MovimentoDiMagazzino;
            case Pellarex.Enum.TipologiaDocumento.Scontrini:
               return Scontrini;
            case Pellarex.Enum.TipologiaDocumento.InventarioDiMagazzino:
               return InventarioDiMagazzino;
            // Sollecito, SituazioneInizialeDepositi, MRP, Segnalazione and ConguaglioKM are all ""
            // in this class. These cases therefore return the same value as default. Giving one of
            // those constants a real value is enough to make its type open through this method.
            case Pellarex.Enum.TipologiaDocumento.Sollecito:
               return ItemName.Sollecito;
            case Pellarex.Enum.TipologiaDocumento.SituazioneInizialeDepositi:
               return ItemName.SituazioneInizialeDepositi;
            // MovimentoCommessa returns "MovCommesse". MOVCOMMESSE holds the same string, so
            // either constant compares equal to this result.
            case Pellarex.Enum.TipologiaDocumento.MovimentoCDC:
               return MovimentoCDC;
            case Pellarex.Enum.TipologiaDocumento.MovimentoCommessa:
               return MovimentoCommessa;
            case Pellarex.Enum.TipologiaDocumento.MovimentoCespite:
               return MovimentoCespite;
            case Pellarex.Enum.TipologiaDocumento.MRP:
               return ItemName.MRP;
            // OrdineProduzione returns a value equal to its name. AvanzamentoFeedBack returns
            // "AvanzamentoFasi", and ControlloAvanzamentoFasi is a different key.
            case Pellarex.Enum.TipologiaDocumento.OrdineProduzione:
               return OrdineProduzione;
            case Pellarex.Enum.TipologiaDocumento.AvanzamentoFeedBack:
               return AvanzamentoFeedBack;
            // Only DistintaBase is returned by this method. DistintaBaseNeutra, Kit and Boundle
            // have their own view names but are not reachable through GetItemName.
            case Pellarex.Enum.TipologiaDocumento.DistintaBase:
               return DistintaBase;
            // Mps returns "MPS" in capitals. RapportoIntervento returns "Interventi" and Contratto
            // returns "Contratti", so the enum name is not the returned text.
            case Pellarex.Enum.TipologiaDocumento.Mps:
               return Mps;
            case Pellarex.Enum.TipologiaDocumento.RapportoIntervento:
               return RapportoIntervento;
            case Pellarex.Enum.TipologiaDocumento.Contratto:
               return Contratto;
            case Pellarex.Enum.TipologiaDocumento.Segnalazione:
               return ItemName.Segnalazione;
            case Pellarex.Enum.TipologiaDocumento.ConguaglioKM:
               return ItemName.ConguaglioKM;
            // DistintaIncassi and DistintaPagamenti hold the same strings as the GestioneIncassi
            // and GestionePagamenti navigation keys. A document of these types therefore opens the
            // same item those keys reach. Changing one constant without the other splits them.
            case Pellarex.Enum.TipologiaDocumento.DistintaIncassi:
               return ItemName.DistintaIncassi;
            case Pellarex.Enum.TipologiaDocumento.DistintaPagamenti:
               return ItemName.DistintaPagamenti;
            // The enum member and the constant are named differently here (NotaSpese gives
            // NoteSpese, Trasferta gives Trasferte). Follow the case labels, not name similarity,
            // when adding or checking a mapping.
            case Pellarex.Enum.TipologiaDocumento.NotaSpese:
               return NoteSpese;
            case Pellarex.Enum.TipologiaDocumento.Trasferta:
               return Trasferte;
            // TimeSheet and PackingList return values equal to their names. PackingList is not the
            // report-region PickingList key.
            case Pellarex.Enum.TipologiaDocumento.TimeSheet:
               return TimeSheet;
            case Pellarex.Enum.TipologiaDocumento.PackingList:
               return PackingList;
            // Reached by every value not listed above, including a cast integer outside the enum.
            // The result is "", the same as the types whose constant is empty, so callers can't
            // tell unmapped from mapped to empty. Treat an empty result as "no view to open".
            default:
               return string.Empty;
         }
      }

      /// <summary>
      /// Picks the view by accounting register as well as by document type. For the Operativo
      /// register the result is exactly the same as the single-argument overload. For any other
      /// register, only the two journal-entry types map, and they map to the Documento views. Every
      /// other type returns string.Empty, including PrimaNotaRettifica and all non-accounting
      /// documents. Example: (PrimaNotaDefinitiva, Operativo) gives "PrimeNoteContabili";
      /// (PrimaNotaDefinitiva, any other register) gives "PrimeNoteDocumenti".
      /// </summary>
      public static string GetItemName(TipologiaDocumento tipoDocumento, TipoRegistro tipoRegistro)
      {
         // This check must stay ahead of the switch. Without it, Operativo requests would get the
         // Documento views and lose every mapping the other overload provides.
         if(tipoRegistro == Pellarex.Enum.TipoRegistro.Operativo)
            return GetItemName(tipoDocumento);

         // Reached only for registers other than Operativo. Example: (PrimaNotaProvvisoria, a
         // non-Operativo register) returns "PrimeNoteDocumentiProvv", and (FatturaEmessa, the same
         // register) falls to default and returns "".
         switch(tipoDocumento)
         {
            case Pellarex.Enum.TipologiaDocumento.PrimaNotaDefinitiva:
               return PrimaNotaDocumentoDefinitiva;
            case Pellarex.Enum.TipologiaDocumento.PrimaNotaProvvisoria:
               return ItemName.PrimaNotaDocumentoProvvisoria;
            // Every non-Operativo register lands here for all document types except the two above,
            // including a register value cast from an integer outside the enum, because only
            // Operativo is tested before the switch.
            default:
               return string.Empty;
         }
      }
   }
}
