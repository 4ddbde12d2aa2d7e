/*
 * Holds the values of one BancheDitta record as a data-contract entity derived from
 * AbstractCardEntity, with each column-mapped value kept in a private backing field behind a
 * property. Each backed setter compares the incoming value with the stored one and, only when they
 * differ, raises a changing notification, stores the value and raises a changed notification,
 * using the property name as the string. A few members are plain auto-properties or carry no
 * Column attribute, among them the attached Cambio and LineaCredito objects, and the
 * auto-properties raise no notifications. OnIsValid adds rule messages only when the Tesoreria
 * module is enabled, and its credit-line check reads the LineaCredito attached through
 * SetLineaCredito or LineaCreditoEDI, so that object has to be in place before validation runs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System.Xml.Serialization;


namespace Pellarex.Tabelle
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization, each under its own
    /// member name since none sets Name, so renaming a property here also renames it on the wire
    /// and breaks exchange with data written under the old name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class BancheDittaEntity : AbstractCardEntity
    {
        #region Constructor

        /// <summary>
        /// Adds nothing to the base constructor, so every backing field starts at its type default:
        /// strings null, numbers zero, flags false, FineValidita at DateTime.MinValue, each enum at
        /// its value 0, and CambioEDI and LineaCreditoEDI null until something assigns them.
        /// </summary>
        public BancheDittaEntity() : base()
        {
        }

        /// <summary>
        /// Appends rule messages to the supplied list instead of throwing, and every check is
        /// independent, so one call can add up to four messages; an entity that breaks no rule
        /// leaves the list as it was. Nothing here clears the list or reads messages already in it.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The whole block depends on the licence check: with Tesoreria disabled none of the
            // four rules is evaluated, so LineaCreditoEDI is never read and a record with blank
            // accounts or a zero presentation type adds no messages at all.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria))
            {

                // IsNullOrWhiteSpace treats null, an empty string and a string of only spaces the
                // same, so ContoEffettiAttivi set to "   " still triggers the message when
                // Accettazione is true; with Accettazione false the account may stay blank.
                if (Accettazione && string.IsNullOrWhiteSpace(ContoEffettiAttivi))
                {
                    messageList.Add(new MessageItem("Conto Effetti Attivi è un valore richiesto"));
                }

                // Only the Portafoglio value of TipoEffetti demands ContoPortafoglioEffetti; any
                // other TipoEffetti value accepts a blank account, and the same whitespace rule as
                // above applies.
                if (TipoEffetti == TipoAccreditoEffetti.Portafoglio && string.IsNullOrWhiteSpace(ContoPortafoglioEffetti))
                {
                    messageList.Add(new MessageItem("Conto Portafoglio è un valore richiesto"));
                }

                // The enum is written with its full namespace because the property TipoRapporto
                // shares its name with its type. Either Anticipo or SalvaFinanziamentoSBF combined
                // with TipoPresentazione equal to Nessuno adds the message; every other pairing
                // passes.
                if ((TipoRapporto == Pellarex.Enum.TipoRapporto.Anticipo || TipoRapporto == Pellarex.Enum.TipoRapporto.SalvaFinanziamentoSBF) && TipoPresentazione == TipoPresentazioneAnticipi.Nessuno)
                {
                    messageList.Add(new MessageItem("Impostare un Tipo Presentazione"));
                }

                // Strictly greater fails, equal passes: MaxCastelletto 50000 against
                // ImportoCastelletto 40000 adds the message, while 40000 against 40000 does not.
                // The comparison reads LineaCreditoEDI.ImportoCastelletto, so a LineaCredito must
                // be attached first whenever Tesoreria is enabled.
                if (MaxCastelletto > LineaCreditoEDI.ImportoCastelletto)
                {
                    messageList.Add(new MessageItem("Attenzione, l'importo massimo castelletto non può superare il valore dell'importo castelletto presente sulla linea di credito"));
                }
            }

        }
        /// <summary>
        /// Does the same as assigning LineaCreditoEDI directly: it replaces the reference, accepts
        /// null, and raises no change notification because the target is an auto-property. It does
        /// not copy IdLineaCredito from the object, so the two can disagree unless the caller keeps
        /// them in step.
        /// </summary>
        public void SetLineaCredito(LineaCredito lineaCredito)
        {
            LineaCreditoEDI = lineaCredito;
        }



        #endregion Constructor

        #region Properties

        /// <summary>
        /// The Column name matches the property name here; where the two differ further down,
        /// change notifications still use the property name, so listeners must subscribe by
        /// property name, not column name.
        /// </summary>
        [DataMember]
        [Column(Name = "Codifica")]
        public TipoCodifica Codifica
        {
            get { return mCodifica; }
            set
            {
                // The guard skips both notifications when the value is unchanged, so assigning the
                // current TipoCodifica again raises nothing. Changing is raised before the field
                // is written, so handlers still read the old value; changed follows the write, so
                // handlers read the new one.
                if (mCodifica != value)
                {
                    RaiseNotifyPropertyChanging("Codifica");
                    mCodifica = value;
                    RaiseNotifyPropertyChanged("Codifica");
                }
            }
        }
        private TipoCodifica mCodifica;

        /// <summary>
        /// Stored as a plain int with no range or existence check in this class; zero, the default,
        /// is accepted like any other value.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaPrincipale")]
        public int IdBancaPrincipale
        {
            get { return mIdBancaPrincipale; }
            set
            {
                if (mIdBancaPrincipale != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaPrincipale");
                    mIdBancaPrincipale = value;
                    RaiseNotifyPropertyChanged("IdBancaPrincipale");
                }
            }
        }
        private int mIdBancaPrincipale;

        /// <summary>
        /// The mapped column is IdLineaDiCredito while notifications say IdLineaCredito. Setting
        /// this id does not load or replace LineaCreditoEDI, which OnIsValid reads instead.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLineaDiCredito")]
        public int IdLineaCredito
        {
            get { return mIdLineaCredito; }
            set
            {
                if (mIdLineaCredito != value)
                {
                    RaiseNotifyPropertyChanging("IdLineaCredito");
                    mIdLineaCredito = value;
                    RaiseNotifyPropertyChanged("IdLineaCredito");
                }
            }
        }
        private int mIdLineaCredito;

        /// <summary>
        /// Feeds the third rule of OnIsValid: moving it to Anticipo or SalvaFinanziamentoSBF makes
        /// TipoPresentazione Nessuno invalid when Tesoreria is enabled.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRapporto")]
        public TipoRapporto TipoRapporto
        {
            get { return mTipoRapporto; }
            set
            {
                if (mTipoRapporto != value)
                {
                    RaiseNotifyPropertyChanging("TipoRapporto");
                    mTipoRapporto = value;
                    RaiseNotifyPropertyChanged("TipoRapporto");
                }
            }
        }
        private TipoRapporto mTipoRapporto;

        /// <summary>
        /// Checked against the attached credit line in OnIsValid; the setter itself accepts any
        /// decimal, negative values included, and enforces no upper bound.
        /// </summary>
        [DataMember]
        [Column(Name = "MaxCastelletto")]
        public decimal MaxCastelletto
        {
            get { return mMaxCastelletto; }
            set
            {
                if (mMaxCastelletto != value)
                {
                    RaiseNotifyPropertyChanging("MaxCastelletto");
                    mMaxCastelletto = value;
                    RaiseNotifyPropertyChanged("MaxCastelletto");
                }
            }
        }
        private decimal mMaxCastelletto;

        /// <summary>
        /// The column is TipoPresentazioneAnticipi while the property and its notifications use
        /// TipoPresentazione; its value Nessuno is what the third rule of OnIsValid rejects for the
        /// two anticipo rapporto types.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPresentazioneAnticipi")]
        public TipoPresentazioneAnticipi TipoPresentazione
        {
            get { return mTipoPresentazione; }
            set
            {
                if (mTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPresentazione");
                    mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }
        private TipoPresentazioneAnticipi mTipoPresentazione;

        /// <summary>
        /// Has no Column attribute, unlike its neighbour TipoPresentazione, and nothing in this
        /// class copies one into the other, so whatever sets TipoPresentazione has to fill this
        /// value separately if it is needed.
        /// </summary>
        [DataMember]
        public TipoPresentazioneAnticipi OldTipoPresentazione
        {
            get { return mOldTipoPresentazione; }
            set
            {
                if (mOldTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("OldTipoPresentazione");
                    mOldTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("OldTipoPresentazione");
                }
            }
        }
        private TipoPresentazioneAnticipi mOldTipoPresentazione;

        /// <summary>
        /// The setter accepts any decimal, so values below 0 or above 100 are stored as given; no
        /// check in this class limits the percentage.
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeAnticipo")]
        public decimal PercentualeAnticipo
        {
            get { return mPercentualeAnticipo; }
            set
            {
                if (mPercentualeAnticipo != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeAnticipo");
                    mPercentualeAnticipo = value;
                    RaiseNotifyPropertyChanged("PercentualeAnticipo");
                }
            }
        }
        private decimal mPercentualeAnticipo;

        /// <summary>
        /// Decimal equality ignores trailing zeros, so with 10.5 stored, assigning 10.50 counts as
        /// unchanged: no notification fires and the field keeps 10.5 with its original scale.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoMinimo")]
        public decimal ImportoMinimo
        {
            get { return mImportoMinimo; }
            set
            {
                if (mImportoMinimo != value)
                {
                    RaiseNotifyPropertyChanging("ImportoMinimo");
                    mImportoMinimo = value;
                    RaiseNotifyPropertyChanged("ImportoMinimo");
                }
            }
        }
        private decimal mImportoMinimo;

        /// <summary>
        /// An enum field, so a numeric cast that names no defined member is still stored and
        /// notified, since the setter compares values only.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoEstinzione")]
        public TipoEstinzioneAnticipi TipoEstinzione
        {
            get { return mTipoEstinzione; }
            set
            {
                if (mTipoEstinzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoEstinzione");
                    mTipoEstinzione = value;
                    RaiseNotifyPropertyChanged("TipoEstinzione");
                }
            }
        }
        private TipoEstinzioneAnticipi mTipoEstinzione;

        /// <summary>
        /// Any int is accepted, including zero and negative day counts; no check here ties it to
        /// TipoEstinzione or to other fields.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniScadenza")]
        public int GiorniScadenza
        {
            get { return mGiorniScadenza; }
            set
            {
                if (mGiorniScadenza != value)
                {
                    RaiseNotifyPropertyChanging("GiorniScadenza");
                    mGiorniScadenza = value;
                    RaiseNotifyPropertyChanged("GiorniScadenza");
                }
            }
        }
        private int mGiorniScadenza;

        [DataMember]
        [Column(Name = "SpeseDistintaAnticipi")]
        public decimal SpeseDistintaAnticipi
        {
            get { return mSpeseDistintaAnticipi; }
            set
            {
                if (mSpeseDistintaAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("SpeseDistintaAnticipi");
                    mSpeseDistintaAnticipi = value;
                    RaiseNotifyPropertyChanged("SpeseDistintaAnticipi");
                }
            }
        }
        private decimal mSpeseDistintaAnticipi;

        [DataMember]
        [Column(Name = "PercentualeCommissione")]
        public decimal PercentualeCommissione
        {
            get { return mPercentualeCommissione; }
            set
            {
                if (mPercentualeCommissione != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCommissione");
                    mPercentualeCommissione = value;
                    RaiseNotifyPropertyChanged("PercentualeCommissione");
                }
            }
        }
        private decimal mPercentualeCommissione;

        /// <summary>
        /// Maps to CodContoCommissioni; ContoSpese further down is the one marked Required and
        /// carries the title text Conto Commissioni, so searches by either name should check both
        /// properties.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoCommissioni")]
        public string ContoCommissioni
        {
            get { return mContoCommissioni; }
            set
            {
                if (mContoCommissioni != value)
                {
                    RaiseNotifyPropertyChanging("ContoCommissioni");
                    mContoCommissioni = value;
                    RaiseNotifyPropertyChanged("ContoCommissioni");
                }
            }
        }
        private string mContoCommissioni;

        /// <summary>
        /// A bool with the usual guard, so toggling to the same value twice raises notifications
        /// only for the first actual change.
        /// </summary>
        [DataMember]
        [Column(Name = "RicalcolaScadenzaFatture")]
        public bool RicalcolaScadenzaFatture
        {
            get { return mRicalcolaScadenzaFatture; }
            set
            {
                if (mRicalcolaScadenzaFatture != value)
                {
                    RaiseNotifyPropertyChanging("RicalcolaScadenzaFatture");
                    mRicalcolaScadenzaFatture = value;
                    RaiseNotifyPropertyChanged("RicalcolaScadenzaFatture");
                }
            }
        }
        private bool mRicalcolaScadenzaFatture;
        /// <summary>
        /// String inequality in C# is ordinal and case-sensitive, so replacing "ab" with "AB"
        /// counts as a change and raises both notifications, while null and an empty string also
        /// differ from each other.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamentoAnticipi")]
        public string CodPagamentoAnticipi
        {
            get { return mCodPagamentoAnticipi; }
            set
            {
                if (mCodPagamentoAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("CodPagamentoAnticipi");
                    mCodPagamentoAnticipi = value;
                    RaiseNotifyPropertyChanged("CodPagamentoAnticipi");
                }
            }
        }

        private string mCodPagamentoAnticipi;

        /// <summary>
        /// OnIsValid does not read this flag, so setting it to true leaves ContoTransitorio
        /// optional as far as this class goes.
        /// </summary>
        [DataMember]
        [Column(Name = "UsaContoTransitorio")]
        public bool UsaContoTransitorio
        {
            get { return mUsaContoTransitorio; }
            set
            {
                if (mUsaContoTransitorio != value)
                {
                    RaiseNotifyPropertyChanging("UsaContoTransitorio");
                    mUsaContoTransitorio = value;
                    RaiseNotifyPropertyChanged("UsaContoTransitorio");
                }
            }
        }
        private bool mUsaContoTransitorio;

        /// <summary>
        /// Maps to CodContoTransitorio; null, empty and whitespace are all stored unchanged, the
        /// setter trimming nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoTransitorio")]
        public string ContoTransitorio
        {
            get { return mContoTransitorio; }
            set
            {
                if (mContoTransitorio != value)
                {
                    RaiseNotifyPropertyChanging("ContoTransitorio");
                    mContoTransitorio = value;
                    RaiseNotifyPropertyChanged("ContoTransitorio");
                }
            }
        }

        private string mContoTransitorio;
        /// <summary>
        /// Held as a short, so only values from -32768 to 32767 fit; callers with an int must cast,
        /// and an unchecked cast of a larger number wraps instead of failing.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamentoAnticipi")]
        public short IdTipologiaPagamentoAnticipi
        {
            get { return mIdTipologiaPagamentoAnticipi; }
            set
            {
                if (mIdTipologiaPagamentoAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamentoAnticipi");
                    mIdTipologiaPagamentoAnticipi = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamentoAnticipi");
                }
            }
        }
        private short mIdTipologiaPagamentoAnticipi;

        /// <summary>
        /// The setter itself stores strings of any length and neither trims nor cuts them; the
        /// length of 8 lives only in the attribute for whatever reads it.
        /// </summary>
        [DataMember]
        [StringLen(8)]
        [Column(Name = "NomeBancaDF")]
        public string NomeBancaDF
        {
            get { return mNomeBancaDF; }
            set
            {
                if (mNomeBancaDF != value)
                {
                    RaiseNotifyPropertyChanging("NomeBancaDF");
                    mNomeBancaDF = value;
                    RaiseNotifyPropertyChanged("NomeBancaDF");
                }
            }
        }
        private string mNomeBancaDF;

        /// <summary>
        /// Like NomeBancaDF, the stated length of 4 is only an attribute; a longer string reaches
        /// the field unchanged.
        /// </summary>
        [DataMember]
        [StringLen(4)]
        [Column(Name = "RbnDF")]
        public string RbnDF
        {
            get { return mRbnDF; }
            set
            {
                if (mRbnDF != value)
                {
                    RaiseNotifyPropertyChanging("RbnDF");
                    mRbnDF = value;
                    RaiseNotifyPropertyChanged("RbnDF");
                }
            }
        }
        private string mRbnDF;

        [DataMember]
        [StringLen(4)]
        [Column(Name = "RbnEffettiDF")]
        public string RbnEffettiDF
        {
            get { return mRbnEffettiDF; }
            set
            {
                if (mRbnEffettiDF != value)
                {
                    RaiseNotifyPropertyChanging("RbnEffettiDF");
                    mRbnEffettiDF = value;
                    RaiseNotifyPropertyChanged("RbnEffettiDF");
                }
            }
        }
        private string mRbnEffettiDF;

        /// <summary>
        /// Nothing in this class keeps this flag unique across records, so two entities can both
        /// hold true unless code elsewhere prevents it.
        /// </summary>
        [DataMember]
        [Column(Name = "BancaDittaDefaultDF")]
        public bool BancaDittaDefaultDF
        {
            get { return mBancaDittaDefaultDF; }
            set
            {
                if (mBancaDittaDefaultDF != value)
                {
                    RaiseNotifyPropertyChanging("BancaDittaDefaultDF");
                    mBancaDittaDefaultDF = value;
                    RaiseNotifyPropertyChanged("BancaDittaDefaultDF");
                }
            }
        }
        private bool mBancaDittaDefaultDF;

        /// <summary>
        /// Stored as a string, so leading zeros survive; converting the field to a number would
        /// lose them and change equality.
        /// </summary>
        [DataMember]
        [Column(Name = "Abi")]
        public string Abi
        {
            get { return mAbi; }
            set
            {
                if (mAbi != value)
                {
                    RaiseNotifyPropertyChanging("Abi");
                    mAbi = value;
                    RaiseNotifyPropertyChanged("Abi");
                }
            }
        }
        private string mAbi;

        /// <summary>
        /// Read by the first rule of OnIsValid: true makes ContoEffettiAttivi required when
        /// Tesoreria is enabled; false leaves it optional.
        /// </summary>
        [DataMember]
        [Column(Name = "Accettazione")]
        public bool Accettazione
        {
            get { return mAccettazione; }
            set
            {
                if (mAccettazione != value)
                {
                    RaiseNotifyPropertyChanging("Accettazione");
                    mAccettazione = value;
                    RaiseNotifyPropertyChanged("Accettazione");
                }
            }
        }
        private bool mAccettazione;

        [DataMember]
        [Column(Name = "Agenzia")]
        public string Agenzia
        {
            get { return mAgenzia; }
            set
            {
                if (mAgenzia != value)
                {
                    RaiseNotifyPropertyChanging("Agenzia");
                    mAgenzia = value;
                    RaiseNotifyPropertyChanged("Agenzia");
                }
            }
        }
        private string mAgenzia;

        [DataMember]
        [Column(Name = "Cab")]
        public string Cab
        {
            get { return mCab; }
            set
            {
                if (mCab != value)
                {
                    RaiseNotifyPropertyChanging("Cab");
                    mCab = value;
                    RaiseNotifyPropertyChanged("Cab");
                }
            }
        }
        private string mCab;

        [DataMember]
        [Column(Name = "Cap")]
        public string Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging("Cap");
                    mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }
        private string mCap;

        /// <summary>
        /// A decimal value of this record, distinct from MaxCastelletto, which OnIsValid checks,
        /// and from the castelletto amount on LineaCreditoEDI; OnIsValid does not read this field.
        /// </summary>
        [DataMember]
        [Column(Name = "CastellettoEffetti")]
        public decimal CastellettoEffetti
        {
            get { return mCastellettoEffetti; }
            set
            {
                if (mCastellettoEffetti != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoEffetti");
                    mCastellettoEffetti = value;
                    RaiseNotifyPropertyChanged("CastellettoEffetti");
                }
            }
        }
        private decimal mCastellettoEffetti;

        /// <summary>
        /// The column is CheckDigitIBAN while the property and its notifications use CheckDigit; no
        /// code here validates it against the other bank codes or Iban.
        /// </summary>
        [DataMember]
        [Column(Name = "CheckDigitIBAN")]
        public string CheckDigit
        {
            get { return mCheckDigit; }
            set
            {
                if (mCheckDigit != value)
                {
                    RaiseNotifyPropertyChanging("CheckDigit");
                    mCheckDigit = value;
                    RaiseNotifyPropertyChanged("CheckDigit");
                }
            }
        }
        private string mCheckDigit;

        [DataMember]
        [Column(Name = "CircuitoBancario")]
        public string CircuitoBancario
        {
            get { return mCircuitoBancario; }
            set
            {
                if (mCircuitoBancario != value)
                {
                    RaiseNotifyPropertyChanging("CircuitoBancario");
                    mCircuitoBancario = value;
                    RaiseNotifyPropertyChanged("CircuitoBancario");
                }
            }
        }
        private string mCircuitoBancario;

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }
        private string mCitta;

        /// <summary>
        /// Required only marks the property with a title; the setter itself still accepts null or
        /// blank, so a missing account shows up only where that attribute is checked.
        /// </summary>
        [DataMember]
        [Required(Title = "Conto Contabile")]
        [Column(Name = "CodConto")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }
        private string mContoContabile;

        /// <summary>
        /// Checked by the first rule of OnIsValid only when Accettazione is true and Tesoreria is
        /// enabled; otherwise any value, null included, passes here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoEffettiAttivi")]
        public string ContoEffettiAttivi
        {
            get { return mContoEffettiAttivi; }
            set
            {
                if (mContoEffettiAttivi != value)
                {
                    RaiseNotifyPropertyChanging("ContoEffettiAttivi");
                    mContoEffettiAttivi = value;
                    RaiseNotifyPropertyChanged("ContoEffettiAttivi");
                }
            }
        }
        private string mContoEffettiAttivi;

        /// <summary>
        /// Mapped to CodContoPortafoglio; required by OnIsValid only when TipoEffetti is
        /// Portafoglio and Tesoreria is enabled.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoPortafoglio")]
        public string ContoPortafoglioEffetti
        {
            get { return mContoPortafoglioEffetti; }
            set
            {
                if (mContoPortafoglioEffetti != value)
                {
                    RaiseNotifyPropertyChanging("ContoPortafoglioEffetti");
                    mContoPortafoglioEffetti = value;
                    RaiseNotifyPropertyChanged("ContoPortafoglioEffetti");
                }
            }
        }
        private string mContoPortafoglioEffetti;

        /// <summary>
        /// The column is CodContoSpese, while the Required title reads Conto Commissioni; messages
        /// built from that title name this property, not ContoCommissioni.
        /// </summary>
        [DataMember]
        [Required(Title = "Conto Commissioni")]
        [Column(Name = "CodContoSpese")]
        public string ContoSpese
        {
            get { return mContoSpese; }
            set
            {
                if (mContoSpese != value)
                {
                    RaiseNotifyPropertyChanging("ContoSpese");
                    mContoSpese = value;
                    RaiseNotifyPropertyChanged("ContoSpese");
                }
            }
        }
        private string mContoSpese;

        /// <summary>
        /// Marked Required with the title Codice Divisa; the setter stores any string, so the code
        /// is not checked against a list of currencies here.
        /// </summary>
        [DataMember]
        [Required(Title = "Codice Divisa")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        private string mDivisa;

        /// <summary>
        /// Kept as a string and compared ordinally, so a lowercase and an uppercase letter count as
        /// different values and raise a change.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceCIN")]
        public string CIN
        {
            get { return mCIN; }
            set
            {
                if (mCIN != value)
                {
                    RaiseNotifyPropertyChanging("CIN");
                    mCIN = value;
                    RaiseNotifyPropertyChanged("CIN");
                }
            }
        }
        private string mCIN;

        [DataMember]
        [Column(Name = "CodicePaeseIBAN")]
        public string Paese
        {
            get { return mPaese; }
            set
            {
                if (mPaese != value)
                {
                    RaiseNotifyPropertyChanging("Paese");
                    mPaese = value;
                    RaiseNotifyPropertyChanged("Paese");
                }
            }
        }
        private string mPaese;

        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione
        {
            get { return mNazione; }
            set
            {
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }
        private string mNazione;

        [DataMember]
        [Column(Name = "CodSIA")]
        public string SIA
        {
            get { return mSIA; }
            set
            {
                if (mSIA != value)
                {
                    RaiseNotifyPropertyChanging("SIA");
                    mSIA = value;
                    RaiseNotifyPropertyChanged("SIA");
                }
            }
        }
        private string mSIA;

        [DataMember]
        [Column(Name = "Contatto")]
        public string Contatto
        {
            get { return mContatto; }
            set
            {
                if (mContatto != value)
                {
                    RaiseNotifyPropertyChanging("Contatto");
                    mContatto = value;
                    RaiseNotifyPropertyChanged("Contatto");
                }
            }
        }
        private string mContatto;

        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        private string mDescrizione;

        [DataMember]
        [Column(Name = "DistintaAccorpataDefault")]
        public bool DistintaAccorpataDefault
        {
            get { return mDistintaAccorpataDefault; }
            set
            {
                if (mDistintaAccorpataDefault != value)
                {
                    RaiseNotifyPropertyChanging("DistintaAccorpataDefault");
                    mDistintaAccorpataDefault = value;
                    RaiseNotifyPropertyChanged("DistintaAccorpataDefault");
                }
            }
        }
        private bool mDistintaAccorpataDefault;

        /// <summary>
        /// A decimal with no link to MaxCastelletto or LineaCreditoEDI in this class; OnIsValid
        /// does not read it.
        /// </summary>
        [DataMember]
        [Column(Name = "Fido")]
        public decimal Fido
        {
            get { return mFido; }
            set
            {
                if (mFido != value)
                {
                    RaiseNotifyPropertyChanging("Fido");
                    mFido = value;
                    RaiseNotifyPropertyChanged("Fido");
                }
            }
        }
        private decimal mFido;

        /// <summary>
        /// DateTime equality compares ticks only, so assigning the same instant with a different
        /// Kind counts as unchanged and keeps the old Kind. The default is DateTime.MinValue until
        /// something sets it.
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        private DateTime mFineValidita;

        [DataMember]
        [Column(Name = "IdBanca")]
        public int IdBanca
        {
            get { return mIdBanca; }
            set
            {
                if (mIdBanca != value)
                {
                    RaiseNotifyPropertyChanging("IdBanca");
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged("IdBanca");
                }
            }
        }
        private int mIdBanca;

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }
        private string mIndirizzo;

        /// <summary>
        /// Any int is stored, zero and negatives included, with nothing here checking a range.
        /// </summary>
        [DataMember]
        [Column(Name = "NroGiorniRitornoInsoluto")]
        public int NumeroGiorniRitornoInsoluto
        {
            get { return mNumeroGiorniRitornoInsoluto; }
            set
            {
                if (mNumeroGiorniRitornoInsoluto != value)
                {
                    RaiseNotifyPropertyChanging("NumeroGiorniRitornoInsoluto");
                    mNumeroGiorniRitornoInsoluto = value;
                    RaiseNotifyPropertyChanged("NumeroGiorniRitornoInsoluto");
                }
            }
        }
        private int mNumeroGiorniRitornoInsoluto;

        [DataMember]
        [Column(Name = "NumeroCc")]
        public string NumeroContoCorrente
        {
            get { return mNumeroContoCorrente; }
            set
            {
                if (mNumeroContoCorrente != value)
                {
                    RaiseNotifyPropertyChanging("NumeroContoCorrente");
                    mNumeroContoCorrente = value;
                    RaiseNotifyPropertyChanged("NumeroContoCorrente");
                }
            }
        }
        private string mNumeroContoCorrente;

        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }
        private string mProvincia;

        /// <summary>
        /// Decimals here carry no rounding: 1.005 is stored as given, and only a different numeric
        /// value, not a different scale, raises notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "SpeseBonifico")]
        public decimal SpeseBonifico
        {
            get { return mSpeseBonifico; }
            set
            {
                if (mSpeseBonifico != value)
                {
                    RaiseNotifyPropertyChanging("SpeseBonifico");
                    mSpeseBonifico = value;
                    RaiseNotifyPropertyChanged("SpeseBonifico");
                }
            }
        }
        private decimal mSpeseBonifico;

        [DataMember]
        [Column(Name = "SpeseInsoluto")]
        public decimal SpeseInsoluto
        {
            get { return mSpeseInsoluto; }
            set
            {
                if (mSpeseInsoluto != value)
                {
                    RaiseNotifyPropertyChanging("SpeseInsoluto");
                    mSpeseInsoluto = value;
                    RaiseNotifyPropertyChanged("SpeseInsoluto");
                }
            }
        }
        private decimal mSpeseInsoluto;

        [DataMember]
        [Column(Name = "SpesePresentazione")]
        public decimal SpesePresentazione
        {
            get { return mSpesePresentazione; }
            set
            {
                if (mSpesePresentazione != value)
                {
                    RaiseNotifyPropertyChanging("SpesePresentazione");
                    mSpesePresentazione = value;
                    RaiseNotifyPropertyChanged("SpesePresentazione");
                }
            }
        }
        private decimal mSpesePresentazione;

        [DataMember]
        [Column(Name = "SpeseFisse")]
        public decimal SpeseFisse
        {
            get { return mSpeseFisse; }
            set
            {
                if (mSpeseFisse != value)
                {
                    RaiseNotifyPropertyChanging("SpeseFisse");
                    mSpeseFisse = value;
                    RaiseNotifyPropertyChanged("SpeseFisse");
                }
            }
        }
        private decimal mSpeseFisse;

        /// <summary>
        /// A bool flag stored independently of SpeseFisse and SpesePresentazione; nothing in this
        /// class derives one from the others.
        /// </summary>
        [DataMember]
        [Column(Name = "SpesePresentazioneFisse")]
        public bool SpesePresentazioneFisse
        {
            get { return mSpesePresentazioneFisse; }
            set
            {
                if (mSpesePresentazioneFisse != value)
                {
                    RaiseNotifyPropertyChanging("SpesePresentazioneFisse");
                    mSpesePresentazioneFisse = value;
                    RaiseNotifyPropertyChanged("SpesePresentazioneFisse");
                }
            }
        }
        private bool mSpesePresentazioneFisse;

        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return mTelefono; }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging("Telefono");
                    mTelefono = value;
                    RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }
        private string mTelefono;

        /// <summary>
        /// Read by the second rule of OnIsValid, where the Portafoglio value makes
        /// ContoPortafoglioEffetti required.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoEffetti")]
        public TipoAccreditoEffetti TipoEffetti
        {
            get { return mTipoEffetti; }
            set
            {
                if (mTipoEffetti != value)
                {
                    RaiseNotifyPropertyChanging("TipoEffetti");
                    mTipoEffetti = value;
                    RaiseNotifyPropertyChanged("TipoEffetti");
                }
            }
        }
        private TipoAccreditoEffetti mTipoEffetti;

        [DataMember]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return mVecchioCodice; }
            set
            {
                if (mVecchioCodice != value)
                {
                    RaiseNotifyPropertyChanging("VecchioCodice");
                    mVecchioCodice = value;
                    RaiseNotifyPropertyChanged("VecchioCodice");
                }
            }
        }
        private string mVecchioCodice;

        [DataMember]
        [Column(Name = "CodiceSwift")]
        public string CodiceSwift
        {
            get { return mCodiceSwift; }
            set
            {
                if (mCodiceSwift != value)
                {
                    RaiseNotifyPropertyChanging("CodiceSwift");
                    mCodiceSwift = value;
                    RaiseNotifyPropertyChanged("CodiceSwift");
                }
            }
        }
        private string mCodiceSwift;

        [DataMember]
        [Column(Name = "CodCUC")]
        public string CodiceCUC
        {
            get { return mCodiceCUC; }
            set
            {
                if (mCodiceCUC != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCUC");
                    mCodiceCUC = value;
                    RaiseNotifyPropertyChanged("CodiceCUC");
                }
            }
        }
        private string mCodiceCUC;

        [DataMember]
        [Column(Name = "IdentifCreditore")]
        public string IdentificativoCreditore
        {
            get { return mIdentificativoCreditore; }
            set
            {
                if (mIdentificativoCreditore != value)
                {
                    RaiseNotifyPropertyChanging("IdentificativoCreditore");
                    mIdentificativoCreditore = value;
                    RaiseNotifyPropertyChanged("IdentificativoCreditore");
                }
            }
        }
        private string mIdentificativoCreditore;

        /// <summary>
        /// Stored like the other flags; OnIsValid does not read it.
        /// </summary>
        [DataMember]
        [Column(Name = "NonConsiderareInCashFlow")]
        public bool NonConsiderareInCashFlow
        {
            get { return mNonConsiderareInCashFlow; }
            set
            {
                if (mNonConsiderareInCashFlow != value)
                {
                    RaiseNotifyPropertyChanging("NonConsiderareInCashFlow");
                    mNonConsiderareInCashFlow = value;
                    RaiseNotifyPropertyChanged("NonConsiderareInCashFlow");
                }
            }
        }
        private bool mNonConsiderareInCashFlow;

        /// <summary>
        /// A plain decimal with the usual guard; no sign or range check applies to it here.
        /// </summary>
        [DataMember]
        [Column(Name = "CommissioniMandato")]
        public decimal CommissioniMandato
        {
            get { return mCommissioniMandato; }
            set
            {
                if (mCommissioniMandato != value)
                {
                    RaiseNotifyPropertyChanging("CommissioniMandato");
                    mCommissioniMandato = value;
                    RaiseNotifyPropertyChanged("CommissioniMandato");
                }
            }
        }
        private decimal mCommissioniMandato;

        /// <summary>
        /// Has no Column attribute, and nothing in this class builds it from Paese, CheckDigit,
        /// CIN, Abi, Cab and NumeroContoCorrente or checks it against them, so each must be kept
        /// consistent by the caller.
        /// </summary>
        [DataMember]
        public string Iban
        {
            get { return mIban; }
            set
            {
                if (mIban != value)
                {
                    RaiseNotifyPropertyChanging("Iban");
                    mIban = value;
                    RaiseNotifyPropertyChanged("Iban");
                }
            }
        }
        private string mIban;

        /// <summary>
        /// An auto-property, so assigning it raises no changing or changed notification, unlike the
        /// backed properties above; it carries no Column attribute either.
        /// </summary>
        [DataMember]
        public bool ModificaTipologiaRapporto { get; set; }

        /// <summary>
        /// Same guard and notification pattern as IdTipologiaPagamentoAnticipi, held in its own
        /// field, so changing one never touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamentoPortafoglio")]
        public short IdTipologiaPagamentoPortafoglio
        {
            get { return mIdTipologiaPagamentoPortafoglio; }
            set
            {
                if (mIdTipologiaPagamentoPortafoglio != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamentoPortafoglio");
                    mIdTipologiaPagamentoPortafoglio = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamentoPortafoglio");
                }
            }
        }
        private short mIdTipologiaPagamentoPortafoglio;

        /// <summary>
        /// Auto-property without notifications or Column attribute; nothing here ties it to
        /// ContoPortafoglioEffetti.
        /// </summary>
        [DataMember]
        public bool ContoPortafoglioAScadenze { get; set; }

        /// <summary>
        /// An attached object reference with no Column attribute and no notification; it stays null
        /// until something assigns it.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; set; }

        /// <summary>
        /// Read by OnIsValid for ImportoCastelletto, so it must be set, directly or through
        /// SetLineaCredito, before validating with Tesoreria enabled; replacing it raises no
        /// notification.
        /// </summary>
        [DataMember]
        public LineaCredito LineaCreditoEDI { get; set; }

        /// <summary>
        /// Auto-property without Column attribute or notifications; nothing in this class reads it,
        /// FineValidita included.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        #endregion Properties
    }
}
