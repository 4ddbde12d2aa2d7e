/*
 * Defines serializable entity types for registry records and for per-party product records. Each
 * property is tied to a storage column through its Column attribute, and DataMember marks which
 * properties the data contract serializes. AnagraficaOperativa adds operational fields to
 * Anagrafica and can be filled by copying values from an AnagraficaLeads. AnagraficaVettore adds
 * carrier fields. ProdottiClientiFornitori carries the fields shared by product-per-party records,
 * ProdottiClienti adds nothing to it, and ProdottiFornitori adds supplier fields. Apart from
 * IdCategoriaVettore, setters are protected, so code outside the hierarchy can read these values
 * but not assign them.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{

    #region Classe Operativa

    /// <summary>
    /// The contract namespace is part of the serialized identity of every type here. Changing it
    /// stops existing peers from matching these contracts.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaOperativa : Anagrafica
    {

        #region Generali

        /// <summary>
        /// Leaves every property at its default: null for strings, false for flags, zero for
        /// numbers and DateTime.MinValue for dates.
        /// </summary>
        public AnagraficaOperativa() { }

        /// <summary>
        /// Copies a lead's fields one by one into a new operative record. A null leads throws
        /// NullReferenceException on the first read. Properties not listed keep their defaults, so
        /// a converted lead has for example Conto null, all four discount percentages at 0 and
        /// DataDiNascita at DateTime.MinValue. When a property is added to both types, it needs its
        /// own line here to be carried over.
        /// </summary>
        public AnagraficaOperativa(AnagraficaLeads leads)
            : base()
        {
            this.Agente = leads.Agente;
            this.AliquotaIva = leads.AliquotaIva;
            this.Area = leads.Area;
            this.Cap = leads.Cap;
            this.CassaCorrispettivi = leads.CassaCorrispettivi;
            this.Categoria = leads.Categoria;
            this.Citta = leads.Citta;
            this.Cliente = leads.Cliente;
            this.CodiceFiscale = leads.CodiceFiscale;
            this.CondizionePagamento = leads.CondizionePagamento;
            this.Leads = leads.Leads;
            this.ContattoInterno = leads.ContattoInterno;
            this.Contropartita = leads.Contropartita;
            this.Divisa = leads.Divisa;
            this.E_mail = leads.E_mail;
            this.Fax = leads.Fax;
            this.Fornitore = leads.Fornitore;
            this.Agente = leads.Agente;
            this.IdAnagrafica = leads.IdAnagrafica;
            this.Indirizzo = leads.Indirizzo;
            this.Internet = leads.Internet;
            this.IsValid = leads.IsValid;
            this.Lingua = leads.Lingua;
            this.Localita = leads.Localita;
            this.Nazione = leads.Nazione;
            this.PartitaIva = leads.PartitaIva;
            this.Portatile = leads.Portatile;
            this.Provincia = leads.Provincia;
            this.RagioneSociale = leads.RagioneSociale;
            this.RagioneSociale2 = leads.RagioneSociale2;
            this.RiferimentoInterno = leads.RiferimentoInterno;
            this.Telefono = leads.Telefono;
            this.Telefono2 = leads.Telefono2;
            this.TipoNazione = leads.TipoNazione;
            this.Vettore = leads.Vettore;
        }

        /// <summary>
        /// Returns Generica for this base type. Because it is virtual, a derived type can override
        /// it to report a more specific kind, and callers branch on that value rather than on the
        /// runtime type.
        /// </summary>
        public virtual TipoAnagraficaOperativa TipoAnagraficaOperativa
        {
            get { return TipoAnagraficaOperativa.Generica; }
        }

        #endregion

        #region Proprietà

        //Campi ANAGRA
        [DataMember, Column(Name = "EsplodiNoteInAutomatico")]
        public bool EsplodiNoteInAutomatico { get; protected set; }
        /// <summary>
        /// Property names often differ from their column names, as here, where Conto maps to
        /// CodConto. A rename must keep the Column name unchanged, or the mapping points at a
        /// column that does not exist.
        /// </summary>
        [DataMember, Column(Name = "CodConto")]
        public string Conto { get; protected set; }
        [DataMember, Column(Name = "GeneraMovCdc")]
        public bool GeneraAnaliticaCdc { get; protected set; }
        [DataMember, Column(Name = "GeneraMovCom")]
        public bool GeneraAnaliticaCom { get; protected set; }
        [DataMember, Column(Name = "SezioneBilancio")]
        public SezioneBilancio SezioneBilancio { get; protected set; }
        [DataMember, Column(Name = "CodRipartoAna")]
        public string ModelloRiparto { get; protected set; }
        [DataMember, Column(Name = "ContattoInterno")]
        public string ContattoInterno { get; protected set; }
        [DataMember, Column(Name = "RifInterno")]
        public string RiferimentoInterno { get; protected set; }
        /// <summary>
        /// Two exclusion windows follow, numbered 1 and 2. Each window is stored as separate day
        /// and month shorts for its start and end, with no year, and every part defaults to 0 when
        /// not set.
        /// </summary>
        [DataMember, Column(Name = "GgDaEscl1")]
        public short EscludiPagamento1GgDal { get; protected set; }
        [DataMember, Column(Name = "MmDaEscl1")]
        public short EscludiPagamento1MmDal { get; protected set; }
        [DataMember, Column(Name = "GgAEscl1")]
        public short EscludiPagamento1GgAl { get; protected set; }
        [DataMember, Column(Name = "MmAEscl1")]
        public short EscludiPagamento1MmAl { get; protected set; }
        [DataMember, Column(Name = "GgDaEscl2")]
        public short EscludiPagamento2GgDal { get; protected set; }
        [DataMember, Column(Name = "MmDaEscl2")]
        public short EscludiPagamento2MmDal { get; protected set; }
        [DataMember, Column(Name = "GgAEscl2")]
        public short EscludiPagamento2GgAl { get; protected set; }
        [DataMember, Column(Name = "MmAEscl2")]
        public short EscludiPagamento2MmAl { get; protected set; }
        /// <summary>
        /// The names cross over: this property maps to GgScadenza, and GiornoFissoScadenza below
        /// maps to GgFissoScadenza. Check the Column name, not the property name, when reading or
        /// writing either value.
        /// </summary>
        [DataMember, Column(Name = "GgScadenza")]
        public short EscludiPagamentoGiornoFissoScadenza { get; protected set; }
        [DataMember, Column(Name = "GgFissoScadenza")]
        public short GiornoFissoScadenza { get; protected set; }
        [DataMember, Column(Name = "AddSpeseIncasso")]
        public bool AddebitaSpeseIncasso { get; protected set; }
        [DataMember, Column(Name = "AddIvaSuOmaggi")]
        public bool AddebitaIvaSuOmaggi { get; protected set; }
        [DataMember, Column(Name = "AddBolli")]
        public bool AddebitaBolli { get; protected set; }
        [DataMember, Column(Name = "CodArea")]
        public string Area { get; protected set; }
        /// <summary>
        /// The column is called InSospensione while the property is called IvaEsigibilitaDifferita.
        /// Queries written against the column must use the column name.
        /// </summary>
        [DataMember, Column(Name = "InSospensione")]
        public bool IvaEsigibilitaDifferita { get; protected set; }
        [DataMember, Column(Name = "CodPagamento")]
        public string CondizionePagamento { get; protected set; }
        [DataMember, Column(Name = "CodPagNoteCredito")]
        public string CondizionePagamentoNoteCredito { get; protected set; }
        [DataMember, Column(Name = "SezionaleIva")]
        public string SezionaleIva { get; protected set; }
        /// <summary>
        /// Three carrier ids are held side by side as plain ints. An unset slot reads as 0, not
        /// null.
        /// </summary>
        [DataMember, Column(Name = "IdVettore1")]
        public int IdVettore1 { get; protected set; }
        [DataMember, Column(Name = "IdVettore2")]
        public int IdVettore2 { get; protected set; }
        [DataMember, Column(Name = "IdVettore3")]
        public int IdVettore3 { get; protected set; }
        [DataMember, Column(Name = "CodPorto")]
        public string Porto { get; protected set; }
        /// <summary>
        /// IdBancaCliente is stored in the IdBancaDefault column, and the company's own bank is
        /// kept separately in IdBancaDitta.
        /// </summary>
        [DataMember, Column(Name = "IdBancaDefault")]
        public int IdBancaCliente { get; protected set; }
        [DataMember, Column(Name = "IdBancaDitta")]
        public int IdBancaDitta { get; protected set; }
        [DataMember, Column(Name = "CodContropartita")]
        public string Contropartita { get; protected set; }
        /// <summary>
        /// Four discount percentages are kept as separate decimal columns rather than one combined
        /// value. Each one defaults to 0.
        /// </summary>
        [DataMember, Column(Name = "PercSconto1")]
        public decimal PercentualeSconto1 { get; protected set; }
        [DataMember, Column(Name = "PercSconto2")]
        public decimal PercentualeSconto2 { get; protected set; }
        [DataMember, Column(Name = "PercSconto3")]
        public decimal PercentualeSconto3 { get; protected set; }
        [DataMember, Column(Name = "PercSconto4")]
        public decimal PercentualeSconto4 { get; protected set; }
        [DataMember, Column(Name = "CodRegione")]
        public string Regione { get; protected set; }
        [DataMember, Column(Name = "PosizioneNote")]
        public TipoPosizioneNote PosizioneNote { get; protected set; }
        [DataMember, Column(Name = "StampaNoteArticolo")]
        public bool StampaNoteArticolo { get; protected set; }
        [DataMember, Column(Name = "ForzaRateInAvanti")]
        public bool ForzaRateInAvanti { get; protected set; }
        [DataMember, Column(Name = "CodIvaDefault")]
        public string AliquotaIva { get; protected set; }
        /// <summary>
        /// The default shipping address ids for goods and for invoices are shorts, while the
        /// carrier and bank ids above are ints.
        /// </summary>
        [DataMember, Column(Name = "IdIndSpedMerceDefault")]
        public short IdIndirizzoSpedizioneMerce { get; protected set; }
        [DataMember, Column(Name = "IdIndSpedFatturaDefault")]
        public short IdIndirizzoSpedizioneFattura { get; protected set; }
        [DataMember, Column(Name = "NumeroBlocco")]
        public short NumeroBlocco { get; protected set; }
        [DataMember, Column(Name = "InvioMail")]
        public bool InvioMail { get; protected set; }
        [DataMember, Column(Name = "Infragruppo")]
        public bool Infragruppo { get; protected set; }
        [DataMember, Column(Name = "PersonaFisica")]
        public bool PersonaFisica { get; protected set; }
        /// <summary>
        /// DateTime is not nullable, so a missing birth date cannot be told apart from
        /// DateTime.MinValue.
        /// </summary>
        [DataMember, Column(Name = "DataDiNascita")]
        public DateTime DataDiNascita { get; protected set; }
        [DataMember, Column(Name = "VecchioCodice")]
        public string VecchioCodice { get; protected set; }
        [DataMember, Column(Name = "SoggettoBL")]
        public bool SoggettoBlackList { get; protected set; }
        [DataMember, Column(Name = "CodCausaleIntra")]
        public string CausaleIntrastat { get; protected set; }
        [DataMember, Column(Name = "Cognome")]
        public string Cognome { get; protected set; }
        [DataMember, Column(Name = "Nome")]
        public string Nome { get; protected set; }
        [DataMember, Column(Name = "CodiceStatoEstero")]
        public string CodiceStatoEstero { get; protected set; }
        [DataMember, Column(Name = "ProvinciaEstera")]
        public string ProvinciaEstera { get; protected set; }
        [DataMember, Column(Name = "LocalitaEstera")]
        public string LocalitaEstera { get; protected set; }
        [DataMember, Column(Name = "IndirizzoEstero")]
        public string IndirizzoEstero { get; protected set; }
        [DataMember, Column(Name = "EscludiDaElenco")]
        public bool EscludiDaElenco { get; protected set; }
        /// <summary>
        /// Unlike its neighbours, Categoria has no Column attribute. It is virtual, so a derived
        /// type may supply the value another way, and it is still serialized through DataMember.
        /// </summary>
        [DataMember]
        public virtual string Categoria { get; protected set; }

        //Campi CAUSALI
        [DataMember, Column(Name = "ContoAnaCdcDefault")]
        public string ContoAnaCdcDefault { get; protected set; }
        [DataMember, Column(Name = "ContoAnaComDefault")]
        public string ContoAnaComDefault { get; protected set; }
        [DataMember, Column(Name = "CodAzienda")]
        public string CodAzienda { get; protected set; }
        [DataMember, Column(Name = "EscludiRegistroIvaAlMargine")]
        public bool EscludiRegistroIvaAlMargine { get; protected set; }

        /// <summary>
        /// The property has the same name as its enum type in Pellarex.Enum, which is written out
        /// in full here.
        /// </summary>
        [DataMember, Column(Name = "AddebitaSpeseTrasporto")]
        public Pellarex.Enum.AddebitaSpeseTrasporto AddebitaSpeseTrasporto { get; protected set; }
        [DataMember, Column(Name = "UsaScaglioniCostoTrasporto")]
        public Pellarex.Enum.UsaScaglioniCostoTrasporto UsaScaglioniCostoTrasporto { get; protected set; }

        //ANATRAS
        [DataMember, Column(Name = "CodTipoTariffario")]
        public string TipologiaTariffario { get; protected set; }

        /// <summary>
        /// The network code is a plain string read from CodNetwork.
        /// </summary>
        [DataMember, Column(Name = "CodNetwork")]
        public string Network { get; protected set; }
        #endregion

    }

    /// <summary>
    /// Marked with the cache item name AnagraficaVettori through the EDICachable attribute.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "AnagraficaVettori" })]
    public class AnagraficaVettore : Anagrafica
    {
        // This property always returns Vettore. It has no DataMember, so it is not serialized, and
        // it is not virtual, so derived types cannot change it.
        public TipoAnagrafica TipoAnagrafica
        {
            get { return TipoAnagrafica.Vettore; }
        }

        // The transport cost is stored as a decimal on the carrier record.
        [DataMember, Column(Name = "SpeseTrasporto")]
        public decimal SpeseTrasporto { get; protected set; }

        // This is the only property in the document with a public setter and no Column attribute,
        // so code outside the type can assign it while it still travels with the contract.
        [DataMember]
        public int IdCategoriaVettore { get; set; }
    }

    #endregion

    #region Prodotti Clienti e Fornitori

    /// <summary>
    /// Adds no members to ProdottiClientiFornitori. It exists as a separate contract type for
    /// customer-side records, distinct from ProdottiFornitori.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiClienti : ProdottiClientiFornitori
    {
        public ProdottiClienti()
            : base()
        { }
    }

    /// <summary>
    /// Holds the product data shared by customer and supplier records, keyed by article and
    /// registry id, along with the figures of the last operation.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiClientiFornitori : EntityDataInfoBase
    {
        /// <summary>
        /// Leaves the record with default values until its properties are assigned by the type or a
        /// derived type.
        /// </summary>
        public ProdottiClientiFornitori()
            : base()
        { }

        /// <summary>
        /// The property is read from the ArtCliFor column.
        /// </summary>
        [DataMember, Column(Name = "ArtCliFor")]
        public string ProdottiClienteFornitore { get; protected set; }
        [DataMember, Column(Name = "CodArt")]
        public string Articolo { get; protected set; }
        [DataMember, Column(Name = "CodUnMis")]
        public string UnitaMisura { get; protected set; }
        [DataMember, Column(Name = "CostoSped")]
        public decimal CostoSpedizione { get; protected set; }
        /// <summary>
        /// The column here is spelled IDAnagrafica, in upper case, unlike the IdAnagrafica property
        /// name.
        /// </summary>
        [DataMember, Column(Name = "IDAnagrafica")]
        public int IdAnagrafica { get; protected set; }
        [DataMember, Column(Name = "DataUltimaOperazione")]
        public DateTime DataUltimaOperazione { get; protected set; }
        /// <summary>
        /// The amount and quantity of the last operation are held as decimals and read as 0 when
        /// none is recorded.
        /// </summary>
        [DataMember, Column(Name = "ImportoUltimaOperazione")]
        public decimal ImportoUltimaOperazione { get; protected set; }
        [DataMember, Column(Name = "QtaUltimaOperazione")]
        public decimal QtaUltimaOperazione { get; protected set; }
        /// <summary>
        /// The last four discount percentages mirror the four PercentualeSconto slots of the
        /// operative record, one column each.
        /// </summary>
        [DataMember, Column(Name = "PercUltimoSconto1")]
        public decimal UltimoSconto1 { get; protected set; }
        [DataMember, Column(Name = "PercUltimoSconto2")]
        public decimal UltimoSconto2 { get; protected set; }
        [DataMember, Column(Name = "PercUltimoSconto3")]
        public decimal UltimoSconto3 { get; protected set; }
        [DataMember, Column(Name = "PercUltimoSconto4")]
        public decimal UltimoSconto4 { get; protected set; }
        [DataMember, Column(Name = "QtaMin")]
        public decimal QuantitaMinimaOrdinabile { get; protected set; }
        [DataMember, Column(Name = "UltCodPag")]
        public string UltimaCondizionePagamento { get; protected set; }
        /// <summary>
        /// UltimoSconto and UltScontoAValore are kept next to the four numbered discounts in their
        /// own columns.
        /// </summary>
        [DataMember, Column(Name = "UltSconto")]
        public decimal UltimoSconto { get; protected set; }
        [DataMember, Column(Name = "UltScontoAValore")]
        public decimal UltScontoAValore { get; protected set; }
        /// <summary>
        /// GestisciMultipli is a plain flag read from its own column.
        /// </summary>
        [DataMember, Column(Name = "GestisciMultipli")]
        public bool GestisciMultipli { get; protected set; }
    }


    /// <summary>
    /// Adds validity dates, lead times, reorder lot and qualification class to the shared product
    /// fields for supplier records.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiFornitori : ProdottiClientiFornitori
    {
        [DataMember, Column(Name = "CodUltDivisa")]
        public string UltimaDivisa { get; protected set; }
        /// <summary>
        /// Both validity dates are non-nullable and default to DateTime.MinValue, so an open range
        /// cannot be told apart from an unset one.
        /// </summary>
        [DataMember, Column(Name = "DataFinValidita")]
        public DateTime DataFineValidita { get; protected set; }
        [DataMember, Column(Name = "DataInValidita")]
        public DateTime DataInizioValidita { get; protected set; }
        /// <summary>
        /// LeadTime is an int, while the two procurement times below are Int16, which is the same
        /// type as short.
        /// </summary>
        [DataMember, Column(Name = "LeadTime")]
        public int LeadTime { get; protected set; }
        [DataMember, Column(Name = "LottoRiordino")]
        public decimal LottoRiordino { get; protected set; }
        [DataMember, Column(Name = "Tempo")]
        public Int16 TempodiApprovigionamento { get; protected set; }
        [DataMember, Column(Name = "UltTempo")]
        public Int16 UltimoTempodiApprovigionamento { get; protected set; }
        /// <summary>
        /// This property has a Column attribute but no DataMember, so it is read from storage but
        /// left out of serialization by the data contract serializer.
        /// </summary>
        [Column(Name = "CodClasseQualificazione")]
        public string CodClasseQualificazione { get; protected set; }
    }

    #endregion

}
