/*
 * Holds one material row as a flat record with no behaviour of its own. Each stored value lives in
 * a backing field and is exposed through a property that is serialized as a data member and mapped
 * to a named column. Every stored setter uses the same guard-and-notify pattern with notification
 * hooks inherited from AbstractTempTableItem. No setter reads or updates any other property.
 * Quantities, conversion values and the companion flags of a code are each kept exactly as
 * assigned, so whoever fills the row must keep them consistent. Three read-only properties combine
 * the lot, serial and location flags on each read.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The namespace given here is part of the serialized contract name, so changing it breaks
    /// exchange with any peer that still expects the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.entities.example/entity")]
    public class RigaMaterialeSelezioniVersamentoLavorato : AbstractTempTableItem
    {
        /// <summary>
        /// Starts at 0 like every int field here, and nothing in this class assigns it apart from
        /// the property setter.
        /// </summary>
        private int mIdInterno;
        /// <summary>
        /// DataMember makes the property part of the serialized contract, and Column gives the
        /// column name it maps to. Here the two names match, but several later properties map to a
        /// column with a different name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdInterno")]
        public int IdInterno
        {
            get { return mIdInterno; }
            set
            {
                // The guard skips both notifications when the value does not change. For example,
                // if the field holds 5 and 5 is assigned again, nothing is raised and nothing is
                // written.
                if (mIdInterno != value)
                {
                    // Raised before the field is written, so a listener reading IdInterno at this
                    // point still gets the old value. The changed notification comes after the
                    // assignment and sees the new one.
                    RaiseNotifyPropertyChanging("IdInterno");
                    mIdInterno = value;
                    RaiseNotifyPropertyChanged("IdInterno");
                }
            }
        }

        /// <summary>
        /// A new instance holds the zero value of TipologiaDocumento until this is assigned, and
        /// that value may or may not be a named member of the enum.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // Enum values compare by their underlying number, so an undefined numeric value
                // assigned by a cast is stored and notified like any other.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// The column is named IdDoc while the property and its notifications use IdDocumento. Code
        /// that works with columns must use the shorter name.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    // The notification names are string literals. If the property is renamed and
                    // this text is left unchanged, listeners receive a name that no longer matches
                    // any property.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are separate ints with no link or check between them, so any pair of
        /// values is accepted.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Like TipoDocumento, this starts at the zero value of its enum.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Stored as given; 0 is both the starting value and an accepted assignment.
        /// </summary>
        private int mIdDistintaBase;
        [DataMember]
        [Column(Name = "IdDistintaBase")]
        public int IdDistintaBase
        {
            get { return mIdDistintaBase; }
            set
            {
                if (mIdDistintaBase != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaBase");
                    mIdDistintaBase = value;
                    RaiseNotifyPropertyChanged("IdDistintaBase");
                }
            }
        }

        /// <summary>
        /// Maps to the column IdRevisioneSL, which differs from the property name used in
        /// notifications.
        /// </summary>
        private int mIdRevisioneSemilavorato;
        [DataMember]
        [Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato
        {
            get { return mIdRevisioneSemilavorato; }
            set
            {
                if (mIdRevisioneSemilavorato != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
                    mIdRevisioneSemilavorato = value;
                    RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
                }
            }
        }

        /// <summary>
        /// Maps to the column CodArt. Like every string field here, it starts as null.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // The string != operator compares content ordinally, so "AB" replaced by "ab"
                // counts as a change. So does null replaced by "", since null and the empty string
                // are not equal.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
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

        /// <summary>
        /// UnitaMisura and UnitaMisuraBase are stored independently; nothing here checks that they
        /// differ or that a conversion value exists for the pair.
        /// </summary>
        private string mUnitaMisura;
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Maps to the column CodUnMisBase.
        /// </summary>
        private string mUnitaMisuraBase;
        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return mUnitaMisuraBase; }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Nothing here uses this value. A factor of 0 or a negative factor is stored as given.
        /// </summary>
        private decimal mFattoreConversione;
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                // Decimal equality ignores trailing zeros. If the field holds 2.5 and 2.50 is
                // assigned, the guard sees them as equal, raises nothing and keeps 2.5 with its
                // original scale.
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        /// <summary>
        /// Only records the flag. Setting it does not change or lock FattoreConversione.
        /// </summary>
        private bool mFattoreConversioneVariabile;
        [DataMember]
        [Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get { return mFattoreConversioneVariabile; }
            set
            {
                if (mFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    mFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// Nothing here derives QuantitaRichiestaBase from this value and FattoreConversione. If 3
        /// is set here with a factor of 12, the base quantity stays at whatever it held (0 on a new
        /// instance) until it is assigned as well.
        /// </summary>
        private decimal mQuantitaRichiesta;
        [DataMember]
        [Column(Name = "QtaRichiesta")]
        public decimal QuantitaRichiesta
        {
            get { return mQuantitaRichiesta; }
            set
            {
                if (mQuantitaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    mQuantitaRichiesta = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
        }

        /// <summary>
        /// Maps to QtaRichiestaBase and is written only through its own setter.
        /// </summary>
        private decimal mQuantitaRichiestaBase;
        [DataMember]
        [Column(Name = "QtaRichiestaBase")]
        public decimal QuantitaRichiestaBase
        {
            get { return mQuantitaRichiestaBase; }
            set
            {
                if (mQuantitaRichiestaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRichiestaBase");
                    mQuantitaRichiestaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaRichiestaBase");
                }
            }
        }

        /// <summary>
        /// Not compared with any other quantity, so a negative value or one above QuantitaRichiesta
        /// is stored as given.
        /// </summary>
        private decimal mQuantitaDisponibile;
        [DataMember]
        [Column(Name = "QtaDisponibile")]
        public decimal QuantitaDisponibile
        {
            get { return mQuantitaDisponibile; }
            set
            {
                if (mQuantitaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDisponibile");
                    mQuantitaDisponibile = value;
                    RaiseNotifyPropertyChanged("QuantitaDisponibile");
                }
            }
        }

        /// <summary>
        /// Paired with QuantitaDisponibile only by name; the two are assigned separately.
        /// </summary>
        private decimal mQuantitaDisponibileBase;
        [DataMember]
        [Column(Name = "QtaDisponibileBase")]
        public decimal QuantitaDisponibileBase
        {
            get { return mQuantitaDisponibileBase; }
            set
            {
                if (mQuantitaDisponibileBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDisponibileBase");
                    mQuantitaDisponibileBase = value;
                    RaiseNotifyPropertyChanged("QuantitaDisponibileBase");
                }
            }
        }

        /// <summary>
        /// No bound against QuantitaDisponibile or QuantitaRichiesta is applied, so for example 10
        /// can be stored here while only 4 is available.
        /// </summary>
        private decimal mQuantitaDaScaricare;
        [DataMember]
        [Column(Name = "QtaDaScaricare")]
        public decimal QuantitaDaScaricare
        {
            get { return mQuantitaDaScaricare; }
            set
            {
                if (mQuantitaDaScaricare != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaScaricare");
                    mQuantitaDaScaricare = value;
                    RaiseNotifyPropertyChanged("QuantitaDaScaricare");
                }
            }
        }

        /// <summary>
        /// Like the other base quantities, this is not recomputed when QuantitaDaScaricare or
        /// FattoreConversione changes.
        /// </summary>
        private decimal mQuantitaDaScaricareBase;
        [DataMember]
        [Column(Name = "QtaDaScaricareBase")]
        public decimal QuantitaDaScaricareBase
        {
            get { return mQuantitaDaScaricareBase; }
            set
            {
                if (mQuantitaDaScaricareBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaScaricareBase");
                    mQuantitaDaScaricareBase = value;
                    RaiseNotifyPropertyChanged("QuantitaDaScaricareBase");
                }
            }
        }

        /// <summary>
        /// Maps to the column TipoValCostoMP. It starts at the zero value of its enum type.
        /// </summary>
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneCostoMateriali;
        [DataMember]
        [Column(Name = "TipoValCostoMP")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneCostoMateriali
        {
            get { return mTipoValorizzazioneCostoMateriali; }
            set
            {
                if (mTipoValorizzazioneCostoMateriali != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneCostoMateriali");
                    mTipoValorizzazioneCostoMateriali = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneCostoMateriali");
                }
            }
        }

        /// <summary>
        /// Stored independently of TipoValorizzazioneCostoMateriali; choosing a costing type does
        /// not fill or clear this value.
        /// </summary>
        private decimal mValoreUnitario;
        [DataMember]
        [Column(Name = "ValUnit")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Starts false, and nothing in this class sets it.
        /// </summary>
        private bool mPrecompilata;
        [DataMember]
        [Column(Name = "Precompilata")]
        public bool Precompilata
        {
            get { return mPrecompilata; }
            set
            {
                if (mPrecompilata != value)
                {
                    RaiseNotifyPropertyChanging("Precompilata");
                    mPrecompilata = value;
                    RaiseNotifyPropertyChanged("Precompilata");
                }
            }
        }

        /// <summary>
        /// The next two properties describe this same code, but they are separate fields. Changing
        /// the code here leaves them holding whatever was assigned before.
        /// </summary>
        private string mCausaleScaricoMateriali;
        [DataMember]
        [Column(Name = "CodCausaleScarico")]
        public string CausaleScaricoMateriali
        {
            get { return mCausaleScaricoMateriali; }
            set
            {
                if (mCausaleScaricoMateriali != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriali");
                    mCausaleScaricoMateriali = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriali");
                }
            }
        }

        /// <summary>
        /// Maps to CodCausaleScarico_MovDaDepADep, a shortened form of the property name.
        /// </summary>
        private bool mCausaleScaricoMateriali_MovimentoDaDepositoADeposito;
        [DataMember]
        [Column(Name = "CodCausaleScarico_MovDaDepADep")]
        public bool CausaleScaricoMateriali_MovimentoDaDepositoADeposito
        {
            get { return mCausaleScaricoMateriali_MovimentoDaDepositoADeposito; }
            set
            {
                if (mCausaleScaricoMateriali_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriali_MovimentoDaDepositoADeposito");
                    mCausaleScaricoMateriali_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriali_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// Segno values are compared with != like the other value-type fields, so assigning the
        /// current value raises nothing.
        /// </summary>
        private Segno mCausaleScaricoMateriali_FlagQtaDisponibile;
        [DataMember]
        [Column(Name = "CodCausaleScarico_FlagQtaDisponibile")]
        public Segno CausaleScaricoMateriali_FlagQtaDisponibile
        {
            get { return mCausaleScaricoMateriali_FlagQtaDisponibile; }
            set
            {
                // Same guard as the other setters. A companion value of the code can change while
                // the code itself stays the same, and only this name is notified.
                if (mCausaleScaricoMateriali_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoMateriali_FlagQtaDisponibile");
                    mCausaleScaricoMateriali_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoMateriali_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// Maps to CodDepScarico. The three properties that follow are kept as separate copies and
        /// are not refreshed when this code changes.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [Column(Name = "CodDepScarico")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// GestisceUbicazioni returns this value, so a change here also changes that property,
        /// though notifications name only Deposito_GestisceUbicazioni.
        /// </summary>
        private bool mDeposito_GestisceUbicazioni;
        [DataMember]
        [Column(Name = "CodDepScarico_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return mDeposito_GestisceUbicazioni; }
            set
            {
                if (mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    mDeposito_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// A short, so it holds values from -32768 to 32767. It is not checked against
        /// Deposito_GestisceUbicazioni, and a nonzero count with the flag false is accepted.
        /// </summary>
        private short mDeposito_NumeroCoordinate;
        [DataMember]
        [Column(Name = "CodDepScarico_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get { return mDeposito_NumeroCoordinate; }
            set
            {
                if (mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    mDeposito_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// Stored on its own; setting it true while Deposito_GestisceUbicazioni is false is not
        /// prevented.
        /// </summary>
        private bool mDeposito_UbicazioniFacoltative;
        [DataMember]
        [Column(Name = "CodDepScarico_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return mDeposito_UbicazioniFacoltative; }
            set
            {
                if (mDeposito_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
                    mDeposito_UbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// Read by GestitoDettagli, so setting it true makes GestitoDettagli and
        /// GestitoDettagliOrUbicazioni true on their next read.
        /// </summary>
        private bool mGestitoLotti;
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// The automatic-lot flags below are independent of GestitoLotti, and any mix of true and
        /// false is stored.
        /// </summary>
        private bool mLottiAutomatici;
        [DataMember]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return mLottiAutomatici; }
            set
            {
                if (mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        /// <summary>
        /// Maps to the column of the same name; nothing here relates it to LottiScaricoAutomatico.
        /// </summary>
        private bool mLottiCaricoAutomatico;
        [DataMember]
        [Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return mLottiCaricoAutomatico; }
            set
            {
                if (mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    mLottiCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        private bool mLottiScaricoAutomatico;
        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return mLottiScaricoAutomatico; }
            set
            {
                if (mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    mLottiScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Without an access modifier a C# field is private, so this field is as private as the
        /// ones declared explicitly.
        /// </summary>
        bool mGeneraCodiceLottoPreSalvataggio;
        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Maps to CodClasseNumerazioneLotti and starts as null; nothing here requires it when
        /// GeneraCodiceLottoPreSalvataggio is true.
        /// </summary>
        string mClasseNumerazioneLotti;
        [DataMember]
        [Column(Name = "CodClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get { return mClasseNumerazioneLotti; }
            set
            {
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// The other input of GestitoDettagli. Changing it can flip that computed value, yet only
        /// GestitoMatricole is notified.
        /// </summary>
        bool mGestitoMatricole;
        /// <summary>
        /// flag di gestione Matricole
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// The serial-number flags from here to ClasseNumerazioneMatricole mirror the lot flags
        /// above and are just as unlinked to their master flag.
        /// </summary>
        bool mMatricoleAutomatiche;
        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return mMatricoleAutomatiche; }
            set
            {
                if (mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        /// <summary>
        /// Stored as given and never read by any member shown here.
        /// </summary>
        bool mMatricoleCaricoAutomatico;
        [DataMember]
        [Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return mMatricoleCaricoAutomatico; }
            set
            {
                if (mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    mMatricoleCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        bool mMatricoleScaricoAutomatico;
        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return mMatricoleScaricoAutomatico; }
            set
            {
                if (mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    mMatricoleScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Like the lot version, this is only stored; no code here generates a number.
        /// </summary>
        bool mGeneraCodiceMatricolaPreSalvataggio;
        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Maps to CodClasseNumerazioneMatricole. The != guard treats null and "" as different
        /// values.
        /// </summary>
        string mClasseNumerazioneMatricole;
        [DataMember]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get { return mClasseNumerazioneMatricole; }
            set
            {
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        /// <summary>
        /// Stored without any link to NumeroVarianti.
        /// </summary>
        private bool mGestitoVarianti;
        [DataMember]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// A short with no link to GestitoVarianti, so for example GestitoVarianti false with
        /// NumeroVarianti 3 is accepted as is.
        /// </summary>
        short mNumeroVarianti;
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// Maps to CodContoAnalitico; the three account and job codes from here on are plain
        /// strings with no cross-check.
        /// </summary>
        private string mContoAnalitico;
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get { return mContoAnalitico; }
            set
            {
                if (mContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnalitico");
                    mContoAnalitico = value;
                    RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Stored independently of SottoCommessa, so a sub-code can be set while this is null.
        /// </summary>
        private string mCommessa;
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Maps to CodSottoCommessa and follows the same string rules as the other codes.
        /// </summary>
        private string mSottoCommessa;
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Computed on each read from GestitoLotti and GestitoMatricole, with no field, DataMember
        /// or Column, so it is neither serialized nor mapped. For example, lots false and serials
        /// true gives true; only both false gives false.
        /// </summary>
        public bool GestitoDettagli { get { return GestitoLotti || GestitoMatricole; } }
        /// <summary>
        /// Simply returns Deposito_GestisceUbicazioni under a shorter name, with no storage or
        /// notification of its own.
        /// </summary>
        public bool GestisceUbicazioni { get { return Deposito_GestisceUbicazioni; } }
        /// <summary>
        /// True when either of the two properties above is true. For example, no lots, no serials
        /// and a depot with locations gives false, false, true, so the result is true.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni { get { return GestitoDettagli || GestisceUbicazioni; } }

        /// <summary>
        /// Starts false, and no member shown here reads or sets it apart from its own property.
        /// </summary>
        bool mRigaVerificata;
        /// <summary>
        /// flag di riga verificata
        /// </summary>
        [DataMember]
        [Column(Name = "RigaVerificata")]
        public bool RigaVerificata
        {
            get { return mRigaVerificata; }
            set
            {
                // Same guard and notification order as every stored property above, so assigning
                // the current value leaves the row unchanged and raises nothing.
                if (mRigaVerificata != value)
                {
                    RaiseNotifyPropertyChanging("RigaVerificata");
                    mRigaVerificata = value;
                    RaiseNotifyPropertyChanged("RigaVerificata");
                }
            }
        }
    }
}
