/*
 * Describes an electronic invoice as plain data-contract objects. XmlFatturazioneElettronica is
 * the root and holds header, discount, payment, attachment, withholding and fund values. It also
 * holds three lists, of XmlFatturazioneElettronicaRiga, XmlFatturazioneElettronicaRigaPagamento
 * and XmlFatturazioneElettronicaRigaIva. XmlFatturazioneElettronicaAnagrafica holds party details
 * and XmlFatturazioneElettronicaAllegati holds one attachment description; the root references
 * neither. Every property is a plain getter and setter over a private field, with no validation,
 * computation or change notification, so whoever fills them must keep totals, taxes and dates
 * consistent.
 */
namespace Pellarex.Common
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// No Namespace or member Order is given, so DataContractSerializer uses a namespace derived
    /// from the CLR namespace Pellarex.Common and writes members alphabetically by property name,
    /// not in declaration order.
    /// </summary>
    [DataContract]
    public class XmlFatturazioneElettronicaAnagrafica
    {
        #region MEMBERS
        /// <summary>
        /// Fields hold whatever is assigned; a null string stays null and is written as a nil
        /// element, because EmitDefaultValue is left at its default.
        /// </summary>
        private string mragioneSociale;
        private string mpartitaIVA;
        private string mcodiceFiscale; 
        private string mnome; 
        private string mcognome; 
        private string mindirizzo;
        private string mnumeroCivico; 
        private string mcap; 
        private string mcomune; 
        private string mprovincia; 
        private string mnazione;      
        private string mtelefono; 
        private string mfax; 
        private string memail;
        #endregion

        #region PROPERTIES

        /// <summary>
        /// RagioneSociale and the Nome and Cognome pair are all kept; nothing here chooses between
        /// them or checks that either is filled.
        /// </summary>
        [DataMember]
        public string RagioneSociale
        {
            get { return mragioneSociale; }
            set { mragioneSociale = value; }
        }


        /// <summary>
        /// Element names come from property names, so renaming PartitaIva changes the serialized
        /// contract even though its backing field is spelled differently.
        /// </summary>
        [DataMember]
        public string PartitaIva
        {
            get { return mpartitaIVA; }
            set { mpartitaIVA = value; }
        }

        [DataMember]
        public string CodiceFiscale
        {
            get { return mcodiceFiscale; }
            set { mcodiceFiscale = value; }
        }

        [DataMember]
        public string Nome
        {
            get { return mnome; }
            set { mnome = value; }
        }

        [DataMember]
        public string Cognome
        {
            get { return mcognome; }
            set { mcognome = value; }
        }

        /// <summary>
        /// Indirizzo and NumeroCivico are separate values; nothing here combines or splits them.
        /// </summary>
        [DataMember]
        public string Indirizzo
        {
            get { return mindirizzo; }
            set { mindirizzo = value; }
        }

        [DataMember]
        public string NumeroCivico
        {
            get { return mnumeroCivico; }
            set { mnumeroCivico = value; }
        }

        /// <summary>
        /// Kept as a string, so leading zeros survive; no length or digit check is made.
        /// </summary>
        [DataMember]
        public string Cap
        {
            get { return mcap; }
            set { mcap = value; }
        }

        [DataMember]
        public string Comune
        {
            get { return mcomune; }
            set { mcomune = value; }
        }

        /// <summary>
        /// Free strings with no code list or length check; any assigned value is serialized as is.
        /// </summary>
        [DataMember]
        public string Provincia
        {
            get { return mprovincia; }
            set { mprovincia = value; }
        }

        [DataMember]
        public string Nazione
        {
            get { return mnazione; }
            set { mnazione = value; }
        }

        /// <summary>
        /// Nothing here requires Telefono, Fax or Email; any left unset serialize as nil elements.
        /// </summary>
        [DataMember]
        public string Telefono
        {
            get { return mtelefono; }
            set { mtelefono = value; }
        }

        [DataMember]
        public string Fax
        {
            get { return mfax; }
            set { mfax = value; }
        }

        [DataMember]
        public string Email
        {
            get { return memail; }
            set { memail = value; }
        }
        #endregion
    }

    /// <summary>
    /// One line item whose values are independent: Imposta is stored, not computed from ImportoRiga
    /// and AliquotaIva. With a percentage rate, a line of 100 at 22 carries tax 22 only if the
    /// caller stores 22 in Imposta.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class XmlFatturazioneElettronicaRiga
    {
       
        #region MEMBERS
        /// <summary>
        /// Defaults to 0; numbering the lines inside RigheContropartita is left to whoever builds
        /// the list.
        /// </summary>
        private int mnumeroLinea;
        private string marticolo;
        private string mdescrizione;
        private decimal mimportoRiga;
        private string mtipoCessionePrestazione;
        private decimal maliquotaIva;
        private string mnatura;
        private decimal mimposta;
        #endregion

        #region PROPERTIES

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumeroLinea
        {
            get { return mnumeroLinea; }
            set { mnumeroLinea = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Articolo
        {
            get { return marticolo; }
            set { marticolo = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Descrizione
        {
            get { return mdescrizione; }
            set { mdescrizione = value; }
        }

        /// <summary>
        /// No rounding is applied here; the amount is kept exactly as assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImportoRiga
        {
            get { return mimportoRiga; }
            set { mimportoRiga = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoCessionePrestazione
        {
            get { return mtipoCessionePrestazione; }
            set { mtipoCessionePrestazione = value; }
        }

        /// <summary>
        /// Stored as given; nothing fixes whether 22 or 0.22 is meant, so producer and consumer
        /// must agree on the unit.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AliquotaIva
        {
            get { return maliquotaIva; }
            set { maliquotaIva = value; }
        }

        /// <summary>
        /// Natura and Imposta also appear on XmlFatturazioneElettronicaRigaIva; the two copies are
        /// not linked, so a summary row does not change when a line changes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Natura
        {
            get { return mnatura; }
            set { mnatura = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Imposta
        {
            get { return mimposta; }
            set { mimposta = value; }
        }

        #endregion
    }

    /// <summary>
    /// Root of the invoice. Each of the three lists starts null and must be assigned before items
    /// can be added through its getter.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class XmlFatturazioneElettronica
    {
        #region MEMBERS
        /// <summary>
        /// An unset DateTime stays at DateTime.MinValue and is serialized like any other date.
        /// </summary>
        private System.DateTime mdataDocumento;
        private string mtipoDocumento;

        /// <summary>
        /// The discount or surcharge is kept as a type, a percentage and a total side by side; none
        /// of them is derived from another.
        /// </summary>
        private string mtipoScontoMaggiorazione;
        private decimal mpercentualeScontoMaggiorazione;
        private decimal mtotaleScontoMaggiorazione;


        /// <summary>
        /// No row type has a currency field of its own, so Divisa is the only currency value on the
        /// invoice.
        /// </summary>
        private string mdivisa;
        private string mnumeroDocumento;
        /// <summary>
        /// Stored, not summed from RigheContropartita or RigheIva, so it stays the same when rows
        /// are added or removed.
        /// </summary>
        private decimal mimportoTotaleDocumento;
        /// <summary>
        /// Plain strings with no format check.
        /// </summary>
        private string mcodiceCUP;
        private string mcodiceCIG;

        /// <summary>
        /// ModalitaPagamento exists both here and on each payment row; the copies are independent.
        /// </summary>
        private string mtipoPagamento;
        private string mmodalitaPagamento;
        /// <summary>
        /// A string here but an int on XmlFatturazioneElettronicaRigaPagamento, so copying between
        /// them needs a conversion, such as "30" to 30; non-numeric text has no int equivalent.
        /// </summary>
        private string mgiorniTerminiPagamento;

        #region ALLEGATI ADD
        /// <summary>
        /// The same three values as XmlFatturazioneElettronicaAllegati, held directly; the root has
        /// no list of attachments, so it describes at most one.
        /// </summary>
        private string mnomeFileAllegato;
        private string malgoritmoCompressione;
        private string mformato;
        #endregion

        #region RITENUTA ADD
        /// <summary>
        /// ImportoRitenuta and AliquotaRitenuta are both stored; the amount is not computed from
        /// the rate.
        /// </summary>
        private string mtipoRitenuta;
        private decimal mimportoRitenuta;
        private decimal maliquotaRitenuta;
        #endregion

        #region CASSA PREVIDENZIALE E RITENUTA ADD
        /// <summary>
        /// CassaSoggettaRitenuta defaults to false; the contribution amount is stored, not derived
        /// from AliquotaCassaAlbo.
        /// </summary>
        private string mtipoCassaPrevidenziale;
        private decimal maliquotaCassaAlbo;
        private decimal mimportoContributoCassaAlbo;
        private decimal maliquotaIVACassaAlbo;
        private bool mcassaSoggettaRitenuta;
        #endregion

        /// <summary>
        /// DataContractSerializer does not run constructors or field initializers, so a list
        /// missing from the input stays null even if an initializer is added here.
        /// </summary>
        private List<XmlFatturazioneElettronicaRiga> mrigheContropartita;
        private List<XmlFatturazioneElettronicaRigaPagamento> mrighePagamento;
        private List<XmlFatturazioneElettronicaRigaIva> mrigheIva;

        #endregion

        #region PROPERTIES

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataDocumento
        {
            get { return mdataDocumento; }
            set { mdataDocumento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoDocumento
        {
            get { return mtipoDocumento; }
            set { mtipoDocumento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoScontoMaggiorazione
        {
            get { return mtipoScontoMaggiorazione; }
            set { mtipoScontoMaggiorazione = value; }
        }

        /// <summary>
        /// Serialized under the property name PercScontoMaggiorazione, not the longer backing field
        /// name; TotScontoMaggiorazione works the same way.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PercScontoMaggiorazione
        {
            get { return mpercentualeScontoMaggiorazione; }
            set { mpercentualeScontoMaggiorazione = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotScontoMaggiorazione
        {
            get { return mtotaleScontoMaggiorazione; }
            set { mtotaleScontoMaggiorazione = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Divisa
        {
            get { return mdivisa; }
            set { mdivisa = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroDocumento
        {
            get { return mnumeroDocumento; }
            set { mnumeroDocumento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImportoTotaleDocumento
        {
            get { return mimportoTotaleDocumento; }
            set { mimportoTotaleDocumento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodiceCUP
        {
            get { return mcodiceCUP; }
            set { mcodiceCUP = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodiceCIG
        {
            get { return mcodiceCIG; }
            set { mcodiceCIG = value; }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoPagamento
        {
            get { return mtipoPagamento; }
            set { mtipoPagamento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModalitaPagamento
        {
            get { return mmodalitaPagamento; }
            set { mmodalitaPagamento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GiorniTerminiPagamento
        {
            get { return mgiorniTerminiPagamento; }
            set { mgiorniTerminiPagamento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomeFileAllegato
        {
            get { return mnomeFileAllegato; }
            set { mnomeFileAllegato = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AlgoritmoCompressione
        {
            get { return malgoritmoCompressione; }
            set { malgoritmoCompressione = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Formato
        {
            get { return mformato; }
            set { mformato = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoRitenuta
        {
            get { return mtipoRitenuta; }
            set { mtipoRitenuta = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImportoRitenuta
        {
            get { return mimportoRitenuta; }
            set { mimportoRitenuta = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AliquotaRitenuta
        {
            get { return maliquotaRitenuta; }
            set { maliquotaRitenuta = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoCassaPrevidenziale
        {
            get { return mtipoCassaPrevidenziale; }
            set { mtipoCassaPrevidenziale = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AliquotaCassaAlbo
        {
            get { return maliquotaCassaAlbo; }
            set { maliquotaCassaAlbo = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImportoContributoCassaAlbo
        {
            get { return mimportoContributoCassaAlbo; }
            set { mimportoContributoCassaAlbo = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AliquotaIVACassaAlbo
        {
            get { return maliquotaIVACassaAlbo; }
            set { maliquotaIVACassaAlbo = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CassaSoggettaRitenuta
        {
            get { return mcassaSoggettaRitenuta; }
            set { mcassaSoggettaRitenuta = value; }
        }

        /// <summary>
        /// The setter stores the caller's list reference, so later changes to that list show
        /// through this property.
        /// </summary>
        [DataMember]
        public List<XmlFatturazioneElettronicaRiga> RigheContropartita
        {
            get { return mrigheContropartita; }
            set { mrigheContropartita = value; }
        }

        [DataMember]
        public List<XmlFatturazioneElettronicaRigaPagamento> RighePagamento
        {
            get { return mrighePagamento; }
            set { mrighePagamento = value; }
        }

        [DataMember]
        public List<XmlFatturazioneElettronicaRigaIva> RigheIva
        {
            get { return mrigheIva; }
            set { mrigheIva = value; }
        }
        #endregion
    }

    /// <summary>
    /// Holds one attachment description as three strings; no property of the root is of this type.
    /// </summary>
    public class XmlFatturazioneElettronicaAllegati
    {
        #region MEMBERS

        private string mnomeFileAllegato;
        private string malgoritmoCompressione;
        private string mformato;

        #endregion

        #region PROPERTIES

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NomeFileAllegato
        {
            get { return mnomeFileAllegato; }
            set { mnomeFileAllegato = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AlgoritmoCompressione
        {
            get { return malgoritmoCompressione; }
            set { malgoritmoCompressione = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Formato
        {
            get { return mformato; }
            set { mformato = value; }
        }

        #endregion
    }
    /// <summary>
    /// One payment instalment. DataScadenzaPagamento is stored, not computed from DataRiferimento
    /// plus GiorniTerminiPagamento, so a reference date with 30 days gives a due date 30 days later
    /// only if the caller sets it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class XmlFatturazioneElettronicaRigaPagamento
    {
        #region MEMBERS
        private string mmodalitaPagamento;
        private System.DateTime mdataScadenzaPagamento;
        private System.DateTime mdataRiferimento;
        private decimal mimportoPagamento;
        private int mgiorniTerminiPagamento;
        #endregion

        #region PROPERTIES

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModalitaPagamento
        {
            get { return mmodalitaPagamento; }
            set { mmodalitaPagamento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataScadenzaPagamento
        {
            get { return mdataScadenzaPagamento; }
            set { mdataScadenzaPagamento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DataRiferimento
        {
            get { return mdataRiferimento; }
            set { mdataRiferimento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImportoPagamento
        {
            get { return mimportoPagamento; }
            set { mimportoPagamento = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GiorniTerminiPagamento
        {
            get { return mgiorniTerminiPagamento; }
            set { mgiorniTerminiPagamento = value; }
        }
        #endregion
    }
    /// <summary>
    /// One VAT summary row whose three amounts are all stored. A taxable 100 at 22 shows tax 22 and
    /// total 122 only if the caller sets each value, since nothing adds them up.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class XmlFatturazioneElettronicaRigaIva
    {
        #region MEMBERS
        private decimal mimposta;
        /// <summary>
        /// The rate is named PercIva here but AliquotaIva on the line class, so mapping code must
        /// pair them by meaning, not by name.
        /// </summary>
        private decimal mpercIva;
        private string mnatura;
        private decimal mimponibileImporto;
        /// <summary>
        /// Free string with no allowed-value check.
        /// </summary>
        private string mesigibilitaIVA;
        private decimal mtotaleIvato;
        #endregion

        #region PROPERTIES

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Imposta
        {
            get { return mimposta; }
            set { mimposta = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PercIva
        {
            get { return mpercIva; }
            set { mpercIva = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Natura
        {
            get { return mnatura; }
            set { mnatura = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImponibileImporto
        {
            get { return mimponibileImporto; }
            set { mimponibileImporto = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EsigibilitaIVA
        {
            get { return mesigibilitaIVA; }
            set { mesigibilitaIVA = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotaleIvato
        {
            get { return mtotaleIvato; }
            set { mtotaleIvato = value; }
        }
        #endregion
    }


}
