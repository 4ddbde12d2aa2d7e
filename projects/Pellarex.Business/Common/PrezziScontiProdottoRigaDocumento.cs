using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Outcome of the price search for one document line. It holds the selected unit price and
    /// discounts, which kind of price and discount was chosen, the purchase list data, a message
    /// naming the search level that matched, and the per-source breakdown in Dettaglio. Every
    /// member has an explicit wire name from P1 to P29, so properties can be renamed freely, but
    /// changing or reusing a Name breaks exchange with the other side. With no Order set,
    /// DataContractSerializer writes the members in ordinal name order (P1, P10, P11 … P2 …), not
    /// in file order. TipoListino, RagioneSocialeFornitoreAcquisto and DescrizioneListinoAcquisto
    /// are public fields rather than properties, and they are serialized all the same.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrezziScontiProdottoRigaDocumento : EntityDataInfoBase
    {
        /// <summary>
        /// In the parameterless form all results are zero, the selection enums are at their default
        /// values and Message is null.
        /// </summary>
        public PrezziScontiProdottoRigaDocumento()
            : base()
        {
            // Both constructors create Dettaglio, so callers can fill it without a null check.
            // DataContractSerializer skips constructors, so after deserialization Dettaglio is
            // whatever P24 carried, and it is null if the sender omitted it.
            Dettaglio = new PrezziScontiProdottoDettaglio();
            // Marked valid for the same reason as Dettaglio: the values come from the pricing
            // algorithms, not from storage.
            IsValid = true;
        }
        /// <summary>
        /// Costruttore per la classe
        /// </summary>
        /// <param name="valoreUnitario">Valore Unitario</param>
        /// <param name="sconto1">Sconto percentuale 1</param>
        /// <param name="sconto2">Sconto percentuale 2</param>
        /// <param name="sconto3">Sconto percentuale 3</param>
        /// <param name="sconto4">Sconto percentuale 4</param>
        /// <param name="scontoAValore">Sconto a valore</param>
        /// <param name="importoSconto">Importo sconto in valuta di conto</param>
        public PrezziScontiProdottoRigaDocumento(decimal valoreUnitario, decimal sconto1,
                                                 decimal sconto2, decimal sconto3,
                                                 decimal sconto4, decimal scontoAValore,
                                                 decimal importoSconto)
        {
            // Only the result values are set here. The selection types, list ids, expiry flags,
            // scale-quantity flags and Message keep their defaults. The base parameterless
            // constructor still runs first, just as with the explicit base() call above.
            this.ValoreUnitario  = valoreUnitario;
            this.Sconto1         = sconto1;
            this.Sconto2         = sconto2;
            this.Sconto3         = sconto3;
            this.Sconto4         = sconto4;
            this.ScontoAValore   = scontoAValore;
            this.ImportoSconto   = importoSconto;
            // Dettaglio starts empty here. The values passed in are not copied into any source
            // slot, so the breakdown reads all zeros until something fills it.
            Dettaglio            = new PrezziScontiProdottoDettaglio();
            IsValid = true;
        }
            
        #region Proprietà

        #region TipoValoreUnitarioSelezionato
        /// <summary>
        /// Comunica quale tipo di valore unitario considero nel documento
        /// </summary>
        [DataMember(Name = "P1")]
        public TipoPrezzoProdotto TipoValoreUnitarioSelezionato { get; set; }
        #endregion

        #region TipoScontoSelezionato
        /// <summary>
        /// Comunica quale tipo di sconto considero nel documento
        /// </summary>
        [DataMember(Name = "P2")]
        public TipoScontoProdotto TipoScontoSelezionato { get; set; }
        #endregion

        #region TipoFornitoreAcquistoSelezionato
        /// <summary>
        /// Comunica la tipologia di fornitore/cliente per il recupero del relativo listino acquisto
        /// </summary>
        [DataMember(Name = "P3")]
        public TipoFornitoreAcquisto TipoFornitoreAcquistoSelezionato { get; set; }
        #endregion

        #region CodCliForAcquisto
        /// <summary>
        /// Codice Id Cliente/Fornitore a cui prendere il listino di acquisto
        /// </summary>
        [DataMember(Name = "P4")]
        public int IdFornitoreAcquisto { get; set; }
        #endregion
        #region AreaRisultati

        #region ValoreUnitario
        /// <summary>
        /// Valore unitario
        /// </summary>
        [DataMember(Name = "P5")]
        public decimal ValoreUnitario { get; set; }
        #endregion

        #region Sconto1
        /// <summary>
        /// Sconto 1
        /// </summary>
        [DataMember(Name = "P6")]
        public decimal Sconto1        { get; set; }
        #endregion

        #region Sconto2
        /// <summary>
        /// Sconto 2
        /// </summary>
        [DataMember(Name = "P7")]
        public decimal Sconto2        { get; set; }
        #endregion

        #region Sconto3
        /// <summary>
        /// Sconto 3
        /// </summary>
        [DataMember(Name = "P8")]
        public decimal Sconto3        { get; set; }
        #endregion

        #region Sconto4
        /// <summary>
        /// Sconto 4
        /// </summary>
        [DataMember(Name = "P9")]
        public decimal Sconto4        { get; set; }
        #endregion

        #region ImportoSconto
        /// <summary>
        /// Indica il totale derivante dagli sconti contrattuali
        /// </summary>
        [DataMember(Name = "P10")]
        public decimal ImportoSconto  { get; set; }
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

        #region IdListino
        /// <summary>
        /// Identificativo del listino da cui provengono valore unitario/sconti
        /// </summary>
        [DataMember(Name = "P15")]
        public int IdListino { get; set; }
        #endregion

        #region DescrizioneListino
        /// <summary>
        /// Descrizione del listino da cui provengono valore unitario/sconti
        /// </summary>
        [DataMember(Name = "P16")]
        public string DescrizioneListino { get; set; }
        #endregion

        #region UsaScalaQuantita
        /// <summary>
        /// Indica se l'operazione tariffaria in modo scalare sulle quantità
        /// </summary>
        [DataMember(Name = "P17")]
        public bool UsaScalaQuantita { get; set; }
        #endregion

        #endregion//Areatariffe

        #region AreaListinoAcquisto

        #region TipoListino
        /// <summary>
        /// Tipo sottoanagrafica a cui è associabile il listino
        /// </summary>
        [DataMember(Name = "P18")]
        public TipoListino TipoListino;
        #endregion
        #region RagioneSocialeFornitoreAcquisto
        /// <summary>
        /// Ragione sociale del fornitore di acquisto
        /// </summary>
        [DataMember(Name = "P19")]
        public string RagioneSocialeFornitoreAcquisto;
        #endregion
        #region DescrizioneListinoAcquisto
        /// <summary>
        /// Descrizione del listino di acquisto
        /// </summary>
        [DataMember(Name = "P20")]
        public string DescrizioneListinoAcquisto;
        #endregion
        #region TipoListinoAcquisto
        /// <summary>
        /// Tipo sottoanagrafica a cui è associabile il listino: qualunque, cliente, fornitore
        /// </summary>
        [DataMember(Name = "P21")]
        public TipoListino TipoListinoAcquisto { get; set; }
        #endregion
        #region IdListinoAcquisto
        /// <summary>
        /// Identificativo univoco di listino
        /// PAR_SCR 359_376, SUCO 068, cui associare la ricerca del prezzo unitario/sconti di acquisto
        /// </summary>
        [DataMember(Name = "P22")]
        public int IdListinoAcquisto { get; set; }
        #endregion
        #region UsaScalaQuantitaAcquisto

        /// <summary>
        /// Indica se l'operazione tariffaria in modo scalare sulle quantità
        /// </summary>
        [DataMember(Name = "P23")]
        public bool UsaScalaQuantitaAcquisto { get; set; }
        #endregion
        
        #endregion//Listino Acquisto
        #region AreaEsirto

        #region Message
        /// <summary>
        /// Notifica, riferimento al livello di ricerca, dove viene trovato il valore unitario/sconti
        /// </summary>
        [DataMember(Name = "P25")]
        public MessageItem Message { get; set; }
        #endregion

        #endregion//Listino esito
        /// <summary>
        /// La richiesta di dettagli nella ricerca delle condizioni tariffarie è assolta da questa classe
        /// </summary>
        [DataMember(Name = "P24")]
        public PrezziScontiProdottoDettaglio Dettaglio { get; set; }

        #region TipoPrezzoListino
        /// <summary>
        /// Comunica quale tipo di valore tipo listino considero nel documento
        /// </summary>
        [DataMember(Name = "P26")]
        public TipoPrezzoListino TipoPrezzoListino { get; set; }
        #endregion

        #region TipoVUnitarioLavDaImpostare
        /// <summary>
        /// Comunica quale tipo di valore unitario considero nel documento
        /// </summary>
        [DataMember(Name = "P27")]
        public TipoPrezzoLavorazione TipoValoreUnitarioLavorazioneSelezionato { get; set; }
        #endregion

        #region TipoScontoLavorazioneAssolutoAPercentualeDaImpostare
        /// <summary>
        /// Comunica quale tipo di sconto considero nel documento
        /// </summary>
        [DataMember(Name = "P28")]
        public TipoScontoLavorazione TipoScontoLavorazioneSelezionato { get; set; }
        #endregion

        #region ScontoAValore
        /// <summary>
        /// Importo Dello Sconto A Valore
        /// </summary>
        [DataMember(Name = "P29")]
        public decimal ScontoAValore { get; set; }
        #endregion
        #endregion
    }
}
