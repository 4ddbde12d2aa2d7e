namespace Pellarex.Common
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrezziScontiProdottoDettaglio : EntityDataInfoBase
    {
        /// <summary>
        /// Only IsValid is set here. Every amount starts at zero, every flag at false, the ids at 0
        /// and the strings at null, so an unused source reads as zero rather than as missing.
        /// DataContractSerializer does not run constructors, so a deserialized instance does not
        /// pass through this assignment.
        /// </summary>
        public PrezziScontiProdottoDettaglio()
            : base()
        {
            //Tutti i dati in questa classe vengono generati dagli algoritmi (non dal DAO),
            //quindi vanno considerati sempre validi
            IsValid = true;
        }

        #region Properties
        #region Listino

        /// <summary>
        /// Valore unitario proveniente da listino
        /// </summary>
        [DataMember]
        public decimal ListinoImporto { get; set; }

        /// <summary>
        /// Sconto 1 trovato in listino
        /// </summary>
        [DataMember]
        public decimal ListinoSconto1 { get; set; }

        /// <summary>
        /// Sconto 2 trovato in listino
        /// </summary>
        [DataMember]
        public decimal ListinoSconto2 { get; set; }

        /// <summary>
        /// Sconto 3 trovato in listino
        /// </summary>
        [DataMember]
        public decimal ListinoSconto3 { get; set; }

        /// <summary>
        /// Sconto 4 trovato in listino
        /// </summary>
        [DataMember]
        public decimal ListinoSconto4 { get; set; }

        /// <summary>
        /// Sconto a valore calcolato sul listino, dopo sconto a percentuale della scala quantità
        /// </summary>
        [DataMember]
        public decimal ListinoImportoSconto { get; set; }

        #region Dettaglio temporaneo del listino
        /// <summary>
        /// Id che identifica il listino, da utilizzare durante la creazione del documento, 
        /// nella classe RigheDocDAO DataAccessClass, metodo InsertRecord
        /// </summary>
        [DataMember]
        public int IdListino { get; set; }

        /// <summary>
        /// Descrizione del listino, da utilizzare durante la creazione del documento,
        /// nella classe RigheDocDAO DataAccessClass, metodo InsertRecord
        /// </summary>
        [DataMember]
        public string DescrizioneListino { get; set; }

        #endregion
        #endregion

        #region CodiceArticoliCliFor
        /// <summary>
        /// Tipologia di fornitore/cliente per la ricerca di codice articoli specifico
        /// </summary>
        [DataMember]
        public TipoListino TipoListino { get; set; }
        #endregion
        
        #region TipoPrezzoListino
        /// <summary>
        /// Tipologia di prezzo per la ricerca in listino
        /// </summary>
        [DataMember]
        public TipoPrezzoListino TipoPrezzoListino { get; set; }
        #endregion

        #region ValoreUnitarioDaListinoScaduto

        /// <summary>
        /// Comunica che il valore unitario proviene da un listino/promozione scaduto
        /// </summary>
        [DataMember(Name = "P11")]
        public bool ValoreUnitarioDaListinoScaduto { get; set; }

        #endregion

        #region ValoreUnitarioDaListinoNonAttivo
            
        /// <summary>
        /// Comunica che il valore unitario proviene da un listino/promozione non ancora attivo
        /// </summary>
        [DataMember(Name = "P12")]
        public bool ValoreUnitarioDaListinoNonAttivo { get; set; }

        #endregion

        #region ScontoDaListinoScaduto        

        /// <summary>
        /// Comunica che gli sconti provengono da un listino/promozione scaduto
        /// </summary>
        [DataMember(Name = "P13")]
        public bool ScontoDaListinoScaduto { get; set; }

        #endregion

        #region ScontoDaListinoNonAttivo
        /// <summary>
        /// Comunica che gli sconti provengono da un listino/promozione non ancora attivo
        /// </summary>
        [DataMember(Name = "P14")]
        public bool ScontoDaListinoNonAttivo { get; set; }

        #endregion

        #region UtilizzaScalaQuantita
        /// <summary>
        /// Indica se l'operazione tariffaria in modo scalare sulle quantità
        /// </summary>
        [DataMember(Name = "P15")]
        public bool UtilizzaScalaQta { get; set; }
        #endregion

        #region UnitaMisura
        /// <summary>
        /// Unità di misura principale del prodotto.
        /// </summary>
        [DataMember(Name = "P16")]
        public string UnitaMisura { get; set; }

        #endregion

        #region Anagraffica

        /// <summary>
        /// Sconto 1 (contrattuale) trovato in anagrafica
        /// </summary>
        [DataMember]
        public decimal AnagraficaSconto1 { get; set; }

        /// <summary>
        /// Sconto 2 (contrattuale) trovato in anagrafica
        /// </summary>
        [DataMember]
        public decimal AnagraficaSconto2 { get; set; }

        /// <summary>
        /// Sconto 3 (contrattuale) trovato in anagrafica
        /// </summary>
        [DataMember]
        public decimal AnagraficaSconto3 { get; set; }

        /// <summary>
        /// Sconto 4 (contrattuale) trovato in anagrafica
        /// </summary>
        [DataMember]
        public decimal AnagraficaSconto4 { get; set; }

        /// <summary>
        /// Sconto a valore trovato in anagrafica
        /// </summary>
        [DataMember]
        public decimal AnagraficaScontoAValore { get; set; }

        #endregion

        #region Promozioni

        #region Dettagli di promozione

        /// <summary>
        /// Id che identifica la promozione, da utilizzare durante la creazione del documento, 
        /// nella classe RigheDocDAO DataAccessClass, metodo InsertRecord
        /// </summary>
        [DataMember]
        public int IdPromozione { get; set; }

        /// <summary>
        /// Valore unitario proveniente da promozione
        /// </summary>
        [DataMember]
        public decimal PromozioneImporto { get; set; }

        /// <summary>
        /// Sconto a valore calcolato sulla promozione, dopo sconto a percentuale
        /// </summary>
        [DataMember]
        public decimal PromozioneImportoSconto { get; set; }

        /// <summary>
        /// Descrizione della promozione, da utilizzare durante la creazione del documento,
        /// nella classe RigheDocDAO DataAccessClass, metodo InsertRecord
        /// </summary>
        [DataMember]
        public string PromozioneDescrizione { get; set; }

        /// <summary>
        /// Sconto 1 trovato in promozione
        /// </summary>
        [DataMember]
        public decimal PromozioneSconto1 { get; set; }

        /// <summary>
        /// Sconto 2 trovato in promozione
        /// </summary>
        [DataMember]
        public decimal PromozioneSconto2 { get; set; }

        /// <summary>
        /// Sconto 3 trovato in promozione
        /// </summary>
        [DataMember]
        public decimal PromozioneSconto3 { get; set; }

        /// <summary>
        /// Sconto 4 trovato in promozione
        /// </summary>
        [DataMember]
        public decimal PromozioneSconto4 { get; set; }

        /// <summary>
        /// Sconto a valore trovato in promozione
        /// </summary>
        [DataMember]
        public decimal PromozioneScontoAValore { get; set; }
        #endregion areaTipoPromo
        
        #region TipoPromozione
        /// <summary>
        /// Tipo di promozione che ha generato l'omaggio
        /// </summary>
        [DataMember]
        public TipoPromozione TipoPromozione { get; set; }
        #endregion

        #region PromQtaTotale
        /// <summary>
        /// Quantità utilizzata durante l'acquisto del prodotto
        /// Utilizzato per individuare promozioni di tipo X+Y
        /// </summary>
        [DataMember]
        public decimal PromozioneQuantitaTotale { get; set; }
        #endregion

        #region PromQtaMinimaAcquisto
        /// <summary>
        /// Quantità minima acquistabile
        /// </summary>
        [DataMember]
        public decimal PromozioneQuantitaPagata { get; set; }
        #endregion

        #region PromQtaOmaggio
        /// <summary>
        /// Quantità Omaggio acquistabile
        /// </summary>
        [DataMember]
        public decimal PromozioneQuantitaOmaggio { get; set; }
        #endregion

        #endregion//Promozioni

        #region Sconto da matrice articoli / classi

        #region MatriceSconto1
        /// <summary>
        /// Sconto 1 trovato sulla matrice tra classe Articoli e classe Clienti idonea
        /// </summary>
        [DataMember]
        public decimal MatriceSconto1 { get; set; }
        #endregion
        #region MatriceSconto2
        /// <summary>
        /// Sconto 2 trovato sulla matrice tra classe Articoli e classe Clienti idonea
        /// </summary>
        [DataMember]
        public decimal MatriceSconto2 { get; set; }
        #endregion
        #region MatriceSconto3
        /// <summary>
        /// Sconto 3 trovato sulla matrice tra classe Articoli e classe Clienti idonea
        /// </summary>
        [DataMember]
        public decimal MatriceSconto3 { get; set; }
        #endregion
        #region MatriceSconto4
        /// <summary>
        /// Sconto 4 trovato sulla matrice tra classe Articoli e classe Clienti idonea
        /// </summary>
        [DataMember]
        public decimal MatriceSconto4 { get; set; }
        #endregion
        #region MatriceScontoAValore
        /// <summary>
        /// Sconto a valore trovato sulla matrice tra classe Articoli e classe Clienti idonea
        /// </summary>
        [DataMember]
        public decimal MatriceScontoAValore { get; set; }
        #endregion

        #region MatriceTipoAzioneSconto1
        /// <summary>
        /// Valore di sconto 1 trovato
        /// </summary>
        [DataMember]
        public TipoAzioneSconto MatriceTipoAzioneSconto1 { get; set; }
        #endregion
        #region MatriceTipoAzioneSconto2
        /// <summary>
        /// Valore di sconto 2 trovato 
        /// </summary>
        [DataMember]
        public TipoAzioneSconto MatriceTipoAzioneSconto2 { get; set; }
        #endregion
        #region MatriceTipoAzioneSconto3
        /// <summary>
        /// Valore di sconto 3 trovato 
        /// </summary>
        [DataMember]
        public TipoAzioneSconto MatriceTipoAzioneSconto3 { get; set; }
        #endregion
        #region MatriceTipoAzioneSconto4
        /// <summary>
        /// Valore di sconto 4 trovato 
        /// </summary>
        [DataMember]
        public TipoAzioneSconto MatriceTipoAzioneSconto4 { get; set; }
        #endregion
        #region MatriceTipoAzioneScontoAValore
        /// <summary>
        /// Valore di sconto a valore trovato 
        /// </summary>
        [DataMember]
        public TipoAzioneSconto MatriceTipoAzioneScontoAValore { get; set; }
        #endregion

        #endregion//PrezziScontiProdottoEsito

        #region Dati Ultime Vendite/Acquisti

        #region Ultima operazione
        /// <summary>
        /// Importo unitario proveniente dalla lettura dell'ultima operazione di vendita/acquisto
        /// Presente solo se le opportune variabili di ricerca sono attivate
        /// </summary>
        [DataMember]
        public decimal UltimaOperazioneImporto { get; set; }

        /// <summary>
        /// Data dell'ultima operazione
        /// </summary>
        [DataMember]
        public DateTime DataUltimaOperazione { get; set; }

        /// <summary>
        /// Sconto 1 trovato nell'ultima operazione di vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal UltimaOperazioneSconto1 { get; set; }

        /// <summary>
        /// Sconto 2 trovato nell'ultima operazione di vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal UltimaOperazioneSconto2 { get; set; }

        /// <summary>
        /// Sconto 3 trovato nell'ultima operazione di vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal UltimaOperazioneSconto3 { get; set; }

        /// <summary>
        /// Sconto 4 trovato nell'ultima operazione di vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal UltimaOperazioneSconto4 { get; set; }

        /// <summary>
        /// Sconto a valore trovato nell'ultima operazione di vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal UltimaOperazioneScontoAValore { get; set; }

        #endregion

        #region Ultimo prezzo di vendita
        /// <summary>
        /// Prezzo del prodotto di vendita/acquisto estratto
        /// dalla scheda prodotto
        /// </summary>
        [DataMember]
        public decimal ProdottoVenditaImporto { get; set; }

        /// <summary>
        /// Sconto 1 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoVenditaSconto1 { get; set; }

        /// <summary>
        /// Sconto 2 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoVenditaSconto2 { get; set; }

        /// <summary>
        /// Sconto 3 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoVenditaSconto3 { get; set; }

        /// <summary>
        /// Sconto 4 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoVenditaSconto4 { get; set; }

        /// <summary>
        /// Sconto a valore trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoVenditaScontoAValore { get; set; }
        #endregion

        #region Prezzo di acquisto
        /// <summary>
        /// Prezzo del prodotto di vendita/acquisto estratto
        /// dalla scheda prodotto
        /// </summary>
        [DataMember]
        public decimal ProdottoAcquistoImporto { get; set; }

        /// <summary>
        /// Sconto 1 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoAcquistoSconto1 { get; set; }

        /// <summary>
        /// Sconto 2 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoAcquistoSconto2 { get; set; }

        /// <summary>
        /// Sconto 3 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoAcquistoSconto3 { get; set; }

        /// <summary>
        /// Sconto 4 trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoAcquistoSconto4 { get; set; }

        /// <summary>
        /// Sconto a valore trovato sulla scheda prodotto vendita/acquisto
        /// </summary>
        [DataMember]
        public decimal ProdottoAcquistoScontoAValore { get; set; }
        #endregion

        #region Ultimo Costo
        /// <summary>
        /// Importo dell'ultimo costo del prodotto
        /// </summary>
        [DataMember]
        public decimal ProdottoUltimoCosto { get; set; }
        #endregion

        #region Costo Medio
        /// <summary>
        /// Importo del costo medio del prodotto
        /// </summary>
        [DataMember]
        public decimal ProdottoCostoMedio { get; set; }
        #endregion

        #region Costo Standard
        /// <summary>
        /// Importo del costo standard del prodotto
        /// </summary>
        [DataMember]
        public decimal ProdottoCostoStandard { get; set; }
        #endregion

        #endregion//Dati Ultime Vendite/Acquisti
        #endregion
    }
}
