/*
 * Holds one row of selection data as properties on top of AbstractTempTableItem. Each property is
 * marked for data-contract serialization and mapped by a Column attribute to a named column. Every
 * settable property except Provenienza works the same way: the getter returns a private backing
 * field. The setter does nothing when the incoming value equals the stored one; otherwise it calls
 * RaiseNotifyPropertyChanging with the property name, stores the value, then calls
 * RaiseNotifyPropertyChanged. Three read-only properties combine the GestitoLotti,
 * GestitoMatricole and Deposito_GestisceUbicazioni flags; they are neither serialized nor mapped
 * to columns. No member derives one stored value from another, so paired values such as a quantity
 * and its Base twin are kept consistent only by whoever sets them.
 */
namespace Pellarex.Produzione
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Enum;

    /// <summary>
    /// DataContract serialization is opt-in, so only the members marked DataMember are written and
    /// read. The private fields and the three computed properties near the end are left out. The
    /// namespace string is part of the contract: data serialized under one namespace will not match
    /// a contract that declares another.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoSelezioniVersamentoProdottiFiniti : AbstractTempTableItem
    {
        #region Prototipi delle colonne

        /// <summary>
        /// None of these fields has an initializer, so a new row reports 0, null, false, 0m or the
        /// enum value 0 until a setter runs. This class cannot tell an IdDocumento of 0 from one
        /// that was never assigned.
        /// </summary>
        private int mIdDocumento;
        private int mIdRiga;
        private int mSequenza;
        /// <summary>
        /// Enum-typed fields such as this one, mTipoValorizzazioneCostoMateriali and
        /// mCausaleScaricoMateriali_FlagQtaDisponibile start at the underlying value 0, whether or
        /// not the enum names a member with that value.
        /// </summary>
        private TipoRigaLegameDistintaBase mTipoFiglio;
        private int mIdDistintaBase;
        private int mIdRevisioneSemilavorato;
        private string mArticolo;
        private string mDescrizione;
        private string mUnitaMisura;
        private string mUnitaMisuraBase;
        /// <summary>
        /// The factor is only stored: nothing in this class multiplies or divides any quantity by
        /// it, and setting it does not touch the quantity fields.
        /// </summary>
        private decimal mFattoreConversione;
        private bool mFattoreConversioneVariabile;
        /// <summary>
        /// Each quantity sits beside a Base-suffixed twin. The two are separate fields with
        /// separate setters and notifications, and neither is recalculated when the other,
        /// mFattoreConversione or a unit field changes.
        /// </summary>
        private decimal mQuantitaRichiesta;
        private decimal mQuantitaRichiestaBase;
        private decimal mQuantitaDisponibile;
        private decimal mQuantitaDisponibileBase;
        private decimal mQuantitaDaScaricare;
        private decimal mQuantitaDaScaricareBase;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneCostoMateriali;
        private decimal mValoreUnitario;
        private bool mPrecompilata;
        private string mCausaleScaricoMateriali;
        /// <summary>
        /// The underscore-suffixed fields keep, on the row itself, properties that go with the
        /// CausaleScaricoMateriali and Deposito codes. Setting a code leaves these flags as they
        /// were, so a caller that switches the code must also reset its flags.
        /// </summary>
        private bool mCausaleScaricoMateriali_MovimentoDaDepositoADeposito;
        private Segno mCausaleScaricoMateriali_FlagQtaDisponibile;
        private string mDeposito;
        private bool mDeposito_GestisceUbicazioni;
        /// <summary>
        /// Stored as a short (−32768 to 32767). The setter applies no range check, so zero and
        /// negative counts are accepted as given.
        /// </summary>
        private short mDeposito_NumeroCoordinate;
        private bool mDeposito_UbicazioniFacoltative;

        /// <summary>
        /// Of this group, only GestitoLotti feeds a computed property (GestitoDettagli). The other
        /// flags and the class code are plain stored values here.
        /// </summary>
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        private bool mLottiCaricoAutomatico;
        private bool mLottiScaricoAutomatico;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private string mClasseNumerazioneLotti;

        /// <summary>
        /// Mirrors the mGestitoLotti group; GestitoMatricole is the second input of
        /// GestitoDettagli.
        /// </summary>
        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mMatricoleCaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mClasseNumerazioneMatricole;

        private bool mGestitoVarianti;
        /// <summary>
        /// Like mDeposito_NumeroCoordinate, a short with no range check in its setter;
        /// mGestitoVarianti does not constrain it.
        /// </summary>
        private short mNumeroVarianti;

        private string mContoAnalitico;
        private string mCommessa;
        private string mSottoCommessa;

        /// <summary>
        /// Mapped and serialized like the other columns. No member here sets it, so it changes only
        /// when a caller assigns it.
        /// </summary>
        private bool mRigaVerificata;
        #endregion

        #region Accessors
        /// <summary>
        /// Every mapped property carries three attributes. DataMember puts it into the serialized
        /// contract. SuppressMessage only silences the IDE1006 naming analyzer and has no runtime
        /// effect. Column gives the column name, which can differ from the property name, as
        /// "IdDoc" does here.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }

            set
            {
                // The guard makes repeated assignments silent. Setting IdDocumento to 5 on a row
                // that already holds 5 raises neither notification, so listeners see one change
                // per distinct value.
                if (this.mIdDocumento != value)
                {
                    // The order matters. While the changing notification is raised, the field
                    // still holds the old value, so any handler reading IdDocumento through the
                    // getter sees the value being replaced; the changed notification follows the
                    // store and sees the new one.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        /// <summary>
        /// Here the column name and the property name coincide. Renaming the property would not
        /// rename the column, because the column name is a separate literal.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }

            set
            {
                if (this.mIdRiga != value)
                {
                    // The property name travels as a string literal, not through nameof. A rename
                    // that skips these literals would keep announcing changes under the old name.
                    RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get
            {
                return this.mSequenza;
            }

            set
            {
                // Only a differing int reaches the notifications. Nothing enforces ordering or
                // uniqueness of Sequenza among rows, and any int, including 0 and negatives, is
                // stored.
                if (this.mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    this.mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }
        /// <summary>
        /// The property is named TipoFiglio but its column is "TipoRiga". Code that works in column
        /// names must use "TipoRiga" for this value.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "TipoRiga")]
        public TipoRigaLegameDistintaBase TipoFiglio
        {
            get
            {
                return this.mTipoFiglio;
            }

            set
            {
                // Enum comparison uses the underlying numbers, and the setter never checks that
                // the value is defined. A value such as (TipoRigaLegameDistintaBase)99 passes the
                // guard and is stored like any named member.
                if (this.mTipoFiglio != value)
                {
                    RaiseNotifyPropertyChanging("TipoFiglio");
                    this.mTipoFiglio = value;
                    RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }
        }
        /// <summary>
        /// IdDistintaBase and IdRevisioneSemilavorato are independent ints; setting one does not
        /// clear or check the other.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "IdDistintaBase")]
        public int IdDistintaBase
        {
            get
            {
                return this.mIdDistintaBase;
            }

            set
            {
                if (this.mIdDistintaBase != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaBase");
                    this.mIdDistintaBase = value;
                    RaiseNotifyPropertyChanged("IdDistintaBase");
                }
            }
        }
        /// <summary>
        /// Mapped to the column "IdRevisioneSL", whose name differs from the property name.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato
        {
            get
            {
                return this.mIdRevisioneSemilavorato;
            }

            set
            {
                if (this.mIdRevisioneSemilavorato != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
                    this.mIdRevisioneSemilavorato = value;
                    RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
                }
            }
        }
        /// <summary>
        /// The property Articolo maps to the column "CodArt", one of several whose column name
        /// differs from the property name.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }

            set
            {
                // For strings, != compares contents, not references, so assigning an equal string
                // built elsewhere raises nothing. null and "" are different values: going from
                // null to "" raises both notifications and stores the empty string.
                if (this.mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        /// <summary>
        /// Stored as given: there is no length limit, trimming or null check.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }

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
        /// <summary>
        /// UnitaMisura maps to "CodUnMis". Changing it leaves FattoreConversione and every quantity
        /// untouched.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return this.mUnitaMisura;
            }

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
        /// Mapped to "CodUnMisBase". Like UnitaMisura, it is independent of the conversion factor
        /// held on the row.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get
            {
                return this.mUnitaMisuraBase;
            }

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
        /// Column and property share the name FattoreConversione. Zero and negative factors are
        /// accepted, since the setter checks only for a change.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get
            {
                return this.mFattoreConversione;
            }

            set
            {
                // Decimal equality ignores scale: 2.5m and 2.50m compare equal. Assigning 2.50m
                // over a stored 2.5m therefore raises nothing and keeps 2.5m with its original
                // scale.
                if (this.mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    this.mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }
        /// <summary>
        /// This flag is stored on its own. The FattoreConversione setter does not consult it and
        /// accepts new values whether it is true or false.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get
            {
                return this.mFattoreConversioneVariabile;
            }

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
        /// QuantitaRichiesta maps to "QtaRichiesta"; the four quantity pairs below follow the same
        /// naming, with a "Qta" column prefix.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "QtaRichiesta")]
        public decimal QuantitaRichiesta
        {
            get
            {
                return this.mQuantitaRichiesta;
            }

            set
            {
                // Like every decimal setter here, only equality is checked. Negative or zero
                // quantities are stored, and a value differing only in scale is ignored.
                if (this.mQuantitaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    this.mQuantitaRichiesta = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
        }
        /// <summary>
        /// Setting QuantitaRichiesta leaves this value where it was. For example, changing
        /// QuantitaRichiesta from 10 to 12 with FattoreConversione at 2 does not touch
        /// QuantitaRichiestaBase; the caller must assign it.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "QtaRichiestaBase")]
        public decimal QuantitaRichiestaBase
        {
            get
            {
                return this.mQuantitaRichiestaBase;
            }

            set
            {
                if (this.mQuantitaRichiestaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiestaBase");
                    this.mQuantitaRichiestaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiestaBase");
                }
            }
        }
        /// <summary>
        /// QuantitaDisponibile is not compared here with QuantitaRichiesta or QuantitaDaScaricare;
        /// any combination of the three can be stored.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "QtaDisponibile")]
        public decimal QuantitaDisponibile
        {
            get
            {
                return this.mQuantitaDisponibile;
            }

            set
            {
                if (this.mQuantitaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDisponibile");
                    this.mQuantitaDisponibile = value;
                    RaiseNotifyPropertyChanged("QuantitaDisponibile");
                }
            }
        }
        /// <summary>
        /// Mapped to "QtaDisponibileBase" and set independently of QuantitaDisponibile.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "QtaDisponibileBase")]
        public decimal QuantitaDisponibileBase
        {
            get
            {
                return this.mQuantitaDisponibileBase;
            }

            set
            {
                if (this.mQuantitaDisponibileBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDisponibileBase");
                    this.mQuantitaDisponibileBase = value;
                    RaiseNotifyPropertyChanged("QuantitaDisponibileBase");
                }
            }
        }
        /// <summary>
        /// Nothing limits this to QuantitaDisponibile. A value larger than the available quantity
        /// is stored as given.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "QtaDaScaricare")]
        public decimal QuantitaDaScaricare
        {
            get
            {
                return this.mQuantitaDaScaricare;
            }

            set
            {
                if (this.mQuantitaDaScaricare != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaScaricare");
                    this.mQuantitaDaScaricare = value;
                    RaiseNotifyPropertyChanged("QuantitaDaScaricare");
                }
            }
        }
        /// <summary>
        /// The Base twin of QuantitaDaScaricare, mapped to "QtaDaScaricareBase" and set
        /// independently.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "QtaDaScaricareBase")]
        public decimal QuantitaDaScaricareBase
        {
            get
            {
                return this.mQuantitaDaScaricareBase;
            }

            set
            {
                if (this.mQuantitaDaScaricareBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaScaricareBase");
                    this.mQuantitaDaScaricareBase = value;
                    RaiseNotifyPropertyChanged("QuantitaDaScaricareBase");
                }
            }
        }
        /// <summary>
        /// Mapped to the column "TipoValCostoMP". Like the other enum setters, it stores undefined
        /// numeric values without complaint.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "TipoValCostoMP")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneCostoMateriali
        {
            get
            {
                return this.mTipoValorizzazioneCostoMateriali;
            }

            set
            {
                if (this.mTipoValorizzazioneCostoMateriali != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneCostoMateriali");
                    this.mTipoValorizzazioneCostoMateriali = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneCostoMateriali");
                }
            }
        }
        /// <summary>
        /// Mapped to "ValUnit". Changing TipoValorizzazioneCostoMateriali does not recalculate this
        /// value.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "ValUnit")]
        public decimal ValoreUnitario
        {
            get
            {
                return this.mValoreUnitario;
            }

            set
            {
                if (this.mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    this.mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }
        /// <summary>
        /// A plain flag column. A bool guard means only a real flip, false to true or back, raises
        /// notifications.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "Precompilata")]
        public bool Precompilata
        {
            get
            {
                return this.mPrecompilata;
            }

            set
            {
                if (this.mPrecompilata != value)
                {
                    RaiseNotifyPropertyChanging("Precompilata");
                    this.mPrecompilata = value;
                    RaiseNotifyPropertyChanged("Precompilata");
                }
            }
        }
        /// <summary>
        /// Mapped to "CodCausaleScarico". Assigning a new code leaves the two
        /// CausaleScaricoMateriali_ flags unchanged.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodCausaleScarico")]
        public string CausaleScaricoMateriali
        {
            get
            {
                return this.mCausaleScaricoMateriali;
            }

            set
            {
                if (this.mCausaleScaricoMateriali != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriali");
                    this.mCausaleScaricoMateriali = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriali");
                }
            }
        }
        /// <summary>
        /// The column name abbreviates the property name as "CodCausaleScarico_MovDaDepADep", so
        /// the two cannot be matched by text.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodCausaleScarico_MovDaDepADep")]
        public bool CausaleScaricoMateriali_MovimentoDaDepositoADeposito
        {
            get
            {
                return this.mCausaleScaricoMateriali_MovimentoDaDepositoADeposito;
            }

            set
            {
                if (this.mCausaleScaricoMateriali_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriali_MovimentoDaDepositoADeposito");
                    this.mCausaleScaricoMateriali_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriali_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// Typed as Segno, so a new row starts at the Segno value 0 until a caller copies the real
        /// flag across.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodCausaleScarico_FlagQtaDisponibile")]
        public Segno CausaleScaricoMateriali_FlagQtaDisponibile
        {
            get
            {
                return this.mCausaleScaricoMateriali_FlagQtaDisponibile;
            }

            set
            {
                if (this.mCausaleScaricoMateriali_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriali_FlagQtaDisponibile");
                    this.mCausaleScaricoMateriali_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriali_FlagQtaDisponibile");
                }
            }
        }
        /// <summary>
        /// Mapped to "CodDepScarico". Switching warehouse code does not update
        /// Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate or
        /// Deposito_UbicazioniFacoltative.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodDepScarico")]
        public string Deposito
        {
            get
            {
                return this.mDeposito;
            }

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
        /// This flag is the only input of GestisceUbicazioni, and through it of
        /// GestitoDettagliOrUbicazioni.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodDepScarico_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get
            {
                return this.mDeposito_GestisceUbicazioni;
            }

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
        /// Mapped to "CodDepScarico_NumeroCoordinate". It is stored whether or not
        /// Deposito_GestisceUbicazioni is true.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodDepScarico_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get
            {
                return this.mDeposito_NumeroCoordinate;
            }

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
        /// Unlike Deposito_GestisceUbicazioni, this flag feeds no computed property, so it has no
        /// effect on GestitoDettagliOrUbicazioni.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodDepScarico_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get
            {
                return this.mDeposito_UbicazioniFacoltative;
            }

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
        /// The attributes are listed in a different order from the earlier properties; attribute
        /// order has no effect on serialization or mapping.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "GestitoLotti")]
        [DataMember]
        public bool GestitoLotti
        {
            get
            {
                return this.mGestitoLotti;
            }

            set
            {
                if (this.mGestitoLotti != value)
                {
                    // A flip of GestitoLotti can also flip GestitoDettagli and
                    // GestitoDettagliOrUbicazioni, but only "GestitoLotti" is announced; listeners
                    // on the computed names must react to this name themselves.
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    this.mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// A stored flag that is independent of GestitoLotti: setting it true does not set
        /// GestitoLotti, and vice versa.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "LottiAutomatici")]
        [DataMember]
        public bool LottiAutomatici
        {
            get
            {
                return this.mLottiAutomatici;
            }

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

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "LottiCaricoAutomatico")]
        [DataMember]
        public bool LottiCaricoAutomatico
        {
            get
            {
                return this.mLottiCaricoAutomatico;
            }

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

        /// <summary>
        /// The attribute order here matches the earlier properties again; behaviour is the same as
        /// its neighbours.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get
            {
                return this.mLottiScaricoAutomatico;
            }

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

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get
            {
                return this.mGeneraCodiceLottoPreSalvataggio;
            }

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

        /// <summary>
        /// Mapped to "CodClasseNumerazioneLotti"; null and "" count as different values, as with
        /// every string setter here.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodClasseNumerazioneLotti")]
        [DataMember]
        public string ClasseNumerazioneLotti
        {
            get
            {
                return this.mClasseNumerazioneLotti;
            }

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
        /// The second input of GestitoDettagli, and like GestitoLotti it announces only its own
        /// name when flipped.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "GestitoMatricole")]
        [DataMember]
        public bool GestitoMatricole
        {
            get
            {
                return this.mGestitoMatricole;
            }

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
        /// Independent of GestitoMatricole: the setter stores true even when GestitoMatricole is
        /// false.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "MatricoleAutomatiche")]
        [DataMember]
        public bool MatricoleAutomatiche
        {
            get
            {
                return this.mMatricoleAutomatiche;
            }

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

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "MatricoleCaricoAutomatico")]
        [DataMember]
        public bool MatricoleCaricoAutomatico
        {
            get
            {
                return this.mMatricoleCaricoAutomatico;
            }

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

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "MatricoleScaricoAutomatico")]
        [DataMember]
        public bool MatricoleScaricoAutomatico
        {
            get
            {
                return this.mMatricoleScaricoAutomatico;
            }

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

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get
            {
                return this.mGeneraCodiceMatricolaPreSalvataggio;
            }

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

        /// <summary>
        /// Mapped to "CodClasseNumerazioneMatricole"; the code is only stored, with no lookup or
        /// check.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        [DataMember]
        public string ClasseNumerazioneMatricole
        {
            get
            {
                return this.mClasseNumerazioneMatricole;
            }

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
        /// Stored independently of NumeroVarianti. Setting it false does not reset the count.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "GestitoVarianti")]
        [DataMember]
        public bool GestitoVarianti
        {
            get
            {
                return this.mGestitoVarianti;
            }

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
        /// Mapped to "NrVarianti". Any short value, including negatives, passes the setter.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "NrVarianti")]
        [DataMember]
        public short NumeroVarianti
        {
            get
            {
                return this.mNumeroVarianti;
            }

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
        /// <summary>
        /// ContoAnalitico, Commessa and SottoCommessa map to "Cod"-prefixed columns and are stored
        /// independently. Setting Commessa does not clear or check SottoCommessa.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get
            {
                return this.mContoAnalitico;
            }

            set
            {
                if (this.mContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnalitico");
                    this.mContoAnalitico = value;
                    RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }

            set
            {
                if (this.mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        /// <summary>
        /// No link to Commessa is enforced: a SottoCommessa can be stored while Commessa is null.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return this.mSottoCommessa;
            }

            set
            {
                if (this.mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Computed on every read from GestitoLotti OR GestitoMatricole. For example, false and
        /// true give true, and false and false give false. It has no DataMember or Column
        /// attribute, so it is not serialized or mapped, and no notification carries its name.
        /// </summary>
        public bool GestitoDettagli
        {
            get
            {
                return this.GestitoLotti || this.GestitoMatricole;
            }
        }
        /// <summary>
        /// Read-only alias of Deposito_GestisceUbicazioni with no state of its own, so it always
        /// matches that flag.
        /// </summary>
        public bool GestisceUbicazioni
        {
            get
            {
                return this.Deposito_GestisceUbicazioni;
            }
        }

        /// <summary>
        /// Combines the two checks with a short-circuit OR. When GestitoDettagli is true,
        /// GestisceUbicazioni is not read. For example, GestitoLotti false, GestitoMatricole false
        /// and Deposito_GestisceUbicazioni true give false || true = true.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni
        {
            get
            {
                return this.GestitoDettagli || this.GestisceUbicazioni;
            }
        }
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "RigaVerificata")]
        public bool RigaVerificata
        {
            get
            {
                return this.mRigaVerificata;
            }

            set
            {
                if (this.mRigaVerificata != value)
                {
                    RaiseNotifyPropertyChanging("RigaVerificata");
                    this.mRigaVerificata = value;
                    RaiseNotifyPropertyChanged("RigaVerificata");
                }
            }
        }
        /// <summary>
        /// Unlike every other column property, Provenienza is auto-implemented. Its setter raises
        /// no change notifications and stores even an unchanged value, yet it is still serialized
        /// and mapped to the "Provenienza" column.
        /// </summary>
        [DataMember]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming rule violation")]
        [Column(Name = "Provenienza")]
        public TipoProvenienza Provenienza
        {
            get;
            set;
        }
        #endregion

    }
}
