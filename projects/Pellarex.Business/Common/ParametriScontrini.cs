using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Point-of-sale parameters, cached under card item ParametriScontrini. RigheCassa has no
    /// Column, so the column mapping of this record does not fill it. It is still serialized, and
    /// it stays null on a new instance until assigned. The Id properties are plain ints, so an
    /// unset register or bank reads as 0. Cassa repeats some of these columns (CodDeposito,
    /// CodDepositoCliente, CodDepositoReso, IdCassaFattureRegistratore) as separate per-workstation
    /// values, and this class defines no precedence between the two. Where property and column
    /// names differ, as with Deposito and CodDeposito, ListinoDefault and IdListino, or
    /// CodProprietaDDTEmesso and CodProprietaDDT, the serialized member follows the property name.
    /// Only DecodificaBarCodeVariante and ValoreAcquisto1 to 4 have protected setters.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "ParametriScontrini" })]
    public class ParametriScontrini: EntityDataInfoBase
    {
        #region Chiusura e Magazzino

        /// <summary>
        /// Magazzino in tempo reale solo a chiusura dell'incasso.
        /// </summary>
        [DataMember()]
        [Column(Name = "MagazzinoInTempoReale")]
        public bool MagazzinoInTempoReale { get; set; }

        /// <summary>
        /// Codice del deposito
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDeposito")]
        public string Deposito { get; set; }

        /// <summary>
        /// Codice della causale
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausale")]
        public string Causale { get; set; }

        /// <summary>
        /// Codice del deposito Cliente
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepositoCliente")]
        public string DepositoCliente { get; set; }

        /// <summary>
        /// Codice della causale Cliente
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleCliente")]
        public string CausaleCliente { get; set; }

        /// <summary>
        /// Causale per storno
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleStorno")]
        public string CausaleStorno { get; set; }

        /// <summary>
        /// Codice del Listino predefinito
        /// </summary>
        [DataMember()]
        [Column(Name = "IdListino")]
        public int ListinoDefault { get; set; }

        /// <summary>
        /// Codice del pagamento contanti
        /// </summary>
        [DataMember()]
        [Column(Name = "CodPagamentoContanti")]
        public string CodPagamentoContanti { get; set; }

        /// <summary>
        /// Codice del pagamento carta credito
        /// </summary>
        [DataMember()]
        [Column(Name = "CodPagamentoCartaCredito")]
        public string CodPagamentoCartaCredito { get; set; }

        /// <summary>
        /// Codice per controllare se il listino è ivato o meno
        /// </summary>
        [DataMember()]
        [Column(Name = "ListinoIvato")]
        public bool ListinoIvato { get; set; }

        /// <summary>
        /// Codice del pagamento ad assegno
        /// </summary>
        [DataMember()]
        [Column(Name = "CodPagamentoAssegno")]
        public string CodPagamentoAssegno { get; set; }

        /// <summary>
        /// Codice del pagamento POS
        /// </summary>
        [DataMember()]
        [Column(Name = "CodPagamentoPOS")]
        public string CodPagamentoPOS { get; set; }

        /// <summary>
        /// Codice del pagamento BuonoPasto
        /// </summary>
        [DataMember()]
        [Column(Name = "CodPagamentoBuonoPasto")]
        public string CodPagamentoBuonoPasto { get; set; }



        #endregion

        #region Dati per chiusura fatture/BO registratore telematico
        /// <summary>
        /// Codice IVA BO Registratore
        /// </summary>
        [DataMember()]
        [Column(Name = "CodIva")]
        public string CodIva { get; set; }

        #endregion

        #region Casse predefinite (per MainCassa - Touch Screen e Note di Reso)
        /// <summary>
        /// "Contanti" -> Lastra da utilizzare per chiusura/storno in Contanti
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaContantiDefault")]
        public int IdCassaContantiDefault { get; set; }
        /// <summary>
        /// "Assegno" -> Lastra da utilizzare per chiusura/storno in Assegno
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaAssegnoDefault")]
        public int IdCassaAssegnoDefault { get; set; }
        /// <summary>
        /// "Carta Credito" -> Lastra da utilizzare per chiusura/storno in Carta di Credito
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaCartaCreditoDefault")]
        public int IdCassaCartaCreditoDefault { get; set; }
        /// <summary>
        /// "Pos" -> Lastra da utilizzare per chiusura/storno in POS
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaPOSDefault")]
        public int IdCassaPOSDefault { get; set; }

        /// <summary>
        /// IdBancaDitta da utilizzare per la chiusura in POS
        /// </summary>
        [DataMember()]
        [Column(Name = "IdBancaDittaDefaultPOS")]
        public int IdBancaDittaDefaultPOS { get; set; }

        /// <summary>
        /// "BuonoPasto" -> Lastra da utilizzare per chiusura/storno in BuoniPasto
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaBuonoPastoDefault")]
        public int IdCassaBuonoPastoDefault { get; set; }

        /// <summary>
        /// "Fatture" -> Lastra da utilizzare Solo in caso di cassa con registratore telematico (simulazione di chiusura)
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaCorrispettiviDefault")]
        public int IdCassaCorrispettiviDefault { get; set; }

        /// <summary>
        /// ComeProgressivoSpese -> "Fatture/BO" -> Lastra da utilizzare Solo in caso di cassa con registratore telematico (fatture)
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaFattureRegistratore")]
        public int IdCassaFattureRegistratore { get; set; }

        /// <summary>
        /// CassaRegChiusuraFatture -> False: Indicare l'ultimo Codice Fiscale Utilizzato (Contatore Fatture/BO - stringa nella forma: --INT--CODICEFISCALE)
        /// </summary>
        [DataMember()]
        [Column(Name = "CassaRegChiusuraFatture")]
        public bool CassaRegChiusuraFatture { get; set; }

        /// <summary>
        /// "NonRiscosso" -> Lastra da utilizzare per chiusura/storno in Non Riscosso
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCassaNonRiscossoDefault")]
        public int IdCassaNonRiscossoDefault { get; set; }

        #endregion

        #region Causali Cassa 
        /// <summary>
        /// "Resi" "Reso Parziale del documento collegato" -> Causale da utilizzare per Resi Parziali al posto di quella di Default
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleReso")]
        public string CausaleReso { get; set; }
        /// <summary>
        /// "Resi" "Reso Parziale del documento collegato" -> Deposito da utilizzare per Resi Parziali doc.collegato al posto di quello di Default
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepositoReso")]
        public string CodDepositoReso { get; set; }
        /// <summary>
        /// "DDT" "Corrispettivi con Emissione DDT" -> Proprietà documentale se presente la causale di magazzino prevede l'emissione del DDT
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprietaDDT")]
        public string CodProprietaDDTEmesso { get; set; }
        /// <summary>
        /// Sezionale Iva predefinito
        /// </summary>
        [DataMember()]
        [Column(Name = "SezionaleIvaDefault")]
        public string SezionaleIvaDefault { get; set; }
        #endregion

        #region Altri Parametri di Configurazione
        /// <summary>
        /// "Scorciatoia Mancata Esposizione Scontino" -> Proprietà documentale contenente solo gli articoli senza Sconto Zero significativo: Quantità corretta alla chiusura
        /// </summary>
        [DataMember()]
        [Column(Name = "ScontoZeroSignificativo")]
        public bool ScontoZeroSignificativo { get; set; }

        // Plain flag, false on a new instance. Nothing in this class links it to
        // ConsideraMatriceSconti.
        [DataMember()]
        [Column(Name = "ConsideraPromozioni")]
        public bool ConsideraPromozioni { get; set; }

        // Independent of ConsideraPromozioni; both may be true at once.
        [DataMember()]
        [Column(Name = "ConsideraMatriceSconti")]
        public bool ConsideraMatriceSconti { get; set; }

        /// <summary>
        /// "FatturaEmessa" -> contiene le righe di FatturaEmessa
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprietaFE")]
        public string CodProprietaFatturaEmessa { get; set; }

        /// <summary>
        /// "FatturaEmessaAccompagnatoria" -> contiene le righe di FatturaEmessaAccompagnatoria
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprietaFEAcc")]
        public string CodProprietaFatturaEmessaAccompagnatoria { get; set; }
        /// <summary>
        /// Visualizza solo le categorie indicate nel punto vendita (CassaTouch)
        /// </summary>
        [DataMember()]
        [Column(Name = "VisualizzaCategoriePuntoVendita")]
        public bool VisualizzaCategorieInPuntoVendita { get; set; }

        // The serialized member is WarningBloccantiInTrasformazione, while the column stays
        // WarningBloccanti.
        [DataMember()]
        [Column(Name = "WarningBloccanti")]
        public bool WarningBloccantiInTrasformazione { get; set; }

        // Like ValoreAcquisto1 to 4 below, this has a protected setter. Code outside this class
        // hierarchy can read it but not assign it, so its value arrives through the mapping or
        // deserialization.
        [DataMember()]
        [Column(Name = "DecodificaBarCodeVariante")]
        public bool DecodificaBarCodeVariante { get; protected set; }

        #region Tipo Valori Acquisto
        /// <summary>
        /// Valorizza i movimenti di magazzino di prima nota da Punto Vendita 
        /// leggendo i campi elencati, in caso di NULL (effetuando lo stato da prodotto finito, ecc.) 
        /// usa il Tipo N.1
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValoreAcquisto1")]
        public TipoValoreAcquisto ValoreAcquisto1 { get; protected set; }

        /// <summary>
        /// Valorizza i movimenti di magazzino di prima nota da Punto Vendita 
        /// leggendo i campi elencati, in caso di NULL (effetuando lo stato da prodotto finito, ecc.) 
        /// usa il Tipo N.2
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValoreAcquisto2")]
        public TipoValoreAcquisto ValoreAcquisto2 { get; protected set; }

        /// <summary>
        /// Valorizza i movimenti di magazzino di prima nota da Punto Vendita 
        /// leggendo i campi elencati, in caso di NULL (effetuando lo stato da prodotto finito, ecc.) 
        /// usa il Tipo N.3
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValoreAcquisto3")]
        public TipoValoreAcquisto ValoreAcquisto3 { get; protected set; }

        /// <summary>
        /// Valorizza i movimenti di magazzino di prima nota da Punto Vendita 
        /// leggendo i campi elencati, in caso di NULL (effetuando lo stato da prodotto finito, ecc.) 
        /// usa il Tipo N.4
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValoreAcquisto4")]
        public TipoValoreAcquisto ValoreAcquisto4 { get; protected set; }
        #endregion
        #region Codici Causali Cassa

        // Unlike the warehouse causals above, these properties share their column names, so
        // contract and mapping names agree.
        [DataMember()]
        [Column(Name = "CodCausaleCorrispettivi")]
        public string CodCausaleCorrispettivi { get; set; }

        // Column CodCausaleStorni is distinct from CodCausaleStorno, which maps to CausaleStorno.
        // The two differ only by the final letter.
        [DataMember()]
        [Column(Name = "CodCausaleStorni")]
        public string CodCausaleStorni { get; set; }

        [DataMember()]
        [Column(Name = "CodCausaleGirocontoContabile")]
        public string CodCausaleGirocontoContabile { get; set; }

        [DataMember()]
        [Column(Name = "CodCausaleStornoRegistriIva")]
        public string CodCausaleStornoRegistriIva { get; set; }

        #endregion

        #region ControlliCassa

        /// <summary>
        /// Indica se arrotondare o meno gli imponibili sulle fatture
        /// </summary>
        [DataMember()]
        [Column(Name = "NonArrotondareImponibile")]
        public bool NonArrotondareImponibile { get; set; }
        #endregion


        #endregion
        #region Listino Attivo e Righe Movimenti collegati
        /// <summary>
        /// Righe di Cassa
        /// </summary>
        [DataMember()]
        public List<Cassa> RigheCassa { get; set; }
        #endregion

        #region Cassa Touch
        /// <summary>
        /// Abilita Multilinea da Tastiera e nel Codice a Barre
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsentiMultilineaInCassaTouch")]
        public bool ConsentiMultilineaInCassaTouch { get; set; }
        #endregion
    }
}
