using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Opzioni di creazione di un documento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OpzioniDocumento
    {
        /// <summary>
        /// The Name values O1 to O5 are the serialized element names. Properties can be renamed
        /// freely, but changing or swapping a Name breaks reading data written before.
        /// </summary>
        [DataMember(Name = "O1")]
        public bool StampaDocumento { get; set; }

        [DataMember(Name = "O2")]
        public bool RegistraDocumento { get; set; }

        [DataMember(Name = "O3")]
        public bool NumeraDocumento { get; set; }

        /// <summary>
        /// All five flags default to false. A new instance, or one deserialized without these
        /// elements, asks for none of these steps.
        /// </summary>
        [DataMember(Name = "O4")]
        public bool RegistraMagazzino { get; set; }

        [DataMember(Name = "O5")]
        public bool AggiornaValoriMagazzino { get; set; }
    }

    /// <summary>
    /// Impostazioni dei parametri aziendali operativi
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Impostazioni : ImpostazioniBase
    {
        /// <summary>
        /// C/Ente iva
        /// </summary>
        [DataMember(Name = "I1")]
        public string ContoIva { get; protected set; }

        /// <summary>
        /// C/Ente cassa
        /// </summary>
        [DataMember(Name = "I2")]
        public string ContoCassa { get; protected set; }

        /// <summary>
        /// C/Ente abbuoni
        /// </summary>
        [DataMember(Name = "I3")]
        public string ContoAbbuoni { get; protected set; }

        /// <summary>
        /// C/Ente omaggi
        /// </summary>
        [DataMember(Name = "I4")]
        public string ContoOmaggi { get; protected set; }

        /// <summary>
        /// C/Ente spese incasso
        /// </summary>
        [DataMember(Name = "I5")]
        public string ContoSpeseIncasso { get; protected set; }

        /// <summary>
        /// C/Ente spese spedizione
        /// </summary>
        [DataMember(Name = "I6")]
        public string ContoSpeseSpedizione { get; protected set; }

        /// <summary>
        /// C/Ente spese imballo
        /// </summary>
        [DataMember(Name = "I7")]
        public string ContoSpeseImballo { get; protected set; }

        /// <summary>
        /// C/Ente spese bolli
        /// </summary>
        [DataMember(Name = "I8")]
        public string ContoSpeseBolli { get; protected set; }

        /// <summary>
        /// C/Ente spese accessorie
        /// </summary>
        [DataMember(Name = "I9")]
        public string ContoSpeseAccessorie { get; protected set; }

        /// <summary>
        /// C/Ente spese varie
        /// </summary>
        [DataMember(Name = "I10")]
        public string ContoSpeseVarie { get; protected set; }

        /// <summary>
        /// Soglia bolli iva per documento
        /// </summary>
        [DataMember(Name = "I11")]
        public decimal SogliaBolloDocumento { get; protected set; }

        /// <summary>
        /// Importo bollo iva per documento
        /// </summary>
        [DataMember(Name = "I12")]
        public decimal ImportoBolloDocumento { get; protected set; }

        /// <summary>
        /// Aliquota iva delle spese bolli
        /// </summary>
        [DataMember(Name = "I13")]
        public string AliquotaIvaSpeseBolli { get; protected set; }

        /// <summary>
        /// Aliquota iva delle spese incasso
        /// </summary>
        [DataMember(Name = "I14")]
        public string AliquotaIvaSpeseIncasso { get; protected set; }

        /// <summary>
        /// Aliquota iva delle spese spedizione
        /// </summary>
        [DataMember(Name = "I15")]
        public string AliquotaIvaSpedizione { get; protected set; }

        /// <summary>
        /// Aliquota iva delle spese imballo
        /// </summary>
        [DataMember(Name = "I16")]
        public string AliquotaIvaSpeseImballo { get; protected set; }

        /// <summary>
        /// Aliquota iva delle spese accessorie
        /// </summary>
        [DataMember(Name = "I17")]
        public string AliquotaIvaSpeseAccessorie { get; protected set; }

        /// <summary>
        /// Aliquota iva delle spese varie
        /// </summary>
        [DataMember(Name = "I18")]
        public string AliquotaIvaSpeseVarie { get; protected set; }

        /// <summary>
        /// Se l'anagrafica deve importare il flag "non stampare note" sul documento
        /// </summary>
        [DataMember(Name = "I20")]
        public bool ImportaFlagNoStampaNote { get; protected set; }

        /// <summary>
        /// Se le date di competenza dei documenti operativi devono essere impostate
        /// automaticamente
        /// </summary>
        [DataMember(Name = "I21")]
        public bool DateCompetenzaAutomatiche { get; protected set; }

        /// <summary>
        /// Se la data di competenza va impostata alla data del documento in caso di
        /// creazione automatica delle date di competenza
        /// </summary>
        [DataMember(Name = "I22")]
        public bool CompetenzaDaDataDocumento { get; protected set; }

        /// <summary>
        /// Se la data di competenza iva va impostata alla data del documento in caso
        /// di creazione automatica delle date di competenza
        /// </summary>
        [DataMember(Name = "I23")]
        public bool CompetenzaIvaDaDataDocumento { get; protected set; }

        /// <summary>
        /// Se la data di competenza intrastat va impostata alla data di registrazione in caso
        /// di creazione automatica delle date di competenza
        /// </summary>
        [DataMember(Name = "I24")]
        public bool CompetenzaIntrastatDaDataRegistrazione { get; protected set; }

        /// <summary>
        /// Se sugli omaggi non va applicato lo sconto
        /// </summary>
        public override bool NoScontoSuOmaggio
        {
            // Reads and writes the inherited field mNoScontoSuOmaggio directly. Unlike the
            // I-numbered settings, this override carries no DataMember attribute here.
            get { return mNoScontoSuOmaggio; }
            // The setter stays protected, so outside code cannot change the flag.
            // DettagliMovimentazioneObbligatori below has a public setter instead.
            protected set { mNoScontoSuOmaggio = value; }
        }

        /// <summary>
        /// Se l'azienda è esente iva
        /// </summary>
        [DataMember(Name = "I28")]
        public bool AziendaEsenteIva { get; protected set; }

        /// <summary>
        /// Se la data di registrazione valute dei documenti operativi deve essere impostata
        /// automaticamente sulla data di registrazione del documento
        /// </summary>
        [DataMember(Name = "I35")]
        public bool DataCambioDaDataDocumento { get; protected set; }

        /// <summary>
        /// Se la chiusura automatica delle scadenze dal documento e'
        /// attiva, di default e non modificabile
        /// </summary>
        [DataMember(Name = "I36")]
        public bool ChiusuraAutomaticaScadenze { get; protected set; }

        /// <summary>
        /// Conto di chiusura automatica delle scadenze dal documento
        /// </summary>
        [DataMember(Name = "I37")]
        public string ContoChiusuraAutomaticaScadenze { get; protected set; }

        /// <summary>
        /// Se addebitare sempre l'iva sulla merce in omaggio per l'importatore intracomunitario
        /// </summary>
        [DataMember(Name = "I38")]
        public bool AddebitaIvaSuOmaggi { get; protected set; }

        /// <summary>
        /// Se le note di piede e di testa del documento vengono stampate
        /// sull'importatore
        /// </summary>
        [DataMember(Name = "I39")]
        public TipoPosizioneNote PosizioneNoteImportatore { get; protected set; }

        /// <summary>
        /// Codice iva al quale sono soggette le anagrafiche
        /// </summary>
        [DataMember(Name = "I41")]
        public string AliquotaIvaAnagrafica { get; protected set; }

        /// <summary>
        /// Se le anagrafiche sono intesenti iva
        /// </summary>
        [DataMember(Name = "I42")]
        public bool AnagraficaEsente { get; protected set; }

        /// <summary>
        /// Codice iva al quale sono soggette le anagrafiche se è stato selezionato in anagrafica
        /// il flag esente iva e la scelta di iva di esenzione da iva ditta è attiva
        /// </summary>
        [DataMember(Name = "I43")]
        public string AliquotaIvaEsente { get; protected set; }

        /// <summary>
        /// Categoria di calcolo delle spese di trasporto
        /// </summary>
        [DataMember(Name = "I44")]
        public string Categoria { get; protected set; }

        /// <summary>
        /// Nazione di riferimento del conto cee sulla controparte
        /// </summary>
        [DataMember(Name = "I45")]
        public TipoNazione TipoNazioneControparte { get; protected set; }

        /// <summary>
        /// Se la gestione delle attività è abilitata sui documenti
        /// </summary>
        [DataMember(Name = "I46")]
        public bool GestioneAttivitaDocumenti { get; protected set; }

        /// <summary>
        /// Etichetta di default dell'attività sul documento
        /// </summary>
        [DataMember(Name = "I47")]
        public string EtichettaDefaultAttivitaDocumento { get; protected set; }

        /// <summary>
        /// Se la gestione delle attività è abilitata per operatore
        /// </summary>
        [DataMember(Name = "I48")]
        public bool GestioneAttivitaOperatore { get; set; }
               
        /// <summary>
        /// Se l'imputazione dei dettagli della movimentazione in documenti di magazzino
        /// è obbligatoria
        /// </summary>
        public override bool DettagliMovimentazioneObbligatori
        {
            // Same pattern: the value lives in the inherited field. SetDettagliMovimentazione also
            // writes through this setter.
            get { return mDettagliMovimentazioneObbligatori; }
            set { mDettagliMovimentazioneObbligatori = value; }
        }

        /// <summary>
        /// Se l'analitica CDC è abilitata sui documenti
        /// </summary>
        [DataMember(Name = "I51")]
        public bool AttivaDettagliAnaliticaCdC { get; protected set; }

        /// <summary>
        /// Codice del centro di costo presente nei parametri analitici aziendali
        /// </summary>
        [DataMember(Name = "I52")]
        public string CentroDiCosto { get; protected set; }

        /// <summary>
        /// Codice del sottocentro di costo presente nei parametri analitici aziendali
        /// </summary>
        [DataMember(Name = "I53")]
        public string SottocentroDiCosto { get; protected set; }

        /// <summary>
        /// Classe di movimento di default per la generazione automatica della
        /// parte CDC
        /// </summary>
        [DataMember(Name = "I57")]
        public string ClasseDefaultMovimentiCDC { get; protected set; }

        /// <summary>
        /// Classe di movimento di default per la generazione automatica della
        /// parte Commessa
        /// </summary>
        [DataMember(Name = "I58")]
        public string ClasseDefaultMovimentiCom { get; protected set; }

        /// <summary>
        /// Se le spese accessorie generano movimenti analitici sui costi
        /// </summary>
        [DataMember(Name = "I59")]
        public bool SpeseAccessorieGeneraMovAnaCdc { get; protected set; }

        /// <summary>
        /// Se le spese bolli generano movimenti analitici sui costi
        /// </summary>
        [DataMember(Name = "I60")]
        public bool SpeseBolliGeneraMovAnaCdc { get; protected set; }

        /// <summary>
        /// Se le spese imballo generano movimenti analitici sui costi
        /// </summary>
        [DataMember(Name = "I61")]
        public bool SpeseImballoGeneraMovAnaCdc { get; protected set; }

        /// <summary>
        /// Se le spese incasso generano movimenti analitici sui costi
        /// </summary>
        [DataMember(Name = "I62")]
        public bool SpeseIncassoGeneraMovAnaCdc { get; protected set; }

        /// <summary>
        /// Se le spese spedizione generano movimenti analitici sui costi
        /// </summary>
        [DataMember(Name = "I63")]
        public bool SpeseSpedizioneGeneraMovAnaCdc { get; protected set; }

        /// <summary>
        /// Se le spese varie generano movimenti analitici sui costi
        /// </summary>
        [DataMember(Name = "I64")]
        public bool SpeseVarieGeneraMovAnaCdc { get; protected set; }

        /// <summary>
        /// Se le spese accessorie generano movimenti analitici sulle commesse
        /// </summary>
        [DataMember(Name = "I65")]
        public bool SpeseAccessorieGeneraMovAnaCom { get; protected set; }

        /// <summary>
        /// Se le spese bolli generano movimenti analitici sulle commesse
        /// </summary>
        [DataMember(Name = "I66")]
        public bool SpeseBolliGeneraMovAnaCom { get; protected set; }

        /// <summary>
        /// Se le spese imballo generano movimenti analitici sulle commesse
        /// </summary>
        [DataMember(Name = "I67")]
        public bool SpeseImballoGeneraMovAnaCom { get; protected set; }

        /// <summary>
        /// Se le spese incasso generano movimenti analitici sulle commesse
        /// </summary>
        [DataMember(Name = "I68")]
        public bool SpeseIncassoGeneraMovAnaCom { get; protected set; }

        /// <summary>
        /// Se le spese spedizione generano movimenti analitici sulle commesse
        /// </summary>
        [DataMember(Name = "I69")]
        public bool SpeseSpedizioneGeneraMovAnaCom { get; protected set; }

        /// <summary>
        /// Se le spese varie generano movimenti analitici sulle commesse
        /// </summary>
        [DataMember(Name = "I70")]
        public bool SpeseVarieGeneraMovAnaCom { get; protected set; }

        /// <summary>
        /// Se la gestione della revisione dell'articolo nei documenti
        /// è abilitata
        /// </summary>
        [DataMember(Name = "I78")]
        public bool GestioneRevisioni { get; set; }

        /// <summary>
        /// Parametri analitica CDC/Com dell'azienda
        /// </summary>
        [DataMember(Name = "I81")]
        public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; protected set; }         

        /// <summary>
        /// Se per gli articoli di fattura si abilita il split payment e si fa il giroconto
        /// </summary>
        [DataMember(Name = "I82")]
        public bool GirocontoFatturaSplitPayment { get; protected set; }       

        /// <summary>
        /// Se l'azienda è soggetta al scissione dei pagamenti
        /// </summary>
        [DataMember(Name = "I83")]
        public bool AziendaSplitPayment { get; protected set; }

        /// <summary>
        /// Data di inizio della scissione dei pagamenti
        /// </summary>
        [DataMember(Name = "I84")]
        public DateTime DatainizioSplitPayment { get; protected set; }

        /// <summary>
        /// Se per le fature di acquisto si fa il giroconto dello split payment
        /// </summary>
        [DataMember(Name = "I85")]
        public bool GirocontoFatturaSplitPaymentPassivo { get; protected set; }

        /// <summary>
        /// Se per le fature di acquisto si fa il giroconto automatico dello split payment
        /// </summary>
        [DataMember(Name = "I86")]
        public bool GirocontoAutoSplitPaymentPassivo { get; protected set; }

        /// <summary>
        /// Tipo di ripartizione delle righe documento in rapporto al centro di costo
        /// </summary>
        [DataMember(Name = "I87")]
        public TipoRipartoCdcCom TipoRipartoCDC { get; set; }

        /// <summary>
        /// Tipo di ripartizione delle righe documento in rapporto alla Commessa
        /// </summary>
        [DataMember(Name = "I88")]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// Rapporto di conversione tra chilogrammi e peso
        /// </summary>
        [DataMember(Name = "I89")]
        public decimal RapportoKGPeso { get; protected set; }

        /// <summary>
        /// Se le promozioni sconto merce vengono fatturate
        /// </summary>       
        [DataMember(Name = "I90")]
        public bool PromozioniScontoMerce { get; protected set; }

        /// <summary>
        /// Se l'analitica segue le scelte della contabilità generale
        /// </summary>
        [DataMember(Name = "I91")]
        public bool ANASegueCOGE { get; protected set; }

        /// <summary>
        /// Se la nuova riga viene creata con quantità zero
        /// </summary>
        [DataMember(Name = "I92")]
        public bool NuovaRigaQtaZero { get; protected set; }
        
        /// <summary>
        /// Acquisisce le informazioni dalla scelta dei parametri contabili dell'azienda
        /// </summary>
        /// <param name="aziendaContabili">Parametri contabili dell'azienda</param>
        public void SetParametriContabili(ParametriAziendaContabili aziendaContabili)
        {
            // aziendaContabili must not be null. The first read throws before any setting is
            // assigned, so a null argument leaves this instance unchanged.
            this.DateCompetenzaAutomatiche = aziendaContabili.DateCompetenzaAutomatiche;
            // Several source names differ from their targets (DataCompetenzaDaDataDocumento here,
            // AziendaEsente below). When adding fields, match them by meaning, not by name.
            this.CompetenzaDaDataDocumento = aziendaContabili.DataCompetenzaDaDataDocumento;
            this.CompetenzaIvaDaDataDocumento = aziendaContabili.CompetenzaIvaDaDataDocumento;
            this.CompetenzaIntrastatDaDataRegistrazione = aziendaContabili.CompetenzaIntrastatDaDataRegistrazione;
            this.AziendaEsenteIva = aziendaContabili.AziendaEsente;
            // The amount and the threshold are copied as given, so zero or negative values pass
            // through unchanged.
            this.ImportoBolloDocumento = aziendaContabili.ImportoBolloDocumento;
            this.SogliaBolloDocumento = aziendaContabili.SogliaBolloDocumento;
            // ContoCassa is the only ledger account taken from the accounting parameters. The
            // other Conto settings are not touched by this method.
            this.ContoCassa = aziendaContabili.ContoCassa;
            this.DataCambioDaDataDocumento = aziendaContabili.DataCambioDaDataDocumento;
            // Reduces the sales mode to a flag. It is true only for GestioneAllaRegistrazione and
            // false for every other TipoGestioneSplitPayment value.
            this.GirocontoFatturaSplitPayment = aziendaContabili.GestioneSplitPayment == TipoGestioneSplitPayment.EmissioneFattura;
            this.AziendaSplitPayment = aziendaContabili.AziendaSplitPayment;
            this.DatainizioSplitPayment = aziendaContabili.DataInizioSplitPayment;
            // The purchase mode maps to two flags: GestioneCompleta sets the giroconto flag and
            // GestioneAllaRegistrazione sets the automatic one. One value cannot match both, so at
            // most one is true, and any other value leaves both false. On the sales side above,
            // GestioneAllaRegistrazione sets the giroconto flag instead.
            this.GirocontoFatturaSplitPaymentPassivo = aziendaContabili.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.GestioneCompleta;
            this.GirocontoAutoSplitPaymentPassivo = aziendaContabili.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.EmissioneFattura;
        }

        /// <summary>
        /// Prepara le impostazioni del documento cercando nelle informazioni dell'eventuale
        /// controparte
        /// </summary>
        /// <param name="documentoOperativoEntity">Entità del documento che va preparato</param>
        /// <param name="addebitaIvaSuOmaggi">Se addebita l'iva solla merce omaggi agli importatori intra</param>
        /// <param name="posizioneNoteImportatore">Se le note devono essere stampate sul documento dell'importatore</param>
        /// <param name="aliquotaIvaAnagrafica">Codice di modalità di calcolo dell'iva sull'importatore</param>
        /// <param name="categoria">Categoria di calcolo delle spese incasso e spedizione</param>
        /// <param name="tipoNazione">Destinazione Italia/Cee/Extracee del conto cee della controparte</param>
        public virtual void SetControparte(DocumentoOperativoEntity documentoOperativoEntity,
            bool addebitaIvaSuOmaggi, TipoPosizioneNote posizioneNoteImportatore,
            string aliquotaIvaAnagrafica, string categoria, TipoNazione tipoNazione)
        {
            // Writes to the document's own Impostazioni, not to this instance; the two are the
            // same object only when the document holds this instance. The protected setters are
            // reachable because that property is Impostazioni or a type derived from it. The
            // document and its Impostazioni must be non-null, and a failure here happens before
            // any value is written. Values are stored as given, with no lookup or validation.
            documentoOperativoEntity.Impostazioni.AddebitaIvaSuOmaggi = addebitaIvaSuOmaggi;
            documentoOperativoEntity.Impostazioni.PosizioneNoteImportatore = posizioneNoteImportatore;
            documentoOperativoEntity.Impostazioni.AliquotaIvaAnagrafica = aliquotaIvaAnagrafica;
            documentoOperativoEntity.Impostazioni.Categoria = categoria;
            documentoOperativoEntity.Impostazioni.TipoNazioneControparte = tipoNazione;
        }

        /// <summary>
        /// Prepara le impostazioni in base alla condizione di pagamento
        /// </summary>
        public void SetDefaultPagamento(DocumentoOperativoEntity documentoOperativoEntity, CondizionePagamento condizioniPagamento)
        {
            // Like SetControparte, this targets the document's settings, and condizioniPagamento
            // must be non-null. The incasso account always becomes the closing account, even when
            // automatic closing is off.
            documentoOperativoEntity.Impostazioni.ChiusuraAutomaticaScadenze = condizioniPagamento.ChiusuraAutomaticaScadenze;
            documentoOperativoEntity.Impostazioni.ContoChiusuraAutomaticaScadenze = condizioniPagamento.ContoIncassi;
        }

        /// <summary>
        /// Prepara le impostazioni in base ai parametri in anagrafica e alle preferenze utente
        /// </summary>
        public void SetDefaultPagamento(DocumentoOperativoEntity documentoOperativoEntity,
            bool chiusuraAutomaticaScadenze, string contoIncassi)
        {
            // Overload taking values from the counterpart record and user preferences. Both
            // overloads overwrite the same two settings, so whichever runs last wins.
            documentoOperativoEntity.Impostazioni.ChiusuraAutomaticaScadenze = chiusuraAutomaticaScadenze;
            documentoOperativoEntity.Impostazioni.ContoChiusuraAutomaticaScadenze = contoIncassi;
        }

        /// <summary>
        /// Imposta le informazioni sull'esenzione iva
        /// </summary>
        /// <param name="anagraficaEsente">Se l'anagrafica è esente iva</param>
        /// <param name="aliquotaIvaEsente">Aliquota da utilizzare in caso di controparte esente</param>
        public void SetEsenzione(bool anagraficaEsente, string aliquotaIvaEsente)
        {
            // Unlike SetControparte, these two are written on this instance itself.
            // aliquotaIvaEsente is kept even when anagraficaEsente is false.
            this.AnagraficaEsente = anagraficaEsente;
            this.AliquotaIvaEsente = aliquotaIvaEsente;
        }

        /// <summary>
        /// Imposta le modalità di funzionamento sulla scrittura dei dettagli di movimentazione
        /// </summary>
        public void SetDettagliMovimentazione(bool obbligatori, bool scaricaDettagliAutomatici, bool caricaDettagliAutomatici)
        {
            // Goes through the overriding property, so the value ends up in the inherited field
            // mDettagliMovimentazioneObbligatori. The three flags are set independently and no
            // combination is rejected.
            this.DettagliMovimentazioneObbligatori = obbligatori;
            this.ScaricaDettagliAutomatici = scaricaDettagliAutomatici;
            this.CaricaDettagliAutomatici = caricaDettagliAutomatici;
        }

        /// <summary>
        /// Imposta i parametri di visualizzazione della quantita disponibile nel dettaglio articolo dell'imputazione
        /// </summary>
        /// <param name="proprietaDocumento">Proprieta del documento</param>
        public void SetParametriDisponibileDettagli(ProprietaDocumentoOperativo proprietaDocumento)
        {
            // Reads only the display flags and the automatic unload index. SetProprieta reads the
            // default movement classes from the same type, so applying everything takes both
            // calls. proprietaDocumento must be non-null.
            this.VisualizzaDisponibile = proprietaDocumento.VisualizzaDisponibile;
            this.VisualizzaPresuntoDisponibile = proprietaDocumento.VisualizzaPresuntoDisponibile;
            this.VisualizzaVendibile = proprietaDocumento.VisualizzaVendibile;
            this.TipoIndiceScaricoAutomatico = proprietaDocumento.TipoIndiceScaricoAutomatico;
        }

        /// <summary>
        /// Imposta i parametri per la gestione crm
        /// </summary>
        public virtual void SetParametriCRM(ParametriCRM parametriCRM)
        {
        }

        /// <summary>
        /// Imposta i parametri relativi alla analitica CDC/Com
        /// </summary>
        /// <param name="parametriAziendaAnalitica">Parametri di analitica dell'azienda</param>
        public virtual void SetParametriAnalitica(ParametriAziendaAnalitica parametriAziendaAnalitica)
        {
            // The whole parameter object is kept alongside the few values copied below. Later code
            // can read its other members through ParametriAziendaAnaliticaEDI.
            this.ParametriAziendaAnaliticaEDI = parametriAziendaAnalitica;
            this.AttivaDettagliAnaliticaCdC = parametriAziendaAnalitica.AttivaDettagliAnaliticaCdC;
            // The default codes are copied even when AttivaDettagliAnaliticaCdC is false, so they
            // can be non-empty while the CDC analytics is off.
            this.CentroDiCosto = parametriAziendaAnalitica.CodCDCDefault;
            this.SottocentroDiCosto = parametriAziendaAnalitica.CodSottoCdcDefault;
            this.ANASegueCOGE = parametriAziendaAnalitica.ANASegueCOGE;
        }

        /// <summary>
        /// Imposta i parametri relativi alla distinta base
        /// </summary>
        /// <param name="parametriAziendaDistintaBase">Parametri aziendali della distinta base</param>
        public virtual void SetParametriDistintaBase(ParametriAziendaDistintaBase parametriAziendaDistintaBase)
        {
            // GestioneRevisioni also has a public setter, so any caller can replace the value set
            // here afterwards.
            this.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;
        }

        /// <summary>
        /// Imposta le proprietà del documento
        /// </summary>
        /// <param name="proprietaDocumento">Proprietà del documento</param>
        public void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento)
        {
            // Only the default movement classes are taken here. TipoRipartoCDC,
            // TipoRipartoCommessa and GestioneAttivitaOperatore are public but are set by no
            // method of this class.
            this.ClasseDefaultMovimentiCDC = proprietaDocumento.ClasseDefaultMovimentiCDC;
            this.ClasseDefaultMovimentiCom = proprietaDocumento.ClasseDefaultMovimentiCom;
        }
    }
}
