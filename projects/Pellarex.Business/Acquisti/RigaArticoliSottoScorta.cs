/*
 * Holds one row of an under-stock article list as a serializable entity derived from
 * AbstractTempTableItem. Almost every public property has a DataMember and a Column attribute and
 * is backed by one private field. Each setter has the same shape: it compares the new value with
 * the stored one, and only when they differ it calls RaiseNotifyPropertyChanging, writes the
 * field, then calls RaiseNotifyPropertyChanged with the property's own name. Plain and Base
 * quantities are stored independently, and no conversion happens here. Three read-only flags at
 * the end are derived on every read from the lot, serial and location fields.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// DataContract puts only the members marked DataMember into the serialized form. The contract
    /// Namespace must match on the sending and the receiving side, or members will not bind. The
    /// three derived flags carry no DataMember, so they are not sent; only their stored inputs
    /// travel, and the receiving side derives the flags again.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaArticoliSottoScorta : AbstractTempTableItem
    {
        #region Membri Privati
        /// <summary>
        /// There is one backing field per mapped property. In this class they are read and written
        /// only through the properties below, so every outside write passes the change check. All
        /// fields start at type defaults: 0 for numbers, null for strings, false for flags,
        /// DateTime.MinValue for the date, and the zero value for the two enums.
        /// </summary>
        private int mIdRiga;
        private int mNumeroRiga;
        private String mRagioneSocialeFornitore;
        private int mIdAnagraficaFornitore;
        private DateTime mDataPresuntaConsegnaRichiesta;
        private String mArticolo;
        private String mDescrizione;
        private String mUnitaMisura;
        private String mUnitaMisuraBase;
        /// <summary>
        /// FattoreConversione and its Variabile flag are only stored. No property here multiplies
        /// or divides by them, so each Base quantity below holds whatever the loader or caller
        /// assigned. It is not derived from its plain twin.
        /// </summary>
        private Decimal mFattoreConversione;
        private Boolean mFattoreConversioneVariabile;
        /// <summary>
        /// The quantity fields come in plain and Base pairs: Disponibile/DisponibileBase,
        /// Giacenza/GiacenzaBase, ScortaMinima, ScortaMassima, LottoRiordino and
        /// QuantitaDaOrdinare. A write to one member of a pair never touches the other. A caller
        /// that changes one value must set its twin itself to keep the two consistent.
        /// </summary>
        private Decimal mDisponibile;
        private Decimal mDisponibileBase;
        private Decimal mGiacenza;
        private Decimal mGiacenzaBase;
        private Decimal mScortaMinima;
        private Decimal mScortaMinimaBase;
        private Decimal mScortaMassima;
        private Decimal mScortaMassimaBase;
        private Decimal mLottoRiordino;
        private Decimal mLottoRiordinoBase;
        private Decimal mQuantitaDaOrdinare;
        private Decimal mQuantitaDaOrdinareBase;
        private Pellarex.Enum.TipoApprovvigionamentoSottoscorta mCriterioApprovigionamento;
        private String mCausale;
        private Boolean mCausale_MovimentoDaDepositoADeposito;
        private Pellarex.Enum.Segno mCausale_FlagQtaDisponibile;
        private String mDeposito;
        private Boolean mDeposito_GestisceUbicazioni;
        private Int16 mDeposito_NumeroCoordinate;
        private Boolean mDeposito_UbicazioniFacoltative;
        private Boolean mGestitoLotti;
        private Boolean mLottiAutomatici;
        private Boolean mGeneraCodiceLottoPreSalvataggio;
        private String mClasseNumerazioneLotti;
        private Boolean mGestitoMatricole;
        private Boolean mMatricoleAutomatiche;
        private Boolean mGeneraCodiceMatricolaPreSalvataggio;
        private String mClasseNumerazioneMatricole;
        private Boolean mLottiCaricoAutomatico;
        private Boolean mMatricoleCaricoAutomatico;
        private Boolean mLottiScaricoAutomatico;
        private Boolean mMatricoleScaricoAutomatico;
        private Boolean mGestitoVarianti;
        private Int16 mNumeroVarianti;
        private String mCategoriaVariante1;
        /// <summary>
        /// This field backs the dCategoriaVariante2 property. The d prefix carries into the
        /// property name and into its notification string, unlike the other four category fields.
        /// </summary>
        private String mdCategoriaVariante2;
        private String mCategoriaVariante3;
        private String mCategoriaVariante4;
        private String mCategoriaVariante5;
        private String mCodIva;
        #endregion
        #region Proprietà
        /// <summary>
        /// This setter pattern is shared by every mapped property. The inequality test turns a
        /// repeated assignment of the same value into a no-op, so no Changing/Changed pair fires
        /// and listeners see only real edits. Changing is raised before the field write and Changed
        /// after it. A Changing handler that reads IdRiga therefore still sees the old value, and a
        /// Changed handler sees the new one.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                // With ints, assigning 5 over a stored 5 returns without notifying. Assigning 5
                // over a stored 6 raises Changing("IdRiga"), stores 5, then raises
                // Changed("IdRiga").
                if (this.mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        /// <summary>
        /// NumeroRiga is independent of IdRiga. Nothing in this class assigns either one or keeps
        /// them in step, so renumbering rows means setting NumeroRiga on each row explicitly.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public Int32 NumeroRiga
        {
            get { return this.mNumeroRiga; }
            set
            {
                if (this.mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        /// <summary>
        /// String setters use the string != operator, which is an ordinal, case-sensitive
        /// comparison. Assigning "abc" over "ABC" counts as a change. Assigning "" over null also
        /// counts as a change, so an empty string and null are not interchangeable for these
        /// properties.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSocialeFornitore")]
        public String RagioneSocialeFornitore
        {
            get { return this.mRagioneSocialeFornitore; }
            set
            {
                if (this.mRagioneSocialeFornitore != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    this.mRagioneSocialeFornitore = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }
        /// <summary>
        /// IdAnagraficaFornitore and RagioneSocialeFornitore are separate properties. Changing the
        /// id does not refresh the name, so a caller that switches supplier must set both.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagraficaFornitore")]
        public Int32 IdAnagraficaFornitore
        {
            get { return this.mIdAnagraficaFornitore; }
            set
            {
                if (this.mIdAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    this.mIdAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }
        /// <summary>
        /// DateTime != compares ticks only and ignores Kind. Assigning the same instant with a
        /// different Kind is treated as no change, and the stored Kind stays as it was. The field
        /// starts at DateTime.MinValue, so assigning default(DateTime) to a new row raises nothing.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DataPresuntaConsegnaRichiesta")]
        public DateTime DataPresuntaConsegnaRichiesta
        {
            get { return this.mDataPresuntaConsegnaRichiesta; }
            set
            {
                if (this.mDataPresuntaConsegnaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiesta");
                    this.mDataPresuntaConsegnaRichiesta = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiesta");
                }
            }
        }
        /// <summary>
        /// Notifications use the property name, not the Column name. A listener watching this value
        /// sees "Articolo", never "CodArt". The same split holds for UnitaMisura/CodUnMis,
        /// Disponibile/QtaDisponibile, QuantitaDaOrdinare/QtaDaOrdinare, Causale/Causale1 and
        /// Deposito/CodDep below.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodArt")]
        public String Articolo
        {
            get { return this.mArticolo; }
            set
            {
                if (this.mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMis")]
        public String UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        /// <summary>
        /// UnitaMisuraBase is not compared with UnitaMisura anywhere here. If the two codes are
        /// equal, nothing sets FattoreConversione to 1 or copies plain quantities into the Base
        /// ones.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMisBase")]
        public String UnitaMisuraBase
        {
            get { return this.mUnitaMisuraBase; }
            set
            {
                if (this.mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }
        /// <summary>
        /// Decimal != compares numeric value, not scale. Writing 2.50m over a stored 2.5m counts as
        /// equal, so no notification fires and the field keeps 2.5m with its original scale. The
        /// same holds for every Decimal property below.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "FattoreConversione")]
        public Decimal FattoreConversione
        {
            get { return this.mFattoreConversione; }
            set
            {
                if (this.mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    this.mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "FattoreConversioneVariabile")]
        public Boolean FattoreConversioneVariabile
        {
            get { return this.mFattoreConversioneVariabile; }
            set
            {
                if (this.mFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    this.mFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }
        /// <summary>
        /// Setting Disponibile to 12 raises notifications only for "Disponibile". DisponibileBase
        /// keeps its previous value until it is assigned on its own.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDisponibile")]
        public Decimal Disponibile
        {
            get { return this.mDisponibile; }
            set
            {
                if (this.mDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("Disponibile");
                    this.mDisponibile = value;
                    RaiseNotifyPropertyChanged("Disponibile");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDisponibileBase")]
        public Decimal DisponibileBase
        {
            get { return this.mDisponibileBase; }
            set
            {
                if (this.mDisponibileBase != value)
                {
                    RaiseNotifyPropertyChanging("DisponibileBase");
                    this.mDisponibileBase = value;
                    RaiseNotifyPropertyChanged("DisponibileBase");
                }
            }
        }
        /// <summary>
        /// Giacenza and GiacenzaBase follow the same rule: two stored values, with no link or
        /// conversion between them in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaGiacenza")]
        public Decimal Giacenza
        {
            get { return this.mGiacenza; }
            set
            {
                if (this.mGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("Giacenza");
                    this.mGiacenza = value;
                    RaiseNotifyPropertyChanged("Giacenza");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaGiacenzaBase")]
        public Decimal GiacenzaBase
        {
            get { return this.mGiacenzaBase; }
            set
            {
                if (this.mGiacenzaBase != value)
                {
                    RaiseNotifyPropertyChanging("GiacenzaBase");
                    this.mGiacenzaBase = value;
                    RaiseNotifyPropertyChanged("GiacenzaBase");
                }
            }
        }
        /// <summary>
        /// Nothing here checks that ScortaMinima is at most ScortaMassima. A minimum of 50 with a
        /// maximum of 20 is stored as given, and neither setter looks at the other.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMinima")]
        public Decimal ScortaMinima
        {
            get { return this.mScortaMinima; }
            set
            {
                if (this.mScortaMinima != value)
                {
                    RaiseNotifyPropertyChanging("ScortaMinima");
                    this.mScortaMinima = value;
                    RaiseNotifyPropertyChanged("ScortaMinima");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMinimaBase")]
        public Decimal ScortaMinimaBase
        {
            get { return this.mScortaMinimaBase; }
            set
            {
                if (this.mScortaMinimaBase != value)
                {
                    RaiseNotifyPropertyChanging("ScortaMinimaBase");
                    this.mScortaMinimaBase = value;
                    RaiseNotifyPropertyChanged("ScortaMinimaBase");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMassima")]
        public Decimal ScortaMassima
        {
            get { return this.mScortaMassima; }
            set
            {
                if (this.mScortaMassima != value)
                {
                    RaiseNotifyPropertyChanging("ScortaMassima");
                    this.mScortaMassima = value;
                    RaiseNotifyPropertyChanged("ScortaMassima");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMassimaBase")]
        public Decimal ScortaMassimaBase
        {
            get { return this.mScortaMassimaBase; }
            set
            {
                if (this.mScortaMassimaBase != value)
                {
                    RaiseNotifyPropertyChanging("ScortaMassimaBase");
                    this.mScortaMassimaBase = value;
                    RaiseNotifyPropertyChanged("ScortaMassimaBase");
                }
            }
        }
        /// <summary>
        /// LottoRiordino and LottoRiordinoBase are only stored. No property here rounds
        /// QuantitaDaOrdinare to a multiple of them.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "LottoRiordino")]
        public Decimal LottoRiordino
        {
            get { return this.mLottoRiordino; }
            set
            {
                if (this.mLottoRiordino != value)
                {
                    RaiseNotifyPropertyChanging("LottoRiordino");
                    this.mLottoRiordino = value;
                    RaiseNotifyPropertyChanged("LottoRiordino");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "LottoRiordinoBase")]
        public Decimal LottoRiordinoBase
        {
            get { return this.mLottoRiordinoBase; }
            set
            {
                if (this.mLottoRiordinoBase != value)
                {
                    RaiseNotifyPropertyChanging("LottoRiordinoBase");
                    this.mLottoRiordinoBase = value;
                    RaiseNotifyPropertyChanged("LottoRiordinoBase");
                }
            }
        }
        /// <summary>
        /// The only setter logic is the change check. Nothing here clamps the value, rounds it, or
        /// compares it with the stock thresholds, so a zero or negative quantity is stored as
        /// given.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDaOrdinare")]
        public Decimal QuantitaDaOrdinare
        {
            get { return this.mQuantitaDaOrdinare; }
            set
            {
                if (this.mQuantitaDaOrdinare != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaOrdinare");
                    this.mQuantitaDaOrdinare = value;
                    RaiseNotifyPropertyChanged("QuantitaDaOrdinare");
                }
            }
        }
        /// <summary>
        /// QuantitaDaOrdinareBase is the Base twin of QuantitaDaOrdinare. Changing one leaves the
        /// other untouched.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDaOrdinareBase")]
        public Decimal QuantitaDaOrdinareBase
        {
            get { return this.mQuantitaDaOrdinareBase; }
            set
            {
                if (this.mQuantitaDaOrdinareBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaOrdinareBase");
                    this.mQuantitaDaOrdinareBase = value;
                    RaiseNotifyPropertyChanged("QuantitaDaOrdinareBase");
                }
            }
        }
        /// <summary>
        /// Enum != compares the underlying numeric values. A value cast from an undefined number is
        /// therefore accepted and stored, because this setter does no range check.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CriterioApprovigionamento")]
        public Pellarex.Enum.TipoApprovvigionamentoSottoscorta CriterioApprovigionamento
        {
            get { return this.mCriterioApprovigionamento; }
            set
            {
                if (this.mCriterioApprovigionamento != value)
                {
                    RaiseNotifyPropertyChanging("CriterioApprovigionamento");
                    this.mCriterioApprovigionamento = value;
                    RaiseNotifyPropertyChanged("CriterioApprovigionamento");
                }
            }
        }
        /// <summary>
        /// Causale and its two companion properties, Causale_MovimentoDaDepositoADeposito and
        /// Causale_FlagQtaDisponibile, are stored separately. Changing Causale does not refresh the
        /// companions, so they keep describing the previous code until they are set.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Causale1")]
        public String Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Causale1_MovDaDepADep")]
        public Boolean Causale_MovimentoDaDepositoADeposito
        {
            get { return this.mCausale_MovimentoDaDepositoADeposito; }
            set
            {
                if (this.mCausale_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("Causale_MovimentoDaDepositoADeposito");
                    this.mCausale_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("Causale_MovimentoDaDepositoADeposito");
                }
            }
        }
        /// <summary>
        /// This Segno value is only held. This class never applies it to Disponibile or to any
        /// other quantity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Causale1_FlagQtaDisponibile")]
        public Pellarex.Enum.Segno Causale_FlagQtaDisponibile
        {
            get { return this.mCausale_FlagQtaDisponibile; }
            set
            {
                if (this.mCausale_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("Causale_FlagQtaDisponibile");
                    this.mCausale_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("Causale_FlagQtaDisponibile");
                }
            }
        }
        /// <summary>
        /// Deposito is independent of Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate and
        /// Deposito_UbicazioniFacoltative. Changing the code leaves those three stored values as
        /// they were.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDep")]
        public String Deposito
        {
            get { return this.mDeposito; }
            set
            {
                if (this.mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// This flag is the only input of GestisceUbicazioni and one of the inputs of
        /// GestitoDettagliOrUbicazioni. Changing it raises notifications under
        /// "Deposito_GestisceUbicazioni" only, never under the two derived names.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Deposito_GestisceUbicazioni")]
        public Boolean Deposito_GestisceUbicazioni
        {
            get { return this.mDeposito_GestisceUbicazioni; }
            set
            {
                if (this.mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    this.mDeposito_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }
        /// <summary>
        /// This is an Int16 property, so values must lie in -32768..32767. Converting from an int
        /// needs an explicit cast, which wraps silently in the default unchecked context:
        /// (short)40000 becomes -25536.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Deposito_NumeroCoordinate")]
        public Int16 Deposito_NumeroCoordinate
        {
            get { return this.mDeposito_NumeroCoordinate; }
            set
            {
                if (this.mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    this.mDeposito_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }
        /// <summary>
        /// The derived flags do not read this value. GestisceUbicazioni reports true even when
        /// locations are optional, because it looks only at Deposito_GestisceUbicazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Deposito_UbicazioniFacoltative")]
        public Boolean Deposito_UbicazioniFacoltative
        {
            get { return this.mDeposito_UbicazioniFacoltative; }
            set
            {
                if (this.mDeposito_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
                    this.mDeposito_UbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }
        /// <summary>
        /// GestitoLotti is the first input of GestitoDettagli. The derived property raises no
        /// notification of its own, so a view showing it must watch "GestitoLotti" and
        /// "GestitoMatricole".
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "GestitoLotti")]
        public Boolean GestitoLotti
        {
            get { return this.mGestitoLotti; }
            set
            {
                if (this.mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    this.mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }
        /// <summary>
        /// LottiAutomatici, GeneraCodiceLottoPreSalvataggio and ClasseNumerazioneLotti do not feed
        /// any derived property here. Only GestitoLotti decides whether the row counts as
        /// lot-managed.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "LottiAutomatici")]
        public Boolean LottiAutomatici
        {
            get { return this.mLottiAutomatici; }
            set
            {
                if (this.mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    this.mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public Boolean GeneraCodiceLottoPreSalvataggio
        {
            get { return this.mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (this.mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    this.mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodClasseNumerazioneLotti")]
        public String ClasseNumerazioneLotti
        {
            get { return this.mClasseNumerazioneLotti; }
            set
            {
                if (this.mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    this.mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }
        /// <summary>
        /// GestitoMatricole is the second input of GestitoDettagli. Like GestitoLotti, changing it
        /// notifies only under its own name.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "GestitoMatricole")]
        public Boolean GestitoMatricole
        {
            get { return this.mGestitoMatricole; }
            set
            {
                if (this.mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }
        /// <summary>
        /// The serial-number settings (automatic flag, pre-save generation and numbering class) are
        /// stored as given and are not read by any derived property in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "MatricoleAutomatiche")]
        public Boolean MatricoleAutomatiche
        {
            get { return this.mMatricoleAutomatiche; }
            set
            {
                if (this.mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    this.mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public Boolean GeneraCodiceMatricolaPreSalvataggio
        {
            get { return this.mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (this.mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    this.mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodClasseNumerazioneMatricole")]
        public String ClasseNumerazioneMatricole
        {
            get { return this.mClasseNumerazioneMatricole; }
            set
            {
                if (this.mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    this.mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }
        /// <summary>
        /// These four automatic load and unload flags for lots and serials are plain stored values.
        /// No property here combines them with GestitoLotti or GestitoMatricole.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "LottiCaricoAutomatico")]
        public Boolean LottiCaricoAutomatico
        {
            get { return this.mLottiCaricoAutomatico; }
            set
            {
                if (this.mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    this.mLottiCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "MatricoleCaricoAutomatico")]
        public Boolean MatricoleCaricoAutomatico
        {
            get { return this.mMatricoleCaricoAutomatico; }
            set
            {
                if (this.mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    this.mMatricoleCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "LottiScaricoAutomatico")]
        public Boolean LottiScaricoAutomatico
        {
            get { return this.mLottiScaricoAutomatico; }
            set
            {
                if (this.mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    this.mLottiScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "MatricoleScaricoAutomatico")]
        public Boolean MatricoleScaricoAutomatico
        {
            get { return this.mMatricoleScaricoAutomatico; }
            set
            {
                if (this.mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    this.mMatricoleScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }
        /// <summary>
        /// GestitoVarianti, NumeroVarianti and the five category codes are stored independently.
        /// Nothing here checks that NumeroVarianti matches how many category codes are set, or
        /// clears the codes when GestitoVarianti is false.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "GestitoVarianti")]
        public Boolean GestitoVarianti
        {
            get { return this.mGestitoVarianti; }
            set
            {
                if (this.mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    this.mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }
        /// <summary>
        /// This is Int16 like Deposito_NumeroCoordinate, so a wider value needs an explicit cast
        /// and wraps outside -32768..32767.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "NrVarianti")]
        public Int16 NumeroVarianti
        {
            get { return this.mNumeroVarianti; }
            set
            {
                if (this.mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    this.mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCategoriaVariante1")]
        public String CategoriaVariante1
        {
            get { return this.mCategoriaVariante1; }
            set
            {
                if (this.mCategoriaVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante1");
                    this.mCategoriaVariante1 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante1");
                }
            }
        }
        /// <summary>
        /// The property and notification name is dCategoriaVariante2, while the Column is
        /// CodCategoriaVariante2. Bindings must use dCategoriaVariante2, because a listener that
        /// matches "CategoriaVariante2" receives nothing for this value.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCategoriaVariante2")]
        public String dCategoriaVariante2
        {
            get { return this.mdCategoriaVariante2; }
            set
            {
                if (this.mdCategoriaVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("dCategoriaVariante2");
                    this.mdCategoriaVariante2 = value;
                    RaiseNotifyPropertyChanged("dCategoriaVariante2");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCategoriaVariante3")]
        public String CategoriaVariante3
        {
            get { return this.mCategoriaVariante3; }
            set
            {
                if (this.mCategoriaVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante3");
                    this.mCategoriaVariante3 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante3");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCategoriaVariante4")]
        public String CategoriaVariante4
        {
            get { return this.mCategoriaVariante4; }
            set
            {
                if (this.mCategoriaVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante4");
                    this.mCategoriaVariante4 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante4");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCategoriaVariante5")]
        public String CategoriaVariante5
        {
            get { return this.mCategoriaVariante5; }
            set
            {
                if (this.mCategoriaVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante5");
                    this.mCategoriaVariante5 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante5");
                }
            }
        }
        /// <summary>
        /// CodIva follows the same string rules as the other codes: null and "" are distinct, and
        /// case changes count as changes.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodIva")]
        public String CodIva
        {
            get { return this.mCodIva; }
            set
            {
                if (this.mCodIva != value)
                {
                    RaiseNotifyPropertyChanging("CodIva");
                    this.mCodIva = value;
                    RaiseNotifyPropertyChanged("CodIva");
                }
            }
        }
        /// <summary>
        /// This value is derived on each read, not stored. It is true when GestitoLotti or
        /// GestitoMatricole is true: lots true and serials false gives true, and both false gives
        /// false. It has no DataMember, Column or setter, so it is neither serialized nor announced
        /// by a notification.
        /// </summary>
        public Boolean GestitoDettagli
        {
            get
            {
                return this.GestitoLotti || this.GestitoMatricole;
            }
        }

        /// <summary>
        /// This is a read-only alias for Deposito_GestisceUbicazioni. It returns whatever that
        /// stored flag holds at the moment of reading.
        /// </summary>
        public Boolean GestisceUbicazioni
        {
            get { return this.Deposito_GestisceUbicazioni; }
        }

        /// <summary>
        /// This ORs the two derived flags, so it reads three stored flags in all. With GestitoLotti
        /// false, GestitoMatricole false and Deposito_GestisceUbicazioni true, it gives false ||
        /// true = true; with all three false it gives false. The || short-circuits, so
        /// GestisceUbicazioni is not read once GestitoDettagli is true.
        /// </summary>
        public Boolean GestitoDettagliOrUbicazioni
        {
            get
            {
                return GestitoDettagli || GestisceUbicazioni;
            }
        }
        #endregion

        /// <summary>
        /// The parameterless constructor only calls the base constructor, so every field keeps its
        /// type default until it is set. Values assigned afterwards through the setters fire
        /// notifications only when they differ from those defaults.
        /// </summary>
        public RigaArticoliSottoScorta() : base()
        {

        }
    }
}
