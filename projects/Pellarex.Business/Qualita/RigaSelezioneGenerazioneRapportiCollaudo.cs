/*
 * Holds one selectable row for generating digital test reports. It carries the origin document and
 * line, the linked document and line, the item, quantity and unit data, the reason and warehouse
 * flags, the lot, serial and variant settings, the job and sampling parameters, and the operator
 * and form choices. Every stored value sits in its own private backing field. Each is exposed
 * through a property whose setter raises the base class's changing and changed notifications, but
 * only when the value really differs. Each stored property is tagged for DataContract
 * serialization and mapped by name to a column. Three read-only properties at the end combine the
 * lot, serial and location flags; they are not serialized or mapped.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Riga della selezione proposta in fase di Generazione Rapporti di Collaudo digitali
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSelezioneGenerazioneRapportiCollaudo : AbstractTempTableItem
    {
        /// <summary>
        /// Every setter in this class follows the same steps. It compares the new value with the
        /// backing field, calls RaiseNotifyPropertyChanging with the property name, assigns the
        /// field, then calls RaiseNotifyPropertyChanged. If the value is equal, it returns without
        /// raising anything. For example, setting NrRiga to 3 twice raises one changing/changed
        /// pair, not two.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga { get { return mNrRiga; } set { if (mNrRiga != value) { RaiseNotifyPropertyChanging("NrRiga"); mNrRiga = value; RaiseNotifyPropertyChanged("NrRiga"); } } }
        /// <summary>
        /// Backing field for NrRiga. Writing it directly skips both notifications, so code outside
        /// the setter that assigns fields leaves listeners unaware of the change.
        /// </summary>
        private int mNrRiga;

        /// <summary>
        /// TipoOrigine is an enum, so a row that was never assigned holds that enum's zero value.
        /// Assigning that same zero value raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoOrigine")]
        public TipologiaDocumento TipoOrigine { get { return mTipoOrigine; } set { if (mTipoOrigine != value) { RaiseNotifyPropertyChanging("TipoOrigine"); mTipoOrigine = value; RaiseNotifyPropertyChanged("TipoOrigine"); } } }
        private TipologiaDocumento mTipoOrigine;

        /// <summary>
        /// IdMovMag defaults to 0 until it is set. Nothing here checks that it refers to an
        /// existing record.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovMag")]
        public int IdMovMag { get { return mIdMovMag; } set { if (mIdMovMag != value) { RaiseNotifyPropertyChanging("IdMovMag"); mIdMovMag = value; RaiseNotifyPropertyChanged("IdMovMag"); } } }
        private int mIdMovMag;

        /// <summary>
        /// IdRiga is kept apart from NrRiga. One is the selection's own row number, the other a
        /// separate identifier column, and this class never relates the two.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }
        private int mIdRiga;

        /// <summary>
        /// NrDettaglio is paired with NrDettaglioMovimentazione, which follows. They are
        /// independent ints, and neither setter touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio { get { return mNrDettaglio; } set { if (mNrDettaglio != value) { RaiseNotifyPropertyChanging("NrDettaglio"); mNrDettaglio = value; RaiseNotifyPropertyChanged("NrDettaglio"); } } }
        private int mNrDettaglio;

        /// <summary>
        /// The column name is NrDettaglioMov while the property is NrDettaglioMovimentazione.
        /// Renaming the property leaves the column mapping intact, but the string passed to the two
        /// Raise calls must then be changed by hand to keep notifications matching the property
        /// name.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione { get { return mNrDettaglioMovimentazione; } set { if (mNrDettaglioMovimentazione != value) { RaiseNotifyPropertyChanging("NrDettaglioMovimentazione"); mNrDettaglioMovimentazione = value; RaiseNotifyPropertyChanged("NrDettaglioMovimentazione"); } } }
        private int mNrDettaglioMovimentazione;

        /// <summary>
        /// For strings, != compares values, not references. Two distinct instances holding the same
        /// text count as equal and raise nothing. Going from null to an empty string counts as a
        /// change and raises both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get { return mNumeroDocumento; } set { if (mNumeroDocumento != value) { RaiseNotifyPropertyChanging("NumeroDocumento"); mNumeroDocumento = value; RaiseNotifyPropertyChanged("NumeroDocumento"); } } }
        private string mNumeroDocumento;

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind. Assigning the same instant with
        /// a different Kind raises nothing and keeps the old Kind in the field.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get { return mDataDocumento; } set { if (mDataDocumento != value) { RaiseNotifyPropertyChanging("DataDocumento"); mDataDocumento = value; RaiseNotifyPropertyChanged("DataDocumento"); } } }
        private DateTime mDataDocumento;

        /// <summary>
        /// DataRegistrazione is stored separately from DataDocumento. No ordering between the two
        /// dates is enforced here.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get { return mDataRegistrazione; } set { if (mDataRegistrazione != value) { RaiseNotifyPropertyChanging("DataRegistrazione"); mDataRegistrazione = value; RaiseNotifyPropertyChanged("DataRegistrazione"); } } }
        private DateTime mDataRegistrazione;

        /// <summary>
        /// The property shares its name with its enum type TipoAnagrafica. C# resolves the name by
        /// context, so the declaration and the comparison in the setter both compile without
        /// qualification.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica { get { return mTipoAnagrafica; } set { if (mTipoAnagrafica != value) { RaiseNotifyPropertyChanging("TipoAnagrafica"); mTipoAnagrafica = value; RaiseNotifyPropertyChanged("TipoAnagrafica"); } } }
        private TipoAnagrafica mTipoAnagrafica;

        /// <summary>
        /// IdAnagrafica and TipoAnagrafica are set independently. Nothing here keeps the id
        /// consistent with the kind chosen.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get { return mIdAnagrafica; } set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } } }
        private int mIdAnagrafica;

        /// <summary>
        /// RagioneSociale is a plain string with no length or null check. Whatever the caller
        /// assigns is stored as is.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; RaiseNotifyPropertyChanged("RagioneSociale"); } } }
        private string mRagioneSociale;

        /// <summary>
        /// The date is non-nullable, so a row with no requested date holds DateTime.MinValue rather
        /// than null. Readers must treat that value as "unset".
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresConsRichiesta")]
        public DateTime DataPresConsRichiesta { get { return mDataPresConsRichiesta; } set { if (mDataPresConsRichiesta != value) { RaiseNotifyPropertyChanging("DataPresConsRichiesta"); mDataPresConsRichiesta = value; RaiseNotifyPropertyChanged("DataPresConsRichiesta"); } } }
        private DateTime mDataPresConsRichiesta;

        /// <summary>
        /// The confirmed date works the same way as the requested one, and MinValue stands for "not
        /// confirmed". No rule ties the two dates together.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresConsConfermata")]
        public DateTime DataPresConsConfermata { get { return mDataPresConsConfermata; } set { if (mDataPresConsConfermata != value) { RaiseNotifyPropertyChanging("DataPresConsConfermata"); mDataPresConsConfermata = value; RaiseNotifyPropertyChanged("DataPresConsConfermata"); } } }
        private DateTime mDataPresConsConfermata;

        /// <summary>
        /// From here the Collegato properties mirror the origin identifiers: document type,
        /// document id, row id, detail number and movement detail number. They describe a second,
        /// linked document line. Each is set independently of its origin counterpart.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumentoCollegato")]
        public TipologiaDocumento TipoDocumentoCollegato { get { return mTipoDocumentoCollegato; } set { if (mTipoDocumentoCollegato != value) { RaiseNotifyPropertyChanging("TipoDocumentoCollegato"); mTipoDocumentoCollegato = value; RaiseNotifyPropertyChanged("TipoDocumentoCollegato"); } } }
        private TipologiaDocumento mTipoDocumentoCollegato;

        /// <summary>
        /// IdDocumentoCollegato defaults to 0. Zero is therefore what a row with no linked document
        /// carries, unless the caller assigns another value.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumentoCollegato")]
        public int IdDocumentoCollegato { get { return mIdDocumentoCollegato; } set { if (mIdDocumentoCollegato != value) { RaiseNotifyPropertyChanging("IdDocumentoCollegato"); mIdDocumentoCollegato = value; RaiseNotifyPropertyChanged("IdDocumentoCollegato"); } } }
        private int mIdDocumentoCollegato;

        [DataMember]
        [Column(Name = "IdRigaCollegato")]
        public int IdRigaCollegato { get { return mIdRigaCollegato; } set { if (mIdRigaCollegato != value) { RaiseNotifyPropertyChanging("IdRigaCollegato"); mIdRigaCollegato = value; RaiseNotifyPropertyChanged("IdRigaCollegato"); } } }
        private int mIdRigaCollegato;

        /// <summary>
        /// NrDettaglioCollegato pairs with NrDettaglio on the origin side, in the same way that
        /// IdRigaCollegato pairs with IdRiga.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioCollegato")]
        public int NrDettaglioCollegato { get { return mNrDettaglioCollegato; } set { if (mNrDettaglioCollegato != value) { RaiseNotifyPropertyChanging("NrDettaglioCollegato"); mNrDettaglioCollegato = value; RaiseNotifyPropertyChanged("NrDettaglioCollegato"); } } }
        private int mNrDettaglioCollegato;

        /// <summary>
        /// As with the origin field, the column name is the shortened NrDettaglioMovCollegato. The
        /// property name is NrDettaglioMovimentazioneCollegato, and that long name is what
        /// notifications carry.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMovCollegato")]
        public int NrDettaglioMovimentazioneCollegato { get { return mNrDettaglioMovimentazioneCollegato; } set { if (mNrDettaglioMovimentazioneCollegato != value) { RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneCollegato"); mNrDettaglioMovimentazioneCollegato = value; RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneCollegato"); } } }
        private int mNrDettaglioMovimentazioneCollegato;

        /// <summary>
        /// The property name Articolo differs from its column CodArt. Notifications use "Articolo",
        /// so bindings must use the property name, not the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get { return mArticolo; } set { if (mArticolo != value) { RaiseNotifyPropertyChanging("Articolo"); mArticolo = value; RaiseNotifyPropertyChanged("Articolo"); } } }
        private string mArticolo;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }
        private string mDescrizione;

        /// <summary>
        /// UnitaMisura maps to CodUnMis and UnitaMisuraBase to CodUnMisBase. Both are stored as
        /// given, and the class never converts between them.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura { get { return mUnitaMisura; } set { if (mUnitaMisura != value) { RaiseNotifyPropertyChanging("UnitaMisura"); mUnitaMisura = value; RaiseNotifyPropertyChanged("UnitaMisura"); } } }
        private string mUnitaMisura;

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase { get { return mUnitaMisuraBase; } set { if (mUnitaMisuraBase != value) { RaiseNotifyPropertyChanging("UnitaMisuraBase"); mUnitaMisuraBase = value; RaiseNotifyPropertyChanged("UnitaMisuraBase"); } } }
        private string mUnitaMisuraBase;

        /// <summary>
        /// Decimal equality ignores scale. If the field holds 1.0 and 1.00 is assigned, the values
        /// compare equal, so the field keeps 1.0 and no notification is raised.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione { get { return mFattoreConversione; } set { if (mFattoreConversione != value) { RaiseNotifyPropertyChanging("FattoreConversione"); mFattoreConversione = value; RaiseNotifyPropertyChanged("FattoreConversione"); } } }
        private decimal mFattoreConversione;

        /// <summary>
        /// Quantita and QuantitaBase are stored side by side, and nothing here computes one from
        /// the other using FattoreConversione. Any consistency among the three is up to the code
        /// that fills the row.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Quantita { get { return mQuantita; } set { if (mQuantita != value) { RaiseNotifyPropertyChanging("Quantita"); mQuantita = value; RaiseNotifyPropertyChanged("Quantita"); } } }
        private decimal mQuantita;

        /// <summary>
        /// QuantitaBase accepts any decimal, including zero or negative values; the setter only
        /// checks for a change.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaBase")]
        public decimal QuantitaBase { get { return mQuantitaBase; } set { if (mQuantitaBase != value) { RaiseNotifyPropertyChanging("QuantitaBase"); mQuantitaBase = value; RaiseNotifyPropertyChanged("QuantitaBase"); } } }
        private decimal mQuantitaBase;

        //Causale Collegata
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale { get { return mCausale; } set { if (mCausale != value) { RaiseNotifyPropertyChanging("Causale"); mCausale = value; RaiseNotifyPropertyChanged("Causale"); } } }
        private string mCausale;

        /// <summary>
        /// This flag sits in the reason group, next to Causale. The column name carries a
        /// CodCausale_ prefix, while the property uses a Causale_ prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale_MovDaDepADep")]
        public bool Causale_MovimentoDaDepositoADeposito { get { return mCausale_MovimentoDaDepositoADeposito; } set { if (mCausale_MovimentoDaDepositoADeposito != value) { RaiseNotifyPropertyChanging("Causale_MovimentoDaDepositoADeposito"); mCausale_MovimentoDaDepositoADeposito = value; RaiseNotifyPropertyChanged("Causale_MovimentoDaDepositoADeposito"); } } }
        private bool mCausale_MovimentoDaDepositoADeposito;

        /// <summary>
        /// Causale_FlagQtaDisponibile is typed Segno and maps to the column
        /// CodCausale_FlagQtaDisponibile. It defaults to Segno's zero value.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale_FlagQtaDisponibile")]
        public Segno Causale_FlagQtaDisponibile { get { return mCausale_FlagQtaDisponibile; } set { if (mCausale_FlagQtaDisponibile != value) { RaiseNotifyPropertyChanging("Causale_FlagQtaDisponibile"); mCausale_FlagQtaDisponibile = value; RaiseNotifyPropertyChanged("Causale_FlagQtaDisponibile"); } } }
        private Segno mCausale_FlagQtaDisponibile;

        //Campi documento/magazzino
        [DataMember]
        [Column(Name = "CodDep")]
        public string Deposito { get { return mDeposito; } set { if (mDeposito != value) { RaiseNotifyPropertyChanging("Deposito"); mDeposito = value; RaiseNotifyPropertyChanged("Deposito"); } } }
        /// <summary>
        /// Deposito and DepositoOperativo map to CodDep and CodDepOperativo. They are separate
        /// strings and may hold the same or different codes.
        /// </summary>
        private string mDeposito;

        [DataMember]
        [Column(Name = "CodDepOperativo")]
        public string DepositoOperativo { get { return mDepositoOperativo; } set { if (mDepositoOperativo != value) { RaiseNotifyPropertyChanging("DepositoOperativo"); mDepositoOperativo = value; RaiseNotifyPropertyChanged("DepositoOperativo"); } } }
        private string mDepositoOperativo;

        /// <summary>
        /// Deposito_GestisceUbicazioni is the only input to GestisceUbicazioni below. Through that
        /// property it also feeds GestitoDettagliOrUbicazioni.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDep_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni { get { return mDeposito_GestisceUbicazioni; } set { if (mDeposito_GestisceUbicazioni != value) { RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni"); mDeposito_GestisceUbicazioni = value; RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni"); } } }
        private bool mDeposito_GestisceUbicazioni;

        /// <summary>
        /// Deposito_NumeroCoordinate is a short, so the largest value it can hold is 32767. Values
        /// come straight from the column with no range check.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDep_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate { get { return mDeposito_NumeroCoordinate; } set { if (mDeposito_NumeroCoordinate != value) { RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate"); mDeposito_NumeroCoordinate = value; RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate"); } } }
        private short mDeposito_NumeroCoordinate;

        /// <summary>
        /// Deposito_UbicazioniFacoltative is stored apart from Deposito_GestisceUbicazioni. The
        /// computed properties below read only the latter.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDep_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative { get { return mDeposito_UbicazioniFacoltative; } set { if (mDeposito_UbicazioniFacoltative != value) { RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative"); mDeposito_UbicazioniFacoltative = value; RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative"); } } }
        private bool mDeposito_UbicazioniFacoltative;

        /// <summary>
        /// In this group Column comes before DataMember. Attribute order has no effect, so these
        /// properties map and serialize exactly like the others.
        /// </summary>
        [Column(Name = "GestitoLotti")]
        [DataMember]
        public bool GestitoLotti { get { return mGestitoLotti; } set { if (mGestitoLotti != value) { RaiseNotifyPropertyChanging("GestitoLotti"); mGestitoLotti = value; RaiseNotifyPropertyChanged("GestitoLotti"); } } }
        private bool mGestitoLotti;

        /// <summary>
        /// LottiAutomatici, LottiCaricoAutomatico and LottiScaricoAutomatico are three independent
        /// flags. None of them is read by GestitoDettagli, which looks only at GestitoLotti.
        /// </summary>
        [Column(Name = "LottiAutomatici")]
        [DataMember]
        public bool LottiAutomatici { get { return mLottiAutomatici; } set { if (mLottiAutomatici != value) { RaiseNotifyPropertyChanging("LottiAutomatici"); mLottiAutomatici = value; RaiseNotifyPropertyChanged("LottiAutomatici"); } } }
        private bool mLottiAutomatici;

        [Column(Name = "LottiCaricoAutomatico")]
        [DataMember]
        public bool LottiCaricoAutomatico { get { return mLottiCaricoAutomatico; } set { if (mLottiCaricoAutomatico != value) { RaiseNotifyPropertyChanging("LottiCaricoAutomatico"); mLottiCaricoAutomatico = value; RaiseNotifyPropertyChanged("LottiCaricoAutomatico"); } } }
        private bool mLottiCaricoAutomatico;

        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico { get { return mLottiScaricoAutomatico; } set { if (mLottiScaricoAutomatico != value) { RaiseNotifyPropertyChanging("LottiScaricoAutomatico"); mLottiScaricoAutomatico = value; RaiseNotifyPropertyChanged("LottiScaricoAutomatico"); } } }
        private bool mLottiScaricoAutomatico;

        /// <summary>
        /// GeneraCodiceLottoPreSalvataggio and ClasseNumerazioneLotti are stored here but never
        /// read inside this class.
        /// </summary>
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio { get { return mGeneraCodiceLottoPreSalvataggio; } set { if (mGeneraCodiceLottoPreSalvataggio != value) { RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio"); mGeneraCodiceLottoPreSalvataggio = value; RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio"); } } }
        private bool mGeneraCodiceLottoPreSalvataggio;

        [Column(Name = "CodClasseNumerazioneLotti")]
        [DataMember]
        public string ClasseNumerazioneLotti { get { return mClasseNumerazioneLotti; } set { if (mClasseNumerazioneLotti != value) { RaiseNotifyPropertyChanging("ClasseNumerazioneLotti"); mClasseNumerazioneLotti = value; RaiseNotifyPropertyChanged("ClasseNumerazioneLotti"); } } }
        private string mClasseNumerazioneLotti;

        /// <summary>
        /// GestitoMatricole is, together with GestitoLotti, one of the two inputs to
        /// GestitoDettagli.
        /// </summary>
        [Column(Name = "GestitoMatricole")]
        [DataMember]
        public bool GestitoMatricole { get { return mGestitoMatricole; } set { if (mGestitoMatricole != value) { RaiseNotifyPropertyChanging("GestitoMatricole"); mGestitoMatricole = value; RaiseNotifyPropertyChanged("GestitoMatricole"); } } }
        private bool mGestitoMatricole;

        /// <summary>
        /// The serial-number flags repeat the lot flags one for one: automatic, automatic on load,
        /// automatic on unload, code before save, and numbering class.
        /// </summary>
        [Column(Name = "MatricoleAutomatiche")]
        [DataMember]
        public bool MatricoleAutomatiche { get { return mMatricoleAutomatiche; } set { if (mMatricoleAutomatiche != value) { RaiseNotifyPropertyChanging("MatricoleAutomatiche"); mMatricoleAutomatiche = value; RaiseNotifyPropertyChanged("MatricoleAutomatiche"); } } }
        private bool mMatricoleAutomatiche;

        [Column(Name = "MatricoleCaricoAutomatico")]
        [DataMember]
        public bool MatricoleCaricoAutomatico { get { return mMatricoleCaricoAutomatico; } set { if (mMatricoleCaricoAutomatico != value) { RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico"); mMatricoleCaricoAutomatico = value; RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico"); } } }
        private bool mMatricoleCaricoAutomatico;

        [Column(Name = "MatricoleScaricoAutomatico")]
        [DataMember]
        public bool MatricoleScaricoAutomatico { get { return mMatricoleScaricoAutomatico; } set { if (mMatricoleScaricoAutomatico != value) { RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico"); mMatricoleScaricoAutomatico = value; RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico"); } } }
        private bool mMatricoleScaricoAutomatico;

        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio { get { return mGeneraCodiceMatricolaPreSalvataggio; } set { if (mGeneraCodiceMatricolaPreSalvataggio != value) { RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio"); mGeneraCodiceMatricolaPreSalvataggio = value; RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio"); } } }
        private bool mGeneraCodiceMatricolaPreSalvataggio;

        [Column(Name = "CodClasseNumerazioneMatricole")]
        [DataMember]
        public string ClasseNumerazioneMatricole { get { return mClasseNumerazioneMatricole; } set { if (mClasseNumerazioneMatricole != value) { RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole"); mClasseNumerazioneMatricole = value; RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole"); } } }
        private string mClasseNumerazioneMatricole;

        /// <summary>
        /// GestitoVarianti and NumeroVarianti are stored independently. A row may hold a nonzero
        /// count while the flag is false, since nothing here checks one against the other.
        /// </summary>
        [Column(Name = "GestitoVarianti")]
        [DataMember]
        public bool GestitoVarianti { get { return mGestitoVarianti; } set { if (mGestitoVarianti != value) { RaiseNotifyPropertyChanging("GestitoVarianti"); mGestitoVarianti = value; RaiseNotifyPropertyChanged("GestitoVarianti"); } } }
        private bool mGestitoVarianti;

        [Column(Name = "NrVarianti")]
        [DataMember]
        public short NumeroVarianti { get { return mNumeroVarianti; } set { if (mNumeroVarianti != value) { RaiseNotifyPropertyChanging("NumeroVarianti"); mNumeroVarianti = value; RaiseNotifyPropertyChanged("NumeroVarianti"); } } }
        private short mNumeroVarianti;

        /// <summary>
        /// CausaleAnaliticaCommessa, Commessa and SottoCommessa map to their Cod-prefixed columns.
        /// No parent/child check between job and sub-job is done here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa { get { return mCausaleAnaliticaCommessa; } set { if (mCausaleAnaliticaCommessa != value) { RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa"); mCausaleAnaliticaCommessa = value; RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa"); } } }
        private string mCausaleAnaliticaCommessa;

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { get { return mCommessa; } set { if (mCommessa != value) { RaiseNotifyPropertyChanging("Commessa"); mCommessa = value; RaiseNotifyPropertyChanged("Commessa"); } } }
        private string mCommessa;

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa { get { return mSottoCommessa; } set { if (mSottoCommessa != value) { RaiseNotifyPropertyChanging("SottoCommessa"); mSottoCommessa = value; RaiseNotifyPropertyChanged("SottoCommessa"); } } }
        private string mSottoCommessa;

        /// <summary>
        /// The property is LivelloIspezione, but its column is simply CodLivello.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLivello")]
        public string LivelloIspezione { get { return mLivelloIspezione; } set { if (mLivelloIspezione != value) { RaiseNotifyPropertyChanging("LivelloIspezione"); mLivelloIspezione = value; RaiseNotifyPropertyChanged("LivelloIspezione"); } } }
        private string mLivelloIspezione;

        /// <summary>
        /// GradoSeverita is a plain int with no bounds. Any value the source provides is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "GradoSeverita")]
        public int GradoSeverita { get { return mGradoSeverita; } set { if (mGradoSeverita != value) { RaiseNotifyPropertyChanging("GradoSeverita"); mGradoSeverita = value; RaiseNotifyPropertyChanged("GradoSeverita"); } } }
        private int mGradoSeverita;

        /// <summary>
        /// TipoCampionamento shares its name with its enum type, just as TipoAnagrafica does.
        /// PercCampionamento and NumeroCampioni, which follow, are stored alongside it, and the
        /// class does not pick between them based on the type.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCampionamento")]
        public TipoCampionamento TipoCampionamento { get { return mTipoCampionamento; } set { if (mTipoCampionamento != value) { RaiseNotifyPropertyChanging("TipoCampionamento"); mTipoCampionamento = value; RaiseNotifyPropertyChanged("TipoCampionamento"); } } }
        private TipoCampionamento mTipoCampionamento;

        /// <summary>
        /// The percentage is a decimal with no range check, so values outside 0–100 are stored as
        /// given.
        /// </summary>
        [DataMember]
        [Column(Name = "PercCampionamento")]
        public decimal PercCampionamento { get { return mPercCampionamento; } set { if (mPercCampionamento != value) { RaiseNotifyPropertyChanging("PercCampionamento"); mPercCampionamento = value; RaiseNotifyPropertyChanged("PercCampionamento"); } } }
        private decimal mPercCampionamento;

        [DataMember]
        [Column(Name = "NumeroCampioni")]
        public int NumeroCampioni { get { return mNumeroCampioni; } set { if (mNumeroCampioni != value) { RaiseNotifyPropertyChanging("NumeroCampioni"); mNumeroCampioni = value; RaiseNotifyPropertyChanged("NumeroCampioni"); } } }
        private int mNumeroCampioni;

        /// <summary>
        /// CodUnMisUnita keeps its column name as the property name. QuantitaUnita, which follows,
        /// is the quantity expressed in that unit.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMisUnita")]
        public string CodUnMisUnita { get { return mCodUnMisUnita; } set { if (mCodUnMisUnita != value) { RaiseNotifyPropertyChanging("CodUnMisUnita"); mCodUnMisUnita = value; RaiseNotifyPropertyChanged("CodUnMisUnita"); } } }
        private string mCodUnMisUnita;

        [DataMember]
        [Column(Name = "QtaUnita")]
        public decimal QuantitaUnita { get { return mQuantitaUnita; } set { if (mQuantitaUnita != value) { RaiseNotifyPropertyChanging("QuantitaUnita"); mQuantitaUnita = value; RaiseNotifyPropertyChanged("QuantitaUnita"); } } }
        private decimal mQuantitaUnita;

        /// <summary>
        /// PercDifettiRifiuto and PercDifettiAccettazione are set independently. Nothing here
        /// requires one to be above or below the other.
        /// </summary>
        [DataMember]
        [Column(Name = "PercDifettiRifiuto")]
        public decimal PercDifettiRifiuto { get { return mPercDifettiRifiuto; } set { if (mPercDifettiRifiuto != value) { RaiseNotifyPropertyChanging("PercDifettiRifiuto"); mPercDifettiRifiuto = value; RaiseNotifyPropertyChanged("PercDifettiRifiuto"); } } }
        private decimal mPercDifettiRifiuto;

        [DataMember]
        [Column(Name = "PercDifettiAccettazione")]
        public decimal PercDifettiAccettazione { get { return mPercDifettiAccettazione; } set { if (mPercDifettiAccettazione != value) { RaiseNotifyPropertyChanging("PercDifettiAccettazione"); mPercDifettiAccettazione = value; RaiseNotifyPropertyChanged("PercDifettiAccettazione"); } } }
        private decimal mPercDifettiAccettazione;

        /// <summary>
        /// TipoQuantitaApplicazioneRegole is stored as an enum and not read inside this class.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoQuantitaApplicazioneRegole")]
        public TipoQuantitaApplicazioneRegole TipoQuantitaApplicazioneRegole { get { return mTipoQuantitaApplicazioneRegole; } set { if (mTipoQuantitaApplicazioneRegole != value) { RaiseNotifyPropertyChanging("TipoQuantitaApplicazioneRegole"); mTipoQuantitaApplicazioneRegole = value; RaiseNotifyPropertyChanged("TipoQuantitaApplicazioneRegole"); } } }
        private TipoQuantitaApplicazioneRegole mTipoQuantitaApplicazioneRegole;

        /// <summary>
        /// Operatore carries a Required attribute titled "Operatore". The setter itself still
        /// accepts null or empty strings.
        /// </summary>
        [DataMember]
        [Required(Title = "Operatore")]
        [Column(Name = "CodOperatore")]
        public string Operatore { get { return mOperatore; } set { if (mOperatore != value) { RaiseNotifyPropertyChanging("Operatore"); mOperatore = value; RaiseNotifyPropertyChanged("Operatore"); } } }
        private string mOperatore;

        /// <summary>
        /// Reparto is marked Required in the same way as Operatore, with the title "Reparto".
        /// </summary>
        [DataMember]
        [Required(Title = "Reparto")]
        [Column(Name = "CodReparto")]
        public string Reparto { get { return mReparto; } set { if (mReparto != value) { RaiseNotifyPropertyChanging("Reparto"); mReparto = value; RaiseNotifyPropertyChanged("Reparto"); } } }
        private string mReparto;

        /// <summary>
        /// IdModuloFornitura is an int, so an unassigned row holds 0 rather than null.
        /// </summary>
        [DataMember]
        [Required(Title = "Modulo Fornitura")]
        [Column(Name = "IdModuloFornitura")]
        public int IdModuloFornitura { get { return mIdModuloFornitura; } set { if (mIdModuloFornitura != value) { RaiseNotifyPropertyChanging("IdModuloFornitura"); mIdModuloFornitura = value; RaiseNotifyPropertyChanged("IdModuloFornitura"); } } }
        private int mIdModuloFornitura;

        /// <summary>
        /// IdModuloCampionatura, like IdModuloFornitura, is marked Required and defaults to 0.
        /// </summary>
        [DataMember]
        [Required(Title = "Modulo Campionatura")]
        [Column(Name = "IdModuloCampionatura")]
        public int IdModuloCampionatura { get { return mIdModuloCampionatura; } set { if (mIdModuloCampionatura != value) { RaiseNotifyPropertyChanging("IdModuloCampionatura"); mIdModuloCampionatura = value; RaiseNotifyPropertyChanged("IdModuloCampionatura"); } } }
        private int mIdModuloCampionatura;

        #region "TIPI"

        /// <summary>
        /// GestitoDettagli is true when lots, serials or both are managed. For example, lots false
        /// and serials true gives true. It has no DataMember or Column, so it is neither serialized
        /// nor mapped. Changing GestitoLotti or GestitoMatricole raises notifications only under
        /// those names, so bindings to this property must re-read it.
        /// </summary>
        public bool GestitoDettagli { get { return this.GestitoLotti || this.GestitoMatricole; } }
        /// <summary>
        /// GestisceUbicazioni passes Deposito_GestisceUbicazioni through unchanged;
        /// Deposito_UbicazioniFacoltative plays no part.
        /// </summary>
        public bool GestisceUbicazioni { get { return this.Deposito_GestisceUbicazioni; } }
        /// <summary>
        /// GestitoDettagliOrUbicazioni combines the two properties above. For example, lots false,
        /// serials false and locations true gives true; all three false gives false.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni { get { return this.GestitoDettagli || this.GestisceUbicazioni; } }

        #endregion
    }
}
