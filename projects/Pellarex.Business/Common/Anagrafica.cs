/*
 * Defines serializable data contracts for registry records (Anagrafica), their banks and
 * addresses, and the agent and customer variants, each property tied by a Column attribute to a
 * named column. Anagrafica also derives role flags from short fields and builds a multi-line
 * description text. GetDecodificaCompleta puts the RagioneSociale line first and then appends
 * GetDecodifica's output. GetDecodifica returns nothing when the inherited IsValid is false.
 * AnagraficaAgente and AnagraficaCliente add role-specific fields whose setters are mostly
 * protected. Callers outside those class hierarchies can read these values but cannot assign them.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex;
namespace Pellarex.Common
{
    /// <summary>
    /// The EDICachable attribute lists five card item names for this type; AnagraficaBanche and
    /// AnagraficaIndirizzo carry their own lists, and the two lists overlap on AnagraficaClienti
    /// and AnagraficaFornitori.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [EDICachable(CardItemNames = new String[] {"AnagraficaAgenti", "AnagraficaClienti","AnagraficaFornitori","AnagraficaVettori","CasseCorrispettivi"})]
    public class Anagrafica : EntityDataInfoBase, IAnagrafica
    {
        public Anagrafica()
        {

        }

        // Printed after the "Cod " label in GetDecodifica, so the description shows this number
        // even when no other field is filled.
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get;
            set;

        }
        // The property name differs from its column, CodDivisa; anything that maps by column has
        // to use the column name, not Divisa.
        [DataMember]
        [Column(Name = "CodDivisa")]
        public String Divisa
        {
            get;
            set;

        }
         [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get;
            set;

        }

        // Goes first in GetDecodifica's output on a line of its own, but only if it is not null,
        // empty or whitespace.
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public String RagioneSociale2
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodNazione")]
        public String Nazione
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "Telefono")]
        public String Telefono
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Telefono2")]
        public String Telefono2
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Portatile")]
        public String Portatile
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Fax")]
        public String Fax
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "E_mail")]
        public String E_mail
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Internet")]
        public String Internet
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "CodLingua")]
        public String Lingua
        {
            get;
            set;
        }
        // The six short role fields are read as flags by the Is* properties below: zero means off
        // and any other value, 1 or -1 alike, means on. Nothing in this class keeps them
        // exclusive, so one record can be both Cliente and Fornitore.
        [DataMember]
        [Column(Name = "Cliente")]
        public short Cliente
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Fornitore")]
        public short Fornitore
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Agente")]
        public short Agente
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Leads")]
        public short Leads
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Vettore")]
        public short Vettore
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "CassaCorrispettivi")]
        public short CassaCorrispettivi
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Localita")]
        public String Localita
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Cap")]
        public String Cap
        {
            get;
            set;
        }
        // IsCliForCEE is derived from this value, and GetDecodifica does not use it.
        [DataMember]
        [Column(Name = "TipoNazione")]
        public TipoNazione TipoNazione
        {
            get;
            set;
        }
        // GetDecodifica shows this in preference to CodiceFiscale; the tax code appears only when
        // this is null, empty or whitespace.
        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public String CodiceFiscale
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Citta")]
        public String Citta
        {
            get;
            set;
        }
        // GetDecodifica truncates this to its first 20 characters; a string of exactly 20
        // characters is kept whole.
        [DataMember]
        [Column(Name = "Indirizzo")]
        public String Indirizzo
        {
            get;
            set;
        }
        [DataMember]
        [Column(Name = "Provincia")]
        public String Provincia
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "E_MailPec")]
        public String EmailPec
        {
            get;
            set;
        }

        // True only for TipoNazione.Cee; every other enum value, including the default, gives
        // false. This property has no column and is not serialized.
        public bool IsCliForCEE
        {
            get 
            {
                return (TipoNazione == TipoNazione.Cee);
            }
        }

        // Prepends RagioneSociale plus a newline when it has visible text, then appends
        // GetDecodifica. When IsValid is false the result is just that first line, or an empty
        // string if RagioneSociale is also blank. GetDecodifica is virtual, so an override in a
        // subclass changes this output too.
        protected virtual String GetDecodificaCompleta()
        {
            // Each property is read once into a local, so the value that is tested is the same
            // value that gets appended.
            System.Text.StringBuilder sb = new System.Text.StringBuilder("");
            String RagioneSocialeLocal = RagioneSociale;
            if (!String.IsNullOrWhiteSpace(RagioneSocialeLocal))
            {
                sb.Append(RagioneSocialeLocal);
                sb.Append("\n");
            }
            sb.Append(this.GetDecodifica());
            return sb.ToString();
        }

        // Builds the description text from the other fields. For example, RagioneSociale2 blank,
        // PartitaIva "123", IdAnagrafica 42, a 25-character Indirizzo, Cap "00100", Citta "Roma"
        // and Provincia "RM" give: the PI label text, " 123 ", the "Cod " label text, "42\n", the
        // first 20 address characters, then " 00100 Roma RM ". The output always ends with a space
        // whenever any address part is present.
        protected virtual String GetDecodifica()
        {
            // Checked before anything is built, so an invalid record yields an empty string, not a
            // partial one.
            if (!IsValid) { return String.Empty; }
            System.Text.StringBuilder sb = new System.Text.StringBuilder("");
            String RagioneSociale2Local = RagioneSociale2;
            if (!String.IsNullOrWhiteSpace(RagioneSociale2Local))
            {
                sb.Append(RagioneSociale2Local);
                sb.Append("\n");
            }
            String PartitaIvaLocal = PartitaIva;
            String CodiceFiscaleLocal = CodiceFiscale;
            // Else-if: at most one of the VAT number and tax code is printed, and neither is
            // printed if both are blank.
            if (!String.IsNullOrWhiteSpace(PartitaIvaLocal))
            {
                // The label comes from the Text of a TextItem built from the key "PI" and -1, not
                // from the literal string itself; the CF and "Cod " labels below work the same
                // way.
                sb.Append(new TextItem("PI", -1).Text);
                sb.Append(" ");
                sb.Append(PartitaIvaLocal);
                sb.Append(" ");
            }
            else if (!String.IsNullOrWhiteSpace(CodiceFiscaleLocal))
            {
                sb.Append(new TextItem("CF", -1).Text);
                sb.Append(" ");
                sb.Append(CodiceFiscaleLocal);
                sb.Append(" ");
            }
            sb.Append(new TextItem("Cod ", -1).Text);
            sb.Append(IdAnagrafica.ToString());
            // The newline closes the identity line, so the address parts that follow always start
            // a new line.
            sb.Append("\n");
            String IndirizzoLocal = Indirizzo;
            String CapLocal = Cap;
            String CittaLocal = Citta;
            String ProvinciaLocal = Provincia;
            if (!String.IsNullOrWhiteSpace(IndirizzoLocal))
            {
                // Addresses longer than 20 characters are cut to keep the address line short;
                // there is no ellipsis and no word boundary check.
                if (IndirizzoLocal.Length > 20)
                {
                    sb.Append(IndirizzoLocal.Substring(0, 20));
                }
                else
                {
                    sb.Append(IndirizzoLocal);
                }
                sb.Append(" ");
            }
            if (!String.IsNullOrWhiteSpace(CapLocal))
            {
                sb.Append(CapLocal);
                sb.Append(" ");
            }
            if (!String.IsNullOrWhiteSpace(CittaLocal))
            {
                // City names are cut to 15 characters by the same rule as the address, with no
                // marker added.
                if (CittaLocal.Length > 15)
                {
                    sb.Append(CittaLocal.Substring(0, 15));
                }
                else
                {
                    sb.Append(CittaLocal);
                }
                sb.Append(" ");
            }
            // Provincia is appended as-is with no length limit, unlike Indirizzo and Citta.
            if (!String.IsNullOrWhiteSpace(ProvinciaLocal))
            {
                sb.Append(ProvinciaLocal);
                sb.Append(" ");
            }
            return sb.ToString();
        }

        // The flags below are computed properties with no DataMember or Column attribute, so they
        // are not serialized; they always reflect the current short field.
        public bool IsCliente
        {
            get
            {
                return Cliente != 0;
            }
        }

        public bool IsFornitore
        {
            get
            {
                return Fornitore != 0;
            }
        }

        public bool IsAgente
        {
            get
            {
                return Agente != 0;
            }
        }

        public bool IsVettore
        {
            get
            {
                return Vettore != 0;
            }
        }

        public bool IsLeads
        {
            get
            {
                return Leads != 0;
            }
        }

        public bool IsCassaCorrispettivi
        {
            get
            {
                return CassaCorrispettivi != 0;
            }
        }

    }

    /// <summary>
    /// Bank record keyed by IdBanca. It holds the IBAN both whole, in Iban, and as separate parts:
    /// CodicePaeseIBAN, CheckDigitIBAN, CodiceCIN, Abi, Cab and NumeroCc. No code here keeps the
    /// whole value and the parts in step.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [EDICachable(CardItemNames = new String[] { "BancheDitta", "AnagraficaClienti", "AnagraficaFornitori" })]
    public class AnagraficaBanche : EntityDataInfoBase
    {
        public AnagraficaBanche()
        {

        }
        [DataMember]
        [Column(Name = "IdBanca")]
        public int IdBanca
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "Abi")]
        public String Abi
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "Cab")]
        public String Cab
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "CodNazione")]
        public String CodNazione
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "NumeroCc")]
        public String NumeroCc
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "CheckDigitIBAN")]
        public String CheckDigitIBAN
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "CodicePaeseIBAN")]
        public String CodicePaeseIBAN
        {
            get;
            set;

        }
        [DataMember]
        [Column(Name = "Iban")]
        public String Iban
        {
            get;
            set;

        }

        [DataMember]
        [Column(Name = "CodiceCIN")]
        public String CodiceCIN
        {
            get;
            set;
        }

        // The property name CodiceIso differs from its column, CodIso.
        [DataMember]
        [Column(Name = "CodIso")]
        public String CodiceIso
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Address record carrying its own company name, contact and location fields. Unlike
    /// Anagrafica, it has no description builder and no role flags.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [EDICachable(CardItemNames = new String[] {"AnagraficaClienti", "AnagraficaFornitori"})]
    public class AnagraficaIndirizzo : EntityDataInfoBase
    {
        public AnagraficaIndirizzo()
        {
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get;
            set;
        }

        // IdIndirizzo, TipoIndirizzo and NrIndirizzo are Int16, while IdAnagrafica is Int32;
        // values beyond the short range cannot be stored in them.
        [DataMember]
        [Column(Name = "IdIndirizzo")]
        public Int16 IdIndirizzo
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "TipoIndirizzo")]
        public Int16 TipoIndirizzo
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public String RagioneSociale2
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Indirizzo")]
        public String Indirizzo
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Telefono")]
        public String Telefono
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Cap")]
        public String Cap
        {
            get;
            set;

        }

        [DataMember]
        [Column(Name = "Citta")]
        public String Citta
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Provincia")]
        public String Provincia
        {
            get;
            set;

        }

        [DataMember]
        [Column(Name = "CodNazione")]
        public String Nazione
        {
            get;
            set;

        }

        [DataMember]
        [Column(Name = "NrIndirizzo")]
        public Int16 NrIndirizzo
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "E_mail")]
        public String E_mail
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Fax")]
        public String Fax
        {
            get;
            set;
        }

        // The property name CausaleIntrastat differs from its column, CodCausaleIntra.
        [DataMember]
        [Column(Name = "CodCausaleIntra")]
        public String CausaleIntrastat
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodLingua")]
        public String Lingua
        {
            get;
            set;
        }

    }

    //TipoAnagrafica = 4
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class AnagraficaAgente : Anagrafica
    {
        /// <summary>
        /// Inherits all of Anagrafica's fields and its description methods. The Agente flag is
        /// still a separate stored field and is not set from this type.
        /// </summary>
        public AnagraficaAgente()
        {

        }

        /// <summary>
        /// Constant value with no DataMember, so it is not serialized and is not a settable column;
        /// it is also not an override of anything in Anagrafica.
        /// </summary>
        public TipoAnagrafica TipoAnagrafica
        {
            get { return TipoAnagrafica.Agente; }
        }

        //Parametri specifici anagrafica Agenti

        [DataMember]
        [Column(Name = "PercProvvStd")]
        public Decimal ProvvigioneStandard
        {
            // The setters in this class are protected, so only this class, its subclasses or a
            // serializer that writes non-public setters can fill these values.
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "CodCatAgente")]
        public String CategoriaAgente
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "IdCapoArea")]
        public Int32 IdCapoArea
        {
            get;
            protected set;
        }
        /// <summary>
        /// A commission percentage kept alongside IdCapoArea; no code here computes anything from
        /// it.
        /// </summary>
        [DataMember]
        [Column(Name = "PercProvvCapoArea")]
        public Decimal PercentualeProvvigioneCapoArea
        {
            get;
            protected set;
        }


        [DataMember]
        [Column(Name = "ProvvSuFatturato")]
        public bool ProvvigioneSuFatturato
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "TipoLiquidazioneProvvigione")]
        public TipoLiquidazioneProvvigione TipoLiquidazioneProvvigione
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Periodicita")]
        public Int16 Periodicita
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "ScheduleID")]
        public Int32 ScheduleID
        {
            get;
            protected set;
        }

        /// <summary>
        /// The property name Operatore differs from its column, CodOperaio.
        /// </summary>
        [DataMember]
        [Column(Name = "CodOperaio")]
        public String Operatore
        {
            get;
            protected set;
        }
    }

    /// <summary>
    /// Customer record whose EDICachable list names only PianoDeiConti. It overrides
    /// TipoAnagraficaOperativa and Categoria from its base class AnagraficaOperativa.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [EDICachable(CardItemNames = new String[] {"PianoDeiConti"})]
    public class AnagraficaCliente : AnagraficaOperativa
    {
        public AnagraficaCliente()
        {
        }

        // Returns Cliente regardless of field values, so code that dispatches on the operational
        // type always sees a customer for this class.
        public override TipoAnagraficaOperativa TipoAnagraficaOperativa
        {
            get { return TipoAnagraficaOperativa.Cliente; }
        }

        // A separate constant from the override above; it has no DataMember and is not serialized.
        public TipoAnagrafica TipoAnagrafica
        {
            get { return TipoAnagrafica.Cliente; }
        }

        [DataMember]
        [Column(Name = "UsaPartitaIvaRiba")]
        public Boolean UsaPartitaIvaRiba
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "ScadInFattura")]
        public Boolean ScadenzeInFattura
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "FattureRiepilogate")]
        public Boolean FattureRiepilogate
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "AccorpaArticoli")]
        public Boolean AccorpaArticoli
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "IdAgente")]
        public Int32 IdAgente
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "IdAgente2")]
        public Int32 IdAgente2
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "CodCatCliente")]
        public override String Categoria
        {
            get;
            protected set;
        }

        // DateTime is a value type, so when nothing is assigned this holds DateTime.MinValue, not
        // null; the same applies to DataLetteraConai.
        [DataMember]
        [Column(Name = "DataUltimoSollecito")]
        public DateTime DataUltimoSollecito
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "TipoUltimoSollecito")]
        public Int16 TipoUltimoSollecito
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "NonSollecitare")]
        public Boolean NonSollecitare
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "FlagSoggettoConai")]
        public Boolean FlagSoggettoConai
        {
            get;
            protected set;
        }

        // Unlike most members of this class, this one has a public setter, so any caller can
        // change it; PercentualeRitenutaAccontoAttiva, AllegatiAutomaticiXML and
        // EscludiDaCessioneCredito are also publicly settable.
        [DataMember]
        [Column(Name = "PercEsenzConaiModificabile")]
        public Boolean PercentualeEsenzioneConaiModificabile
        {
            get;
            set;
        }

        // A decimal percentage; nothing here checks its range, so values outside 0–100 are not
        // rejected.
        [DataMember]
        [Column(Name = "PercEsenzConai")]
        public Decimal PercentualeEsenzioneConai
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "DataLetteraConai")]
        public DateTime DataLetteraConai
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Priorita")]
        public Int16 Priorita
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "CodTipologiaFat")]
        public String TipologiaFatturazione
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "AutorizzaRID")]
        public Boolean AutorizzazioneRID
        {
            get;
            protected set;
        }

        // The property name CodiceClienteDebitoreRID differs from its column, CodClienteDebitore.
        [DataMember]
        [Column(Name = "CodClienteDebitore")]
        public String CodiceClienteDebitoreRID
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "AccorpaServizi")]
        public Boolean AccorpaServizi
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "ConsumatoreFinale")]
        public Boolean ConsumatoreFinale
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "Note")]
        public String Note
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "StatoTrattativa")]
        public Int32 StatoTrattativa
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "ProvNascita")]
        public String ProvinciaDiNascita
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "LuogoNascita")]
        public String LuogoDiNascita
        {
            get;
            protected set;
        }

        #region Campi Fatturazione elettronica
        // CodiceDestinatario, EntePubblico and SoggettoSplitPayment are plain stored values; no
        // logic in this class links them.
        [DataMember]
        [Column(Name = "CodiceDestinatario")]
        public String CodiceDestinatario
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "EntePubblico")]
        public Boolean EntePubblico
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "SoggettoSplitPayment")]
        public Boolean SoggettoSplitPayment
        {
            get;
            protected set;
        }
        #endregion

        #region Campi Fatturazione B2B
        [DataMember]
        [Column(Name = "SoggettoB2B")]
        public Boolean SoggettoB2B
        {
            get;
            protected set;
        }

        [DataMember]
        [Column(Name = "CodUnitaBusiness")]
        public String CodUnitaBusiness
        {
            get;
            protected set;
        }

        // The property name CondizioneGeneraleFornitura differs from its column, CodFornitura.
        [DataMember]
        [Column(Name = "CodFornitura")]
        public String CondizioneGeneraleFornitura
        {
            get;
            protected set;
        }
        #endregion
        #region Ritenuta Attiva

        [DataMember]
        [Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public Boolean SoggettoARitenutaAccontoAttiva
        {
            get;
            protected set;
        }

        // This percentage is publicly settable, while the SoggettoARitenutaAccontoAttiva flag
        // above it has a protected setter, and no code ties the two together.
        [DataMember]
        [Column(Name = "PercentualeRitenutaAccontoAttiva")]
        public decimal PercentualeRitenutaAccontoAttiva
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "AllegatiAutomaticiXML")]
        public Boolean AllegatiAutomaticiXML
        {
            get;
            set;
        }

        #endregion
        #region Anagrafica Destino
     
        [DataMember]
        [Column(Name = "AnagraficaDestino")]
        public Boolean AnagraficaDestino
        {
            get;
            protected set;
        }
        #endregion

        #region Indirizzi Specifici
        // An Int16 id whose property name differs from its column, IdIndUbicazioneProdottiDefault;
        // it matches the Int16 type of AnagraficaIndirizzo.IdIndirizzo.
        [DataMember]
        [Column(Name = "IdIndUbicazioneProdottiDefault")]
        public Int16 IdIndirizzoUbicazioneProdotti
        {
            get;
            protected set;
        }
        #endregion

        [DataMember]
        [Column(Name = "EscludiDaCessioneCredito")]
        public Boolean EscludiDaCessioneCredito
        {
            get;
            set;
        }

        // The property name DepositoContoTerzi differs from its column, CodDepContoTerzi.
        [DataMember]
        [Column(Name = "CodDepContoTerzi")]
        public String DepositoContoTerzi
        {
            get;
            protected set;
        }
    }
}
