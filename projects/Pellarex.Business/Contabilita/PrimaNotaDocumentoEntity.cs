/*
 * Holds the header of a document-type journal entry (prima nota) together with its VAT rows, and
 * turns those rows into the entry's ledger rows. Edits to a VAT row go through
 * CalcolaImportiRigheIva, which sets the row's amounts in both currencies and then calls
 * CalcolaTotaliIva to refresh the document totals. GestisciRigheSezioneContabile then reads those
 * totals to build, in a fixed order, the CliFor row, the VAT rows, the indetraibile row, the
 * contropartita and the ritenuta giroconto pair. So totals must be current before the ledger rows
 * are built, and SetAliquoteIva must run before any VAT row is calculated. The validation
 * overrides only add Warning messages, and SetControparte, SetCausale and SetSezionale copy
 * defaults from the chosen counterparty, causale and configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.Common;
using OriginaleEntityState = Pellarex.EstroAF.CardEntityState;
using Pellarex.Enum;
using Pellarex.Intrastat;
using System.Data.SqlTypes;
using Pellarex.Contabilita;
using Pellarex.Scadenziario;

namespace  Pellarex.Contabilita
{
    /// <summary>
    /// Abstract entity serialized by DataContract under short member names ("T" plus a number), so
    /// the wire name is fixed by each DataMember Name, not by the property name. Column attributes
    /// give the storage column, which often differs from the property, for example TipoControparte
    /// maps to TipoCliFor and DocumentoCollegato to IdLink.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class PrimaNotaDocumentoEntity : Pellarex.Contabilita.PrimaNotaEntity
    {
        #region * costanti *
        /// <summary>
        /// Fixed row numbers for the document's ledger rows. RIGA_IVA and RIGA_IVA_INTRA match the
        /// literal positions 2 and 3 that GestisciRigaIva uses when it inserts the normal VAT row
        /// and the integration VAT row.
        /// </summary>
        private const Int16 RIGA_CF = 1;
        private const Int16 RIGA_IVA = 2;
        private const Int16 RIGA_IVA_INTRA = 3;
#endregion

        #region * member variable *
        /// <summary>
        /// Backing fields for the notifying properties below. Each setter wraps the write in
        /// RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged using the property name as a
        /// string, so a property rename needs the matching string changed too.
        /// </summary>
        private bool mRegIvaMargineGlobaleManuali;
        /// <summary>
        /// Set to DBHelper.NullDateValue by AssegnaDataCompetenzaIva when the document is in
        /// sospensione, so a null date here is a valid state and not only "not yet entered".
        /// </summary>
        private DateTime mDataCompetenzaIva;
        private DateTime mDataPlafond;
        private TipoAnagraficaOperativa mTipoControparte;
        private int mIdAnagrafica;
        /// <summary>
        /// The document totals here and below are sums over RigheIva written by CalcolaTotaliIva;
        /// the VB variants are the counterparts in the base currency obtained through CambioEDI.
        /// </summary>
        private decimal mTotaleImponibile;
        private decimal mTotaleImposta;
        private decimal mTotaleImpostaVB;
        private decimal mTotaleImponibileVB;
        private decimal mTotaleNonImponibile;
        private decimal mTotaleNonImponibileVB;
        private bool mInSospensione;
        private bool mQuadraImpostaInValuta;
        private bool mMonteAcquisti;
        private bool mGeneraAutofattura;
        /// <summary>
        /// Filled only from GetTotalePlafond, and only when the causale's register is Acquisti; for
        /// other registers it keeps whatever value it had.
        /// </summary>
        private decimal mImportoPlafond;
        private decimal mImportoPlafondPrecedente;
        private bool mFiscalitaAgevolata;
        private bool mIntracomunitario;
        private bool mReverseCharge;
        private bool mNoIntraBis;
        private bool mNoIntraQuater;
        private int mDocumentoCollegato;
        private string mCodiceCUP;
        private string mCodiceCIG;
        private bool mEscludiDaElenco;
        private decimal mTotaleIvaIndetraibile;
        private decimal mTotaleIvaIndetraibileVB;
        private decimal mTotaleIvaACosto;
        private decimal mTotaleIvaACostoVB;
        private int mIdMovCespite;
        private string mTipoDocumentoPA;
        private bool mSoggettoARitenutaAccontoAttiva;
        private bool mRitenutaAccontoManuale;
        private decimal mImponibileIrpef;
        private decimal mImponibileIrpefVB;
        private decimal mPercentualeRitenutaAccontoAttiva;
        /// <summary>
        /// Current ritenuta amounts produced by CalcolaRitenutaAccontoAttiva unless
        /// RitenutaAccontoManuale is set; InserisciRigheRAA books these values.
        /// </summary>
        private decimal mRitenuta;
        private decimal mRitenutaVB;
        /// <summary>
        /// RimuoviRigheRAA locates the previously inserted giroconto rows by comparing their
        /// amounts with this value, so it must hold the Ritenuta the rows were created with.
        /// </summary>
        private decimal mOldRitenuta;
        /// <summary>
        /// Stored as decimal although IdAnagrafica is an int; RimuoviRigheRAA compares it with each
        /// row's IdAnagrafica, which widens the int for the comparison.
        /// </summary>
        private decimal mOldIdAnagrafica;
        private decimal mTotaleImpostaReverseChargeVB;
        private Pellarex.Enum.StatoDocumentoPA mStatoDocPACollegato;
        private string mTipoDocPACollegato;
        private Pellarex.Enum.StatoDocumentoPA mStatoDocPA;
        private decimal mCostoAcquistoBeneEsportato;
        private bool mEscludiRegIvaMargine;
        private int mIdDocTrasmissione;
        private string mNomeFileXml;
        private string mNomeFileXmlAcquisti;
        private bool mGestioneAttivitaSeparate;
        private bool mPrimaNotaAlMargine;
        private bool mClienteFidoGestito;
        private bool mRegistroVentilato;
        private bool mPercipiente;
        private int mIdDichiarazione;
        private int mIdDichiarazione2;
        private decimal mTotaleDichiarazioneIntento;
        /// <summary>
        /// Toggled by CalcolaTotali; only the change of value matters, to raise a notification each
        /// time totals are recomputed.
        /// </summary>
        private bool mRefreshWidget;
        private string mCodAttivita;
        private Pellarex.Enum.StatoDocumentoPA mOldStatoDocPACollegato;
        private Pellarex.Enum.StatoDocumentoPA mOldStatoDocumentoPA;
        #endregion

        #region * costruttore *
		/// <summary>
		/// Parameterless constructor; all state arrives later through property setters and the Set
		/// methods, so no field is guaranteed to be initialised here (RigheIva included).
		/// </summary>
		public PrimaNotaDocumentoEntity()
		{
		}
        #endregion


        #region * property *
        /// <summary>
        /// Assigned only through the SetIntrastat overloads. GeneraParametriIntrastat copes with
        /// null by passing a new empty TestaIntrastat and IdIntrastat 0.
        /// </summary>
        [DataMember(Name = "T106")]
        public TestaIntrastat TestaIntrastat { get; protected set; }
        /// <summary>
        /// VAT rate table used by CalcolaImportiRigheIva and CalcolaImportoRigheBLEscluse. Both
        /// call LINQ on it, so SetAliquoteIva must have been called first; a null source makes
        /// those LINQ calls throw ArgumentNullException.
        /// </summary>
        [DataMember(Name = "T75")]
        public IEnumerable<Pellarex.Common.AliquotaIva> AliquoteIvaEDI { get; protected set; }
        /// <summary>
        /// Unlike most setters here, this one has no equality check, so assigning the same value
        /// still raises both notifications.
        /// </summary>
        [DataMember(Name = "T161"), NoTemplate, Column(Name = "RegIvaMargineGlobaleManuali")]
        public bool RegIvaMargineGlobaleManuali
        {
            get
            {
                return mRegIvaMargineGlobaleManuali;
            }
            set
            {
                this.RaiseNotifyPropertyChanging("RegIvaMargineGlobaleManuali");
                mRegIvaMargineGlobaleManuali = value;
                this.RaiseNotifyPropertyChanged("RegIvaMargineGlobaleManuali");
            }
        }
        /// <summary>
        /// Stored in column DataIva. The equality check skips notifications when the value does not
        /// change, which keeps repeated assignments from CompletaDatiMancantiTestaDocumento quiet.
        /// </summary>
        [DataMember(Name = "T103"), NoTemplate, Column(Name = "DataIva")]
        public DateTime DataCompetenzaIva
        {
            get
            {
                return mDataCompetenzaIva;
            }
            set
            {
                if (mDataCompetenzaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaIva");
                    mDataCompetenzaIva = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaIva");
                }
            }
        }
        /// <summary>
        /// OnIsValid warns when this is null on a FatturaRicevuta in the Acquisti register.
        /// </summary>
        [DataMember(Name = "T104"), NoTemplate, Column(Name = "DataPlafond")]
        public DateTime DataPlafond
        {
            get
            {
                return mDataPlafond;
            }
            set
            {
                if (mDataPlafond != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPlafond");
                    mDataPlafond = value;
                    this.RaiseNotifyPropertyChanged("DataPlafond");
                }
            }
        }

        /// <summary>
        /// Type of counterparty, stored as TipoCliFor. SetCausale sets it from the causale for
        /// Added or Copy entities and SetControparte from the counterparty; GestisciRigaCliFor
        /// copies it to the CliFor row.
        /// </summary>
        [DataMember(Name = "T18"), Column(Name = "TipoCliFor")]
        public TipoAnagraficaOperativa TipoControparte
        {
            get
            {
                return mTipoControparte;
            }
            set
            {
                if (mTipoControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoControparte");
                    mTipoControparte = value;
                    this.RaiseNotifyPropertyChanged("TipoControparte");
                }
            }
        }
        /// <summary>
        /// Marked Required with the title Anagrafica; GestisciRigaCliFor, InserisciRigheRAA and the
        /// analytic parameter builders all copy this id into their rows or parameters.
        /// </summary>
        [DataMember(Name = "T19"), Column(Name = "IdAnagrafica"), Required(Title = "Anagrafica")]
        public override int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// Sum of RigheIva.Imponibile when CalcolaTotaliIva runs with ancheBD true.
        /// GestisciRigaCliFor uses it in place of TotaleDocumento for intra-community purchases.
        /// </summary>
        [DataMember(Name = "T23"), Column(Name = "TotImponibile")]
        public decimal TotaleImponibile
        {
            get
            {
                return mTotaleImponibile;
            }
            set
            {
                if (mTotaleImponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImponibile");
                    mTotaleImponibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleImponibile");
                }
            }
        }
        /// <summary>
        /// Sum of RigheIva.Imposta. GestisciRigaIva subtracts the indetraibile and a-costo parts
        /// from it to get the VAT booked on the VAT row.
        /// </summary>
        [DataMember(Name = "T25"), Column(Name = "TotImposta")]
        public decimal TotaleImposta
        {
            get
            {
                return mTotaleImposta;
            }
            set
            {
                if (mTotaleImposta != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImposta");
                    mTotaleImposta = value;
                    this.RaiseNotifyPropertyChanged("TotaleImposta");
                }
            }
        }
        /// <summary>
        /// Base-currency counterpart of TotaleImposta, summed from each row's ImpostaVB rather than
        /// converted from the total, so it can differ from a direct conversion by row rounding.
        /// </summary>
        [DataMember(Name = "T27"), Column(Name = "TotImpostaVB")]
        public decimal TotaleImpostaVB
        {
            get
            {
                return mTotaleImpostaVB;
            }
            set
            {
                if (mTotaleImpostaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImpostaVB");
                    mTotaleImpostaVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleImpostaVB");
                }
            }
        }
        [DataMember(Name = "T28"), Column(Name = "TotImponibileVB")]
        public decimal TotaleImponibileVB
        {
            get
            {
                return mTotaleImponibileVB;
            }
            set
            {
                if (mTotaleImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImponibileVB");
                    mTotaleImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleImponibileVB");
                }
            }
        }
        /// <summary>
        /// Only rows that have a CodiceIva and TipoNonImponibile set contribute here, so a row with
        /// a blank code is never counted even if flagged.
        /// </summary>
        [DataMember(Name = "T129"),Column(Name = "TotNonImp")]
        public decimal TotaleNonImponibile
        {
            get
            {
                return mTotaleNonImponibile;
            }
            set
            {
                if (mTotaleNonImponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleNonImponibile");
                    mTotaleNonImponibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleNonImponibile");
                }
            }
        }
        [DataMember(Name = "T130"), Column(Name = "TotNonImpVB")]
        public decimal TotaleNonImponibileVB
        {
            get
            {
                return mTotaleNonImponibileVB;
            }
            set
            {
                if (mTotaleNonImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleNonImponibileVB");
                    mTotaleNonImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleNonImponibileVB");
                }
            }
        }
        /// <summary>
        /// Passed to DateUtility.SetDefaultDate and used by AssegnaDataCompetenzaIva to clear the
        /// IVA competence date. SetControparte copies it from the counterparty except in the
        /// Corrispettivi register.
        /// </summary>
        [DataMember(Name = "T33"), Column(Name = "InSospensione")]
        public bool InSospensione
        {
            get
            {
                return mInSospensione;
            }
            set
            {
                if (mInSospensione != value)
                {
                    this.RaiseNotifyPropertyChanging("InSospensione");
                    mInSospensione = value;
                    this.RaiseNotifyPropertyChanged("InSospensione");
                }
            }
        }
        /// <summary>
        /// CalcolaImportiRigheIva picks its rounding path from Impostazioni.QuadraImpostaInValuta,
        /// not from this property.
        /// </summary>
        [DataMember(Name = "T39"), Column(Name = "QuadraImpostaInValuta")]
        public bool QuadraImpostaInValuta
        {
            get
            {
                return mQuadraImpostaInValuta;
            }
            set
            {
                if (mQuadraImpostaInValuta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuadraImpostaInValuta");
                    mQuadraImpostaInValuta = value;
                    this.RaiseNotifyPropertyChanged("QuadraImpostaInValuta");
                }
            }
        }
        /// <summary>
        /// Document-level flag; ImpostaFlagMonteAcquistiRigheIva copies a flag to each VAT row
        /// separately, and setting this property does not touch the rows.
        /// </summary>
        [DataMember(Name = "T44"), Column(Name = "MonteAcquisti")]
        public bool MonteAcquisti
        {
            get
            {
                return mMonteAcquisti;
            }
            set
            {
                if (mMonteAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("MonteAcquisti");
                    mMonteAcquisti = value;
                    this.RaiseNotifyPropertyChanged("MonteAcquisti");
                }
            }
        }
        /// <summary>
        /// SetControparte forces this to false when the causale's operation is Nessuna. When true,
        /// IsPrimaNotaSplitPayment returns false, and OnIsValid warns if it is combined with
        /// TipoDocumentoPA TD28 on a purchase.
        /// </summary>
        [DataMember(Name = "T153"), Column(Name = "GeneraAutofattura")]
        public bool GeneraAutofattura
        {
            get
            {
                return mGeneraAutofattura;
            }
            set
            {
                if (mGeneraAutofattura != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraAutofattura");
                    mGeneraAutofattura = value;
                    this.RaiseNotifyPropertyChanged("GeneraAutofattura");
                }
            }
        }
        /// <summary>
        /// Plafond amount recomputed by CalcolaTotaliIva for purchase causali; it has no Column
        /// attribute, unlike most notifying properties.
        /// </summary>
        [DataMember(Name = "T61")]
        public decimal ImportoPlafond { get { return mImportoPlafond; } set { if (mImportoPlafond != value) { this.RaiseNotifyPropertyChanging("ImportoPlafond"); mImportoPlafond = value; this.RaiseNotifyPropertyChanged("ImportoPlafond"); } } }
        [DataMember(Name = "T62")]
        public decimal ImportoPlafondPrecedente { get { return mImportoPlafondPrecedente; } set { if (mImportoPlafondPrecedente != value) { this.RaiseNotifyPropertyChanging("ImportoPlafondPrecedente"); mImportoPlafondPrecedente = value; this.RaiseNotifyPropertyChanged("ImportoPlafondPrecedente"); } } }
        /// <summary>
        /// Plain auto-properties from here on raise no change notifications, so bindings do not see
        /// their updates.
        /// </summary>
        [DataMember(Name = "T66")]
        public DateTime DataPlafondPrecedente { get; set; }
        [DataMember(Name = "T113")]
        public bool DocumentoChiusoForzatamente { get; set; }
        /// <summary>
        /// Computed only; has no DataMember, so it is never serialized and always follows the two
        /// flags.
        /// </summary>
        public bool IsIntrastatOrReverseCharge
        {
            get { return Intracomunitario || ReverseCharge; }
        }
        [DataMember(Name = "T60"), Column(Name = "FiscalitaBL")]
        public bool FiscalitaAgevolata
        {
            get
            {
                return mFiscalitaAgevolata;
            }
            set
            {
                if (mFiscalitaAgevolata != value)
                {
                    this.RaiseNotifyPropertyChanging("FiscalitaAgevolata");
                    mFiscalitaAgevolata = value;
                    this.RaiseNotifyPropertyChanged("FiscalitaAgevolata");
                }
            }
        }
        /// <summary>
        /// Stored as Intra. SetControparte copies it only when the Intrastat module is licensed;
        /// AssegnaControlliEntePubblico clears it, and clearing it lets AssegnaValoriIntrastat
        /// reset NoIntraBis and NoIntraQuater.
        /// </summary>
        [DataMember(Name = "T31"), Column(Name = "Intra")]
        public bool Intracomunitario
        {
            get
            {
                return mIntracomunitario;
            }
            set
            {
                if (mIntracomunitario != value)
                {
                    this.RaiseNotifyPropertyChanging("Intracomunitario");
                    mIntracomunitario = value;
                    this.RaiseNotifyPropertyChanged("Intracomunitario");
                }
            }
        }
        /// <summary>
        /// Drives the reverse-charge branches of GestisciRigaCliFor and GestisciRigaIva.
        /// SetControparte sets it only for a Fornitore whose counterparty is reverse charge but not
        /// also intra-community.
        /// </summary>
        [DataMember(Name = "T52"), Column(Name = "ReverseCharge")]
        public bool ReverseCharge
        {
            get
            {
                return mReverseCharge;
            }
            set
            {
                if (mReverseCharge != value)
                {
                    this.RaiseNotifyPropertyChanging("ReverseCharge");
                    mReverseCharge = value;
                    this.RaiseNotifyPropertyChanged("ReverseCharge");
                }
            }
        }
        /// <summary>
        /// GeneraIntrastat stays true while at least one of NoIntraBis and NoIntraQuater is false.
        /// </summary>
        [DataMember(Name = "T53"), Column(Name = "NoIntraBis")]
        public bool NoIntraBis
        {
            get
            {
                return mNoIntraBis;
            }
            set
            {
                if (mNoIntraBis != value)
                {
                    this.RaiseNotifyPropertyChanging("NoIntraBis");
                    mNoIntraBis = value;
                    this.RaiseNotifyPropertyChanged("NoIntraBis");
                }
            }
        }
        [DataMember(Name = "T54"), Column(Name = "NoIntraQuater")]
        public bool NoIntraQuater
        {
            get
            {
                return mNoIntraQuater;
            }
            set
            {
                if (mNoIntraQuater != value)
                {
                    this.RaiseNotifyPropertyChanging("NoIntraQuater");
                    mNoIntraQuater = value;
                    this.RaiseNotifyPropertyChanged("NoIntraQuater");
                }
            }
        }
        /// <summary>
        /// Stored in column IdLink; this is separate from IdDocumentoCollegato, which
        /// GeneraParametriIntrastat reads.
        /// </summary>
        [DataMember(Name = "T32"), Column(Name = "IdLink")]
        public int DocumentoCollegato
        {
            get
            {
                return mDocumentoCollegato;
            }
            set
            {
                if (mDocumentoCollegato != value)
                {
                    this.RaiseNotifyPropertyChanging("DocumentoCollegato");
                    mDocumentoCollegato = value;
                    this.RaiseNotifyPropertyChanged("DocumentoCollegato");
                }
            }
        }
        /// <summary>
        /// The setter compares the raw value but stores it with leading and trailing spaces removed
        /// (other whitespace is kept). So with "X" stored, assigning " X" passes the check, fires
        /// both notifications and stores "X" again; null is stored as null.
        /// </summary>
        [DataMember(Name = "T107"), Column(Name = "CodiceCup")]
        public string CodiceCUP
        {
            get { return mCodiceCUP; }
            set { if (mCodiceCUP != value) { this.RaiseNotifyPropertyChanging("CodiceCUP"); mCodiceCUP = (value != null ? value.ToString().TrimStart(' ').TrimEnd(' ') : null); this.RaiseNotifyPropertyChanged("CodiceCUP"); } }
        }
        /// <summary>
        /// Same trimming rule as CodiceCUP: only the space character is stripped, at both ends.
        /// </summary>
        [DataMember(Name = "T108"), Column(Name = "CodiceCig")]
        public string CodiceCIG
        {
            get { return mCodiceCIG; }
            set { if (mCodiceCIG != value) { this.RaiseNotifyPropertyChanging("CodiceCIG"); mCodiceCIG = (value != null ? value.ToString().TrimStart(' ').TrimEnd(' ') : null); this.RaiseNotifyPropertyChanged("CodiceCIG"); } }
        }
        /// <summary>
        /// Property name and column name differ (NonConsiderareAncheSeSopraLaSoglia);
        /// SetControparte copies it from the counterparty when defaults apply.
        /// </summary>
        [DataMember(Name = "T109"), Column(Name = "NonConsiderareAncheSeSopraLaSoglia")]
        public bool EscludiDaElenco
        {
            get
            {
                return mEscludiDaElenco;
            }
            set
            {
                if (mEscludiDaElenco != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiDaElenco");
                    mEscludiDaElenco = value;
                    this.RaiseNotifyPropertyChanged("EscludiDaElenco");
                }
            }
        }
        [DataMember(Name = "T114")]
        public bool AnagraficaEsclusaDaElenco { get; set; }
        /// <summary>
        /// Sum of each row's Indetraibile, recomputed by CalcolaTotaliIva even when ancheBD is
        /// false; GestisciRigaIndetraibile books this value.
        /// </summary>
        [DataMember(Name = "T91"), Column(Name = "TotIvaIndetraibile")]
        public decimal TotaleIvaIndetraibile
        {
            get
            {
                return mTotaleIvaIndetraibile;
            }
            set
            {
                if (mTotaleIvaIndetraibile != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleIvaIndetraibile");
                    mTotaleIvaIndetraibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleIvaIndetraibile");
                }
            }
        }
        [DataMember(Name = "T92"), Column(Name = "TotIvaIndetraibileVB")]
        public decimal TotaleIvaIndetraibileVB
        {
            get
            {
                return mTotaleIvaIndetraibileVB;
            }
            set
            {
                if (mTotaleIvaIndetraibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleIvaIndetraibileVB");
                    mTotaleIvaIndetraibileVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleIvaIndetraibileVB");
                }
            }
        }
        /// <summary>
        /// Sum of each row's IvaACosto; it is subtracted together with the indetraibile total to
        /// get the VAT booked on the normal VAT row.
        /// </summary>
        [DataMember(Name = "T93"), Column(Name = "TotIvaCosto")]
        public decimal TotaleIvaACosto
        {
            get
            {
                return mTotaleIvaACosto;
            }
            set
            {
                if (mTotaleIvaACosto != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleIvaACosto");
                    mTotaleIvaACosto = value;
                    this.RaiseNotifyPropertyChanged("TotaleIvaACosto");
                }
            }
        }
        [DataMember(Name = "T94"), Column(Name = "TotIvaCostoVB")]
        public decimal TotaleIvaACostoVB
        {
            get
            {
                return mTotaleIvaACostoVB;
            }
            set
            {
                if (mTotaleIvaACostoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleIvaACostoVB");
                    mTotaleIvaACostoVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleIvaACostoVB");
                }
            }
        }
        /// <summary>
        /// Protected and not notifying. CalcolaTotaliIva refreshes it on every call, but refreshes
        /// its VB counterpart only when ancheBD is true, so the two can be out of step after a call
        /// with false.
        /// </summary>
        [DataMember(Name = "T72")]
        protected decimal TotaleImpostaReverseCharge { get; set; }
        [DataMember(Name = "T117"), NoTemplate, Column(Name = "IdMovCespite")]
        public int IdMovCespite
        {
            get
            {
                return mIdMovCespite;
            }
            set
            {
                if (mIdMovCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMovCespite");
                    mIdMovCespite = value;
                    this.RaiseNotifyPropertyChanged("IdMovCespite");
                }
            }
        }
        [DataMember(Name = "T140"), Column(Name = "TipoDocumentoPA")]
        public string TipoDocumentoPA
        {
            get
            {
                return mTipoDocumentoPA;
            }
            set
            {
                if (mTipoDocumentoPA != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoPA");
                    mTipoDocumentoPA = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoPA");
                }
            }
        }
        /// <summary>
        /// SetControparte sets this for Added or Modified entities that are not proforma. It drives
        /// CalcolaRitenutaAccontoAttiva, the giroconto rows and the amounts due in
        /// GeneraParametriScadenzeApertura.
        /// </summary>
        [DataMember(Name = "T141"), Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public bool SoggettoARitenutaAccontoAttiva
        {
            get
            {
                return mSoggettoARitenutaAccontoAttiva;
            }
            set
            {
                if (mSoggettoARitenutaAccontoAttiva != value)
                {
                    this.RaiseNotifyPropertyChanging("SoggettoARitenutaAccontoAttiva");
                    mSoggettoARitenutaAccontoAttiva = value;
                    this.RaiseNotifyPropertyChanged("SoggettoARitenutaAccontoAttiva");
                }
            }
        }
        /// <summary>
        /// When true, CalcolaRitenutaAccontoAttiva leaves ImponibileIrpef and Ritenuta as entered
        /// instead of zeroing and recomputing them.
        /// </summary>
        [DataMember(Name = "T142"), Column(Name = "RitenutaAccontoManuale")]
        public bool RitenutaAccontoManuale
        {
            get
            {
                return mRitenutaAccontoManuale;
            }
            set
            {
                if (mRitenutaAccontoManuale != value)
                {
                    this.RaiseNotifyPropertyChanging("RitenutaAccontoManuale");
                    mRitenutaAccontoManuale = value;
                    this.RaiseNotifyPropertyChanged("RitenutaAccontoManuale");
                }
            }
        }
        [DataMember(Name = "T143"), Column(Name = "ImponibileIrpef")]
        public decimal ImponibileIrpef
        {
            get
            {
                return mImponibileIrpef;
            }
            set
            {
                if (mImponibileIrpef != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileIrpef");
                    mImponibileIrpef = value;
                    this.RaiseNotifyPropertyChanged("ImponibileIrpef");
                }
            }
        }
        [DataMember(Name = "T144"), Column(Name = "ImponibileIrpefVB")]
        public decimal ImponibileIrpefVB
        {
            get
            {
                return mImponibileIrpefVB;
            }
            set
            {
                if (mImponibileIrpefVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileIrpefVB");
                    mImponibileIrpefVB = value;
                    this.RaiseNotifyPropertyChanged("ImponibileIrpefVB");
                }
            }
        }
        /// <summary>
        /// The setter compares through the getter instead of the field, which reads the same field,
        /// so behaviour matches the other setters.
        /// </summary>
        [DataMember(Name = "T145"), Column(Name = "PercentualeRitenutaAccontoAttiva")]
        public decimal PercentualeRitenutaAccontoAttiva
        {
            get
            {
                return mPercentualeRitenutaAccontoAttiva;
            }
            set
            {
                if (PercentualeRitenutaAccontoAttiva != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeRitenutaAccontoAttiva");
                    mPercentualeRitenutaAccontoAttiva = value;
                    this.RaiseNotifyPropertyChanged("PercentualeRitenutaAccontoAttiva");
                }
            }
        }
        [DataMember(Name = "T146"), Column(Name = "Ritenuta")]
        public decimal Ritenuta
        {
            get
            {
                return mRitenuta;
            }
            set
            {
                if (mRitenuta != value)
                {
                    this.RaiseNotifyPropertyChanging("Ritenuta");
                    mRitenuta = value;
                    this.RaiseNotifyPropertyChanged("Ritenuta");
                }
            }
        }
        [DataMember(Name = "T147"), Column(Name = "RitenutaVB")]
        public decimal RitenutaVB
        {
            get
            {
                return mRitenutaVB;
            }
            set
            {
                if (mRitenutaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("RitenutaVB");
                    mRitenutaVB = value;
                    this.RaiseNotifyPropertyChanged("RitenutaVB");
                }
            }
        }
        /// <summary>
        /// Must equal the amount on the ritenuta giroconto rows currently in the entry; if it
        /// differs, RimuoviRigheRAA finds nothing and the old pair stays beside any new one.
        /// </summary>
        [DataMember(Name = "T148"), Column(Name = "OldRitenuta")]
        public decimal OldRitenuta
        {
            get
            {
                return mOldRitenuta;
            }
            set
            {
                if (mOldRitenuta != value)
                {
                    this.RaiseNotifyPropertyChanging("OldRitenuta");
                    mOldRitenuta = value;
                    this.RaiseNotifyPropertyChanged("OldRitenuta");
                }
            }
        }
        [DataMember(Name = "T149"), Column(Name = "OldIdAnagrafica")]
        public decimal OldIdAnagrafica
        {
            get
            {
                return mOldIdAnagrafica;
            }
            set
            {
                if (mOldIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("OldIdAnagrafica");
                    mOldIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("OldIdAnagrafica");
                }
            }
        }
        /// <summary>
        /// Not notifying; the list reference is replaced as a whole, and changes inside it are not
        /// reported by this entity.
        /// </summary>
        [DataMember(Name = "T151")]
        public List<XmlFatturazioneElettronicaRigaPagamento> RighePagamentoXml { get; set; }
        /// <summary>
        /// Updated only when CalcolaTotaliIva runs with ancheBD true; GestisciRigaCliFor and
        /// GestisciRigaIva read it for reverse-charge documents.
        /// </summary>
        [DataMember(Name = "T73"),NoTemplate, Column(Name = "TotImpostaRCVB")]
        public decimal TotaleImpostaReverseChargeVB
        {
            get
            {
                return mTotaleImpostaReverseChargeVB;
            }
            set
            {
                if (mTotaleImpostaReverseChargeVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImpostaReverseChargeVB");
                    mTotaleImpostaReverseChargeVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleImpostaReverseChargeVB");
                }
            }
        }
        [DataMember(Name = "T157"), NoTemplate, Column(Name = "StatoDocPACollegato")]
        public Pellarex.Enum.StatoDocumentoPA StatoDocPACollegato
        {
            get
            {
                return mStatoDocPACollegato;
            }
            set
            {
                if (mStatoDocPACollegato != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoDocPACollegato");
                    mStatoDocPACollegato = value;
                    this.RaiseNotifyPropertyChanged("StatoDocPACollegato");
                }
            }
        }
        [DataMember(Name = "T158"), Column(Name = "TipoDocPACollegato")]
        public string TipoDocPACollegato
        {
            get
            {
                return mTipoDocPACollegato;
            }
            set
            {
                if (mTipoDocPACollegato != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocPACollegato");
                    mTipoDocPACollegato = value;
                    this.RaiseNotifyPropertyChanged("TipoDocPACollegato");
                }
            }
        }
        [DataMember(Name = "T160"), NoTemplate, Column(Name = "StatoDocPA")]
        public Pellarex.Enum.StatoDocumentoPA StatoDocPA
        {
            get
            {
                return mStatoDocPA;
            }
            set
            {
                if (mStatoDocPA != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoDocPA");
                    mStatoDocPA = value;
                    this.RaiseNotifyPropertyChanged("StatoDocPA");
                }
            }
        }
        /// <summary>
        /// Counterparty contropartita conto set by SetControparte; DefaultContropartita returns it
        /// for the FornitoreCliente default.
        /// </summary>
        [DataMember(Name = "T69")]
        public string Contropartita { get; set; }
        [DataMember(Name = "T70")]
        public string RagioneSociale { get; set; }
        /// <summary>
        /// Conto used for the CliFor row in GestisciRigaCliFor and for the customer row of the
        /// ritenuta giroconto.
        /// </summary>
        [DataMember(Name = "T68")]
        public string ContoClienteFornitore { get; set; }
        /// <summary>
        /// OnIsValid warns when EscludiRegIvaMargine is true and this is still zero.
        /// </summary>
        [DataMember(Name = "T156"), Column(Name = "CostoAcquistoBeneEsportato")]
        public decimal CostoAcquistoBeneEsportato
        {
            get
            {
                return mCostoAcquistoBeneEsportato;
            }
            set
            {
                if (mCostoAcquistoBeneEsportato != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoAcquistoBeneEsportato");
                    mCostoAcquistoBeneEsportato = value;
                    this.RaiseNotifyPropertyChanged("CostoAcquistoBeneEsportato");
                }
            }
        }
        [DataMember(Name = "T165"), Column(Name = "EscludiRegIvaMargine")]
        public bool EscludiRegIvaMargine
        {
            get
            {
                return mEscludiRegIvaMargine;
            }
            set
            {
                if (mEscludiRegIvaMargine != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiRegIvaMargine");
                    mEscludiRegIvaMargine = value;
                    this.RaiseNotifyPropertyChanged("EscludiRegIvaMargine");
                }
            }
        }
        [DataMember(Name = "T166"), Column(Name = "IdDocTrasmissione")]
        public int IdDocTrasmissione
        {
            get
            {
                return mIdDocTrasmissione;
            }
            set
            {
                if (mIdDocTrasmissione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocTrasmissione");
                    mIdDocTrasmissione = value;
                    this.RaiseNotifyPropertyChanged("IdDocTrasmissione");
                }
            }
        }
        [DataMember(Name = "T169"), Column(Name = "NomeFileXML")]
        public string NomeFileXml
        {
            get
            {
                return mNomeFileXml;
            }
            set
            {
                if (mNomeFileXml != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFileXml");
                    mNomeFileXml = value;
                    this.RaiseNotifyPropertyChanged("NomeFileXml");
                }
            }
        }
        /// <summary>
        /// Notifying but has no Column attribute, unlike NomeFileXml.
        /// </summary>
        [DataMember(Name = "T170")]
        public string NomeFileXmlAcquisti
        {
            get
            {
                return mNomeFileXmlAcquisti;
            }
            set
            {
                if (mNomeFileXmlAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFileXmlAcquisti");
                    mNomeFileXmlAcquisti = value;
                    this.RaiseNotifyPropertyChanged("NomeFileXmlAcquisti");
                }
            }
        }
        [DataMember(Name = "T163")]
        public bool GestioneAttivitaSeparate
        {
            get
            {
                return mGestioneAttivitaSeparate;
            }
            set
            {
                if (mGestioneAttivitaSeparate != value)
                {
                    this.RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    mGestioneAttivitaSeparate = value;
                    this.RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }
        [DataMember(Name = "T159")]
        public bool PrimaNotaAlMargine
        {
            get
            {
                return mPrimaNotaAlMargine;
            }
            set
            {
                if (mPrimaNotaAlMargine != value)
                {
                    this.RaiseNotifyPropertyChanging("PrimaNotaAlMargine");
                    mPrimaNotaAlMargine = value;
                    this.RaiseNotifyPropertyChanged("PrimaNotaAlMargine");
                }
            }
        }
        [DataMember(Name = "T115")]
        public bool ClienteFidoGestito
        {
            get
            {
                return mClienteFidoGestito;
            }
            set
            {
                if (mClienteFidoGestito != value)
                {
                    this.RaiseNotifyPropertyChanging("ClienteFidoGestito");
                    mClienteFidoGestito = value;
                    this.RaiseNotifyPropertyChanged("ClienteFidoGestito");
                }
            }
        }
        /// <summary>
        /// Set from the sezionale by SetRegistroVentilato; OnIsValid checks it against the
        /// causale's ventilation type in both directions.
        /// </summary>
        [DataMember(Name = "T116")]
        public bool RegistroVentilato
        {
            get
            {
                return mRegistroVentilato;
            }
            set
            {
                if (mRegistroVentilato != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistroVentilato");
                    mRegistroVentilato = value;
                    this.RaiseNotifyPropertyChanged("RegistroVentilato");
                }
            }
        }
        [DataMember(Name = "T120"), Column(Name = "Percipiente")]
        public bool Percipiente
        {
            get
            {
                return mPercipiente;
            }
            set
            {
                if (mPercipiente != value)
                {
                    this.RaiseNotifyPropertyChanging("Percipiente");
                    mPercipiente = value;
                    this.RaiseNotifyPropertyChanged("Percipiente");
                }
            }
        }
        [DataMember(Name = "T126"), Column(Name = "IdDichiarazione")]
        public int IdDichiarazione
        {
            get
            {
                return mIdDichiarazione;
            }
            set
            {
                if (mIdDichiarazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }
        [DataMember(Name = "T168"), Column(Name = "IdDichiarazione2")]
        public int IdDichiarazione2
        {
            get
            {
                return mIdDichiarazione2;
            }
            set
            {
                if (mIdDichiarazione2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDichiarazione2");
                    mIdDichiarazione2 = value;
                    this.RaiseNotifyPropertyChanged("IdDichiarazione2");
                }
            }
        }
        [DataMember(Name = "T131"),NoTemplate]
        public decimal TotaleDichiarazioneIntento
        {
            get
            {
                return mTotaleDichiarazioneIntento;
            }
            set
            {
                if (mTotaleDichiarazioneIntento != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDichiarazioneIntento");
                    mTotaleDichiarazioneIntento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDichiarazioneIntento");
                }
            }
        }
        /// <summary>
        /// Set only through SetEsenzione, together with AliquotaIvaEsente.
        /// </summary>
        [DataMember(Name = "T127")]
        public bool AnagraficaEsente { get; protected set; }
        [DataMember(Name = "T128")]
        public string AliquotaIvaEsente { get; protected set; }
        [DataMember(Name = "T150")]
        public bool RefreshWidget
        {
            get
            {
                return mRefreshWidget;
            }
            set
            {
                if (mRefreshWidget != value)
                {
                    this.RaiseNotifyPropertyChanging("RefreshWidget");
                    mRefreshWidget = value;
                    this.RaiseNotifyPropertyChanged("RefreshWidget");
                }
            }
        }
        /// <summary>
        /// No equality check, so every assignment notifies; GestisciSezionaleIva writes it from the
        /// sezionale.
        /// </summary>
        [DataMember(Name = "T154")]
        public string CodAttivita
        {
            get
            {
                return mCodAttivita;
            }
            set
            {
                this.RaiseNotifyPropertyChanging("CodAttivita");
                mCodAttivita = value;
                this.RaiseNotifyPropertyChanged("CodAttivita");
            }
        }
        [DataMember(Name = "T118")]
        public bool IsEntePubblico { get; set; }
        [DataMember(Name = "T119")]
        public string LineaBusiness { get; set; }
        /// <summary>
        /// Source of every total and of the VAT part of the ledger rows. Most methods enumerate it
        /// without a null check, so it must be assigned before totals or ledger rows are computed.
        /// </summary>
        [DataMember()]
        public ObservableSlave1N<PrimaNotaRigaIva> RigheIva { get; set; }
        /// <summary>
        /// Snapshot flags that are plain auto-properties; setting them raises no notification.
        /// </summary>
        [DataMember(Name = "T121")]
        public bool OldIsSplitPayment { get; set; }
        [DataMember(Name = "T122")]
        public bool OldIntracomunitario { get; set; }
        [DataMember(Name = "T123")]
        public bool OldReverseCharge { get; set; }
        [DataMember(Name = "T124")]
        public bool IsSoggettoSplitPayment { get; set; }
        [DataMember(Name = "T125")]
        public string CodAzienda { get; set; }
        [DataMember(Name = "T155")]
        public bool OldMonteacquisti { get; set; }
        [DataMember()]
        public string CategoriaControparte { get; set; }
        /// <summary>
        /// True only for a received invoice in the Acquisti register flagged intra-community or
        /// reverse charge; for example a Vendite document with ReverseCharge set gives false.
        /// </summary>
        public bool GeneraPrimaNotaIntegrazione
        {
            get
            {
                return TipoRegistro == TipoRegistro.Acquisti && TipoDocumento == TipologiaDocumento.FatturaRicevuta && (Intracomunitario || ReverseCharge);
            }
        }
        /// <summary>
        /// With Intracomunitario true, NoIntraBis true and NoIntraQuater false this is true; it
        /// turns false only when both exclusions are set or the document is not intra-community.
        /// </summary>
        public bool GeneraIntrastat
        {
            get { return Intracomunitario && (!NoIntraBis || !NoIntraQuater); }
        }
        /// <summary>
        /// Used as the default gestisciRitenutaAccontoAttiva argument by the two-argument
        /// GestisciRigheSezioneContabile.
        /// </summary>
        [DataMember(Name = "T132")]
        public bool AziendaSoggettoRitenutaAccontoAttiva { get; set; }
        /// <summary>
        /// Fallback percentage taken by SetControparte when the counterparty's own ritenuta
        /// percentage is zero.
        /// </summary>
        [DataMember(Name = "T133")]
        public decimal PercentualeRitenutaAccontoAttivaAzienda { get; set; }
        [DataMember(Name = "T167")]
        public string CausaleDatiCespiti { get; set; }
        [DataMember()]
        public string IvaDichiarazionePrincipale { get; set; }
        [DataMember()]
        public TipoDichiarazioneIntento TipoDichiarazionePrincipale { get; set; }
        /// <summary>
        /// Set by GestisciSezionaleIva and read by the parameterless IsPrimaNotaSplitPayment.
        /// </summary>
        [DataMember(Name = "T134")]
        public bool IsSezionaleIvaSplitPayment { get; set; }
        [DataMember(Name = "T135")]
        public bool AllegatoPresenteFattEl { get; set; }
        [DataMember(Name = "T136")]
        public int IdFileFattEl { get; set; }
        [DataMember(Name = "T137")]
        public string NomeFileAllegato { get; set; }
        [DataMember]
        public string Estensione { get; set; }
        [DataMember]
        public List<AssegnaNaturaFattElRiga> RigheNatura { get; set; }
        [DataMember(Name = "T139")]
        public decimal TotaleDocumentoXml { get; set; }
        [DataMember]
        public List<TELContropartitaEntity> ArticoloPerContropartite { get; set; }
        [DataMember]
        public bool IsFromImportoIva { get; set; }
        [DataMember]
        public PrimaNotaFatturazioneElettronicaEDI PrimaNotaFatturazioneElettronicaEDI { get; set; }
        [DataMember(Name = "T152")]
        public bool OldGeneraAutoFattura { get; set; }
        [DataMember(Name = "T171")]
        public int OldIdDichiarazione { get; set; }
        [DataMember(Name = "T172")]
        public int OldIdDichiarazione2 { get; set; }
        [DataMember]
        public ObservableList<RegistrazioniMargineGlobale> RegistrazioniModificate { get; set; }
        [DataMember]
        public bool RegistrazioniMargineDaAggiornare { get; set; }
        [DataMember(Name = "T164")]
        public Pellarex.Enum.StatoDocumentoPA OldStatoDocPACollegato
        {
            get
            {
                return mOldStatoDocPACollegato;
            }
            set
            {
                if (mOldStatoDocPACollegato != value)
                {
                    this.RaiseNotifyPropertyChanging("OldStatoDocPACollegato");
                    mOldStatoDocPACollegato = value;
                    this.RaiseNotifyPropertyChanged("OldStatoDocPACollegato");
                }
            }
        }

        [DataMember(Name = "T173")]
        public Pellarex.Enum.StatoDocumentoPA OldStatoDocumentoPA
        {
            get
            {
                return mOldStatoDocumentoPA;
            }
            set
            {
                if (mOldStatoDocumentoPA != value)
                {
                    this.RaiseNotifyPropertyChanging("OldStatoDocumentoPA");
                    mOldStatoDocumentoPA = value;
                    this.RaiseNotifyPropertyChanged("OldStatoDocumentoPA");
                }
            }
        }
        [DataMember]
        public bool AggiornaDatiAnaliticiRCont { get; set; }
        #endregion

        #region * virtual property *
		
        /// <summary>
        /// The register is always the IVA register, so SetTipoRegistro changing TipoRegistroIva
        /// also changes every branch here that switches on TipoRegistro.
        /// </summary>
        public override Pellarex.Enum.TipoRegistro TipoRegistro { get { return  TipoRegistroIva;  } }
        #endregion

        #region * virtual function *
        #endregion

        #region * override function *

        /// <summary>
        /// Exposes CalcolaTotaliIva to VBScript with an ancheBD argument; the name must match the
        /// string CalcolaTotaliIva passes to VBScriptWrapper.Invoke, or the script hook is not
        /// found.
        /// </summary>
        protected override List<Pellarex.EstroAF.AccountMethodInfo> GetVBScriptAccountMethods()
        {
            List<Pellarex.EstroAF.AccountMethodInfo> methods = base.GetVBScriptAccountMethods();
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotaliIva", "ancheBD", true, "Calcola i totali delle righe iva"));
            return methods;
        }

        /// <summary>
        /// Runs the base checks first and then appends document-level checks; each message added
        /// here is a Warning, so none of them blocks on its own type.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Date and number are only checked for provisional entries.
            if (TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria)
            {
                if (DBHelper.IsNullDate(DataDocumento))
                {
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stata indicata la data documento", -1, "DataDocumento", MessageType.Warning));
                }

                if (string.IsNullOrWhiteSpace(NumeroDocumento))
                {
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato indicato il numero documento", -1, "NumeroDocumento", MessageType.Warning));
                }
            }

            #region Controlli Righe Iva
            // Each VAT row with a blank CodiceIva produces one warning whose {0} is filled with
            // that row's position.
            RowValidations rowValidations = new RowValidations();
            rowValidations.Add(new RowValidation<PrimaNotaRigaIva>
            {
                Predicate = a => string.IsNullOrWhiteSpace(a.CodiceIva),
                Message = (row, pos) => new Pellarex.EstroAF.MessageItem("Riga: {0} - Codice IVA assente", -1, MessageType.Warning, pos)
            });
            RigheIva.CheckValidationRules(rowValidations, messageList);
            #endregion

            // Same condition that GeneraPrimaNotaIntegrazione partly tests: received invoice in
            // the Acquisti register.
            if (TipoRegistro == TipoRegistro.Acquisti && DBHelper.IsNullDate(DataPlafond) && TipoDocumento == TipologiaDocumento.FatturaRicevuta)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stata indicata la data plafond", -1, "DataPlafond", MessageType.Warning));
            }

            // The two ventilation checks are mirror images, so any mismatch between the causale's
            // TipoVentilazione and RegistroVentilato yields exactly one of the two warnings.
            if (CausaleEDI.TipoVentilazione == TipoCorrispettivo.Ventilato && !RegistroVentilato)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("E' stata impostata una causale corrispettivi ventilati ma il sezionale non è ventilato", -1, MessageType.Warning));
            }

            if (CausaleEDI.TipoVentilazione != TipoCorrispettivo.Ventilato && RegistroVentilato)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("La causale selezionata non prevede un sezionale Iva Corrispettivi Ventilati ma è stato indicato un sezionale ventilato", -1, MessageType.Warning));
            }

            // Counterparties of type CassaCorrispettivi also get no scadenze flag in
            // GestisciRigaCliFor.
            if (TipoControparte == TipoAnagraficaOperativa.CassaCorrispettivi && !string.IsNullOrWhiteSpace(CondizionePagamento))
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("I documenti intestati alle casse corrispettivi non devono avere indicata la condizione di pagamento", -1, MessageType.Warning));
            }

            // Applies only when there is exactly one VAT row; with two rows, one of them not
            // reverse charge, no warning is raised.
            if (ReverseCharge && this.RigheIva.Count == 1)
            {
                #region Controlli Righe Iva
                RowValidations rowValidationsRC = new RowValidations();
                rowValidationsRC.Add(new RowValidation<PrimaNotaRigaIva>
                {
                    Predicate = a => !a.ReverseCharge,
                    Message = (row, pos) => new Pellarex.EstroAF.MessageItem("Riga: {0} - Il documento è soggetto al Reverse Charge e non vi sono righe soggette a Reverse Charge ", -1, MessageType.Warning, pos)
                });
                RigheIva.CheckValidationRules(rowValidationsRC, messageList);
                #endregion
            }

            // Zero is treated as "not entered".
            if (EscludiRegIvaMargine && CostoAcquistoBeneEsportato == 0)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Il documento è escluso dal Registro Iva Al Margine ma non è stato indicato il Costo di Acquisto del bene esportato.", -1, MessageType.Warning));
            }

            // Compares the string TD28 exactly, so a value with different case or spaces does not
            // match.
            if (TipoRegistro == TipoRegistro.Acquisti && TipoDocumentoPA == "TD28" && GeneraAutofattura)
            {
                messageList.Add(new Pellarex.EstroAF.MessageItem("Il Tipo Documento Fatturazione Elettronica è TD28 ed è attivo il flag Genera Autofattura", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Adds the business line to the analytic parameters built by the base class.
        /// </summary>
        public override ParametriMovimentiAnaliticiComEntity GeneraParametriMovimentoAnaliticoCom()
        {
            ParametriMovimentiAnaliticiComEntity parametri = base.GeneraParametriMovimentoAnaliticoCom();
            parametri.CodUnitaBusiness = LineaBusiness;
            return parametri;
        }

        /// <summary>
        /// Fills only the dates still null. Current values are copied into locals,
        /// DateUtility.SetDefaultDate computes defaults by ref, and each default is written back
        /// only if the matching property is a null date, so dates already entered are kept.
        /// </summary>
        protected override void CompletaDatiMancantiTestaDocumento()
        {
            base.CompletaDatiMancantiTestaDocumento();

            DateTime tempData, tempDataComp, tempDataCompIva, tempPlafond;
            tempData = DataDocumento; tempDataComp = DataCompetenzaContabile; tempDataCompIva = DataCompetenzaIva; tempPlafond = DataPlafond;

            Pellarex.Common.DateUtility.SetDefaultDate(DataRegistrazione, TipoRegistro, InSospensione, TipoDocumento, ref tempData, ref tempDataComp, ref tempDataCompIva, ref tempPlafond, Impostazioni.DataCompetenzaDaDataDocumento, Impostazioni.CompetenzaIvaDaDataDocumento);

            if (DBHelper.IsNullDate(DataDocumento)) { DataDocumento = tempData; }
            if (DBHelper.IsNullDate(DataCompetenzaContabile)) { DataCompetenzaContabile = tempDataComp; }
            if (DBHelper.IsNullDate(DataCompetenzaIva)) { DataCompetenzaIva = tempDataCompIva; }
            if (DBHelper.IsNullDate(DataPlafond)) { DataPlafond = tempPlafond; }
        }

        /// <summary>
        /// After the base assigns the causale, the counterparty type follows the causale only for
        /// new or copied entities; existing entries keep their type.
        /// </summary>
        public override void SetCausale(CausaliContabili causale, bool applicaDefaultTipoRegistro)
        {
            base.SetCausale(causale, applicaDefaultTipoRegistro);

            if (EntityState == CardEntityState.Added || EntityState == CardEntityState.Copy)
            {
                TipoControparte = CausaleEDI.TipoAnagrafica;
            }
        }

        /// <summary>
        /// Does not call the base; it writes TipoRegistroIva, which TipoRegistro returns, and
        /// re-derives the sezionale only when applicaDefault is true.
        /// </summary>
        public override void SetTipoRegistro(TipoRegistro tipoRegistro, bool applicaDefault)
        {
            TipoRegistroIva = tipoRegistro; if (applicaDefault) { SetSezionale(); }
        }

        public override void SetUnitaBusiness(ParametriDefaultRigaPerCom rigaPerCom)
        {
            rigaPerCom.UnitaBusiness = LineaBusiness;
        }

        public override void SetLineaBusiness(string lineaBusiness)
        {
            LineaBusiness = lineaBusiness;
        }

        /// <summary>
        /// The business line always comes from the document; a fixed-asset row's own cost centre,
        /// when present, overrides the default centre and sub-centre.
        /// </summary>
        public override void SetDatiPrimaNotaDocumento(ParametriDefaultRigaPerCDC rigaPerCDC, PrimaNotaRigaContabileBase rigaContabile)
        {
            rigaPerCDC.UnitaBusiness = LineaBusiness;

            if (rigaContabile.DatiCespiti != null && !string.IsNullOrWhiteSpace(rigaContabile.DatiCespiti.CentroDiCosto))
            {
                rigaPerCDC.CentroDiCosto = rigaContabile.DatiCespiti.CentroDiCosto;
                rigaPerCDC.SottoCentroDiCosto = rigaContabile.DatiCespiti.Sottocentro;
            }
        }

        /// <summary>
        /// Without a causale, it assigns the purchase sezionale even when that setting is blank.
        /// With a causale, it chooses by the causale's register (not TipoRegistro), uses the
        /// provisional sezionale for FatturaProforma, and assigns only a non-blank value, so a
        /// blank setting keeps the current sezionale.
        /// </summary>
        public override void SetSezionale()
        {
            String sezionale = null;
            if (string.IsNullOrWhiteSpace(CausaleContabile))
            {
                SezionaleIva = TipoDocumento == TipologiaDocumento.FatturaProforma ? Impostazioni.SezionaleIvaAcquistiProvvisorio : Impostazioni.SezionaleIvaAcquistiDefinitivo;
                return;
            }
            switch (CausaleEDI.TipoRegistro)
            {
                case TipoRegistro.Acquisti:
                    sezionale = TipoDocumento == TipologiaDocumento.FatturaProforma ? Impostazioni.SezionaleIvaAcquistiProvvisorio : Impostazioni.SezionaleIvaAcquistiDefinitivo;
                    if (!string.IsNullOrWhiteSpace(sezionale))
                    {
                        SezionaleIva = sezionale;
                    }
                    break;

                case TipoRegistro.Vendite:
                    sezionale = TipoDocumento == TipologiaDocumento.FatturaProforma ? Impostazioni.SezionaleIvaVenditeProvvisorio : Impostazioni.SezionaleIvaVenditeDefinitivo;
                    if (!string.IsNullOrWhiteSpace(sezionale))
                    {
                        SezionaleIva = sezionale;
                    }
                    break;

                case TipoRegistro.Corrispettivi:
                    sezionale = TipoDocumento == TipologiaDocumento.FatturaProforma ? Impostazioni.SezionaleIvaCorrispettiviProvvisorio : Impostazioni.SezionaleIvaCorrispettiviDefinitivo;
                    if (!string.IsNullOrWhiteSpace(sezionale))
                    {
                        SezionaleIva = sezionale;
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Ledger totals first, then VAT totals; the RefreshWidget toggle comes last so observers
        /// see both sets updated.
        /// </summary>
        public override void CalcolaTotali(bool ancheBD)
        {
            CalcolaTotaliContabili();
            CalcolaTotaliIva(ancheBD);
            RefreshWidget = !RefreshWidget;
        }

        public override void CalcolaCambiRighe()
        {
            base.CalcolaCambiRighe();
            CalcolaCambiRigheIva();
        }

        /// <summary>
        /// Reconverts the VAT rows at the new exchange rate, then rebuilds the ledger rows only
        /// when there are no document rows at all or at least one CliFor row exists. For example,
        /// an entry whose rows are all contropartite keeps them untouched, and only its totals are
        /// recalculated.
        /// </summary>
        public override void CalcolaCambiRigheDaCambioFixing()
        {
            CalcolaCambiRigheIva();
            if (this.CausaleEDI.Operazione != OperazioneContabile.Nessuna)
            {
                if (this.GetRigheContabili<PrimaNotaRigaDocumento>().Count() == 0 ||
                     (this.GetRigheContabili<PrimaNotaRigaDocumento>().Count() != 0 &&
                           this.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.CliFor).Count() != 0))
                {
                    GestisciRigheSezioneContabile(true, this.IsPrimaNotaSplitPayment());
                }
            }
            CalcolaTotali(true);
        }

        /// <summary>
        /// applicaDefault also re-derives the sezionale after the base has applied the properties.
        /// </summary>
        public override void SetProprieta(ProprietaDocumentoContabile proprietaPN, bool applicaDefault)
        {
            base.SetProprieta(proprietaPN, applicaDefault);
            if (applicaDefault)
            {
                SetSezionale();
            }

        }

        /// <summary>
        /// Fills CodCausaleCommessa only when it is blank, unlike SetDatiDefaultAnalitica, which
        /// overwrites it for new entities; other registers are left unchanged.
        /// </summary>
        public override void SetCausaleAnalitica()
        {
            switch (TipoRegistro)
            {
                case TipoRegistro.Acquisti:
                    if (string.IsNullOrWhiteSpace(CodCausaleCommessa))
                    {
                        CodCausaleCommessa = Impostazioni.CodCausaleCommessa;
                    }
                    break;
                case TipoRegistro.Corrispettivi:
                case TipoRegistro.Vendite:
                    if (string.IsNullOrWhiteSpace(CodCausaleCommessa))
                    {
                        CodCausaleCommessa = Impostazioni.CodCausaleCommessaVend;
                    }
                    break;
            }
        }

        /// <summary>
        /// The payment condition is needed only when scadenze are not manual and the register is
        /// Acquisti or Vendite; Corrispettivi never triggers it.
        /// </summary>
        protected override void CheckDatiObbligatori(MessageList result)
        {
            base.CheckDatiObbligatori(result);

            if (string.IsNullOrWhiteSpace(CondizionePagamento) && !ScadenzeManuali)
            {
                if (TipoRegistroIva == TipoRegistro.Acquisti || TipoRegistroIva == TipoRegistro.Vendite)
                {
                    result.Add(new Pellarex.EstroAF.MessageItem("Non è stata indicata la condizione di pagamento", -1, "CodPagamento", MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Only sales documents are checked, on year and month together; a document dated in one
        /// month and registered in the next gives the warning, as does the same month in another
        /// year.
        /// </summary>
        protected override void CheckCongruenzaDateTesta(MessageList result)
        {
            base.CheckCongruenzaDateTesta(result);

            if (!DBHelper.IsNullDate(DataDocumento) && TipoRegistro == TipoRegistro.Vendite)
            {
                if (DataDocumento.Year != DataRegistrazione.Year || DataDocumento.Month != DataRegistrazione.Month)
                {
                    result.Add(new Pellarex.EstroAF.MessageItem("Il mese del documento è diverso dal mese di registrazione", -1, "DataDocumento", MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// The CliFor, Iva and Contropartita rows must net to zero in the document currency. For
        /// example CliFor dare 122, Iva avere 22 and contropartita avere 100 give 122 - 22 - 100 =
        /// 0. Giroconto rows are checked apart, so the ritenuta pair does not disturb this balance.
        /// </summary>
        protected override void CheckQuadraturaContabile(MessageList result)
        {
            base.CheckQuadraturaContabile(result);

            decimal saldoDocumento = GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.CliFor).Sum(a => a.ImportoDare - a.ImportoAvere)
                                   + GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Iva).Sum(a => a.ImportoDare - a.ImportoAvere)
                                   + GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).Sum(a => a.ImportoDare - a.ImportoAvere);
            if (saldoDocumento != 0)
            {
                result.Add(new Pellarex.EstroAF.MessageItem("Il totale delle contropartite non quadra con l'imponibile del documento", -1, MessageType.Warning));
            }

            if (GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Giroconto).Sum(a => a.ImportoDare - a.ImportoAvere) != 0)
            {
                result.Add(new Pellarex.EstroAF.MessageItem("Il totale dei giroconti non quadra", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// One black-list parameter row per VAT row, with base-currency amounts only.
        /// </summary>
        protected override List<ParametriGenerazioneBLRiga> GetRigheDocumentoBL()
        {
            return RigheIva.Select(a => new ParametriGenerazioneBLRiga
            {
                CodIva = a.CodiceIva,
                ImponibileVB = a.ImponibileVB,
                ImpostaVB = a.ImpostaVB,
                TipoBlackList = a.TipoBlackList
            }).ToList();
        }

        /// <summary>
        /// Sums the base-currency imponibile of rows whose code is an Esclusa rate and whose
        /// black-list type matches goods or services. The join yields one match per matching entry
        /// in AliquoteIvaEDI, so a code listed twice there counts its rows twice.
        /// </summary>
        protected override decimal CalcolaImportoRigheBLEscluse(bool beni)
        {
            TipoFiscalitaAgevolata tipoRiga = beni ? TipoFiscalitaAgevolata.Beni : TipoFiscalitaAgevolata.Servizi;
            List<Pellarex.Common.AliquotaIva> aliquoteEscluse = AliquoteIvaEDI.Where(a => a.TipologiaIva == TipoIva.Esclusa).ToList();

            return (from riga in GetRigheDocumentoBL()
                    join aliquota in aliquoteEscluse on riga.CodIva equals aliquota.Iva
                    where riga.TipoBlackList == tipoRiga
                    select riga).ToList().Sum(a => a.ImponibileVB);
        }

        /// <summary>
        /// Only the CliFor row carries the document's imposta; other rows get zero. With ritenuta,
        /// the amount due is the total less the ritenuta, for example 1220 - 200 = 1020.
        /// </summary>
        public override ParametriScadenzeApertura GeneraParametriScadenzeApertura(PrimaNotaRigaContabileBase riga)
        {
            ParametriScadenzeApertura parametri = base.GeneraParametriScadenzeApertura(riga);

            if (riga.TipoRiga == TipoRigaPrimaNota.CliFor)
            {
                parametri.Imposta = TotaleImposta;
            }
            else
            {
                parametri.Imposta = 0;
            }

            if (SoggettoARitenutaAccontoAttiva)
            {
                parametri.ImportoIrpef = Ritenuta;
                parametri.ImportoIrpefVB = RitenutaVB;
                parametri.TotaleDaPagare = parametri.Totale - Ritenuta;
                parametri.TotaleDaPagareVB = parametri.TotaleVB - RitenutaVB;
            }

            // Active split payment is flagged only for sales; purchases may still count as split
            // payment in IsPrimaNotaSplitPayment but do not set this flag.
            if (TipoRegistroIva == TipoRegistro.Vendite && IsPrimaNotaSplitPayment())
            {
                parametri.IsDocumentoSPAttivo = true;
            }
            return parametri;
        }

        #region Defaults

        public override void SetDatiDefaultAnalitica()
        {
            base.SetDatiDefaultAnalitica();

            // Overwrites CodCausaleCommessa, but only while the entity is new.
            if (this.EntityState == OriginaleEntityState.Added)
            {
                switch (TipoRegistro)
                {
                    case TipoRegistro.Acquisti:
                        CodCausaleCommessa = Impostazioni.CodCausaleCommessa;
                        break;

                    case TipoRegistro.Corrispettivi:
                    case TipoRegistro.Vendite:
                        CodCausaleCommessa = Impostazioni.CodCausaleCommessaVend;
                        break;
                }
            }
        }
        #endregion

        protected override void SetParametriAnagrafiche(ParametriDefinizioneRateiRisconti parametri)
        {
            base.SetParametriAnagrafiche(parametri);

            // Only provisional entries pass the counterparty to the accrual parameters; definitive
            // ones keep what the base set.
            if (TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria)
            {
                parametri.IdAnagrafica = IdAnagrafica;
                parametri.TipoCliFor = TipoControparte;
            }
        }

        /// <summary>
        /// Adds counterparty id, type and category to the cost-centre parameters built by the base
        /// class.
        /// </summary>
        public override ParametriMovimentiAnaliticiCDCEntity GeneraParametriMovimentiAnaliticiCDC()
        {
            ParametriMovimentiAnaliticiCDCEntity parametri = base.GeneraParametriMovimentiAnaliticiCDC();
            parametri.IdAnagrafica = IdAnagrafica;
            parametri.TipoAnagrafica = TipoControparte;
            parametri.CategoriaCliFor = CategoriaControparte;
            return parametri;
        }
        #endregion

        #region * virtual function *
        /// <summary>
        /// Descriptive and account fields are always copied from the result; ids, flags and
        /// defaults are copied only when applicaDefault is true. Some assignments also depend on
        /// entity state, licensed modules or register, so calling it again for an existing entry
        /// changes fewer fields than for a new one.
        /// </summary>
        public virtual void SetControparte(ContropartePrimaNotaResult controparteResult, bool applicaDefault)
        {
            RagioneSociale = controparteResult.RagioneSociale;
            Contropartita = controparteResult.Contropartita;
            ClienteFidoGestito = controparteResult.ClienteFidoGestito;
            Percipiente = controparteResult.Percipiente;
            ContoClienteFornitore = controparteResult.Conto;

            if (applicaDefault)
            {
                IdAnagrafica = controparteResult.IdAnagrafica;
                TipoControparte = controparteResult.TipoControparte;
                CategoriaControparte = controparteResult.CategoriaControparte;

                // A blank payment condition or currency in the result keeps the document's current
                // value.
                if (!string.IsNullOrWhiteSpace(controparteResult.CondizionePagamento))
                {
                    CondizionePagamento = controparteResult.CondizionePagamento;
                }

                if (!string.IsNullOrWhiteSpace(controparteResult.Divisa))
                {
                    Divisa = controparteResult.Divisa;
                }

                if (TipoRegistro != TipoRegistro.Corrispettivi)
                {
                    InSospensione = controparteResult.InSospensione;
                }

                // The counterparty's sezionale is applied only to new entities and only when it is
                // not blank.
                if (EntityState == CardEntityState.Added && !string.IsNullOrWhiteSpace(controparteResult.SezionaleIva))
                {
                    SezionaleIva = controparteResult.SezionaleIva;
                }

                // Reverse charge is kept only for suppliers, and only when the supplier is not
                // also intra-community: reverse charge true with intra true gives false, reverse
                // charge true with intra false gives true, and any customer gives false.
                if (TipoControparte == TipoAnagraficaOperativa.Fornitore)
                {
                    if (controparteResult.ReverseCharge && controparteResult.Intracomunitario)
                    {
                        ReverseCharge = false;
                    }
                    else
                    {
                        ReverseCharge = controparteResult.ReverseCharge;
                    }
                }
                else
                {
                    ReverseCharge = false;
                }

                if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
                {
                    Intracomunitario = controparteResult.Intracomunitario;
                }

                if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione) && TipoRegistro == TipoRegistro.Vendite)
                {
                    LineaBusiness = controparteResult.CodUnitaBusiness;
                }

                IsSoggettoSplitPayment = controparteResult.SoggettoSplitPayment;
                EscludiDaElenco = controparteResult.EscludiDaElenco;

                // A causale with operation Nessuna builds no ledger rows, and autofattura is
                // switched off for it.
                if (CausaleEDI.Operazione == OperazioneContabile.Nessuna)
                {
                    GeneraAutofattura = false;
                }
                else
                {
                    GeneraAutofattura = controparteResult.GeneraAutofattura;
                }
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.MultiAzienda))
            {
                CodAzienda = controparteResult.CodiceAzienda;
            }

            // The declaration id is copied only for new entities, so editing an existing entry
            // keeps the declaration already stored.
            if (EntityState == CardEntityState.Added)
            {
                IdDichiarazione = controparteResult.IdDichiarazione;
            }

            // For new or modified non-proforma entries the ritenuta flag follows the counterparty.
            // The percentage is the counterparty's value, or the company's when that is zero
            // (counterparty 0, company 20 gives 20), and becomes 0 when the counterparty is not
            // subject to ritenuta.
            if ((EntityState == CardEntityState.Added || EntityState == CardEntityState.Modified) && TipoDocumento != TipologiaDocumento.FatturaProforma)
            {
                SoggettoARitenutaAccontoAttiva = controparteResult.SoggettoARitenutaAccontoAttiva;

                if (controparteResult.SoggettoARitenutaAccontoAttiva)
                {
                    PercentualeRitenutaAccontoAttiva = controparteResult.PercentualeRitenutaAccontoAttiva != 0 ? controparteResult.PercentualeRitenutaAccontoAttiva : PercentualeRitenutaAccontoAttivaAzienda;
                }
                else
                {
                    PercentualeRitenutaAccontoAttiva = 0;
                }
            }
        }

        /// <summary>
        /// Uses the company-level ritenuta setting as the default for handling the giroconto rows.
        /// </summary>
        public void GestisciRigheSezioneContabile(bool generaContropartite, bool isSplitPayment)
        {
            GestisciRigheSezioneContabile(generaContropartite, isSplitPayment, AziendaSoggettoRitenutaAccontoAttiva);
        }

        /// <summary>
        /// Rebuilds the automatic ledger rows in a set order: CliFor row, normal VAT row,
        /// integration VAT row or removal of the debit VAT row for purchases, indetraibile row,
        /// contropartita, then the ritenuta pair. The contropartita must come after the others
        /// because it takes the imbalance left by them. It returns at once, changing nothing, when
        /// the causale's operation is Nessuna.
        /// </summary>
        public void GestisciRigheSezioneContabile(bool generaContropartite, bool isSplitPayment, bool gestisciRitenutaAccontoAttiva)
        {
            if (CausaleEDI.Operazione == OperazioneContabile.Nessuna)
            {
                return;
            }

            GestisciRigaCliFor();
            GestisciRigaIva(false, isSplitPayment);

            if (TipoRegistro == TipoRegistro.Acquisti)
            {
                if (Intracomunitario || ReverseCharge)
                {
                    GestisciRigaIva(true, isSplitPayment);
                }
                else
                {
                    // When every bit of imposta on the non-reverse-charge rows is indetraibile or
                    // a costo (for example imposta 22 with indetraibile 22), the VAT row on
                    // ContoIvaDebito is dropped from a plain purchase.
                    decimal indetraibile = RigheIva.Where(r => !r.ReverseCharge).Sum(r => r.Indetraibile) + RigheIva.Where(r => !r.ReverseCharge).Sum(r => r.IvaACosto);
                    decimal indetraibileVB = RigheIva.Where(r => !r.ReverseCharge).Sum(r => r.IndetraibileVB) + RigheIva.Where(r => !r.ReverseCharge).Sum(r => r.IvaACostoVB);

                    if (TotaleImposta == indetraibile && TotaleImpostaVB == indetraibileVB)
                    {
                        PrimaNotaRigaContabileBase rigaIvaIntra = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Iva && a.CodiceConto == Impostazioni.ContoIvaDebito);
                        GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaIvaIntra);
                    }
                }
            }

            // Runs after the VAT rows so the indetraibile row is booked from the same totals they
            // used.
            GestisciRigaIndetraibile();

            if (generaContropartite)
            {
                GestisciRigheContropartita();
            }

            // The old ritenuta rows are removed first so that a recomputation does not leave two
            // pairs; new rows are added only when the entry is subject to ritenuta and has VAT
            // rows.
            if (gestisciRitenutaAccontoAttiva)
            {
                GestisciRigheGirocontoRAA(true);

                if (SoggettoARitenutaAccontoAttiva && RigheIva.Count != 0)
                {
                    CalcolaRitenutaAccontoAttiva();
                    GestisciRigheGirocontoRAA(false);
                }
            }

            CalcolaTotaliContabili();
        }

        /// <summary>
        /// With ancheBD true it recomputes every document total from RigheIva; with false only the
        /// indetraibile, a-costo, reverse-charge imposta and plafond figures are refreshed, and
        /// TotaleDocumento and the imponibile totals are left as they are. The script hook runs
        /// last, so a script sees the updated totals.
        /// </summary>
        private void CalcolaTotaliIva(bool ancheBD)
        {
            if (ancheBD)
            {
                TotaleImponibile = RigheIva.Sum(a => a.Imponibile);
                TotaleImposta = RigheIva.Sum(a => a.Imposta);
                TotaleDocumento = RigheIva.Sum(a => a.Totale);
                // Rows without a CodiceIva are excluded from the non-imponibile totals even when
                // TipoNonImponibile is set.
                TotaleNonImponibile = RigheIva.Where(a => !string.IsNullOrWhiteSpace(a.CodiceIva) && a.TipoNonImponibile).Sum(a => a.Imponibile);
                TotaleImponibileVB = RigheIva.Sum(a => a.ImponibileVB);
                TotaleImpostaVB = RigheIva.Sum(a => a.ImpostaVB);
                TotaleDocumentoVB = RigheIva.Sum(a => a.TotaleVB);
                TotaleNonImponibileVB = RigheIva.Where(a => !string.IsNullOrWhiteSpace(a.CodiceIva) && a.TipoNonImponibile).Sum(a => a.ImponibileVB);
                TotaleImpostaReverseChargeVB = RigheIva.Where(a => a.ReverseCharge).Sum(a => a.ImpostaVB);
            }
            
            TotaleIvaIndetraibile = RigheIva.Sum(a => a.Indetraibile);
            TotaleIvaACosto = RigheIva.Sum(a => a.IvaACosto);
            TotaleIvaIndetraibileVB = RigheIva.Sum(a => a.IndetraibileVB);
            TotaleIvaACostoVB = RigheIva.Sum(a => a.IvaACostoVB);
            TotaleImpostaReverseCharge = RigheIva.Where(a => a.ReverseCharge).Sum(a => a.Imposta);

            // Plafond depends on the causale's register, not on TipoRegistroIva.
            if (CausaleEDI.TipoRegistro == TipoRegistro.Acquisti)
            {
                ImportoPlafond = GetTotalePlafond();
            }

            // The null-conditional call skips the script when no wrapper is attached.
            VBScriptWrapper?.Invoke("CalcolaTotaliIva", ancheBD);
        }

        /// <summary>
        /// Re-runs each row's calculation as if its Imponibile had been edited, so tax and
        /// base-currency amounts follow the current exchange rate. The list is copied first, and
        /// each row triggers a full totals recalculation.
        /// </summary>
        private void CalcolaCambiRigheIva()
        {
            RigheIva.ToList().ForEach(a => CalcolaImportiRigheIva("Imponibile", a));
        }

        private void EliminaRigheIvaAutomatiche(bool integrazioneIVA)
        {
            if ((TotaleImposta - TotaleIvaIndetraibile - TotaleIvaACosto) != 0)
            {
                this.GetRigheContabili<PrimaNotaRigaDocumento>().ToList().RemoveAll(a => a.TipoRiga == TipoRigaPrimaNota.Iva && a.NumeroRiga == (integrazioneIVA ? RIGA_IVA_INTRA : RIGA_IVA));
            }
        }

        /// <summary>
        /// More than one contropartita means the user split it, so none is touched. Otherwise the
        /// single row is reused or created, its amounts are zeroed, CalcolaTotaliContabili is run,
        /// and Scostamento is booked on it to balance the entry.
        /// </summary>
        private void GestisciRigheContropartita()
        {
            if (GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).Count() > 1)
            {
                return;
            }

            PrimaNotaRigaContabileBase rigaContropartita = GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Contropartita).FirstOrDefault();
            if (rigaContropartita == null)
            {
                // The newest VAT row, by IdRiga, marks where a new contropartita is placed.
                PrimaNotaRigaContabileBase _rigaIva = GetRigheContabili<PrimaNotaRigaDocumento>().OrderByDescending(a => a.IdRiga).Where(a => a.TipoRiga == TipoRigaPrimaNota.Iva).FirstOrDefault();

                rigaContropartita = (PrimaNotaRigaContabileBase)GetRigheContabili<PrimaNotaRigaDocumento>().CreateRow();
                rigaContropartita.IdPrimaNota = IdPrimaNota;
                rigaContropartita.TipoRiga = TipoRigaPrimaNota.Contropartita;
                rigaContropartita.IdAnagrafica = 0;
                rigaContropartita.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

                if (_rigaIva != null)
                {
                    // The new row is inserted just after that VAT row's number when that position
                    // is within the row count, otherwise appended at the end.
                    if (_rigaIva.NumeroRiga + 1 <= GetRigheContabili<PrimaNotaRigaDocumento>().Count())
                    {
                        GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaContropartita, _rigaIva.NumeroRiga + 1);
                    }
                    else
                    {
                        GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaContropartita);
                    }
                }
                else
                {
                    GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaContropartita);
                }
            }

            rigaContropartita.CodiceDivisa = Divisa;
            rigaContropartita.Fixing = Fixing;
            rigaContropartita.Partita = "Da Assegnare";

            // A conto already chosen on the row is kept; the default chain in GetContropartita is
            // used only for a blank conto.
            if (string.IsNullOrWhiteSpace(rigaContropartita.CodiceConto))
            {
                rigaContropartita.CodiceConto = GetContropartita();
                rigaContropartita.InfoContoPk = rigaContropartita.CodiceConto;
            }

            // Amounts are zeroed before CalcolaTotaliContabili so Scostamento reflects only the
            // other rows.
            rigaContropartita.ImportoDare = 0;
            rigaContropartita.ImportoDareVB = 0;
            rigaContropartita.ImportoAvere = 0;
            rigaContropartita.ImportoAvereVB = 0;

            CalcolaTotaliContabili();
            // Scostamento goes to avere as it is, or to dare with its sign flipped, depending on
            // the register and the causale's SegnoIVA; purchases and sales use opposite sides for
            // the same sign.
            switch (TipoRegistro)
            {
                case TipoRegistro.Acquisti:
                    if (CausaleEDI.SegnoIVA == Segno.Negativo)
                    {
                        rigaContropartita.ImportoDare = 0;
                        rigaContropartita.ImportoDareVB = 0;
                        rigaContropartita.ImportoAvere = Scostamento;
                        rigaContropartita.ImportoAvereVB = ScostamentoVB;
                    }
                    else
                    {
                        rigaContropartita.ImportoDare = Scostamento * -1;
                        rigaContropartita.ImportoDareVB = ScostamentoVB * -1;
                        rigaContropartita.ImportoAvere = 0;
                        rigaContropartita.ImportoAvereVB = 0;
                    }
                    break;
                case TipoRegistro.Vendite:
                case TipoRegistro.Corrispettivi:
                    if (CausaleEDI.SegnoIVA == Segno.Negativo)
                    {
                        rigaContropartita.ImportoDare = Scostamento * -1;
                        rigaContropartita.ImportoDareVB = ScostamentoVB * -1;
                        rigaContropartita.ImportoAvere = 0;
                        rigaContropartita.ImportoAvereVB = 0;
                    }
                    else
                    {
                        rigaContropartita.ImportoDare = 0;
                        rigaContropartita.ImportoDareVB = 0;
                        rigaContropartita.ImportoAvere = Scostamento;
                        rigaContropartita.ImportoAvereVB = ScostamentoVB;
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps one Iva row on the configured indetraibile conto while the setting is set and any
        /// VAT row has a nonzero Indetraibile. It books TotaleIvaIndetraibile on the side chosen by
        /// register and SegnoIVA; otherwise it removes the row. The row is found by conto code, so
        /// only the first such row is maintained.
        /// </summary>
        private void GestisciRigaIndetraibile()
        {
            if (!string.IsNullOrEmpty(Impostazioni.CodContoIndetraibile) && RigheIva.Any(a => a.Indetraibile != 0))
            {
                PrimaNotaRigaContabileBase rigaIndetraibile = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Iva && a.CodiceConto == Impostazioni.CodContoIndetraibile);
                if (rigaIndetraibile == null)
                {
                    rigaIndetraibile = (PrimaNotaRigaContabileBase)GetRigheContabili<PrimaNotaRigaDocumento>().CreateRow();
                    GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaIndetraibile);
                }

                rigaIndetraibile.IdPrimaNota = IdPrimaNota;
                rigaIndetraibile.TipoRiga = TipoRigaPrimaNota.Iva;
                rigaIndetraibile.IdAnagrafica = 0;
                rigaIndetraibile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                rigaIndetraibile.CodiceDivisa = Divisa;
                rigaIndetraibile.Fixing = Fixing;
                rigaIndetraibile.Partita = "Da Assegnare";

                if (string.IsNullOrWhiteSpace(rigaIndetraibile.CodiceConto))
                {
                    rigaIndetraibile.CodiceConto = Impostazioni.CodContoIndetraibile;
                    rigaIndetraibile.InfoContoPk = Impostazioni.CodContoIndetraibile;
                }

                rigaIndetraibile.ImportoDare = 0;
                rigaIndetraibile.ImportoDareVB = 0;
                rigaIndetraibile.ImportoAvere = 0;
                rigaIndetraibile.ImportoAvereVB = 0;

                // Sides mirror the contropartita logic: a purchase with a negative sign books
                // avere, and a sale with a negative sign books dare.
                switch (TipoRegistro)
                {
                    case TipoRegistro.Acquisti:
                        if (CausaleEDI.SegnoIVA == Segno.Negativo)
                        {
                            rigaIndetraibile.ImportoAvere = TotaleIvaIndetraibile;
                            rigaIndetraibile.ImportoAvereVB = TotaleIvaIndetraibileVB;
                        }
                        else
                        {
                            rigaIndetraibile.ImportoDare = TotaleIvaIndetraibile;
                            rigaIndetraibile.ImportoDareVB = TotaleIvaIndetraibileVB;
                        }
                        break;
                    case TipoRegistro.Vendite:
                    case TipoRegistro.Corrispettivi:
                        if (CausaleEDI.SegnoIVA == Segno.Negativo)
                        {
                            rigaIndetraibile.ImportoDare = TotaleIvaIndetraibile;
                            rigaIndetraibile.ImportoDareVB = TotaleIvaIndetraibileVB;
                        }
                        else
                        {
                            rigaIndetraibile.ImportoAvere = TotaleIvaIndetraibile;
                            rigaIndetraibile.ImportoAvereVB = TotaleIvaIndetraibileVB;
                        }
                        break;
                }
                return;
            }

            PrimaNotaRigaContabileBase rigaEliminare = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Iva && a.CodiceConto == Impostazioni.CodContoIndetraibile);
            if (rigaEliminare != null)
            {
                GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaEliminare);
            }
        }

        /// <summary>
        /// Only provisional entries take ventilation, split payment and activity code from the
        /// sezionale; definitive ones are left unchanged.
        /// </summary>
        public void GestisciSezionaleIva(SezionaliIVA sezIva)
        {
            if (TipoPrimaNotaProvvDefinitiva != TipoPrimaNota.Provvisoria)
            {
                return;
            }

            SetRegistroVentilato(sezIva);

            IsSezionaleIvaSplitPayment = sezIva.SplitPayment;
            CodAttivita = sezIva.CodAttivita;
        }

        /// <summary>
        /// The parameter means remove: true deletes the existing pair, false inserts a new one.
        /// </summary>
        public void GestisciRigheGirocontoRAA(bool RimuoviRigheGiroconto)
        {
            if (!RimuoviRigheGiroconto)
            {
                InserisciRigheRAA();
            }
            else
            {
                RimuoviRigheRAA();
            }
        }

        /// <summary>
        /// Maintains the single CliFor row, creating it when absent, and copies account,
        /// counterparty, currency and amounts onto it every call.
        /// </summary>
        public void GestisciRigaCliFor()
        {
            PrimaNotaRigaContabileBase rigaCliFor = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.CliFor);
            if (rigaCliFor == null)
            {
                rigaCliFor = (PrimaNotaRigaContabileBase)GetRigheContabili<PrimaNotaRigaDocumento>().CreateRow();
                if (GetRigheContabili<PrimaNotaRigaDocumento>().Count() == 0)
                {
                    GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaCliFor);
                }
                else
                {
                    GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaCliFor, 1); // Le scadenze congelate devono avere NumeroRiga coincidente, preferiamo mettere le contropartite sotto la riga del docCF.
                }

                rigaCliFor.IdPrimaNota = IdPrimaNota;
                rigaCliFor.TipoRiga = TipoRigaPrimaNota.CliFor;
            }

            rigaCliFor.CodiceConto = ContoClienteFornitore;
            rigaCliFor.InfoContoPk = ContoClienteFornitore;
            rigaCliFor.TipoAnagrafica = TipoControparte;
            rigaCliFor.IdAnagrafica = IdAnagrafica;
            rigaCliFor.Descrizione = RagioneSociale;
            rigaCliFor.CodiceDivisa = Divisa;
            rigaCliFor.Fixing = Fixing;
            rigaCliFor.Partita = "Da Assegnare";

            // Scadenze are switched on for every counterparty type except CassaCorrispettivi. The
            // flag is never switched back off here.
            if (TipoControparte != TipoAnagraficaOperativa.CassaCorrispettivi)
            {
                rigaCliFor.GeneraScadenze = true;
            }

            decimal TotaleDoc = TotaleDocumento;
            decimal TotaleDocVB = TotaleDocumentoVB;

            // Intra-community purchases book only the imponibile on the counterparty, and reverse
            // charge also subtracts the reverse-charge imposta. For example a total of 1220 with
            // imponibile 1000 gives 1000 for an intra purchase, and 1220 with reverse-charge
            // imposta 220 gives 1000.
            if (Intracomunitario && TipoRegistro == TipoRegistro.Acquisti)
            {
                TotaleDoc = TotaleImponibile;
                TotaleDocVB = TotaleImponibileVB;
            }

            if (ReverseCharge)
            {
                TotaleDoc = TotaleDoc - TotaleImpostaReverseCharge;
                TotaleDocVB = TotaleDocVB - TotaleImpostaReverseChargeVB;
            }

            // Storno books the counterparty in avere on the Passivo side; every other operation
            // books dare on the Attivo side.
            if (CausaleEDI.Operazione == OperazioneContabile.Storno)
            {
                rigaCliFor.ImportoDare = 0;
                rigaCliFor.ImportoDareVB = 0;
                rigaCliFor.ImportoAvere = TotaleDoc;
                rigaCliFor.ImportoAvereVB = TotaleDocVB;
                rigaCliFor.SezioneBilancio = SezioneBilancio.Passivo;
            }
            else
            {
                rigaCliFor.ImportoDare = TotaleDoc;
                rigaCliFor.ImportoDareVB = TotaleDocVB;
                rigaCliFor.ImportoAvere = 0;
                rigaCliFor.ImportoAvereVB = 0;
                rigaCliFor.SezioneBilancio = SezioneBilancio.Attivo;
            }

            // With automatic scadenze, existing scadenze and no linked closures, if none of them
            // has a user-modified amount, date, note, document date or number, the scadenze tied
            // to this row's IdRiga are dropped. A single modified one keeps them all.
            if (!ScadenzeManuali && ScadenzeApertura.Count() > 0 && !ChiusureCollegate)
            {
                if (ScadenzeApertura.Where(a => a.ImportoModificato || a.DataModificata || a.AnnotazioneModificata || a.DataDocumentoModificata || a.NumeroDocumentoModificato).Count() == 0)
                {
                    foreach (RigaScadenza rigaEliminare in ScadenzeApertura.Where(a => a.IdRiga == rigaCliFor.IdRiga).ToList())
                    {
                        ScadenzeApertura.Remove(rigaEliminare);
                    }
                }
            }

            // GetDatiParcelle is called twice; the second call provides the id.
            if (GetDatiParcelle() != null)
            {
                rigaCliFor.IdParcella = GetDatiParcelle().IdParcella;
            }

            if (DatiFiscalitaAgevolata != null)
            {
                rigaCliFor.IdFiscalitaAgevolata = DatiFiscalitaAgevolata.IdFiscalita;
            }
        }

        /// <summary>
        /// Maintains one VAT row per conto: the credit or debit conto, the split-payment conto for
        /// sales, or the corrispettivi conto. integrazioneIVA selects the purchase debit row used
        /// for intra-community and reverse charge. The booked amount is the total imposta less the
        /// indetraibile and a-costo parts. For the integration row those parts come only from
        /// non-reverse-charge rows: imposta 220 with 20 indetraibile gives 200.
        /// </summary>
        public void GestisciRigaIva(bool integrazioneIVA, bool isSplitPayment)
        {
            decimal impostaRigheIva = 0;
            decimal impostaVBRigheIva = 0;
            decimal indetraibileRigheIva = 0;
            decimal indetraibileVBRigheIva = 0;
            decimal aCostoRigheIva = 0;
            decimal aCostoVBRigheIva = 0;

            if (integrazioneIVA)
            {
                indetraibileRigheIva = RigheIva.Where(a => !a.ReverseCharge).Sum(b => b.Indetraibile);
                indetraibileVBRigheIva = RigheIva.Where(a => !a.ReverseCharge).Sum(b => b.IndetraibileVB);
                aCostoRigheIva = RigheIva.Where(a => !a.ReverseCharge).Sum(b => b.IvaACosto);
                aCostoVBRigheIva = RigheIva.Where(a => !a.ReverseCharge).Sum(b => b.IvaACostoVB);

                impostaRigheIva = TotaleImposta - indetraibileRigheIva - aCostoRigheIva;
                impostaVBRigheIva = TotaleImpostaVB - indetraibileVBRigheIva - aCostoVBRigheIva;
            }
            else
            {
                impostaRigheIva = TotaleImposta - TotaleIvaIndetraibile - TotaleIvaACosto;
                impostaVBRigheIva = TotaleImpostaVB - TotaleIvaIndetraibileVB - TotaleIvaACostoVB;
            }

            string contoIva = String.Empty;
            switch (TipoRegistro)
            {
                case TipoRegistro.Acquisti:
                    contoIva = integrazioneIVA ? Impostazioni.ContoIvaDebito : Impostazioni.ContoIvaCredito;
                    break;

                case TipoRegistro.Vendite:
                    contoIva = isSplitPayment && !string.IsNullOrEmpty(Impostazioni.ContoIvaSplitPayment) ? Impostazioni.ContoIvaSplitPayment : Impostazioni.ContoIvaDebito;
                    break;

                case TipoRegistro.Corrispettivi:
                    contoIva = Impostazioni.ContoIvaCorrispettivi;
                    break;
            }

            // The row is looked up by conto, so the normal row and the integration row are told
            // apart only by their conto codes.
            PrimaNotaRigaContabileBase rigaIva = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoRiga == TipoRigaPrimaNota.Iva && a.CodiceConto == contoIva);

            if (rigaIva == null)
            {
                // No row is created when both amounts are zero, except for an integration row of a
                // reverse-charge or intra-community document that has some VAT row with nonzero
                // ImpostaVB. For example, an intra purchase whose imposta is all indetraibile
                // still gets its integration row.
                if ((impostaRigheIva == 0 && impostaVBRigheIva == 0) && (!integrazioneIVA || !(ReverseCharge || Intracomunitario) || RigheIva.Count(r => r.ImpostaVB != 0) <= 0))
                {
                    return;
                }

                // The normal VAT row goes to position 2, after the CliFor row; the integration row
                // goes to 3 when a VAT row already exists. A position past the row count means
                // append.
                int numeroRiga = 2;
                if (integrazioneIVA)
                {
                    if (GetRigheContabili<PrimaNotaRigaDocumento>().Where(r => r.TipoRiga == TipoRigaPrimaNota.Iva).Count() > 0)
                    {
                        numeroRiga = 3;
                    }
                }

                rigaIva = (PrimaNotaRigaContabileBase)this.GetRigheContabili<PrimaNotaRigaDocumento>().CreateRow();
                rigaIva.IdPrimaNota = IdPrimaNota;
                rigaIva.TipoRiga = TipoRigaPrimaNota.Iva;
                rigaIva.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                rigaIva.CodiceConto = contoIva;

                if (numeroRiga > this.GetRigheContabili<PrimaNotaRigaDocumento>().Count())
                {
                    this.GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaIva);
                }
                else
                {
                    this.GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaIva, numeroRiga);
                }
            }
            else
            {
                // An existing row whose booked amount is zero is removed, unless the document is
                // intra-community and its imposta equals the indetraibile plus a-costo sums. For
                // the normal row those sums stay zero, so the exemption then applies only when
                // TotaleImposta and TotaleImpostaVB are also zero.
                if ((impostaRigheIva == 0 && impostaVBRigheIva == 0))
                {
                    if (!(Intracomunitario && (TotaleImposta == indetraibileRigheIva + aCostoRigheIva) && (TotaleImpostaVB == indetraibileVBRigheIva + aCostoVBRigheIva)))
                    {
                        this.GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaIva);
                        return;
                    }
                }

                // For a plain document, when a second VAT row exists, the row on ContoIvaDebito is
                // dropped.
                if (!integrazioneIVA && !Intracomunitario && !ReverseCharge)
                {
                    if (this.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Iva).Count() > 1)
                    {
                        PrimaNotaRigaContabileBase rigaIvaIntra = (PrimaNotaRigaContabileBase)GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.TipoRiga == TipoRigaPrimaNota.Iva)
                                                                                          .FirstOrDefault(a => a.CodiceConto == Impostazioni.ContoIvaDebito);
                        GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaIvaIntra);
                    }
                }
            }

            // The integration row carries the whole imposta, or the reverse-charge imposta for
            // reverse charge, in avere for Storno and in dare for Normale. Under Storno a document
            // that is neither intra nor reverse charge leaves avere untouched.
            if (integrazioneIVA)
            {
                switch (CausaleEDI.Operazione)
                {
                    case OperazioneContabile.Storno:
                        rigaIva.ImportoDare = 0;
                        rigaIva.ImportoDareVB = 0;

                        if (Intracomunitario)
                        {
                            rigaIva.ImportoAvere = TotaleImposta;
                            rigaIva.ImportoAvereVB = TotaleImpostaVB;
                        }
                        else if (ReverseCharge)
                        {
                            rigaIva.ImportoAvere = TotaleImpostaReverseCharge;
                            rigaIva.ImportoAvereVB = TotaleImpostaReverseChargeVB;
                        }
                        break;

                    case OperazioneContabile.Normale:
                        rigaIva.ImportoAvere = 0;
                        rigaIva.ImportoAvereVB = 0;

                        if (ReverseCharge)
                        {
                            rigaIva.ImportoDare = TotaleImpostaReverseCharge; // Nel caso di reverse charge si utilizza l'imposta altrimenti le chiusure non vengono generate.
                            rigaIva.ImportoDareVB = TotaleImpostaReverseChargeVB;
                        }
                        else
                        {
                            rigaIva.ImportoDare = TotaleImposta;
                            rigaIva.ImportoDareVB = TotaleImpostaVB;
                        }
                        break;
                }
            }
            else
            {
                // The normal row books only the net imposta, in dare for Storno and in avere for
                // Normale; other operations leave the amounts as they were.
                switch (CausaleEDI.Operazione)
                {
                    case OperazioneContabile.Storno:
                        rigaIva.ImportoDare = impostaRigheIva;
                        rigaIva.ImportoDareVB = impostaVBRigheIva;
                        rigaIva.ImportoAvere = 0;
                        rigaIva.ImportoAvereVB = 0;
                        break;

                    case OperazioneContabile.Normale:
                        rigaIva.ImportoDare = 0;
                        rigaIva.ImportoDareVB = 0;
                        rigaIva.ImportoAvere = impostaRigheIva;
                        rigaIva.ImportoAvereVB = impostaVBRigheIva;
                        break;
                }
            }
            rigaIva.IdAnagrafica = 0;
            rigaIva.CodiceDivisa = Divisa;
            rigaIva.Fixing = Fixing;
            rigaIva.Partita = "Da Assegnare";
        }

        /// <summary>
        /// With manual ritenuta nothing changes. Otherwise all four amounts are zeroed and, for
        /// non-proforma documents subject to ritenuta, the imponibile is accumulated row by row,
        /// with the VB value and Ritenuta recomputed from the running total. For rows 1000 and 500
        /// at 20 percent, ImponibileIrpef ends at 1500 and Ritenuta is CalcolaPercentuale(1500,
        /// 20).
        /// </summary>
        public void CalcolaRitenutaAccontoAttiva()
        {
            if (!RitenutaAccontoManuale)
            {
                ImponibileIrpef = 0;
                ImponibileIrpefVB = 0;
                Ritenuta = 0;
                RitenutaVB = 0;

                if (TipoDocumento != TipologiaDocumento.FatturaProforma && SoggettoARitenutaAccontoAttiva)
                {
                    foreach (PrimaNotaRigaIva rigaIva in RigheIva)
                    {
                        ImponibileIrpef += rigaIva.Imponibile;
                        ImponibileIrpefVB = CambioEDI.ControValoreUnitarioVB(ImponibileIrpef);

                        if (ImponibileIrpef != 0 && !RitenutaAccontoManuale)
                        {
                            Ritenuta = CambioEDI.ValutaDocumento.CalcolaPercentuale(ImponibileIrpef, PercentualeRitenutaAccontoAttiva);
                            RitenutaVB = CambioEDI.ControValoreUnitarioVB(Ritenuta);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ventilated when the sezionale's TipoVentilazione is Ventilato; any other value clears
        /// the flag.
        /// </summary>
        public void SetRegistroVentilato(SezionaliIVA sezionaleIva)
        {
            RegistroVentilato = sezionaleIva.TipoVentilazione == TipoCorrispettivo.Ventilato;
        }

        public void SetIntrastat(TestaIntrastat testaIntrastat)
        {
            TestaIntrastat = testaIntrastat;
        }

        public void SetIntrastat(DatiIntrastat datiIntrastatEDI)
        {
            TestaIntrastat = datiIntrastatEDI.Testa;
        }

        /// <summary>
        /// Builds the Intrastat parameters. The generating document is the linked one when
        /// IdDocumentoCollegato is nonzero, else this document. The year comes from the
        /// registration or document date according to the setting. Browsing only is set when
        /// EntityState is None. The total is TotaleImponibileVB.
        /// </summary>
        public ParametriGenerazioneIntrastat GeneraParametriIntrastat()
        {
            ParametriGenerazioneIntrastat parametri = new ParametriGenerazioneIntrastat();

            if (TestaIntrastat != null)
            {
                parametri.TestaIntrastat = TestaIntrastat;
                parametri.IdIntrastat = TestaIntrastat.IdIntrastat;
            }
            else
            {
                parametri.TestaIntrastat = new TestaIntrastat();
                parametri.IdIntrastat = 0;
            }
            parametri.OnlyBrowsing = EntityState == EstroAF.CardEntityState.None ? true : false;

            if (IdDocumentoCollegato != 0)
            {
                parametri.TipoDocumentoGenerante = TipoDocumentoCollegato;
                parametri.IdDocumentoGenerante = IdDocumentoCollegato;
            }
            else
            {
                parametri.TipoDocumentoGenerante = TipoDocumento;
                parametri.IdDocumentoGenerante = IdDocumento;
            }

            if (Impostazioni.CompetenzaIntrastatDaDataRegistrazione)
            {
                parametri.Anno = DataRegistrazione.Year;
            }
            else
            {
                parametri.Anno = DataDocumento.Year;
            }

            parametri.TipoDocumentoChiamante = TipoDocumento;
            parametri.IdDocumentoChiamante = IdDocumento;
            parametri.TipoDocumento = TipoDocumento;
            parametri.IdDocumento = IdDocumento;
            parametri.CambioDocumento = CambioEDI;
            parametri.CausaleIntrastat = string.Empty;
            parametri.DataRegistrazione = DataRegistrazione;
            parametri.Divisa = Divisa;
            parametri.IdAnagrafica = IdAnagrafica;
            parametri.NoIntraBis = NoIntraBis;
            parametri.NoIntraQuater = NoIntraQuater;

            // For an integration document with a filled Intrastat header (year not zero), that
            // header's number and date replace the document's own.
            if (GeneraPrimaNotaIntegrazione && TestaIntrastat != null && TestaIntrastat.Anno != 0)
            {
                parametri.NumeroDocumento = TestaIntrastat.NumeroDocumento;
                parametri.DataDocumento = TestaIntrastat.DataDocumento;
            }
            else
            {
                parametri.NumeroDocumento = NumeroDocumento;
                parametri.DataDocumento = DataDocumento;
            }

            parametri.SpeseConsegna = 0;
            parametri.TipoAnagrafica = TipoControparte;
            parametri.TipoRegistro = TipoRegistro;
            parametri.Totale = TotaleImponibileVB;
            parametri.TotaleRighe = 0;
            return parametri;
        }

        /// <summary>
        /// Recomputes one VAT row after the named column changed. A blank code zeroes all the row's
        /// amounts and returns before any totals update. A code missing from AliquoteIvaEDI returns
        /// with the row untouched. Every other path ends by recomputing the document totals.
        /// </summary>
        public void CalcolaImportiRigheIva(String nomeColonna, PrimaNotaRigaIva rigaIva)
        {
            if (string.IsNullOrWhiteSpace(rigaIva.CodiceIva))
            {
                rigaIva.Imponibile = 0;
                rigaIva.Imposta = 0;
                rigaIva.Indetraibile = 0;
                rigaIva.IvaACosto = 0;
                rigaIva.Totale = 0;
                rigaIva.ImponibileVB = 0;
                rigaIva.ImpostaVB = 0;
                rigaIva.IndetraibileVB = 0;
                rigaIva.IvaACostoVB = 0;
                rigaIva.TotaleVB = 0;
                rigaIva.PlafondSuAcquisti = false;
                return;
            }

            Pellarex.Common.AliquotaIva AliquotaIva = AliquoteIvaEDI.FirstOrDefault(a => a.Iva == rigaIva.CodiceIva);
            if (AliquotaIva == null)
            {
                return;
            }

            rigaIva.PlafondSuAcquisti = AliquotaIva.PlafondSuAcquisti;

            // Starting values in both currencies, taken before the switch so each case can
            // overwrite them.
            decimal impostaTemp = rigaIva.Imposta;
            decimal indetraibileTemp = rigaIva.Indetraibile;
            decimal imponibileTempVB = CambioEDI.ControvaloreVB(rigaIva.Imponibile);
            decimal impostaTempVB = CambioEDI.ControvaloreVB(impostaTemp);
            decimal indetraibileTempVB = CambioEDI.ControvaloreVB(indetraibileTemp);
            decimal aCostoTemp = rigaIva.IvaACosto;
            decimal aCostoTempVB = CambioEDI.ControvaloreVB(aCostoTemp);
            decimal totaleTempVB = CambioEDI.ControvaloreVB(rigaIva.Totale);

            switch (nomeColonna)
            {
                case "CodiceIva":
                case "Imponibile":
                case "Imposta":
                    // With the in-currency setting, tax is computed on the document-currency
                    // imponibile and then converted to base; otherwise it is computed on the
                    // base-currency imponibile and converted back, so rounding happens in the
                    // currency chosen.
                    if (Impostazioni.QuadraImpostaInValuta)
                    {
                        DefImpostaValuta(rigaIva.Imponibile, ref impostaTemp, ref indetraibileTemp, ref aCostoTemp, AliquotaIva, true);
                        impostaTempVB = CambioEDI.ControvaloreVB(impostaTemp);
                        indetraibileTempVB = CambioEDI.ControvaloreVB(indetraibileTemp);
                        aCostoTempVB = CambioEDI.ControvaloreVB(aCostoTemp);
                    }
                    else
                    {
                        DefImposta(imponibileTempVB, ref impostaTempVB, ref indetraibileTempVB, ref aCostoTempVB, AliquotaIva, true);

                        impostaTemp = CambioEDI.Controvalore(impostaTempVB);
                        indetraibileTemp = CambioEDI.Controvalore(indetraibileTempVB);
                        aCostoTemp = CambioEDI.Controvalore(aCostoTempVB);
                    }
                    // For an edited Imposta the user's value is kept and only its base-currency
                    // value recomputed; indetraibile and a costo still come from the rate-based
                    // imposta computed just above. For documents in another currency outside
                    // Acquisti, their base values are recomputed from the document-currency
                    // figures.
                    if (nomeColonna == "Imposta")
                    {
                        if (DocumentoInDivisa && TipoRegistro != Pellarex.Enum.TipoRegistro.Acquisti)
                        {
                            indetraibileTempVB = CambioEDI.ControvaloreVB(indetraibileTemp);
                            aCostoTempVB = CambioEDI.ControvaloreVB(aCostoTemp);
                        }

                        impostaTemp = rigaIva.Imposta;
                        impostaTempVB = CambioEDI.ControvaloreVB(impostaTemp);
                    }
                    else
                    {
                        rigaIva.Imposta = impostaTemp;
                    }

                    rigaIva.ImponibileVB = imponibileTempVB;
                    rigaIva.Indetraibile = indetraibileTemp;
                    rigaIva.IvaACosto = aCostoTemp;
                    // Totale is always rebuilt as imposta plus imponibile, in both currencies.
                    rigaIva.Totale = impostaTemp + rigaIva.Imponibile;
                    rigaIva.ImpostaVB = impostaTempVB;
                    rigaIva.IndetraibileVB = indetraibileTempVB;
                    rigaIva.IvaACostoVB = aCostoTempVB;
                    rigaIva.TotaleVB = impostaTempVB + imponibileTempVB;
                    break;

                // An edited Indetraibile keeps the document-currency values and only refreshes
                // their base-currency counterparts; Imposta and the totals on the row stay as they
                // were.
                case "Indetraibile":
                    rigaIva.IndetraibileVB = CambioEDI.ControvaloreVB(indetraibileTemp);
                    rigaIva.IvaACostoVB = CambioEDI.ControvaloreVB(aCostoTemp);
                    break;

                // For an edited Totale the tax is split out of the gross: imposta is
                // ScorporaImposta(Totale, rate) and imponibile is Totale less that imposta, so 122
                // splits into imponibile and imposta that add back to 122. Totale itself is not
                // reassigned.
                case "Totale":
                    decimal imponibile = rigaIva.Imponibile;
                    if (Impostazioni.QuadraImpostaInValuta)
                    {
                        impostaTemp = CambioEDI.ValutaDocumento.ScorporaImposta(rigaIva.Totale, AliquotaIva.Aliquota);
                        imponibile = rigaIva.Totale - impostaTemp;
                        DefImpostaValuta(imponibile, ref impostaTemp, ref indetraibileTemp, ref aCostoTemp, AliquotaIva, false);
                        impostaTempVB = CambioEDI.ControvaloreVB(impostaTemp);
                        imponibileTempVB = CambioEDI.ControvaloreVB(imponibile);
                        indetraibileTempVB = CambioEDI.ControvaloreVB(indetraibileTemp);
                        aCostoTempVB = CambioEDI.ControvaloreVB(aCostoTemp);
                    }
                    else
                    {
                        impostaTempVB = CambioEDI.ValutaBase.ScorporaImposta(totaleTempVB, AliquotaIva.Aliquota);
                        imponibileTempVB = totaleTempVB - impostaTempVB;
                        DefImposta(imponibileTempVB, ref impostaTempVB, ref indetraibileTempVB, ref aCostoTempVB, AliquotaIva, false);

                        impostaTemp = CambioEDI.Controvalore(impostaTempVB);
                        imponibile = CambioEDI.Controvalore(imponibileTempVB);
                        indetraibileTemp = CambioEDI.Controvalore(indetraibileTempVB);
                        aCostoTemp = CambioEDI.Controvalore(aCostoTempVB);
                    }

                    rigaIva.Imposta = impostaTemp;
                    rigaIva.Indetraibile = indetraibileTemp;
                    rigaIva.IvaACosto = aCostoTemp;
                    rigaIva.ImpostaVB = impostaTempVB;
                    rigaIva.IndetraibileVB = indetraibileTempVB;
                    rigaIva.IvaACostoVB = aCostoTempVB;
                    rigaIva.TotaleVB = imponibileTempVB + impostaTempVB;
                    rigaIva.Imponibile = imponibile;
                    rigaIva.ImponibileVB = imponibileTempVB;
                    break;
            }

            CalcolaTotaliIva(true);
        }

        /// <summary>
        /// Must be called before any row calculation or black-list calculation, since both read
        /// this table.
        /// </summary>
        public void SetAliquoteIva(IEnumerable<Pellarex.Common.AliquotaIva> aliquoteIva)
        {
            AliquoteIvaEDI = aliquoteIva;
        }

        /// <summary>
        /// Sums the base-currency imponibile of plafond rows, multiplied by the integer value of
        /// the causale's SegnoIVA. Received invoices always count, and proforma invoices count only
        /// when plafond on provisional entries is enabled; every other type returns 0.
        /// </summary>
        public decimal GetTotalePlafond()
        {
            if (TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                (TipoDocumento == TipologiaDocumento.FatturaProforma && Impostazioni.PlafondSuPNProvvisorie))
            {
                return RigheIva.Where(a => a.PlafondSuAcquisti).Sum(a => (Int32)CausaleEDI.SegnoIVA * a.ImponibileVB);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Clears the flag on each VAT row; the document-level ReverseCharge is not changed.
        /// </summary>
        public void AzzeraFlagReverseChargeRighe()
        {
            foreach (var rigaIva in RigheIva)
            {
                rigaIva.ReverseCharge = false;
            }
        }

        public void ImpostaFlagMonteAcquistiRigheIva(bool abilita)
        {
            foreach (var rigaIva in RigheIva)
            {
                rigaIva.MonteAcquisti = abilita;
            }
        }

        /// <summary>
        /// Replaces all VAT rows with the castelletto lines that have a code and a nonzero
        /// imponibile. The list is copied before removal so the collection is not changed while it
        /// is iterated. Amounts are copied as given, without recalculation from the rate, and
        /// totals are recomputed once at the end.
        /// </summary>
        public void AggiungiRigheIvaPercipiente(CastellettoIva castellettoIva)
        {
            foreach (var rigaIva in this.RigheIva.ToList())
            {
                this.RigheIva.Remove(rigaIva);
            }
            foreach (var rigaCastelletto in castellettoIva.Castelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)))
            {
                if (rigaCastelletto.Imponibile != 0)
                {
                    PrimaNotaRigaIva rigaIva = this.RigheIva.CreateRow();
                    rigaIva.IdPrimaNota = this.IdPrimaNota;
                    rigaIva.CodiceIva = rigaCastelletto.Iva;
                    rigaIva.Descrizione = rigaCastelletto.Descrizione;
                    rigaIva.Imponibile = rigaCastelletto.Imponibile;
                    rigaIva.Imposta = rigaCastelletto.Imposta;
                    rigaIva.Indetraibile = rigaCastelletto.Indetraibile;
                    rigaIva.IvaACosto = rigaCastelletto.ImpostaACosto;
                    rigaIva.Totale = rigaCastelletto.Totale;
                    rigaIva.ImponibileVB = rigaCastelletto.ImponibileVB;
                    rigaIva.ImpostaVB = rigaCastelletto.ImpostaVB;
                    rigaIva.IndetraibileVB = rigaCastelletto.IndetraibileVB;
                    rigaIva.IvaACostoVB = rigaCastelletto.ImpostaACostoVB;
                    rigaIva.TotaleVB = rigaCastelletto.TotaleVB;

                    // Only purchases take the monte-acquisti flag from the castelletto and the
                    // reverse-charge flag from the document.
                    if (TipoRegistro == TipoRegistro.Acquisti)
                    {
                        rigaIva.MonteAcquisti = rigaCastelletto.PartecipaAlMonteAcquisti;
                        rigaIva.ReverseCharge = this.ReverseCharge;
                    }

                    this.RigheIva.Add(rigaIva);
                }
            }

            CalcolaTotaliIva(true);
        }

        /// <summary>
        /// The overloads differ only in where the sezionale flag and the imposta come from; the
        /// parameterless one uses IsSezionaleIvaSplitPayment and the rows' ImpostaVB sum.
        /// </summary>
        public bool IsPrimaNotaSplitPayment(SezionaliIVA sezionaleIva)
        {
            return IsPrimaNotaSplitPayment(sezionaleIva, RigheIva.Sum(a => a.ImpostaVB));
        }

        public bool IsPrimaNotaSplitPayment()
        {
            return IsPrimaNotaSplitPayment(IsSezionaleIvaSplitPayment, RigheIva.Sum(a => a.ImpostaVB));
        }

        public bool IsPrimaNotaSplitPayment(SezionaliIVA sezionaleIva, decimal totaleImpostaVB)
        {
            return IsPrimaNotaSplitPayment(sezionaleIva.SplitPayment, totaleImpostaVB);
        }

        /// <summary>
        /// False for non-provisional, intra-community or autofattura documents and for zero
        /// imposta. Sales qualify from a fixed registration year onward when both the sezionale and
        /// the counterparty are split payment. Purchases qualify when IsDocumentoSplitPayment and
        /// IsSoggettoSplitPayment are both true. Any other register gives false.
        /// </summary>
        public bool IsPrimaNotaSplitPayment(bool isSezionaleIvaSplitPayment, decimal totaleImpostaVB)
        {
            if (TipoPrimaNotaProvvDefinitiva != TipoPrimaNota.Provvisoria)
            {
                return false;
            }

            if (Intracomunitario)
            {
                return false;
            }

            // se il doc genera autofattura non calcolo il split
            if (GeneraAutofattura)
            {
                return false;
            }
            if (totaleImpostaVB != 0)
            {
                if (this.TipoRegistroIva == TipoRegistro.Vendite && this.DataRegistrazione.Year >= 2015)
                {
                    if (isSezionaleIvaSplitPayment && this.IsSoggettoSplitPayment)
                    {
                        return true;
                    }
                }

                if (this.TipoRegistroIva == TipoRegistro.Acquisti)
                {
                    return this.IsDocumentoSplitPayment && this.IsSoggettoSplitPayment;
                }
            }
            return false;
        }

        /// <summary>
        /// Sospensione clears the date; otherwise the IVA competence follows the document date or
        /// the registration date according to the setting.
        /// </summary>
        public void AssegnaDataCompetenzaIva()
        {
            if (this.InSospensione)
            {
                this.DataCompetenzaIva = DBHelper.NullDateValue;
            }
            else
            {
                if (Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    this.DataCompetenzaIva = this.DataDocumento;
                }
                else
                {
                    this.DataCompetenzaIva = this.DataRegistrazione;
                }
            }
        }

        /// <summary>
        /// Clears the two Intrastat exclusions when the document is not intra-community, so
        /// GeneraIntrastat starts from a clean state if the flag is set again.
        /// </summary>
        public void AssegnaValoriIntrastat()
        {
            if (!this.Intracomunitario)
            {
                this.NoIntraBis = false;
                this.NoIntraQuater = false;
            }
        }

        /// <summary>
        /// A public-body counterparty clears intra-community, reverse charge and both Intrastat
        /// exclusions together.
        /// </summary>
        public void AssegnaControlliEntePubblico()
        {
            if (this.IsEntePubblico)
            {
                this.Intracomunitario = false;
                this.ReverseCharge = false;
                this.NoIntraBis = false;
                this.NoIntraQuater = false;
            }
        }

        /// <summary>
        /// Adds one default row only when there are no VAT rows and the rate is valid with a
        /// non-blank code; a null rate is ignored. The row is added before its code is set, and its
        /// amounts are not calculated here.
        /// </summary>
        public void AggiungiRigaIvaAutomatica(Pellarex.Common.AliquotaIva aliquotaIvaEDI)
        {
            if (aliquotaIvaEDI == null)
            {
                return;
            }

            if (this.RigheIva.Count() == 0 && aliquotaIvaEDI.IsValid && !string.IsNullOrWhiteSpace(aliquotaIvaEDI.Iva))
            {
                PrimaNotaRigaIva rigaIva = this.RigheIva.CreateRow();
                this.RigheIva.Add(rigaIva);
                rigaIva.CodiceIva = aliquotaIvaEDI.Iva;
                rigaIva.TipoNonImponibile = aliquotaIvaEDI.TipologiaIva == TipoIva.NonImponibile;
            }
        }

        public void SetEsenzione(bool anagraficaEsente, string aliquotaIvaEsente)
        {
            AnagraficaEsente = anagraficaEsente;
            AliquotaIvaEsente = aliquotaIvaEsente;
        }

        /// <summary>
        /// Integration takes priority over autofattura: a document that qualifies for both gets the
        /// integration causale. One that qualifies for neither gets an empty string.
        /// </summary>
        public string GetCausaleContabileTipoDocumentoCollegato()
        {
            if (!this.GeneraAutofattura && !this.GeneraPrimaNotaIntegrazione)
            {
                return string.Empty;   
            }

            if (this.GeneraPrimaNotaIntegrazione)
            {
                return this.GetCausaleIntegrazione(this.Intracomunitario, this.CausaleEDI.SegnoIVA);
            }
            else
            {
                if (GeneraAutofattura)
                {
                    return this.GetCausaleAutofattura(this.CausaleEDI.SegnoIVA);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The property-level causale is preferred and the parameter-level one is the fallback,
        /// chosen by sign; the fallback is returned even when it is empty.
        /// </summary>
        public string GetCausaleAutofattura(Segno segnoIva)
        {
            if (segnoIva != Segno.Negativo)
            {
                if (!string.IsNullOrEmpty(this.Impostazioni.CausaleFatturaAutofatturaProprieta))
                {
                    return this.Impostazioni.CausaleFatturaAutofatturaProprieta;
                }
                else
                {
                    return this.Impostazioni.CausaleFatturaAutofatturaParametri;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.Impostazioni.CausaleNotaAutofatturaProprieta))
                {
                    return this.Impostazioni.CausaleNotaAutofatturaProprieta;
                }
                else
                {
                    return this.Impostazioni.CausaleNotaAutofatturaParametri;
                }
            }
        }
        #endregion

        #region * function *
        /// <summary>
        /// Undoes the pair added by InserisciRigheRAA. It finds the ritenuta row on the configured
        /// conto whose amount equals OldRitenuta on the side matching the sign, then the customer
        /// row with OldIdAnagrafica and the same amount on the opposite side, excluding the CliFor
        /// row. Only the first pair found is removed; if no ritenuta row matches, nothing is
        /// removed.
        /// </summary>
        private void RimuoviRigheRAA()
        {
            PrimaNotaRigaContabileBase rigaRitenuta;
            if (CausaleEDI.SegnoIVA == Segno.Positivo)
            {
                rigaRitenuta = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.CodiceConto == Impostazioni.CodRitenutaAccontoAttivaDaAccertare && a.ImportoDare == OldRitenuta);
            }
            else
            {
                rigaRitenuta = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.CodiceConto == Impostazioni.CodRitenutaAccontoAttivaDaAccertare && a.ImportoAvere == OldRitenuta);
            }

            if (rigaRitenuta != null)
            {
                GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaRitenuta);

                PrimaNotaRigaContabileBase rigaAnagrafica;
                if (CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    rigaAnagrafica = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && a.IdAnagrafica == OldIdAnagrafica && a.ImportoAvere == OldRitenuta && a.TipoRiga != TipoRigaPrimaNota.CliFor);

                }
                else
                {
                    rigaAnagrafica = GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && a.IdAnagrafica == OldIdAnagrafica && a.ImportoDare == OldRitenuta && a.TipoRiga != TipoRigaPrimaNota.CliFor);
                }

                if (rigaAnagrafica != null)
                {
                    GetRigheContabili<PrimaNotaRigaDocumento>().Remove(rigaAnagrafica);
                }
            }
        }

        /// <summary>
        /// Adds two balancing giroconto rows at the end of the entry. With a positive sign,
        /// Ritenuta 200 goes to dare on the ritenuta conto and to avere on the customer account,
        /// with scadenze enabled on the customer row. The pair nets to zero, so the giroconto
        /// balance check in CheckQuadraturaContabile still passes.
        /// </summary>
        private void InserisciRigheRAA()
        {
            PrimaNotaRigaContabileBase rigaRitenuta = (PrimaNotaRigaContabileBase)GetRigheContabili<PrimaNotaRigaDocumento>().CreateRow();
            rigaRitenuta.IdPrimaNota = IdPrimaNota;
            rigaRitenuta.TipoRiga = TipoRigaPrimaNota.Giroconto;
            rigaRitenuta.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaRitenuta.CodiceConto = Impostazioni.CodRitenutaAccontoAttivaDaAccertare;
            rigaRitenuta.Commento = "Giroconto Ritenuta d'Acconto da Accertare";
            rigaRitenuta.Descrizione = "Ritenuta d'acconto da accertare";

            if (CausaleEDI.SegnoIVA == Segno.Positivo)
            {
                rigaRitenuta.ImportoDare = Ritenuta;
                rigaRitenuta.ImportoDareVB = RitenutaVB;
            }
            else
            {
                rigaRitenuta.ImportoAvere = Ritenuta;
                rigaRitenuta.ImportoAvereVB = RitenutaVB;
            }

            PrimaNotaRigaContabileBase rigaAnagrafica = (PrimaNotaRigaContabileBase)GetRigheContabili<PrimaNotaRigaDocumento>().CreateRow();
            rigaAnagrafica.IdPrimaNota = IdPrimaNota;
            rigaAnagrafica.TipoRiga = TipoRigaPrimaNota.Giroconto;
            rigaAnagrafica.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaAnagrafica.CodiceConto = ContoClienteFornitore;
            rigaAnagrafica.IdAnagrafica = IdAnagrafica;
            rigaAnagrafica.Descrizione = RagioneSociale;
            rigaAnagrafica.Commento = string.Empty;
            if (CausaleEDI.SegnoIVA == Segno.Positivo)
            {
                rigaAnagrafica.ImportoAvere = Ritenuta;
                rigaAnagrafica.ImportoAvereVB = RitenutaVB;
            }
            else
            {
                rigaAnagrafica.ImportoDare = Ritenuta;
                rigaAnagrafica.ImportoDareVB = RitenutaVB;
            }
            rigaAnagrafica.GeneraScadenze = true;

            GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaRitenuta);
            GetRigheContabili<PrimaNotaRigaDocumento>().Add(rigaAnagrafica);
        }

        /// <summary>
        /// Computes tax in the document currency. Indetraibile and a costo are reset to zero first,
        /// so a rate without those percentages clears them. An invalid rate zeroes the imposta only
        /// when calcolaImposta is true. Each part is CalcolaImposta on the imposta with its
        /// percentage, for example imposta 22 and indetraibile percentage 50 give
        /// CalcolaImposta(22, 50).
        /// </summary>
        private void DefImpostaValuta(decimal imponibile, ref decimal imposta, ref decimal indetraibile, ref decimal aCosto, Pellarex.Common.AliquotaIva ivaCorrente, bool calcolaImposta)
        {
            indetraibile = 0;
            aCosto = 0;

            if (!ivaCorrente.IsValid)
            {
                if (calcolaImposta)
                {
                    imposta = 0;
                }
                return;
            }

            if (calcolaImposta)
            {
                // When calcolaImposta is false the imposta passed in, such as the one split out of
                // a total, is kept and only the parts are derived from it.
                imposta = CambioEDI.ValutaDocumento.CalcolaImposta(imponibile, ivaCorrente.Aliquota);
            }

            if (ivaCorrente.AliquotaIndetraibile != 0)
            {
                indetraibile = CambioEDI.ValutaDocumento.CalcolaImposta(imposta, ivaCorrente.AliquotaIndetraibile);
            }

            if (ivaCorrente.AliquotaACosto != 0)
            {
                aCosto = CambioEDI.ValutaDocumento.CalcolaImposta(imposta, ivaCorrente.AliquotaACosto);
            }
        }

        /// <summary>
        /// Same rules as DefImpostaValuta, but working on base-currency amounts through
        /// CambioEDI.ValutaBase.
        /// </summary>
        private void DefImposta(decimal imponibileVB, ref decimal impostaVB, ref decimal indetraibileVB, ref decimal aCostoVB, Pellarex.Common.AliquotaIva ivaCorrente, bool calcolaImposta)
        {
            indetraibileVB = 0;
            aCostoVB = 0;

            if (!ivaCorrente.IsValid)
            {
                if (calcolaImposta)
                {
                    impostaVB = 0;
                }
                return;
            }

            if (calcolaImposta)
            {
                impostaVB = CambioEDI.ValutaBase.CalcolaImposta(imponibileVB, ivaCorrente.Aliquota);
            }

            if (ivaCorrente.AliquotaIndetraibile != 0)
            {
                indetraibileVB = CambioEDI.ValutaBase.CalcolaImposta(impostaVB, ivaCorrente.AliquotaIndetraibile);
            }

            if (ivaCorrente.AliquotaACosto != 0)
            {
                aCostoVB = CambioEDI.ValutaBase.CalcolaImposta(impostaVB, ivaCorrente.AliquotaACosto);
            }
        }

        /// <summary>
        /// Tries the three configured default types in order and keeps the first non-blank result.
        /// For example, if the first default is FornitoreCliente and the counterparty has no
        /// contropartita, the second default decides; it may return blank if all three fail.
        /// </summary>
        private string GetContropartita()
        {
            string contropartita = DefaultContropartita(Impostazioni.PrimoDefaultContropartita);
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(Impostazioni.SecondoDefaultContropartita);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(Impostazioni.TerzoDefaultContropartita);
            }
            return contropartita;
        }

        /// <summary>
        /// FornitoreCliente returns the counterparty's own contropartita, Generico the configured
        /// one for the register, and Merci the property-level contropartita; any other type returns
        /// an empty string.
        /// </summary>
        private string DefaultContropartita(TipoDefaultContropartitaContabile tipoDefaultContropartita)
        {
            String DefaultContropartita = String.Empty;
            switch (tipoDefaultContropartita)
            {
                case Pellarex.Enum.TipoDefaultContropartitaContabile.FornitoreCliente:
                    DefaultContropartita = this.Contropartita;
                    break;
                case Pellarex.Enum.TipoDefaultContropartitaContabile.Generico:
                    switch (this.TipoRegistro)
                    {
                        case Pellarex.Enum.TipoRegistro.Acquisti:
                            DefaultContropartita = Impostazioni.ContropartitaFornitori;
                            break;
                        case Pellarex.Enum.TipoRegistro.Vendite:
                            DefaultContropartita = Impostazioni.ContropartitaClienti;
                            break;

                        case Pellarex.Enum.TipoRegistro.Corrispettivi:
                            DefaultContropartita = Impostazioni.ContropartitaCorrispettivi;
                            break;
                    }
                    break;
                case Pellarex.Enum.TipoDefaultContropartitaContabile.Merci:
                    DefaultContropartita = Impostazioni.ContropartitaProprieta;
                    break;
            }
            return DefaultContropartita;
        }

        /// <summary>
        /// Picks the Intrastat or reverse-charge causale from settings by sign. When the chosen
        /// setting is blank it falls back to one of two fixed codes, again by sign.
        /// </summary>
        private string GetCausaleIntegrazione(bool intrastat, Segno segnoIva)
        {
            string causale = string.Empty;
            if (intrastat)
            {
                causale = segnoIva == Segno.Positivo ? Impostazioni.CausaleFatturaIntrastat : Impostazioni.CausaleNoteIntrastat;
            }
            else
            {
                causale = segnoIva == Segno.Positivo ? Impostazioni.CausaleFatturaReverseCharge : Impostazioni.CausaleNoteReverseCharge;
            }

            if (string.IsNullOrWhiteSpace(causale))
            {
                causale = segnoIva == Segno.Positivo ? "AUFT" : "AUNC";
            }
            return causale;
        }
        #endregion
    }
}
