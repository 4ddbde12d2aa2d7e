/*
 * Holds one RigaPropostaAnalisiFabbisogni row as a flat set of properties. Each property has its
 * own private field, is serialized as a data-contract member through DataMember, and is mapped to
 * a storage column through Column. Every settable property follows the same pattern: it compares
 * the incoming value with its field and, only when they differ, raises a changing notification,
 * stores the value, then raises a changed notification, using methods inherited from
 * AbstractTempTableItem. No setter derives or updates any other property, so quantities, dates,
 * lead times and flags stay exactly as supplied. Three read-only properties at the end combine
 * stored values on each read and carry neither attribute.
 */
#region

using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// The Namespace given to DataContract becomes the namespace of the serialized contract, so
    /// changing it stops data or clients built against the current contract from matching this
    /// type. No constructor is declared, so the implicit parameterless one applies its defaults:
    /// every int, decimal and short starts at 0, every bool at false and every string at null. The
    /// enum fields start at their zero value, which may not be a named member, and both dates start
    /// at DateTime.MinValue until a setter or the data layer fills them.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPropostaAnalisiFabbisogni : AbstractTempTableItem
    {
        #region Fields

        /// <summary>
        /// The properties below read and write these fields. An assignment made straight to a field
        /// from inside the class skips the changing and changed notifications the setters raise, so
        /// anything listening would not learn of that change.
        /// </summary>
        private int mIdProposta;
        /// <summary>
        /// This field is a bool even though its name begins with Id. Nothing in this class links it
        /// to mIdProposta or mIdPropostaLink, so it is set and stored on its own.
        /// </summary>
        private bool mIdPropostaSelected;
        private int mIdPropostaLink;
        private int mIdFabbisogno;
        /// <summary>
        /// Enum fields accept any value of their underlying integer type, including values with no
        /// named member. Nothing in this class validates them, so an out-of-range number cast to
        /// the enum is stored and serialized as given.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private int mNumeroDistinta;
        private TipoRigaLegameDistintaBase mTipoFiglio;
        private int mIdRiga;
        private int mLivello;
        private int mSequenza;
        private string mCodiceFiglio;
        private string mDescrizione;
        private string mCodicePadre;
        private int mIdRevisione;
        private int mIdConfigurazione;
        private string mDeposito;
        private bool mDeposito_GestisceUbicazioni;
        /// <summary>
        /// A short caps the coordinate count at -32768..32767. A caller holding an int needs an
        /// explicit cast, and in an unchecked context that cast wraps silently: for example, 40000
        /// becomes -25536.
        /// </summary>
        private short mDeposito_NumeroCoordinate;
        private bool mDeposito_UbicazioniFacoltative;
        private string mUnitaMisura;
        private decimal mQuantitaRichiesta;
        private string mUnitaMisuraBase;
        private decimal mQuantitaRichiestaBase;
        private decimal mQuantitaDisponibile;
        private decimal mQuantitaFabbisogno;
        private int mIdDistintaSemilavorato;
        private int mIdRevisioneSemilavorato;
        private TipoProvenienza mTipoProvenienza;
        /// <summary>
        /// DateTime is a value type, so these fields cannot be null. An unset date reads as
        /// DateTime.MinValue and cannot be told apart from a date that was deliberately stored as
        /// MinValue.
        /// </summary>
        private DateTime mDataPresuntaConsegna;
        private DateTime mDataInizioApprovvigionamento;
        private decimal mQuantitaProposta;
        private decimal mFattoreConversione;
        private int mIdAnagraficaFornitore;
        private string mRagioneSocialeFornitore;
        private int mIdIndirizzoSpedizioneMerce;
        private decimal mLeadTime;
        private decimal mCorrezioneLeadTime;
        private decimal mLeadTimeAttrezzaggio;
        private bool mMoltiplicaLeadTimeQta;
        /// <summary>
        /// The total lead time has its own field. It is not recomputed when mLeadTime,
        /// mCorrezioneLeadTime, mLeadTimeAttrezzaggio or mMoltiplicaLeadTimeQta change.
        /// </summary>
        private decimal mLeadTimeTotale;
        private bool mInRitardo;
        private string mOrdNode;
        private int mIdDocLink;
        private int mIdRigaLink;
        private int mIdDistintaFase;
        private int mIdRigaFase;
        private int mSequenzaFase;
        private string mCodiceFase;
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        private bool mLottiCaricoAutomatico;
        private bool mLottiScaricoAutomatico;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private string mClasseNumerazioneLotti;
        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mMatricoleCaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mClasseNumerazioneMatricole;
        private bool mMatricolaEsterna;
        private bool mMatricolaEsternaObbligatoria;
        private bool mDettagliMovimentazioneObbligatori;
        private bool mCaricaDettagliAutomatici;
        private bool mGestitoVarianti;
        /// <summary>
        /// NumeroVarianti uses the same short range as Deposito_NumeroCoordinate. It is stored
        /// independently of mGestitoVarianti, so the count and the flag can disagree unless callers
        /// set both.
        /// </summary>
        private short mNumeroVarianti;

        /// <summary>
        /// These strings are grouped apart from the fields above. Each is a plain nullable text
        /// value, and no rule in this class ties one to another.
        /// </summary>
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottoCommessa;
        private string mCentroDiCosto;
        private string mSottoCentroDiCosto;

        #endregion

        #region Properties

        /// <summary>
        /// The equality guard means that assigning the value already held raises nothing: setting
        /// IdProposta to 5 twice fires the notification pair only the first time. Changing is
        /// raised while the field still holds the old value, and Changed is raised after the
        /// assignment, so handlers on each side read the old and the new value through the getter.
        /// If a Changing handler throws, the assignment never runs and the old value stays. The
        /// same sequence is used by every setter below.
        /// </summary>
        [DataMember]
        [Column(Name = "IdProposta")]
        public int IdProposta
        {
            get { return mIdProposta; }
            set
            {
                if (mIdProposta != value)
                {
                    RaiseNotifyPropertyChanging("IdProposta");
                    mIdProposta = value;
                    RaiseNotifyPropertyChanged("IdProposta");
                }
            }
        }

        /// <summary>
        /// A bool property whose serialized name and column name both stay IdPropostaSelected.
        /// Toggling it has no effect on IdProposta or on IsPropostaGenerataDaLavorazioneEsterna.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPropostaSelected")]
        public bool IdPropostaSelected
        {
            get { return mIdPropostaSelected; }
            set
            {
                if (mIdPropostaSelected != value)
                {
                    RaiseNotifyPropertyChanging("IdPropostaSelected");
                    mIdPropostaSelected = value;
                    RaiseNotifyPropertyChanged("IdPropostaSelected");
                }
            }
        }

        /// <summary>
        /// Compared with IdProposta by IsPropostaGenerataDaLavorazioneEsterna. Changing this value
        /// raises notifications only for IdPropostaLink, not for that computed property, so a bound
        /// view of the computed value updates only when it reads again.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPropostaLink")]
        public int IdPropostaLink
        {
            get { return mIdPropostaLink; }
            set
            {
                if (mIdPropostaLink != value)
                {
                    RaiseNotifyPropertyChanging("IdPropostaLink");
                    mIdPropostaLink = value;
                    RaiseNotifyPropertyChanged("IdPropostaLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdFabbisogno")]
        public int IdFabbisogno
        {
            get { return mIdFabbisogno; }
            set
            {
                if (mIdFabbisogno != value)
                {
                    RaiseNotifyPropertyChanging("IdFabbisogno");
                    mIdFabbisogno = value;
                    RaiseNotifyPropertyChanged("IdFabbisogno");
                }
            }
        }

        /// <summary>
        /// The != test on an enum compares the underlying integers. Two differently named members
        /// that share a number therefore count as equal, and switching between them raises no
        /// notification.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// The column is named IdDoc while the property, the notification strings and the
        /// serialized member all use IdDocumento. The data layer and the serializer therefore see
        /// different names for the same value, and renaming the property changes only the
        /// serialized name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// The column is NrDistinta, which differs from the property name NumeroDistinta. The
        /// notification string is the property name, not the column name, so listeners must match
        /// on NumeroDistinta.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDistinta")]
        public int NumeroDistinta
        {
            get { return mNumeroDistinta; }
            set
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        /// <summary>
        /// TipoFiglio is mapped to a column with the same name. As an enum it is stored as given,
        /// with no check that the value is a defined member of TipoRigaLegameDistintaBase.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoFiglio")]
        public TipoRigaLegameDistintaBase TipoFiglio
        {
            get { return mTipoFiglio; }
            set
            {
                if (mTipoFiglio != value)
                {
                    RaiseNotifyPropertyChanging("TipoFiglio");
                    mTipoFiglio = value;
                    RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }
        }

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

        /// <summary>
        /// Livello and Sequenza below are plain integers with no range check. Negative values and
        /// duplicates across rows are accepted here, because nothing in this class compares one row
        /// with another.
        /// </summary>
        [DataMember]
        [Column(Name = "Livello")]
        public int Livello
        {
            get { return mLivello; }
            set
            {
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        [DataMember]
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get { return mSequenza; }
            set
            {
                if (mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        /// <summary>
        /// For strings, != compares content ordinally, so assigning a new string with the same
        /// characters raises nothing. A null and an empty string count as different, so replacing
        /// one with the other raises both notifications. The column name CodFiglio differs from the
        /// property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFiglio")]
        public string CodiceFiglio
        {
            get { return mCodiceFiglio; }
            set
            {
                if (mCodiceFiglio != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiglio");
                    mCodiceFiglio = value;
                    RaiseNotifyPropertyChanged("CodiceFiglio");
                }
            }
        }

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
        /// The column name is CodPadre. Nothing here checks this value against CodiceFiglio, so a
        /// row whose parent and child codes are equal is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPadre")]
        public string CodicePadre
        {
            get { return mCodicePadre; }
            set
            {
                if (mCodicePadre != value)
                {
                    RaiseNotifyPropertyChanging("CodicePadre");
                    mCodicePadre = value;
                    RaiseNotifyPropertyChanged("CodicePadre");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get { return mIdConfigurazione; }
            set
            {
                if (mIdConfigurazione != value)
                {
                    RaiseNotifyPropertyChanging("IdConfigurazione");
                    mIdConfigurazione = value;
                    RaiseNotifyPropertyChanged("IdConfigurazione");
                }
            }
        }

        /// <summary>
        /// Holds the depot code as text. The three Deposito_ properties that follow are stored
        /// separately and are not refreshed when this code changes, so they keep their previous
        /// values until set.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito")]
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
        /// Feeds GestitoDettagliOrUbicazioni. Changing this flag raises notifications only under
        /// the name Deposito_GestisceUbicazioni, never for the computed property that reads it.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_GestisceUbicazioni")]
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

        [DataMember]
        [Column(Name = "Deposito_NumeroCoordinate")]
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
        /// Stored independently of Deposito_GestisceUbicazioni. The class accepts this flag as true
        /// even when the depot is marked as not managing locations.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_UbicazioniFacoltative")]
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
        /// The column is CodUnMis. No check ties this unit to UnitaMisuraBase or to
        /// FattoreConversione, and any string, including null, is accepted.
        /// </summary>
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
        /// Decimal equality ignores trailing zeros. Assigning 2.50m when 2.5m is held counts as no
        /// change: the field keeps 2.5m with its old scale and no notification is raised. The same
        /// holds for every decimal property below.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaRichiesta")]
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
        /// The column is CodUnMisBase. This base unit pairs with QuantitaRichiestaBase in the same
        /// way that UnitaMisura pairs with QuantitaRichiesta, but setting either unit changes
        /// nothing else.
        /// </summary>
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
        /// Not computed from QuantitaRichiesta and FattoreConversione. Setting the requested
        /// quantity or the factor leaves this value untouched, so all three hold whatever each
        /// caller last assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaRichiestaBase")]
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
        /// Stored as given, with no lower bound. A negative available quantity is accepted and
        /// serialized.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaDisponibile")]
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
        /// No code here computes this value from the requested and available quantities. For
        /// example, with QuantitaRichiesta at 10 and QuantitaDisponibile at 4, this stays at
        /// whatever was assigned, 0 by default, until a caller sets it.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaFabbisogno")]
        public decimal QuantitaFabbisogno
        {
            get { return mQuantitaFabbisogno; }
            set
            {
                if (mQuantitaFabbisogno != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaFabbisogno");
                    mQuantitaFabbisogno = value;
                    RaiseNotifyPropertyChanged("QuantitaFabbisogno");
                }
            }
        }

        /// <summary>
        /// The column is IdDistintaSL, and for IdRevisioneSemilavorato below it is IdRevisioneSL.
        /// These shortened column names differ from the property and notification names.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaSL")]
        public int IdDistintaSemilavorato
        {
            get { return mIdDistintaSemilavorato; }
            set
            {
                if (mIdDistintaSemilavorato != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaSemilavorato");
                    mIdDistintaSemilavorato = value;
                    RaiseNotifyPropertyChanged("IdDistintaSemilavorato");
                }
            }
        }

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
        /// Enum property with a matching column name. TipoProvenienza is stored without validation,
        /// like the other enum properties in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoProvenienza")]
        public TipoProvenienza TipoProvenienza
        {
            get { return mTipoProvenienza; }
            set
            {
                if (mTipoProvenienza != value)
                {
                    RaiseNotifyPropertyChanging("TipoProvenienza");
                    mTipoProvenienza = value;
                    RaiseNotifyPropertyChanged("TipoProvenienza");
                }
            }
        }

        /// <summary>
        /// DateTime != compares only ticks and ignores Kind. Assigning the same instant with Local
        /// instead of Utc Kind counts as no change, so the field keeps its old Kind and no
        /// notification is raised.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// No ordering against DataPresuntaConsegna is enforced. A start date later than the
        /// expected delivery date is stored as given, and nothing here sets InRitardo from that
        /// comparison.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioApprovvigionamento")]
        public DateTime DataInizioApprovvigionamento
        {
            get { return mDataInizioApprovvigionamento; }
            set
            {
                if (mDataInizioApprovvigionamento != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioApprovvigionamento");
                    mDataInizioApprovvigionamento = value;
                    RaiseNotifyPropertyChanged("DataInizioApprovvigionamento");
                }
            }
        }

        /// <summary>
        /// Stored independently of QuantitaFabbisogno and of the requested quantities. A proposed
        /// quantity of zero or below is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaProposta")]
        public decimal QuantitaProposta
        {
            get { return mQuantitaProposta; }
            set
            {
                if (mQuantitaProposta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProposta");
                    mQuantitaProposta = value;
                    RaiseNotifyPropertyChanged("QuantitaProposta");
                }
            }
        }

        /// <summary>
        /// Defaults to 0. No division or multiplication by this factor happens in this class, so a
        /// zero factor is stored without error; any code that divides by it must handle that case
        /// itself.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore
        {
            get { return mIdAnagraficaFornitore; }
            set
            {
                if (mIdAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    mIdAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        /// <summary>
        /// Kept separately from IdAnagraficaFornitore. Changing the supplier id does not refresh
        /// this text, so the two stay out of step until both are set.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSocialeFornitore")]
        public string RagioneSocialeFornitore
        {
            get { return mRagioneSocialeFornitore; }
            set
            {
                if (mRagioneSocialeFornitore != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    mRagioneSocialeFornitore = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }

        /// <summary>
        /// Plain integer reference with a matching column name. The value 0 is both the default and
        /// a storable value, so it cannot show whether a value was ever assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdIndirizzoSpedizioneMerce")]
        public int IdIndirizzoSpedizioneMerce
        {
            get { return mIdIndirizzoSpedizioneMerce; }
            set
            {
                if (mIdIndirizzoSpedizioneMerce != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzoSpedizioneMerce");
                    mIdIndirizzoSpedizioneMerce = value;
                    RaiseNotifyPropertyChanged("IdIndirizzoSpedizioneMerce");
                }
            }
        }

        /// <summary>
        /// The base lead time is a decimal, so fractional values are kept exactly. Like
        /// CorrezioneLeadTime and LeadTimeAttrezzaggio below, it has no sign check, and a negative
        /// correction is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "LeadTime")]
        public decimal LeadTime
        {
            get { return mLeadTime; }
            set
            {
                if (mLeadTime != value)
                {
                    RaiseNotifyPropertyChanging("LeadTime");
                    mLeadTime = value;
                    RaiseNotifyPropertyChanged("LeadTime");
                }
            }
        }

        [DataMember]
        [Column(Name = "CorrezioneLeadTime")]
        public decimal CorrezioneLeadTime
        {
            get { return mCorrezioneLeadTime; }
            set
            {
                if (mCorrezioneLeadTime != value)
                {
                    RaiseNotifyPropertyChanging("CorrezioneLeadTime");
                    mCorrezioneLeadTime = value;
                    RaiseNotifyPropertyChanged("CorrezioneLeadTime");
                }
            }
        }

        [DataMember]
        [Column(Name = "LeadTimeAttrezzaggio")]
        public decimal LeadTimeAttrezzaggio
        {
            get { return mLeadTimeAttrezzaggio; }
            set
            {
                if (mLeadTimeAttrezzaggio != value)
                {
                    RaiseNotifyPropertyChanging("LeadTimeAttrezzaggio");
                    mLeadTimeAttrezzaggio = value;
                    RaiseNotifyPropertyChanged("LeadTimeAttrezzaggio");
                }
            }
        }

        /// <summary>
        /// A flag stored with the lead-time values. Nothing in this class applies it, so toggling
        /// it leaves LeadTimeTotale unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "MoltiplicaLeadTimeQta")]
        public bool MoltiplicaLeadTimeQta
        {
            get { return mMoltiplicaLeadTimeQta; }
            set
            {
                if (mMoltiplicaLeadTimeQta != value)
                {
                    RaiseNotifyPropertyChanging("MoltiplicaLeadTimeQta");
                    mMoltiplicaLeadTimeQta = value;
                    RaiseNotifyPropertyChanged("MoltiplicaLeadTimeQta");
                }
            }
        }

        /// <summary>
        /// Holds a total that is assigned directly, not summed from the lead-time properties above.
        /// For example, with LeadTime 5 and CorrezioneLeadTime 2, this still reads 0 on a new row
        /// until it is set.
        /// </summary>
        [DataMember]
        [Column(Name = "LeadTimeTotale")]
        public decimal LeadTimeTotale
        {
            get { return mLeadTimeTotale; }
            set
            {
                if (mLeadTimeTotale != value)
                {
                    RaiseNotifyPropertyChanging("LeadTimeTotale");
                    mLeadTimeTotale = value;
                    RaiseNotifyPropertyChanged("LeadTimeTotale");
                }
            }
        }

        /// <summary>
        /// Stored as supplied. It is not derived from DataPresuntaConsegna,
        /// DataInizioApprovvigionamento or LeadTimeTotale, so it reflects only the last assignment.
        /// </summary>
        [DataMember]
        [Column(Name = "InRitardo")]
        public bool InRitardo
        {
            get { return mInRitardo; }
            set
            {
                if (mInRitardo != value)
                {
                    RaiseNotifyPropertyChanging("InRitardo");
                    mInRitardo = value;
                    RaiseNotifyPropertyChanged("InRitardo");
                }
            }
        }

        /// <summary>
        /// Text kept exactly as given. The setter compares content ordinally, so differences in
        /// case count as a change and raise both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "OrdNode")]
        public string OrdNode
        {
            get { return mOrdNode; }
            set
            {
                if (mOrdNode != value)
                {
                    RaiseNotifyPropertyChanging("OrdNode");
                    mOrdNode = value;
                    RaiseNotifyPropertyChanged("OrdNode");
                }
            }
        }

        /// <summary>
        /// Together with IdRigaLink below, an integer pair stored with matching column names. No
        /// rule in this class requires both to be set together or to be non-zero.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocLink")]
        public int IdDocLink
        {
            get { return mIdDocLink; }
            set
            {
                if (mIdDocLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocLink");
                    mIdDocLink = value;
                    RaiseNotifyPropertyChanged("IdDocLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink
        {
            get { return mIdRigaLink; }
            set
            {
                if (mIdRigaLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaLink");
                    mIdRigaLink = value;
                    RaiseNotifyPropertyChanged("IdRigaLink");
                }
            }
        }

        /// <summary>
        /// The IdDistintaFase, IdRigaFase, SequenzaFase and CodiceFase values below are each stored
        /// on their own. Changing one does not clear or update the others.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaFase")]
        public int IdDistintaFase
        {
            get { return mIdDistintaFase; }
            set
            {
                if (mIdDistintaFase != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaFase");
                    mIdDistintaFase = value;
                    RaiseNotifyPropertyChanged("IdDistintaFase");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaFase")]
        public int IdRigaFase
        {
            get { return mIdRigaFase; }
            set
            {
                if (mIdRigaFase != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaFase");
                    mIdRigaFase = value;
                    RaiseNotifyPropertyChanged("IdRigaFase");
                }
            }
        }

        [DataMember]
        [Column(Name = "SequenzaFase")]
        public int SequenzaFase
        {
            get { return mSequenzaFase; }
            set
            {
                if (mSequenzaFase != value)
                {
                    RaiseNotifyPropertyChanging("SequenzaFase");
                    mSequenzaFase = value;
                    RaiseNotifyPropertyChanged("SequenzaFase");
                }
            }
        }

        /// <summary>
        /// The column is CodFase. Like CodiceFiglio and CodicePadre, the column name is shortened
        /// from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFase")]
        public string CodiceFase
        {
            get { return mCodiceFase; }
            set
            {
                if (mCodiceFase != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        /// <summary>
        /// Feeds GestitoDettagli and, through it, GestitoDettagliOrUbicazioni. Neither of those
        /// raises a notification when this flag changes.
        /// </summary>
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
        /// This flag and the other lot flags after it are stored independently of GestitoLotti.
        /// They may be true while GestitoLotti is false, because the class does not enforce any
        /// dependency between them.
        /// </summary>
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
        /// Any string is accepted, including null. The value is not checked against GestitoLotti or
        /// GeneraCodiceLottoPreSalvataggio.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseNumerazioneLotti")]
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
        /// Feeds GestitoDettagli alongside GestitoLotti, so either flag on its own is enough to
        /// make that property true.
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
        /// Like the lot flags, the serial-number flags that follow are each set independently of
        /// GestitoMatricole, and no combination is rejected.
        /// </summary>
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

        [DataMember]
        [Column(Name = "ClasseNumerazioneMatricole")]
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

        [DataMember]
        [Column(Name = "MatricolaEsterna")]
        public bool MatricolaEsterna
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// Stored separately from MatricolaEsterna, so this can be true while MatricolaEsterna is
        /// false. The class keeps whatever combination callers assign.
        /// </summary>
        [DataMember]
        [Column(Name = "MatricolaEsternaObbligatoria")]
        public bool MatricolaEsternaObbligatoria
        {
            get { return mMatricolaEsternaObbligatoria; }
            set
            {
                if (mMatricolaEsternaObbligatoria != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsternaObbligatoria");
                    mMatricolaEsternaObbligatoria = value;
                    RaiseNotifyPropertyChanged("MatricolaEsternaObbligatoria");
                }
            }
        }

        /// <summary>
        /// This flag and CaricaDettagliAutomatici below are stored as plain flags. They are not
        /// derived from GestitoDettagli, even though their names refer to details.
        /// </summary>
        [DataMember]
        [Column(Name = "DettagliMovimentazioneObbligatori")]
        public bool DettagliMovimentazioneObbligatori
        {
            get { return mDettagliMovimentazioneObbligatori; }
            set
            {
                if (mDettagliMovimentazioneObbligatori != value)
                {
                    RaiseNotifyPropertyChanging("DettagliMovimentazioneObbligatori");
                    mDettagliMovimentazioneObbligatori = value;
                    RaiseNotifyPropertyChanged("DettagliMovimentazioneObbligatori");
                }
            }
        }

        [DataMember]
        [Column(Name = "CaricaDettagliAutomatici")]
        public bool CaricaDettagliAutomatici
        {
            get { return mCaricaDettagliAutomatici; }
            set
            {
                if (mCaricaDettagliAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("CaricaDettagliAutomatici");
                    mCaricaDettagliAutomatici = value;
                    RaiseNotifyPropertyChanged("CaricaDettagliAutomatici");
                }
            }
        }

        /// <summary>
        /// Stored independently of NumeroVarianti. Setting it to false does not reset the variant
        /// count.
        /// </summary>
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

        [DataMember]
        [Column(Name = "NumeroVarianti")]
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
        /// The analytic strings from here to the end of the stored properties use column names
        /// identical to their property names. Null and empty string count as different values in
        /// their setters.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleAnalitica")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        [DataMember]
        [Column(Name = "Commessa")]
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
        /// No check links SottoCommessa to Commessa, so a sub-value can be stored while Commessa is
        /// null.
        /// </summary>
        [DataMember]
        [Column(Name = "SottoCommessa")]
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

        [DataMember]
        [Column(Name = "CentroDiCosto")]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Last stored property. Like the others, it raises notifications only under its own name,
        /// SottoCentroDiCosto.
        /// </summary>
        [DataMember]
        [Column(Name = "SottoCentroDiCosto")]
        public string SottoCentroDiCosto
        {
            get { return mSottoCentroDiCosto; }
            set
            {
                if (mSottoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottoCentroDiCosto");
                    mSottoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottoCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Computed on every read with no field, DataMember or Column, so it is neither serialized
        /// nor mapped, and it raises no notification when GestitoLotti or GestitoMatricole changes.
        /// It is true when either flag is set: lots false and serials true gives true.
        /// </summary>
        public bool GestitoDettagli => GestitoLotti || GestitoMatricole;
        /// <summary>
        /// Returns false only when GestitoLotti, GestitoMatricole and Deposito_GestisceUbicazioni
        /// are all false. Because || short-circuits, the depot flag is not read once
        /// GestitoDettagli is already true.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni => GestitoDettagli || Deposito_GestisceUbicazioni;
        /// <summary>
        /// True whenever IdProposta and IdPropostaLink differ: 5 and 5 gives false, and 5 and 7
        /// gives true. A new row has both at 0 and so reports false until one of them is set. It is
        /// not serialized and raises no notification of its own.
        /// </summary>
        public bool IsPropostaGenerataDaLavorazioneEsterna => IdProposta != IdPropostaLink;

        #endregion

        #region Constructors

        #endregion
    }
}
