/*
 * Models a receipt as a change-notifying document entity whose properties map to columns and
 * short-named data-contract members, and whose methods build its rows and totals. Rows are filled
 * by SetRigaDocumento, which copies a lookup result, recomputes discount, net, tax and gross
 * through CalcolaTotaliRiga, and can insert promotion rows after it. CalcolaTotali then empties
 * the shared CastellettoIvaEDI, feeds it the priced rows, spreads any abbuono and copies totals,
 * tendered cash and change to the header. SetParametriScontrino and SetCambioDocumento must come
 * first, since the totals steps dereference their results directly; OnIsValid checks header,
 * payment and row rules.
 */
using Pellarex.Enum;
using System;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Common;
    using EstroAF;
    using Enum;

    /// <summary>
    /// KnownType registers ImpostazioniScontrino with the data contract serializer for graphs
    /// containing this entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [KnownType(typeof(ImpostazioniScontrino))]
    public class ScontrinoEntity : DocumentoCommonEntity
    {
        #region Membri Privati

        /// <summary>
        /// Backing fields for the hand-written properties; each of those setters compares with the
        /// stored value and raises change notifications only when the value really differs, so
        /// assigning the same value fires no events.
        /// </summary>
        private int mIdDocumento;
        private DateTime mDataRegistrazione;
        private string mNumeroDocumento;
        private int mProtocollo;
        private TipologiaDocumento mTipoDocumentoCollegato;
        private int mIdDocumentoCollegato;
        private TipoAnagraficaOperativa mTipologiaControparte;
        private int mIdAnagrafica;
        private TipoPagamento mTipologiaPagamento;

        private DateTime mDataDocumento;
        private string mClasseScontrino; // valore optional valido
        private string mCondizionePagamento; // valore optional valido
        /// <summary>
        /// These totals are overwritten by ImpostaTotali at the end of every CalcolaTotali run, so
        /// values assigned directly survive only until the next recalculation.
        /// </summary>
        private decimal mTotaleImponibileVB; // calcolato
        private decimal mTotaleNonImponibileVB; // calcolato
        private decimal mTotaleImpostaVB; // calcolato
        private decimal mTotaleDocumentoVB; // calcolato
        private decimal mTotaleDaPagareVB; // calcolato
        private decimal mAbbuonoVB; // acquisito
        private decimal mContanteVersatoVB; // calcolato
        private bool mStampato; // default false
        private bool mContabilitaAggiornata; // default false
        private bool mMagazzinoAggiornato; // default false
        private bool mSoloMagazzino; // default false
        private bool mNonModificabile; // default false
        private bool mValoreUnitarioIvato; // default false
        private bool mResiContabilizzati; // default false
        private int mBancaPOS; // valore optional valido
        private string mOperatore;
        private string mCausaleMagazzino;
        private string mDeposito;
        private string mCausale2; //valore optional valido
        private string mDeposito2; // valore optional valido
        private string mWorkstation; // valore attuale pc aperto
        private bool mFatturaGenerata; // default false
        private DateTime mDataScontrino; //data e ora stampa scontrino
        private string mProgressivoScontrino; //ottiene il numero dopo l'invio alla stampante fiscale
        private string mMatricolaRegistratore; // ottiene matricola dopo l'invio alla stampante fiscale
        /// <summary>
        /// Read by CalcolaAbbuono: zero leaves AbbuonoVB as entered, a non-zero percentage replaces
        /// it with that share of the castelletto total.
        /// </summary>
        private decimal mPercentualeAbbuono; // default 0
        private string mSezionaleIva; // valore valido presa da parametri
        private TipoPagamento mTipologiaPagamento2;
        private decimal mImportoTipoPagamento;
        private decimal mImportoTipoPagamento2;
        private string mCodiceLotteria;
        private int mIdTilby; //valore optional valido
        private string mDescrizioneVenditaTilby; //valore optional valido
        private string mProgressivoScontrinoTilby; //valore optional valido
        private string mMatricolaRegistratoreTilby; //valore optional valido
        private bool mSegueFattura;
        private TipoControlloDisponibilita mTipoControlloDisponibilita;
        /// <summary>
        /// RestoVB and the three displayed amounts are derived in ImpostaTotali; the displayed ones
        /// equal the base values, truncated to two decimals when NonArrotondareImponibile is set.
        /// </summary>
        private decimal mRestoVB;
        private decimal mTotaleDaPagareVisualizzatoVB;
        private decimal mContanteVersatoVisualizzatoVB;
        private decimal mRestoVisualizzatoVB;

        #endregion

        #region Membri Pubblici

        /// <summary>
        /// Creates the settings, causale and castelletto objects that later methods use without
        /// null checks. CambioDocumentoEDI is still unassigned here, so the castelletto starts with
        /// a null Cambio; AzzeraImporti copies the current Cambio into it before every totals run,
        /// which is why SetCambioDocumento must be called before CalcolaTotali.
        /// </summary>
        public ScontrinoEntity()
        {
            Impostazioni = new ImpostazioniScontrino();
            CausaleMagazzinoEDI = new CausaliMagazzino();
            // Starts as an empty string rather than null, assigned through the property so the
            // usual change notifications fire.
            NumeroDocumento = string.Empty;
            CastellettoIvaEDI = new CastellettoIva(TipoFamiglia, CambioDocumentoEDI, new List<AliquotaIva>());
        }

        #region Proprietà Documento

        [NoTemplate]
        [Column(Name = "IDDoc")]
        public override int IdDocumento
        {
            get { return mIdDocumento; }
            // The hand-written setters in this class all follow this pattern: return when equal,
            // otherwise notify changing, store, notify changed. A listener handling the changing
            // notification still reads the old value through the getter.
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

        [NoTemplate]
        [Column(Name = "DataRegistrazione")]
        [Required]
        public override DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [NoTemplate]
        [Column(Name = "NumeroDocumento")]
        public override string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }

            }
        }

        public override int Protocollo
        {
            get { return mProtocollo; }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        public override TipologiaDocumento TipoDocumentoCollegato
        {
            get { return mTipoDocumentoCollegato; }
            set
            {
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        public override int IdDocumentoCollegato
        {
            get { return mIdDocumentoCollegato; }
            set
            {
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }

        [Column(Name = "TipoAnagrafica")]
        [IgnorePropertyInXML]
        public override TipoAnagraficaOperativa TipologiaControparte
        {
            get { return mTipologiaControparte; }
            set
            {
                if (mTipologiaControparte != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaControparte");
                    mTipologiaControparte = value;
                    RaiseNotifyPropertyChanged("TipologiaControparte");
                }
            }
        }

        /// <summary>
        /// Fixed to Cliente, independently of TipologiaControparte, which can hold another
        /// counterpart type.
        /// </summary>
        public TipoAnagrafica TipologiaAnagrafica
        {
            get { return TipoAnagrafica.Cliente; }
        }

        [Column(Name = "IdAnagrafica")]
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
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Properties here are serialized under short member names such as TS01 rather than their
        /// own names, so renaming a property keeps the contract, while reusing one of these names
        /// for another property would change it.
        /// </summary>
        [Column(Name = "TipoPagamento")]
        [DataMember(Name = "TS01")]
        public TipoPagamento TipologiaPagamento
        {
            get { return mTipologiaPagamento; }
            set
            {
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Constant, so every instance reports Scontrini; GeneraParametriRigaScontrinoResultList
        /// forwards it to the row price lookup.
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.Scontrini; }
        }

        /// <summary>
        /// The numbering code is the receipt class, so changing ClasseScontrino changes which
        /// numbering applies; no separate change notification is raised for CodiceNumerazione.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return ClasseScontrino;}
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            // Constant fiscal family, also handed to the castelletto by the constructor.
            get { return TipoFamigliaDocumento.FamigliaDocumentoFiscale; }
        }

        #endregion

        /// <summary>
        ///Data Documento
        /// </summary>
        public override DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Classe di cui lo scontrino è composto.
        /// </summary>
        [DataMember(Name = "TS02")]
        [Column(Name = "CodClasse")]
        public string ClasseScontrino
        {
            get { return mClasseScontrino; }
            set
            {
                if (mClasseScontrino != value)
                {
                    RaiseNotifyPropertyChanging("ClasseScontrino");
                    mClasseScontrino = value;
                    RaiseNotifyPropertyChanged("ClasseScontrino");
                }
            }
        }

        /// <summary>
        /// Condizione di pagamento indica la modalità con cui si paga e gli stati dei pagamenti.
        /// </summary>
        [DataMember(Name = "TS03")]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            // Filled from ParametriScontriniEDI by ImpostaCondizionePagamento and, with defaults,
            // by SetParametriScontrino; OnIsValid rejects a blank value.
            get { return mCondizionePagamento; }
            set
            {
                if (mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamento");
                    mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        /// <summary>
        /// Totale Imponibile in Valuta Base
        /// </summary>
        [DataMember(Name = "TS04")]
        [Column(Name = "TotImponibileVB")]
        public decimal TotaleImponibileVB
        {
            // Written by ImpostaTotali from CastellettoIvaEDI.TotaleImponibile.
            get { return mTotaleImponibileVB; }
            set
            {
                if (mTotaleImponibileVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImponibileVB");
                    mTotaleImponibileVB = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileVB");
                }
            }
        }

        /// <summary>
        /// Totale N.I. in Valuta Base
        /// </summary>
        [DataMember(Name = "TS05")]
        [Column(Name = "TotNonImpVB")]
        public decimal TotaleNonImponibileVB
        {
            get { return mTotaleNonImponibileVB; }
            set
            {
                if (mTotaleNonImponibileVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleNonImponibileVB");
                    mTotaleNonImponibileVB = value;
                    RaiseNotifyPropertyChanged("TotaleNonImponibileVB");
                }
            }
        }

        /// <summary>
        /// Totale Imposta in Valuta Base
        /// </summary>
        [DataMember(Name = "TS06")]
        [Column(Name = "TotImpostaVB")]
        public decimal TotaleImpostaVB
        {
            get { return mTotaleImpostaVB; }
            set
            {
                if (mTotaleImpostaVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImpostaVB");
                    mTotaleImpostaVB = value;
                    RaiseNotifyPropertyChanged("TotaleImpostaVB");
                }
            }
        }

        /// <summary>
        /// Totale del Documento in Valuta Base
        /// </summary>
        [DataMember(Name = "TS07")]
        [Column(Name = "TotDocumentoVB")]
        public decimal TotaleDocumentoVB
        {
            // Set to the castelletto total; RipartisciAbbuonoSuRighe reads the value stored here
            // before ImpostaTotali replaces it in the same CalcolaTotali run.
            get { return mTotaleDocumentoVB; }
            set
            {
                if (mTotaleDocumentoVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                    mTotaleDocumentoVB = value;
                    RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                }
            }
        }

        /// <summary>
        /// Totale da Pagare in Valuta Base
        /// </summary>
        [DataMember(Name = "TS08")]
        [Column(Name = "TotDaPagareVB")]
        public decimal TotaleDaPagareVB
        {
            // Receives the same castelletto total as TotaleDocumentoVB and is compared with
            // ContanteVersatoVB to derive RestoVB.
            get { return mTotaleDaPagareVB; }
            set
            {
                if (mTotaleDaPagareVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDaPagareVB");
                    mTotaleDaPagareVB = value;
                    RaiseNotifyPropertyChanged("TotaleDaPagareVB");
                }
            }
        }

        /// <summary>
        /// Importo Abbuono in Valuta Base
        /// </summary>
        [DataMember(Name = "TS09")]
        [Column(Name = "AbbuonoVB")]
        public decimal AbbuonoVB
        {
            // A positive value makes CalcolaTotali call ApplicaAbbuono and
            // RipartisciAbbuonoSuRighe; zero or a negative value leaves castelletto and rows
            // untouched.
            get { return mAbbuonoVB; }
            set
            {
                if (mAbbuonoVB != value)
                {
                    RaiseNotifyPropertyChanging("AbbuonoVB");
                    mAbbuonoVB = value;
                    RaiseNotifyPropertyChanged("AbbuonoVB");
                }
            }
        }

        /// <summary>
        /// Contante Versato in Valuta Base.
        /// </summary>
        [DataMember(Name = "TS10")]
        [Column(Name = "ContanteVersatoVB")]
        public decimal ContanteVersatoVB
        {
            // Recomputed by ImpostaTotali only while no row is a return; when return rows exist
            // the last stored value is kept.
            get { return mContanteVersatoVB; }
            set
            {
                if (mContanteVersatoVB != value)
                {
                    RaiseNotifyPropertyChanging("ContanteVersatoVB");
                    mContanteVersatoVB = value;
                    RaiseNotifyPropertyChanged("ContanteVersatoVB");
                }
            }
        }

        /// <summary>
        /// Flag per indicare se lo scontrino è stampato.
        /// </summary>
        [DataMember(Name = "TS11")]
        [NoTemplate]
        [Column(Name = "Stampato")]
        public bool Stampato
        {
            get { return mStampato; }
            set
            {
                if (mStampato != value)
                {
                    RaiseNotifyPropertyChanging("Stampato");
                    mStampato = value;
                    RaiseNotifyPropertyChanged("Stampato");
                }
            }
        }

        /// <summary>
        /// Indica se lo scontrino è stato aggiornato in contabilità.
        /// Avviene quando il documento emesso dovrà essere registrato in contabilita su uno specifico sezionale e conto.
        /// </summary>
        [DataMember(Name = "TS12")]
        [NoTemplate]
        [Column(Name = "ContabilitaAggiornata")]
        public bool ContabilitaAggiornata
        {
            get { return mContabilitaAggiornata; }
            set
            {
                if (mContabilitaAggiornata != value)
                {
                    RaiseNotifyPropertyChanging("ContabilitaAggiornata");
                    mContabilitaAggiornata = value;
                    RaiseNotifyPropertyChanged("ContabilitaAggiornata");
                }
            }
        }

        [DataMember(Name = "TS13")]
        [NoTemplate]
        [Column(Name = "MagazzinoAggiornato")]
        public bool MagazzinoAggiornato
        {
            // Read by GeneraMagazzino: a modified receipt generates stock movements only while
            // this is true.
            get { return mMagazzinoAggiornato; }
            set
            {
                if (mMagazzinoAggiornato != value)
                {
                    RaiseNotifyPropertyChanging("MagazzinoAggiornato");
                    mMagazzinoAggiornato = value;
                    RaiseNotifyPropertyChanged("MagazzinoAggiornato");
                }
            }
        }

        /// <summary>
        /// Indica che lo scontrino è stato assegnato solo al magazzino.
        /// </summary>
        [DataMember(Name = "TS14")]
        [Column(Name = "SoloMagazzino")]
        public bool SoloMagazzino
        {
            get { return mSoloMagazzino; }
            set
            {
                if (mSoloMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("SoloMagazzino");
                    mSoloMagazzino = value;
                    RaiseNotifyPropertyChanged("SoloMagazzino");
                }
            }
        }

        [DataMember(Name = "TS15")]
        [NoTemplate]
        [Column(Name = "NonModificabile")]
        public bool NonModificabile
        {
            get { return mNonModificabile; }
            set
            {
                if (mNonModificabile != value)
                {
                    RaiseNotifyPropertyChanging("NonModificabile");
                    mNonModificabile = value;
                    RaiseNotifyPropertyChanged("NonModificabile");
                }
            }
        }

        /// <summary>
        /// Indica se i ValoriUnitari sono Ivati oppure integrati nello Scorporo Iva.
        /// </summary>
        [DataMember(Name = "TS16")]
        [Column(Name = "ValoreUnitarioIvato")]
        public bool ValoreUnitarioIvato
        {
            // Passed to CalcolaTotaliRiga by SetRigaDocumento and copied into the row lookup
            // parameters; true means unit prices include tax and CalcolaImposta extracts it, false
            // means tax is added on top of the price.
            get { return mValoreUnitarioIvato; }
            set
            {
                if (mValoreUnitarioIvato != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitarioIvato");
                    mValoreUnitarioIvato = value;
                    RaiseNotifyPropertyChanged("ValoreUnitarioIvato");
                }
            }
        }

        /// <summary>
        /// Flag per indicare se lo scontrino è stata aggiornato in contabilità.
        /// Avviene quando il documento emesso dovrà essere registrato in contabilita su uno specifico sezionale e conto.
        /// </summary>
        [DataMember(Name = "TS17")]
        [Column(Name = "ResiContabilizzati")]
        public bool ResiContabilizzati
        {
            get { return mResiContabilizzati; }
            set
            {
                if (mResiContabilizzati != value)
                {
                    RaiseNotifyPropertyChanging("ResiContabilizzati");
                    mResiContabilizzati = value;
                    RaiseNotifyPropertyChanged("ResiContabilizzati");
                }
            }
        }

        /// <summary>
        /// Banca POS utilizzata per il pagamento.
        /// </summary>
        [DataMember(Name = "TS18")]
        [Column(Name = "IdBancaPOS")]
        public int BancaPOS
        {
            // Set by both ImpostaCondizionePagamento methods and required to be non-zero by
            // OnIsValid whenever either payment type is POS.
            get { return mBancaPOS; }
            set
            {
                if (mBancaPOS != value)
                {
                    RaiseNotifyPropertyChanging("BancaPOS");
                    mBancaPOS = value;
                    RaiseNotifyPropertyChanged("BancaPOS");
                }
            }
        }

        [DataMember(Name = "TS32")]
        [Column(Name = "CodOperaio")]
        public string Operatore
        {
            // OnIsValid requires a non-blank operator on added and modified receipts.
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        /// <summary>
        /// Causale Magazzino che movimenta magazzino.
        /// </summary>
        [Column(Name = "CodCausale")]
        [Required]
        public override string CausaleMagazzino
        {
            // Defaulted by SetParametriScontrino; when non-blank, OnIsValid also enforces the
            // per-row causale and deposit rules.
            get { return mCausaleMagazzino; }
            set
            {
                if (mCausaleMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino");
                    mCausaleMagazzino = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino");
                }
            }
        }

        [Column(Name = "CodDep")]
        public override string Deposito
        {
            // Defaulted from the cash desk or the parameters by SetParametriScontrino, or from the
            // causale by SetCausaleMagazzinoTesta, whichever ran last with applicaDefault.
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

        [Column(Name = "CodCausale2")]
        public override string CausaleMagazzino2
        {
            get { return mCausale2; }
            set
            {
                if (mCausale2 != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino2");
                }
            }
        }

        [Column(Name = "CodDep2")]
        public override string Deposito2
        {
            get { return mDeposito2; }
            set
            {
                if (mDeposito2 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

        /// <summary>
        /// Workstation che ha caricato lo scontrino
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "TS34")]
        [Column(Name = "Workstation")]
        public string Workstation
        {
            get { return mWorkstation; }
            set
            {
                if (mWorkstation != value)
                {
                    RaiseNotifyPropertyChanging("Workstation");
                    mWorkstation = value;
                    RaiseNotifyPropertyChanged("Workstation");
                }
            }
        }

        [DataMember(Name = "TS35")]
        [NoTemplate]
        [Column(Name = "FatturaGenerata")]
        public bool FatturaGenerata
        {
            get { return mFatturaGenerata; }
            set
            {
                if (mFatturaGenerata != value)
                {
                    RaiseNotifyPropertyChanging("FatturaGenerata");
                    mFatturaGenerata = value;
                    RaiseNotifyPropertyChanged("FatturaGenerata");
                }
            }
        }

        [DataMember(Name = "TS36")]
        [NoTemplate]
        [Column(Name = "DataScontrino")]
        public DateTime DataScontrino
        {
            get { return mDataScontrino; }
            set
            {
                if (mDataScontrino != value)
                {
                    RaiseNotifyPropertyChanging("DataScontrino");
                    mDataScontrino = value;
                    RaiseNotifyPropertyChanged("DataScontrino");
                }
            }
        }

        [DataMember(Name = "TS37")]
        [NoTemplate]
        [Column(Name = "ProgressivoScontrino")]
        public string ProgressivoScontrino
        {
            get { return mProgressivoScontrino; }
            set
            {
                if (mProgressivoScontrino != value)
                {
                    RaiseNotifyPropertyChanging("ProgressivoScontrino");
                    mProgressivoScontrino = value;
                    RaiseNotifyPropertyChanged("ProgressivoScontrino");
                }
            }
        }

        [DataMember(Name = "TS38")]
        [NoTemplate]
        [Column(Name = "MatricolaRegistratore")]
        public string MatricolaRegistratore
        {
            get { return mMatricolaRegistratore; }
            set
            {
                if (mMatricolaRegistratore != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaRegistratore");
                    mMatricolaRegistratore = value;
                    RaiseNotifyPropertyChanged("MatricolaRegistratore");
                }
            }
        }

        [DataMember(Name = "TS39")]
        [Column(Name = "PercAbbuono")]
        public decimal PercentualeAbbuono
        {
            // Zero means a fixed abbuono; any other value makes CalcolaAbbuono derive AbbuonoVB
            // from the castelletto total on each recalculation.
            get { return mPercentualeAbbuono; }
            set
            {
                if (mPercentualeAbbuono != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeAbbuono");
                    mPercentualeAbbuono = value;
                    RaiseNotifyPropertyChanged("PercentualeAbbuono");
                }
            }
        }

        /// <summary>
        /// Tipo di Raggruppamento Parziale dei Documenti.
        /// </summary>
        public override TipoRegistro TipoRegistro
        {
            // Constant register type for every receipt.
            get { return TipoRegistro.Corrispettivi; }
        }

        public override bool NumerazioneDaAssegnare
        {
            // True only while the receipt has not been saved, so the numbering check in OnIsValid
            // runs for new receipts.
            get { return EntityState == CardEntityState.Added; }
        }

        public bool GeneraMagazzino
        {
            // All three conditions must hold: real-time stock enabled in Impostazioni, the receipt
            // new or modified with MagazzinoAggiornato already true, and at least one Articolo row
            // that IsRigaDiMagazzino. A receipt in any other state, one holding only notes or
            // services, or one with real-time stock off returns false.
            get
            {
                if (Impostazioni.MagazzinoInTempoReale)
                {
                    if ((EntityState == CardEntityState.Added) ||
                        (EntityState == CardEntityState.Modified && MagazzinoAggiornato))
                    {
                        if (GetRigheDocumento<RigaDocumentoScontrino>().Cast<RigaDocumentoScontrino>().Where(
                                righeDocumento =>
                                    righeDocumento.TipoRiga == TipoRigaDocumento.Articolo && righeDocumento.IsRigaDiMagazzino).
                                Count() > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        [DataMember(Name = "TS21")]
        public bool GeneraPrimaNota { get; set; }

        [DataMember(Name = "TS40")]
        [Column(Name = "SezionaleIva")]
        [Required]
        public string SezionaleIva
        {
            // Required; SetParametriScontrino takes it from the cash desk and falls back to the
            // default sezionale when that leaves it blank.
            get { return mSezionaleIva; }
            set
            {
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        [Column(Name = "TipoPagamento2")]
        [DataMember(Name = "TS41")]
        public TipoPagamento TipologiaPagamento2
        {
            get { return mTipologiaPagamento2; }
            set
            {
                if (mTipologiaPagamento2 != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento2");
                    mTipologiaPagamento2 = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento2");
                }
            }
        }

        [DataMember(Name = "TS42")]
        [Column(Name = "ImportoTipoPagamento")]
        [NoTemplate]
        public decimal ImportoTipoPagamento
        {
            // Both payment amounts are summed into ContanteVersatoVB when either payment type is
            // Contante; OnIsValid also needs a non-zero second amount whenever a second type is
            // set.
            get { return mImportoTipoPagamento; }
            set
            {
                if (mImportoTipoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("ImportoTipoPagamento");
                    mImportoTipoPagamento = value;
                    RaiseNotifyPropertyChanged("ImportoTipoPagamento");
                }
            }
        }

        [DataMember(Name = "TS43")]
        [Column(Name = "ImportoTipoPagamento2")]
        [NoTemplate]
        public decimal ImportoTipoPagamento2
        {
            get { return mImportoTipoPagamento2; }
            set
            {
                if (mImportoTipoPagamento2 != value)
                {
                    RaiseNotifyPropertyChanging("ImportoTipoPagamento2");
                    mImportoTipoPagamento2 = value;
                    RaiseNotifyPropertyChanged("ImportoTipoPagamento2");
                }
            }
        }

        [DataMember(Name = "TS44")]
        [Column(Name = "CodiceLotteria")]
        public string CodiceLotteria
        {
            // OnIsValid accepts it only when blank or exactly 8 characters long, only on receipts
            // without return rows, and only with card or POS payments.
            get { return mCodiceLotteria; }
            set
            {
                if (mCodiceLotteria != value)
                {
                    RaiseNotifyPropertyChanging("CodiceLotteria");
                    mCodiceLotteria = value;
                    RaiseNotifyPropertyChanged("CodiceLotteria");
                }
            }
        }

        #region Dati TILBY

        #region Common

        [DataMember(Name = "TS51")]
        [NoTemplate]
        [Column(Name = "IdTilby")]
        public int IdTilby
        {
            get { return mIdTilby; }
            set
            {
                if (mIdTilby != value)
                {
                    RaiseNotifyPropertyChanging("IdTilby");
                    mIdTilby = value;
                    RaiseNotifyPropertyChanged("IdTilby");
                }
            }
        }

        [DataMember(Name = "TS52")]
        [NoTemplate]
        [Column(Name = "DescrizioneVenditaTilby")]
        public string DescrizioneVenditaTilby
        {
            get { return mDescrizioneVenditaTilby; }
            set
            {
                if (mDescrizioneVenditaTilby != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneVenditaTilby");
                    mDescrizioneVenditaTilby = value;
                    RaiseNotifyPropertyChanged("DescrizioneVenditaTilby");
                }
            }
        }

        [DataMember(Name = "TS53")]
        [NoTemplate]
        [Column(Name = "ProgressivoScontrinoTilby")]
        public string ProgressivoScontrinoTilby
        {
            get { return mProgressivoScontrinoTilby; }
            set
            {
                if (mProgressivoScontrinoTilby != value)
                {
                    RaiseNotifyPropertyChanging("ProgressivoScontrinoTilby");
                    mProgressivoScontrinoTilby = value;
                    RaiseNotifyPropertyChanged("ProgressivoScontrinoTilby");
                }
            }
        }

        [DataMember(Name = "TS54")]
        [NoTemplate]
        [Column(Name = "MatricolaRegistratoreTilby")]
        public string MatricolaRegistratoreTilby
        {
            get { return mMatricolaRegistratoreTilby; }
            set
            {
                if (mMatricolaRegistratoreTilby != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaRegistratoreTilby");
                    mMatricolaRegistratoreTilby = value;
                    RaiseNotifyPropertyChanged("MatricolaRegistratoreTilby");
                }
            }
        }

        #endregion

        #endregion

        [DataMember(Name = "TS56")]
        [NoTemplate]
        [Column(Name = "SegueFattura")]
        public bool SegueFattura
        {
            get { return mSegueFattura; }
            set
            {
                if (mSegueFattura != value)
                {
                    RaiseNotifyPropertyChanging("SegueFattura");
                    mSegueFattura = value;
                    RaiseNotifyPropertyChanged("SegueFattura");
                }
            }
        }

        [DataMember(Name = "TS22")]
        public TipoControlloDisponibilita TipoControlloDisponibilita
        {
            get { return mTipoControlloDisponibilita; }
            set
            {
                if (mTipoControlloDisponibilita != value)
                {
                    RaiseNotifyPropertyChanging("TipoControlloDisponibilita");
                    mTipoControlloDisponibilita = value;
                    RaiseNotifyPropertyChanged("TipoControlloDisponibilita");
                }
            }
        }

        /// <summary>
        /// Cash-register account ids, copied from Impostazioni.Cassa by SetParametriScontrino
        /// whenever a cash desk is configured; the non-collected one comes from the parameters
        /// instead.
        /// </summary>
        [DataMember(Name = "TS45")]
        [Column(Name = "IdCassaContantiRegistratore")]
        public int IdCassaContantiRegistratore { get; set; }

        [DataMember(Name = "TS46")]
        [Column(Name = "IdCassaAssegnoRegistratore")]
        [NoTemplate]
        public int IdCassaAssegnoRegistratore { get; set; }

        [DataMember(Name = "TS47")]
        [Column(Name = "IdCassaCartaCreditoRegistratore")]
        [NoTemplate]
        public int IdCassaCartaCreditoRegistratore { get; set; }

        [DataMember(Name = "TS48")]
        [Column(Name = "IdCassaPOSRegistratore")]
        [NoTemplate]
        public int IdCassaPOSRegistratore { get; set; }

        [DataMember(Name = "TS49")]
        [Column(Name = "IdCassaBuonoPastoRegistratore")]
        [NoTemplate]
        public int IdCassaBuonoPastoRegistratore { get; set; }

        [DataMember(Name = "TS50")]
        [Column(Name = "IdCassaFattureRegistratore")]
        [NoTemplate]
        public int IdCassaFattureRegistratore { get; set; }

        [DataMember(Name = "TS55")]
        [Column(Name = "IdCassaNonRiscossoRegistratore")]
        [NoTemplate]
        public int IdCassaNonRiscossoRegistratore {get; set;}

        [DataMember(Name = "TS57")]
        [Column(Name = "IdPrimaNota")]
        [NoTemplate]
        public int IdPrimaNota { get; set; }

        [DataMember(Name = "TS58")]
        [Column(Name = "IdPrimaNotaIva")]
        [NoTemplate]
        public int IdPrimaNotaIva { get; set; }

        /// <summary>
        /// The row collection behind every GetRigheDocumento call; totals, validation and
        /// ImpostaTotali enumerate it directly, so it must be assigned before they run.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoScontrino> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            // Exposes the same collection as a non-generic IList; RipartisciAbbuonoSuRighe indexes
            // it to reach the first row.
            return RigheDocumento;
        }

        /// <summary>
        /// Null when SetNumerazioneDocumento received an invalid numbering; OnIsValid then reports
        /// that the numbering is missing.
        /// </summary>
        [DataMember(Name = "TS24")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        /// <summary>
        /// Assigned by SetParametriScontrino; ImpostaCondizionePagamento, CalcolaImposta,
        /// CalcolaImponbile and ImpostaTotali dereference it without a null check.
        /// </summary>
        [DataMember(Name = "TS25")]
        public ParametriScontrini ParametriScontriniEDI { get; protected set; }

        /// <summary>
        /// Assigned by SetCambioDocumento; its ValutaDocumento rounds row amounts, its ValutaBase
        /// rounds the abbuono amounts.
        /// </summary>
        [DataMember(Name = "TS26")]
        public Cambio CambioDocumentoEDI { get; protected set; }

        /// <summary>
        /// Shared VAT accumulator: emptied by AzzeraImporti, filled by SommaRighe, read by
        /// ImpostaTotali and by SetRigaDocumento for rates, so outside CalcolaTotali it reflects
        /// the last completed run.
        /// </summary>
        [DataMember(Name = "TS27")]
        public CastellettoIva CastellettoIvaEDI { get; protected set; }

        [DataMember(Name = "TS29")]
        public decimal RestoVB
        {
            get { return mRestoVB; }
            set
            {
                if (mRestoVB != value)
                {
                    RaiseNotifyPropertyChanging("RestoVB");
                    mRestoVB = value;
                    RaiseNotifyPropertyChanged("RestoVB");
                }
            }
        }

        /// <summary>
        /// Copied from the castelletto during SommaRighe; keeps its previous value when no row is
        /// summed.
        /// </summary>
        public bool AliquoteSuperate { get; protected set; }

        #region Scorporo Iva

        /// <summary>
        /// Display copy of TotaleDaPagareVB, computed in ImpostaTotali.
        /// </summary>
        [DataMember(Name = "TS59")]
        public decimal TotaleDaPagareVisualizzatoVB
        {
            get { return mTotaleDaPagareVisualizzatoVB; }
            set
            {
                if (mTotaleDaPagareVisualizzatoVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDaPagareVisualizzatoVB");
                    mTotaleDaPagareVisualizzatoVB = value;
                    RaiseNotifyPropertyChanged("TotaleDaPagareVisualizzatoVB");
                }
            }
        }

        [DataMember(Name = "TS61")]
        public decimal ContanteVersatoVisualizzatoVB
        {
            get { return mContanteVersatoVisualizzatoVB; }
            set
            {
                if (mContanteVersatoVisualizzatoVB != value)
                {
                    RaiseNotifyPropertyChanging("ContanteVersatoVisualizzatoVB");
                    mContanteVersatoVisualizzatoVB = value;
                    RaiseNotifyPropertyChanged("ContanteVersatoVisualizzatoVB");
                }
            }
        }

        [DataMember(Name = "TS62")]
        public decimal RestoVisualizzatoVB
        {
            get { return mRestoVisualizzatoVB; }
            set
            {
                if (mRestoVisualizzatoVB != value)
                {
                    RaiseNotifyPropertyChanging("RestoVisualizzatoVB");
                    mRestoVisualizzatoVB = value;
                    RaiseNotifyPropertyChanged("RestoVisualizzatoVB");
                }
            }
        }

        #endregion

        /// <summary>
        /// Turns each line of the text into an open Nota row whose description is that line; a
        /// trailing newline yields a final empty note. The return value is the last position used:
        /// text "a\nb" with numeroRigaCorrente 3 inserts at 4 and 5 and returns 5, while
        /// numeroRigaCorrente 0 returns 0 because only the local counter moves.
        /// </summary>
        public int InserisciNotedaFile(string testo, int numeroRigaCorrente)
        {
            RigaDocumentoScontrino rigaDocumentoScontrino = null;

            // In Windows l'accapo è '\r\n', in Linux è solo '\n'
            testo = testo.Replace("\r\n", "\n");

            // Every element, empty ones included, becomes one note row.
            string[] paroleDivise = testo.Split('\n');
            int posizioneRiga = 0;

            foreach (var s in paroleDivise)
            {
                // The row is created, inserted by Add at the chosen position, and only then given
                // its type and text.
                rigaDocumentoScontrino = (RigaDocumentoScontrino)GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();
                if (GetRigheDocumento<RigaDocumentoScontrino>().Count() == 0 ||
                    GetRigheDocumento<RigaDocumentoScontrino>().Count() <= numeroRigaCorrente ||
                    numeroRigaCorrente ==
                    0)
                {
                    // With numeroRigaCorrente 0 the lines are passed positions 1, 2, 3 in order and
                    // the counter is not advanced. Otherwise each line goes one position further on,
                    // and the counter is advanced first.
                    if (numeroRigaCorrente == 0)
                    {
                        GetRigheDocumento<RigaDocumentoScontrino>().Add((RigaDocumentoScontrino)rigaDocumentoScontrino, ++posizioneRiga);
                    }
                    else
                    {
                        GetRigheDocumento<RigaDocumentoScontrino>().Add((RigaDocumentoScontrino)rigaDocumentoScontrino,
                            ++numeroRigaCorrente);
                    }
                }
                else
                {
                    GetRigheDocumento<RigaDocumentoScontrino>().Add((RigaDocumentoScontrino)rigaDocumentoScontrino,
                        ++numeroRigaCorrente);
                }
                rigaDocumentoScontrino.TipoRiga = TipoRigaDocumento.Nota;
                rigaDocumentoScontrino.Descrizione = s;
                rigaDocumentoScontrino.RigaChiusa = false;
                rigaDocumentoScontrino.RigaChiusaManuale = false;
            }
            return numeroRigaCorrente;
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        ///     <para>Indica se la Riga è collegata ad una distinta base e quindi non può essere cancellata.</para>
        /// </summary>
        /// <param name="riga"></param>
        /// <returns></returns>
        public bool IsRigaCollegataDistintaBase(RigaDocumentoBase riga)
        {
            // True when some row of this receipt is a distinta base whose IdRiga equals the given
            // row's RigaCollegata; with no such row it returns false.
            return GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.IsDistintaBase && a.IdRiga == riga.RigaCollegata).
                ToList().Count() > 0;
        }

        /// <summary>
        /// La condizione di pagamento deve essere aggiornata al cambio di Tipo Pagamento.
        /// </summary>
        public void ImpostaCondizionePagamento()
        {
            // Each listed payment type takes its payment code from ParametriScontriniEDI, so
            // SetParametriScontrino must run first. Only POS sets BancaPOS, to the default POS
            // bank; the other listed types clear it to 0. Unlisted types, Non Riscosso and Nessuno
            // among them, leave both CondizionePagamento and BancaPOS unchanged.
            switch (TipologiaPagamento)
            {
                case TipoPagamento.Contante:
                    this.CondizionePagamento = this.ParametriScontriniEDI.CodPagamentoContanti;
                    this.BancaPOS = 0;
                    break;
                case TipoPagamento.CartaDiCredito:
                    this.CondizionePagamento = this.ParametriScontriniEDI.CodPagamentoCartaCredito;
                    this.BancaPOS = 0;
                    break;
                case TipoPagamento.Assegno:
                    this.CondizionePagamento = this.ParametriScontriniEDI.CodPagamentoAssegno;
                    this.BancaPOS = 0;
                    break;
                case TipoPagamento.POS:
                    this.CondizionePagamento = this.ParametriScontriniEDI.CodPagamentoPOS;
                    this.BancaPOS = this.ParametriScontriniEDI.IdBancaDittaDefaultPOS;
                    break;
                case TipoPagamento.BuoniPasto:
                    this.CondizionePagamento = this.ParametriScontriniEDI.CodPagamentoBuonoPasto;
                    this.BancaPOS = 0;
                    break;
                default:
                    // Nel caso di Non Riscosso non imposto niente.
                    break;
            }
        }

        /// <summary>
        /// La condizione di pagamento deve essere aggiornata al cambio di Tipo Pagamento.
        /// </summary>
        public void ImpostaCondizionePagamento2()
        {
            // Touches only BancaPOS, which it shares with the first payment, and never
            // CondizionePagamento. Run after ImpostaCondizionePagamento, a second type of Contante
            // clears a bank just set for a first POS payment, and OnIsValid then asks for a POS
            // bank; a second POS payment sets the default bank.
            switch (TipologiaPagamento2)
            {
                case TipoPagamento.Contante:
                    this.BancaPOS = 0;
                    break;
                case TipoPagamento.CartaDiCredito:
                    this.BancaPOS = 0;
                    break;
                case TipoPagamento.Assegno:
                    this.BancaPOS = 0;
                    break;
                case TipoPagamento.POS:
                    this.BancaPOS = this.ParametriScontriniEDI.IdBancaDittaDefaultPOS;
                    break;
                case TipoPagamento.BuoniPasto:
                    this.BancaPOS = 0;
                    break;
                default:
                    // Nel caso di Non Riscosso non imposto niente.
                    break;
            }
        }

        /// <summary>
        /// Builds the lookup parameters for pricing a row: shared fields come from
        /// CompilaRigaParamEntity, then the receipt adds its own. With no counterpart (IdAnagrafica
        /// 0) the generic counterpart type and the default price list replace the row's list. The
        /// row must be a RigaDocumentoScontrino, since its Iva is read through a cast.
        /// </summary>
        public RigaScontrinoParamEntity GeneraParametriRigaScontrinoResultList(RigaDocumentoBase rigaDocumento)
        {
            RigaScontrinoParamEntity rigaScontrinoParamEntity = new RigaScontrinoParamEntity();

            CompilaRigaParamEntity(rigaDocumento, rigaScontrinoParamEntity);

            if (IdAnagrafica != 0)
            {
                rigaScontrinoParamEntity.TipoControparte = TipologiaControparte;
                rigaScontrinoParamEntity.IdListino = rigaDocumento.IdListino;
            }
            else
            {
                rigaScontrinoParamEntity.TipoControparte = TipoAnagraficaOperativa.Generica;
                rigaScontrinoParamEntity.IdListino = Impostazioni.ListinoDefault;
            }

            rigaScontrinoParamEntity.IvaDefault = Impostazioni.CodIvaDefault;
            rigaScontrinoParamEntity.ValoreUnitarioIvato = ValoreUnitarioIvato;
            rigaScontrinoParamEntity.Iva = ((RigaDocumentoScontrino)rigaDocumento).Iva;
            rigaScontrinoParamEntity.TipoDocumento = TipoDocumento;
            rigaScontrinoParamEntity.Categoria = Impostazioni.Categoria;

            return rigaScontrinoParamEntity;
        }

        public void SetCambioDocumento(Cambio cambio)
        {
            CambioDocumentoEDI = cambio;
        }

        /// <summary>
        /// Recomputes the header in a fixed order: empty the castelletto, add the priced rows,
        /// derive the abbuono from the fresh total, spread a positive abbuono over castelletto and
        /// rows, recalculate the castelletto, copy totals out. With no rows the early exit still
        /// runs ImpostaTotali, so the header takes the empty castelletto's values.
        /// </summary>
        public void CalcolaTotali()
        {
            AzzeraImporti();

            if (GetRigheDocumento<RigaDocumentoScontrino>().Count() <= 0)
            {
                ImpostaTotali();
                return;
            }

            SommaRighe();

            // Must follow SommaRighe, because a percentage abbuono is taken of the total just
            // accumulated.
            CalcolaAbbuono();

            if (AbbuonoVB > 0)
            {
                ApplicaAbbuono(AbbuonoVB);
                RipartisciAbbuonoSuRighe();
            }

            // Last castelletto step before ImpostaTotali reads its totals.
            CastellettoIvaEDI.Calcola();

            ImpostaTotali();
        }

        protected virtual void CalcolaAbbuono()
        {
            // With a zero percentage AbbuonoVB keeps whatever was entered, so a fixed abbuono
            // survives recalculation; otherwise it is replaced by CalcolaPercentuale of the
            // castelletto total in base currency.
            if (PercentualeAbbuono != 0)
            {
                AbbuonoVB = CambioDocumentoEDI.ValutaBase.CalcolaPercentuale(CastellettoIvaEDI.Totale,
                    PercentualeAbbuono);
            }
        }

        protected void ApplicaAbbuono(decimal importoDaRipartire)
        {
            // Skipped when the castelletto total or the amount is zero, so an empty castelletto
            // never reaches Ripartisci.
            var totalCastelletto = CastellettoIvaEDI.Totale;
            if (totalCastelletto != 0 && importoDaRipartire != 0)
            {
                CastellettoIvaEDI.Ripartisci(totalCastelletto, importoDaRipartire, 1);
            }
        }

        /// <summary>
        /// Calcola il numero totale degli articoli presenti nello scontrino e lo ritorna
        /// </summary>
        /// <returns></returns>
        public virtual int CalcolaNumeroArticoli()
        {
            // Counts units, not rows: sold quantities minus returned and cancelled ones, once any
            // non-note row exists. Sales of 3 and 2 with a storno of 1 give 4. A negative result
            // is reported as 0, and Convert.ToInt32 rounds a fractional decimal to the nearest
            // integer with ties to even, so 2.5 becomes 2.
            decimal numeroRighe = 0;

            if (GetRigheDocumento<RigaDocumentoScontrino>().Where(a => !(a.TipoRiga == TipoRigaDocumento.Nota)).Count() > 0)
            {
                numeroRighe = GetRigheDocumento<RigaDocumentoScontrino>().Where(a => !a.Reso && !a.Storno).Sum(a => a.Quantita);
                numeroRighe -= GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.Reso).Sum(a => a.Quantita);
                numeroRighe -= GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.Storno).Sum(a => a.Quantita);
            }

            return numeroRighe < 0 ? 0 : Convert.ToInt32(numeroRighe);
        }

        public virtual void CalcolaTotaliRiga(RigaDocumentoScontrino riga, AliquotaIva aliquotaIva, bool valoreUnitarioIvato)
        {
            // Order matters: amounts are cleared first while discount inputs are kept, then
            // CalcolaImportoSconto recomputes the discount, the net uses that discount, and
            // CalcolaImposta turns the net into net, tax and gross.
            AzzeraImportiRiga(riga, true);

            riga.ImportoSconto = CalcolaImportoSconto(riga);

            CalcolaImponbile(riga, CambioDocumentoEDI);

            CalcolaImposta(riga, CambioDocumentoEDI, valoreUnitarioIvato, aliquotaIva);

            // Only return rows get a discounted unit price; other rows keep 0 from
            // AzzeraImportiRiga. Price 10, quantity 2 and discount 3 give 1.5 per unit and 8.5 as
            // ValoreUnitarioScontato. A zero quantity is excluded so the division cannot fail.
            if (riga.Reso && riga.Quantita != 0)
            {
                var scontoUnitario =  CambioDocumentoEDI.ValutaDocumento.Arrotonda(riga.ImportoSconto / riga.Quantita);
                riga.ValoreUnitarioScontato = riga.ValoreUnitario  - scontoUnitario;
            }
        }

        /// <summary>
        /// Gives each non-return row a share of AbbuonoVB proportional to its Totale over
        /// TotaleDocumentoVB, which still holds the value stored by the previous ImpostaTotali. The
        /// share lowers TotaleNetto, and ImponibileNetto becomes TotaleNetto minus the tax
        /// extracted at the row's rate. An abbuono of 10 over rows of 60 and 40 out of 100 gives
        /// shares of 6 and 4.
        /// </summary>
        protected virtual void RipartisciAbbuonoSuRighe()
        {
            decimal totaleDocumentoSenzaResi = TotaleDocumentoVB;
            decimal importoRipartito = 0;
            decimal importoRipartitoRiga = 0;
            decimal importoRipartitoSingolo = 0;
            decimal importoDaRipartire = 0;
            decimal importoTotaleDaRipartire = AbbuonoVB;
            List<RigaDocumentoScontrino> righe = GetRigheDocumento<RigaDocumentoScontrino>().Where(a => !a.Reso).ToList();

            if (totaleDocumentoSenzaResi != 0)
            {
                foreach (RigaDocumentoScontrino rigaDocumento in righe)
                {
                    importoRipartitoRiga = CambioDocumentoEDI.ValutaBase.Arrotonda(importoTotaleDaRipartire * (rigaDocumento.Totale / totaleDocumentoSenzaResi));
                    importoRipartito += importoRipartitoRiga;
                    rigaDocumento.TotaleNetto = rigaDocumento.Totale - importoRipartitoRiga;
                    importoRipartitoSingolo = CambioDocumentoEDI.ValutaBase.ScorporaImposta(rigaDocumento.TotaleNetto, CastellettoIvaEDI.LeggiAliquota(rigaDocumento.Iva));
                    rigaDocumento.ImponibileNetto = rigaDocumento.TotaleNetto - importoRipartitoSingolo;
                }

                // Rounding each share can leave a remainder: three equal rows each rounded to 3.33
                // of a 10.00 abbuono leave 0.01, which is taken off the first row in the
                // collection, and that row's net is re-extracted.
                importoDaRipartire = importoTotaleDaRipartire - importoRipartito;
                RigaDocumentoScontrino primaRiga = (RigaDocumentoScontrino)GetRigheDocumento()[0];

                if (importoDaRipartire != 0)
                {
                    primaRiga.TotaleNetto = primaRiga.TotaleNetto - importoDaRipartire;
                    importoRipartitoSingolo = CambioDocumentoEDI.ValutaBase.ScorporaImposta(primaRiga.TotaleNetto, this.CastellettoIvaEDI.LeggiAliquota(primaRiga.Iva));
                    primaRiga.ImponibileNetto = primaRiga.TotaleNetto - importoRipartitoSingolo;
                }
            }
        }

        /// <summary>
        /// Receives riga.Imponibile as quantity times price minus discount. With tax-inclusive
        /// prices that amount is the gross: ScorporaImposta extracts the tax and the rest is the
        /// net. Otherwise the amount is the net and tax is added, so 100 at rate 22 gives tax 22
        /// and gross 122 on the plain-percentage path. The locals are named the other way round:
        /// imponibile ends as the gross, totale as the net.
        /// </summary>
        protected virtual void CalcolaImposta(RigaDocumentoScontrino riga, Cambio cambioDocumentoEDI, bool valoreUnitarioIvato, AliquotaIva aliquotaIva)
        {
            decimal imponibile = 0;
            decimal imposta = 0;
            decimal totale = riga.Imponibile;

            if (valoreUnitarioIvato)
            {
                // NonArrotondareImponibile keeps full precision here and in CalcolaImponbile, and
                // makes the tax-exclusive branch use a plain percentage instead of the currency's
                // CalcolaImposta.
                if (this.ParametriScontriniEDI.NonArrotondareImponibile)
                {
                    imponibile = riga.Imponibile;
                }
                else
                {
                    imponibile = cambioDocumentoEDI.ValutaDocumento.Arrotonda(riga.Imponibile);
                }
                imposta = cambioDocumentoEDI.ValutaDocumento.ScorporaImposta(imponibile, aliquotaIva.Aliquota);
                totale = imponibile - imposta;
            }
            else
            {
                if (this.ParametriScontriniEDI.NonArrotondareImponibile)
                {
                    imposta = totale / 100 * aliquotaIva.Aliquota;
                }
                else
                {
                    imposta = cambioDocumentoEDI.ValutaDocumento.CalcolaImposta(totale, aliquotaIva.Aliquota);
                }
                imponibile = totale + imposta;
            }

            riga.Imponibile = totale;
            riga.ImponibileNetto = totale;
            riga.Imposta = imposta;
            riga.Totale = imponibile;
            riga.TotaleNetto = imponibile;
        }

        /// <summary>
        /// Applies up to four cascading percentage discounts plus a fixed discount and returns 0
        /// for a null row. ScontoAValore counts once per row, or once per unit when
        /// ScontoAValoreUnitario is set.
        /// </summary>
        public decimal CalcolaImportoSconto(RigaDocumentoScontrino riga)
        {
            if (riga != null)
            {
                decimal importoSconto = 0;
                decimal importoRiga = riga.Quantita * riga.ValoreUnitario;
                decimal sconto1 = 0;
                decimal sconto2 = 0;
                decimal sconto3 = 0;
                decimal sconto4 = 0;
                decimal quantitaPerValoreSconto = 1;

                if (Impostazioni.ScontoAValoreUnitario)
                {
                    quantitaPerValoreSconto = riga.Quantita;
                }

                // In per-difference mode each percentage applies to what earlier percentages left,
                // and the fixed discount is added on top: 2 x 50 = 100 with 10% and 5% gives 10 +
                // 4.5 = 14.5.
                if (Impostazioni.TipoScontoListino == TipoScontoListino.SconPerDifferenza)
                {
                    if (importoRiga >= 0)
                    {
                        sconto1 = importoRiga * riga.Sconto1 / 100;
                        sconto2 = (importoRiga - sconto1) * riga.Sconto2 / 100;
                        sconto3 = (importoRiga - sconto1 - sconto2) * riga.Sconto3 / 100;
                        sconto4 = (importoRiga - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                        importoSconto = quantitaPerValoreSconto * riga.ScontoAValore + sconto1 + sconto2 + sconto3 + sconto4;
                    }
                    else
                    {
                        // Negative amounts are discounted on their absolute value and the discount
                        // is negated, so a -100 row with 10% gets -10, keeping the row's sign.
                        var negativeImportoRiga = -importoRiga;
                        sconto1 = negativeImportoRiga * riga.Sconto1 / 100;
                        sconto2 = (negativeImportoRiga - sconto1) * riga.Sconto2 / 100;
                        sconto3 = (negativeImportoRiga - sconto1 - sconto2) * riga.Sconto3 / 100;
                        sconto4 = (negativeImportoRiga - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                        importoSconto = quantitaPerValoreSconto * riga.ScontoAValore + sconto1 + sconto2 + sconto3 + sconto4;
                        importoSconto = -importoSconto;
                    }
                }
                else
                {
                    // In the other mode the fixed discount is subtracted before the percentages:
                    // 100 with a fixed 2, 10% and 5% gives 9.8 and 4.41, for a total discount of
                    // 16.21.
                    if (importoRiga >= 0)
                    {
                        sconto1 = (importoRiga - (quantitaPerValoreSconto * riga.ScontoAValore)) * riga.Sconto1 / 100;
                        sconto2 = (importoRiga - (quantitaPerValoreSconto * riga.ScontoAValore) - sconto1) * riga.Sconto2 / 100;
                        sconto3 = (importoRiga - (quantitaPerValoreSconto * riga.ScontoAValore) - sconto1 - sconto2) * riga.Sconto3 / 100;
                        sconto4 = (importoRiga - (quantitaPerValoreSconto * riga.ScontoAValore) - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                        importoSconto = quantitaPerValoreSconto * riga.ScontoAValore + sconto1 + sconto2 + sconto3 + sconto4;
                    }
                    else
                    {
                        var negativeImportoRiga = -importoRiga;
                        sconto1 = (negativeImportoRiga - (quantitaPerValoreSconto * riga.ScontoAValore)) * riga.Sconto1 / 100;
                        sconto2 = (negativeImportoRiga - (quantitaPerValoreSconto * riga.ScontoAValore) - sconto1) * riga.Sconto2 / 100;
                        sconto3 = (negativeImportoRiga - (quantitaPerValoreSconto * riga.ScontoAValore) - sconto1 - sconto2) * riga.Sconto3 / 100;
                        sconto4 = (negativeImportoRiga - (quantitaPerValoreSconto * riga.ScontoAValore) - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                        importoSconto = quantitaPerValoreSconto * riga.ScontoAValore + sconto1 + sconto2 + sconto3 + sconto4;
                        importoSconto = -importoSconto;
                    }
                }

                // Rounded by the document currency only when a Cambio with a document currency is
                // set; otherwise the unrounded value is returned.
                if (CambioDocumentoEDI != null && CambioDocumentoEDI.ValutaDocumento != null)
                {
                    return CambioDocumentoEDI.ValutaDocumento.Arrotonda(importoSconto);
                }
                return importoSconto;
            }
            return 0;
        }

        /// <summary>
        /// An invalid numbering clears NumerazioneDocumentoEDI, which OnIsValid reports, and leaves
        /// NumeroDocumento untouched. A valid one is stored, and its full number is copied into
        /// NumeroDocumento only when assegnaNumeroDocumento is true.
        /// </summary>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazioneDocumento, bool assegnaNumeroDocumento)
        {
            if (numerazioneDocumento.IsValid)
            {
                NumerazioneDocumentoEDI = numerazioneDocumento;
                if (assegnaNumeroDocumento)
                {
                    NumeroDocumento = numerazioneDocumento.NumeroCompleto;
                }
            }
            else
            {
                NumerazioneDocumentoEDI = null;
            }
        }

        /// <summary>
        /// Holds the only assignment to ParametriScontriniEDI in this class, so payment and totals
        /// methods depend on it. applicaDefault fills header defaults: causale, deposit from the
        /// cash desk when it has one else from the parameters, cash payment code, and sezionale
        /// from the cash desk with the default as fallback. Cash-register ids are copied whenever a
        /// cash desk exists, regardless of applicaDefault.
        /// </summary>
        public void SetParametriScontrino(ParametriScontrini parametriScontrini, bool applicaDefault)
        {
            ParametriScontriniEDI = parametriScontrini;

            Impostazioni.SetImpostazioniScontrino(parametriScontrini);

            if (applicaDefault)
            {
                CausaleMagazzino = parametriScontrini.Causale;
                if (Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(Impostazioni.Cassa.Deposito))
                {
                    Deposito = Impostazioni.Cassa.Deposito;
                }
                else
                {
                    Deposito = parametriScontrini.Deposito;
                }
                CondizionePagamento = parametriScontrini.CodPagamentoContanti;
                if (Impostazioni.Cassa != null)
                {
                    SezionaleIva = Impostazioni.Cassa.SezionaleIva;
                }
                // Covers both a cash desk with a blank sezionale and no cash desk at all, where a
                // non-blank existing SezionaleIva is kept.
                if (string.IsNullOrWhiteSpace(SezionaleIva))
                {
                    SezionaleIva = Impostazioni.SezionaleIvaDefault;
                }
            }

            if (Impostazioni.Cassa != null)
            {
                IdCassaAssegnoRegistratore = Impostazioni.Cassa.IdCassaAssegnoRegistratore;
                IdCassaBuonoPastoRegistratore = Impostazioni.Cassa.IdCassaBuonoPastoRegistratore;
                IdCassaCartaCreditoRegistratore = Impostazioni.Cassa.IdCassaCartaCreditoRegistratore;
                IdCassaContantiRegistratore = Impostazioni.Cassa.IdCassaContantiRegistratore;
                IdCassaPOSRegistratore = Impostazioni.Cassa.IdCassaPOSRegistratore;
                IdCassaFattureRegistratore = Impostazioni.Cassa.IdCassaFattureRegistratore; 
                IdCassaNonRiscossoRegistratore = parametriScontrini.IdCassaNonRiscossoDefault;
            }
        }

        /// <summary>
        /// After the base handling, applicaDefault copies the causale's first deposit into
        /// Deposito, overriding a deposit set earlier by SetParametriScontrino.
        /// </summary>
        public override void SetCausaleMagazzinoTesta(CausaleMagazzinoResult causaleMagazzinoResult, bool applicaDefault)
        {
            base.SetCausaleMagazzinoTesta(causaleMagazzinoResult, applicaDefault);

            if (applicaDefault)
            {
                Deposito = CausaleMagazzinoEDI.Deposito1;
            }
        }

        /// <summary>
        /// Only the counterpart's category is taken, and only from a valid result; it feeds the
        /// Categoria passed to row price lookups.
        /// </summary>
        public void SetControparte(ControparteMagazzinoResult controparte, bool applicaDefault)
        {
            if (controparte.IsValid)
            {
                this.Impostazioni.Categoria = controparte.Categoria;
            }
        }

        /// <summary>
        /// An invalid price result changes nothing, not even the base fields; a valid one also
        /// copies purchase-list and supplier data onto the row, which must be a
        /// RigaDocumentoScontrino for the casts to succeed.
        /// </summary>
        public override void SetPrezziArticolo(RigaDocumentoBase riga, PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento)
        {
            if (prezziScontiProdottoRigaDocumento.IsValid)
            {
                base.SetPrezziArticolo(riga, prezziScontiProdottoRigaDocumento);
                ((RigaDocumentoScontrino)riga).TipoPrezzoListino = prezziScontiProdottoRigaDocumento.TipoPrezzoListino;
                ((RigaDocumentoScontrino)riga).IdListinoAcquisto = prezziScontiProdottoRigaDocumento.IdListinoAcquisto;
                ((RigaDocumentoScontrino)riga).DescrizioneListinoAcquisto = prezziScontiProdottoRigaDocumento.DescrizioneListinoAcquisto;
                ((RigaDocumentoScontrino)riga).TipoListinoAcquisto = prezziScontiProdottoRigaDocumento.TipoListinoAcquisto;
                ((RigaDocumentoScontrino)riga).IdAnagraficaFornitore = prezziScontiProdottoRigaDocumento.IdFornitoreAcquisto;
                ((RigaDocumentoScontrino)riga).RagioneSociale = prezziScontiProdottoRigaDocumento.RagioneSocialeFornitoreAcquisto;
            }
        }

        /// <summary>
        /// Clears every discount input and the computed amount without recomputing the row's
        /// totals.
        /// </summary>
        public virtual void AzzeraSconti(RigaDocumentoScontrino riga)
        {
            riga.Sconto1 = 0;
            riga.Sconto3 = 0;
            riga.Sconto2 = 0;
            riga.Sconto4 = 0;
            riga.ScontoAValore = 0;
            riga.ImportoSconto = 0;
        }

        /// <summary>
        /// Fills a row from a lookup result after the base handling, then recomputes its totals
        /// with the row's VAT rate read from the castelletto. Both arguments are converted with as,
        /// so a row or result of another type ends in a NullReferenceException at the first member
        /// access.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
            RigaDocumentoScontrino rigaDocumentoScontrino = rigaBase as RigaDocumentoScontrino;
            RigaScontrinoResult rigaScontrinoResult = rigaDocumentoBaseResult as RigaScontrinoResult;

            rigaDocumentoScontrino.TipoRiga = rigaScontrinoResult.TipoRiga;
            rigaDocumentoScontrino.Descrizione = rigaDocumentoBaseResult.Descrizione;
            rigaDocumentoScontrino.Iva = rigaScontrinoResult.Iva;

            // A zero price in the result keeps the price already on the row.
            if (rigaDocumentoBaseResult.ValoreUnitario != 0)
            {
                rigaBase.ValoreUnitario = rigaDocumentoBaseResult.ValoreUnitario;
            }

            // Price-list data is refreshed only when the row already has a list id; a row with
            // IdListino 0 keeps its list fields as they are.
            if (rigaDocumentoScontrino.IdListino != 0)
            {
                rigaDocumentoScontrino.IdListino = rigaDocumentoBaseResult.PrezziProdotto.IdListino;
                rigaDocumentoScontrino.DescrizioneListino = rigaDocumentoBaseResult.PrezziProdotto.DescrizioneListino;
                rigaDocumentoScontrino.TipoListino = rigaDocumentoBaseResult.PrezziProdotto.TipoListino;
                rigaDocumentoScontrino.TipoPrezzoListino = rigaDocumentoBaseResult.PrezziProdotto.TipoPrezzoListino;
                rigaDocumentoScontrino.IdListinoAcquisto = rigaDocumentoBaseResult.PrezziProdotto.IdListinoAcquisto;
                rigaDocumentoScontrino.DescrizioneListinoAcquisto = rigaDocumentoBaseResult.PrezziProdotto.DescrizioneListinoAcquisto;
                rigaDocumentoScontrino.TipoListinoAcquisto = rigaDocumentoBaseResult.PrezziProdotto.TipoListinoAcquisto;
                rigaDocumentoScontrino.IdAnagraficaFornitore = rigaDocumentoBaseResult.PrezziProdotto.IdFornitoreAcquisto;
                rigaDocumentoScontrino.RagioneSociale = rigaDocumentoBaseResult.PrezziProdotto.RagioneSocialeFornitoreAcquisto;
            }

            // Movement details are taken only for rows managed by details, locations or variants;
            // each detail gets this row's document and row ids before joining
            // DettagliMovimentazione.
            if (rigaDocumentoScontrino.GestitoDettagliOrUbicazioni || rigaDocumentoScontrino.GestitoVarianti)
            {
                //set dei dettagli restituiti dal ARTICOLI
                if (rigaScontrinoResult.DettagliMovimentazione != null)
                {
                    foreach (RigaDettaglioMovimentazioneBase dettaglio in rigaScontrinoResult.DettagliMovimentazione)
                    {
                        dettaglio.IdDocumento = rigaDocumentoScontrino.IdDocumento;
                        dettaglio.IdRiga = rigaDocumentoScontrino.IdRiga;
                        DettagliMovimentazione.Add(dettaglio);
                    }
                }
            }
            // QuantitaTotale and QuantitaPagata later drive the paid and free split in
            // ImpostaValoriRighePromozione.
            rigaDocumentoScontrino.QuantitaTotale = rigaScontrinoResult.QuantitaTotale;
            rigaDocumentoScontrino.QuantitaPagata = rigaScontrinoResult.QuantitaPagata;
            rigaDocumentoScontrino.IdPromozione = rigaScontrinoResult.IdPromozione;
            rigaDocumentoScontrino.Reparto = rigaScontrinoResult.Reparto;
            rigaDocumentoScontrino.GestioneBarCodeVarianti = rigaScontrinoResult.GestitoneBarCodeVarianti;
            rigaDocumentoScontrino.CategoriaMerceologica = rigaScontrinoResult.CategoriaMerceologica;
            rigaDocumentoScontrino.ValoreAcquistoVB = rigaScontrinoResult.ValoreAcquisto;

            CalcolaTotaliRiga(rigaDocumentoScontrino, CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumentoScontrino.Iva), ValoreUnitarioIvato);
        }

        /// <summary>
        /// Sets the row and then inserts its promotion rows right after it, handing back through
        /// numeroRigaCorrente the position that follows the last inserted row.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult,
            ref int numeroRigaCorrente)
        {
            SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
            numeroRigaCorrente = InserisciRigheAggiuntive(rigaBase, rigaDocumentoBaseResult, numeroRigaCorrente);
        }

        /// <summary>
        /// Promotions are skipped for rows linked to a distinta base. With numeroRigaCorrente 4 and
        /// two promotions the rows go to 5 and 6 and 7 is returned; without promotions the value
        /// comes back unchanged.
        /// </summary>
        protected virtual int InserisciRigheAggiuntive(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult,
            int numeroRigaCorrente)
        {
            RigaDocumentoScontrino rigaScontrino = rigaBase as RigaDocumentoScontrino;
            RigaScontrinoResult rigaResult = rigaDocumentoBaseResult as RigaScontrinoResult;

            if (!IsRigaCollegataDistintaBase(rigaScontrino) && rigaResult.RighePromozioni.Count() > 0)
            {
                numeroRigaCorrente = SetRighePromozioni(rigaResult.RighePromozioni, rigaScontrino, ++numeroRigaCorrente);
            }
            return numeroRigaCorrente;
        }

        /// <summary>
        /// Each promotion row inherits Storno and Reso from the linked row before SetRigaDocumento
        /// prices it, so a returned row's promotion is also priced and summed as a return. The
        /// two-argument SetRigaDocumento is used, so promotion rows never add promotions of their
        /// own. The list must hold RigaScontrinoResult items, as the loop casts each one.
        /// </summary>
        public int SetRighePromozioni(List<RigaMovimentoResult> promozioni, RigaDocumentoScontrino rigaCollegata,
            int numeroRiga)
        {
            RigaDocumentoScontrino rigaScontrino = null;
            foreach (RigaScontrinoResult promo in promozioni)
            {
                rigaScontrino = (RigaDocumentoScontrino)GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();
                GetRigheDocumento<RigaDocumentoScontrino>().Add((RigaDocumentoScontrino)rigaScontrino, numeroRiga);

                rigaScontrino.Storno = rigaCollegata.Storno;
                rigaScontrino.Reso = rigaCollegata.Reso;
                SetRigaDocumento(rigaScontrino, promo);
                numeroRiga++;
            }
            return numeroRiga;
        }

        /// <summary>
        /// Replaces the castelletto wholesale; AzzeraImporti still pushes CambioDocumentoEDI into
        /// the new one on the next CalcolaTotali.
        /// </summary>
        public virtual void SetCastellettoIva(CastellettoIva castelletto)
        {
            CastellettoIvaEDI = castelletto;
        }

        /// <summary>
        /// Copies castelletto totals into the header, then derives tendered cash and change.
        /// Without return rows, ContanteVersatoVB becomes both payment amounts summed when either
        /// type is Contante, otherwise 0. Change is the positive excess only: 50 tendered on 42.30
        /// gives 7.70, while 40 gives 0.
        /// </summary>
        protected virtual void ImpostaTotali()
        {
            TotaleImponibileVB = CastellettoIvaEDI.TotaleImponibile;
            TotaleNonImponibileVB = CastellettoIvaEDI.TotaleNonImponibile;
            TotaleImpostaVB = CastellettoIvaEDI.TotaleImposta;

            TotaleDocumentoVB = CastellettoIvaEDI.Totale;
            TotaleDaPagareVB = CastellettoIvaEDI.Totale;
            // Math.Truncate(100 * x) / 100 cuts to two decimals toward zero, so 12.349 becomes
            // 12.34 and -1.239 becomes -1.23; the same rule shapes the displayed cash and change
            // below.
            TotaleDaPagareVisualizzatoVB = (ParametriScontriniEDI.NonArrotondareImponibile)
                ? Math.Truncate(100 * TotaleDaPagareVB) / 100
                : TotaleDaPagareVB;

            if (RigheDocumento.Where(a => a.Reso).Count() == 0)
            {
                if (TipologiaPagamento == TipoPagamento.Contante ||
                    TipologiaPagamento2 == TipoPagamento.Contante)
                {
                    ContanteVersatoVB = ImportoTipoPagamento + ImportoTipoPagamento2;
                }
                else
                {
                    ContanteVersatoVB = 0;
                }
            }

            ContanteVersatoVisualizzatoVB =
                (ParametriScontriniEDI.NonArrotondareImponibile) ? Math.Truncate(100 * ContanteVersatoVB) / 100 : ContanteVersatoVB;

            if (ContanteVersatoVB - TotaleDaPagareVB > 0)
            {
                RestoVB = ContanteVersatoVB - TotaleDaPagareVB;
            }
            else
            {
                RestoVB = 0;
            }

            RestoVisualizzatoVB =
                (ParametriScontriniEDI.NonArrotondareImponibile) ? Math.Truncate(100 * RestoVB) / 100 : RestoVB;
        }

        /// <summary>
        /// Only rows with a real type other than Nota reach the castelletto; AliquoteSuperate is
        /// refreshed after every row and so ends with the castelletto's flag after the last one.
        /// </summary>
        protected virtual void SommaRighe()
        {
            foreach (RigaDocumentoScontrino riga in GetRigheDocumento<RigaDocumentoScontrino>().Cast<RigaDocumentoScontrino>().Where(righeDocumento => (righeDocumento.TipoRiga != TipoRigaDocumento.Nessuno) && !(righeDocumento.TipoRiga == TipoRigaDocumento.Nota)).ToList())
            {
                AggiungiRigaCastelletto(riga);
                AliquoteSuperate = CastellettoIvaEDI.AliquoteSuperate;
            }
        }

        /// <summary>
        /// Returns and cancellations enter with negated net and gross, so a returned row of 10
        /// lowers the castelletto by 10.
        /// </summary>
        protected virtual void AggiungiRigaCastelletto(RigaDocumentoScontrino riga)
        {
            if (riga.Reso || riga.Storno)
            {
                CastellettoIvaEDI.AggiungiRiga(riga.Iva, -riga.Imponibile, -riga.Totale);
            }
            else
            {
                CastellettoIvaEDI.AggiungiRiga(riga.Iva, riga.Imponibile, riga.Totale);
            }
        }

        /// <summary>
        /// The net is quantity times price minus the discount already computed: 3 x 4.50 - 1 =
        /// 12.50. ImponibileNetto starts equal and is lowered later only by the abbuono split.
        /// </summary>
        protected virtual void CalcolaImponbile(RigaDocumentoScontrino riga, Cambio cambioDocumentoEDI)
        {
            if (ParametriScontriniEDI.NonArrotondareImponibile)
            {
                riga.Imponibile = (riga.Quantita * riga.ValoreUnitario) - riga.ImportoSconto;
            }
            else
            {
                riga.Imponibile = cambioDocumentoEDI.ValutaDocumento.Arrotonda(((
                    riga.Quantita * riga.ValoreUnitario) - riga.ImportoSconto));
            }
            
            riga.ImponibileNetto = riga.Imponibile;
        }

        /// <summary>
        /// calcolaSconti chooses what survives: true clears only the computed ImportoSconto and
        /// keeps percentages and fixed discount for recomputation; false clears those inputs and
        /// keeps ImportoSconto.
        /// </summary>
        protected virtual void AzzeraImportiRiga(RigaDocumentoScontrino riga, bool calcolaSconti)
        {
            riga.Imponibile = 0;
            riga.ImponibileNetto = 0;
            riga.Imposta = 0;
            riga.Totale = 0;
            riga.TotaleNetto = 0;
            riga.ValoreUnitarioScontato = 0;

            if (calcolaSconti)
            {
                riga.ImportoSconto = 0;
            }
            else
            {
                riga.Sconto1 = 0;
                riga.Sconto3 = 0;
                riga.Sconto2 = 0;
                riga.Sconto4 = 0;
                riga.ScontoAValore = 0;
            }
        }

        /// <summary>
        /// Hands the current Cambio to the castelletto before emptying it, so a currency set with
        /// SetCambioDocumento reaches the VAT computation.
        /// </summary>
        protected virtual void AzzeraImporti()
        {
            CastellettoIvaEDI.CambioDocumento = CambioDocumentoEDI;
            CastellettoIvaEDI.SvuotaCastelletto();
        }

        /// <summary>
        /// Splits the parent quantity into paid and free units from the promotion's QuantitaTotale
        /// and QuantitaPagata; QuantitaTotale must be non-zero, since decimal remainder and
        /// division by zero throw. Seven units on a 3-for-2 promotion give remainder 1 and 6
        /// complete units, of which 4 are paid, so the parent gets 5 and the free row 2. Base
        /// quantities follow through FattoreConversione.
        /// </summary>
        public void ImpostaValoriRighePromozione(RigaDocumentoScontrino rigaPadre, RigaDocumentoScontrino rigaOmaggio)
        {
            decimal quantita = 0;
            decimal quantitaResto = 0;
            decimal quantitaSenzaResto = rigaPadre.Quantita;
            decimal resto = quantitaSenzaResto % rigaPadre.QuantitaTotale;
            quantitaSenzaResto = quantitaSenzaResto - resto;
            quantita = (quantitaSenzaResto * rigaPadre.QuantitaPagata) / rigaPadre.QuantitaTotale;
            quantitaResto = quantitaSenzaResto - quantita;
            rigaPadre.Quantita = quantita + resto;
            rigaPadre.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaPadre.Quantita * rigaPadre.FattoreConversione);
            rigaOmaggio.Quantita = quantitaResto;
            rigaOmaggio.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaOmaggio.Quantita * rigaOmaggio.FattoreConversione);
            // A free row left with no units, as with 2 units on a 3-for-2 promotion, is removed
            // from the receipt.
            if (rigaOmaggio.Quantita == 0)
            {
                GetRigheDocumento<RigaDocumentoScontrino>().Remove((RigaDocumentoScontrino)rigaOmaggio);
            }
        }

        /// <summary>
        /// Links the free row to the original through RigaCollegata and splits the quantities. Only
        /// with PromozioniScontoMerce is the original copied onto the free row, excluding identity,
        /// state and discount fields, and the free row then becomes an Articolo with a 100 percent
        /// discount; otherwise it keeps its own values.
        /// </summary>
        public void InserisciRigaOmaggio(RigaDocumentoScontrino riga, RigaDocumentoScontrino rigaOmaggio)
        {
            // ricopio la riga originale sulla riga omaggio
            List<string> excludeFileds = new List<string>();
            excludeFileds.Add("NumeroRiga");
            excludeFileds.Add("IdRiga");
            excludeFileds.Add("State");
            if (Impostazioni.PromozioniScontoMerce)
            {
                excludeFileds.Add("Sconto1");
                excludeFileds.Add("Sconto2");
                excludeFileds.Add("Sconto3");
                excludeFileds.Add("Sconto4");
                excludeFileds.Add("ScontoAValore");
                excludeFileds.Add("ImportoSconto");

                EntityMapper.Copy(riga, rigaOmaggio, excludeFileds);

                rigaOmaggio.TipoRiga = TipoRigaDocumento.Articolo;
                rigaOmaggio.Sconto1 = 100;
            }

            rigaOmaggio.RigaCollegata = riga.IdRiga;
            ImpostaValoriRighePromozione(riga, rigaOmaggio);
        }

        #region Validazione

        /// <summary>
        /// Validates only added or modified receipts; any other state returns at once, skipping
        /// base validation and the detail-row checks at the end. Each failed rule adds a message
        /// and checking continues, so one call can report many problems.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (string.IsNullOrWhiteSpace(Operatore))
                    {
                        messageList.Add(new MessageItem("Impostare un operatore.", -1, "Operatore"));
                    }
                    if (string.IsNullOrWhiteSpace(CondizionePagamento))
                    {
                        messageList.Add(new MessageItem("Impostare una condizione di pagamento.", -1, "CondizionePagamento"));
                    }
                    if (string.IsNullOrWhiteSpace(CausaleMagazzino))
                    {
                        messageList.Add(new MessageItem("Impostare la causale di magazzino.", -1, "CausaleMagazzino"));
                    }
                    if (string.IsNullOrWhiteSpace(Deposito))
                    {
                        messageList.Add(new MessageItem("Impostare la causale il deposito.", -1, "Deposito"));
                    }
                    if (string.IsNullOrWhiteSpace(SezionaleIva))
                    {
                        messageList.Add(new MessageItem("Impostare il sezionale iva.", -1, "SezionaleIva"));
                    }
                    // Nessuno counts as missing for the first payment type; the second may stay
                    // Nessuno.
                    if (TipologiaPagamento == TipoPagamento.Nessuno)
                    {
                        messageList.Add(new MessageItem("Impostare la tipologia pagamento.", -1, "TipologiaPagamento"));
                    }
                    if (TipologiaPagamento == TipoPagamento.POS && BancaPOS == 0)
                    {
                        messageList.Add(new MessageItem("Impostare la banca su cui effettuare il pagamento tramite POS.",
                            -1, "BancaPOS"));
                    }
                    // A POS second payment also needs BancaPOS, the single bank field shared by
                    // both payments.
                    if (TipologiaPagamento2 == TipoPagamento.POS && BancaPOS == 0)
                    {
                        messageList.Add(new MessageItem("Impostare la banca su cui effettuare il pagamento tramite POS.",
                            -1, "BancaPOS"));
                    }
                    // Equal types are refused, which also catches two Nessuno values, already
                    // reported above.
                    if (TipologiaPagamento == TipologiaPagamento2)
                    {
                        messageList.Add(new MessageItem("Non è possibile impostare due tipologie pagamento uguali.", -1,
                            "TipologiaPagamento"));
                    }
                    // Non Riscosso cannot be combined with another payment type in either slot.
                    if ((TipologiaPagamento == TipoPagamento.NonRiscosso && TipologiaPagamento2 != TipoPagamento.Nessuno) || (TipologiaPagamento != TipoPagamento.Nessuno && TipologiaPagamento2 == TipoPagamento.NonRiscosso))
                    {
                        messageList.Add(new MessageItem("Non è possibile impostare due tipologie pagamento se una è Non Riscosso.", -1,
                            "TipologiaPagamento"));
                    }
                    // Notes and untyped rows do not count, so a receipt holding only notes is
                    // refused.
                    if (GetRigheDocumento().Count == 0 ||
                        GetRigheDocumento<RigaDocumentoScontrino>().Where(
                            a => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Nessuno).Count() == 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile salvare lo scontrino in quanto non sono presenti righe",
                            -1));
                    }
                    // A second payment type needs its own non-zero amount.
                    if (TipologiaPagamento2 != TipoPagamento.Nessuno && ImportoTipoPagamento2 == 0)
                    {
                        messageList.Add(new MessageItem("Indicare un importo per la seconda tipologia di pagamento.", -1));
                    }
                    if (NumerazioneDocumentoEDI == null)
                    {
                        messageList.Add(new MessageItem("Impostare le informazioni riguardanti la Numerazione del Documento.", -1));
                    }
                    else
                    {
                        if (NumerazioneDocumentoEDI.NumerazioneManuale && string.IsNullOrWhiteSpace(NumeroDocumento))
                        {
                            messageList.Add(new MessageItem("Impostare il numero documento.", -1, "NumeroDocumento"));
                        }
                        // The number is checked when it is still to be assigned or already
                        // assigned; otherwise an automatically numbered, unmodified number is
                        // blanked, so validation can change NumeroDocumento as a side effect.
                        if (NumerazioneDaAssegnare || this.NumerazioneGiaAssegnata)
                        {
                            NumerazioneDocumentoEDI.CheckNumeroDocumento(messageList);
                        }
                        else if (!this.NumeroDocumentoModificato && !this.NumerazioneDocumentoEDI.NumerazioneManuale)
                        {
                            NumeroDocumento = string.Empty;
                        }
                    }
                    // Reads the castelletto's flag directly, so it reflects the rows summed by the
                    // last CalcolaTotali.
                    if (CastellettoIvaEDI.AliquoteSuperate)
                    {
                        messageList.Add(new MessageItem("E' stato superato il numero massimo di aliquote iva.", -1));
                    }

                    if (RigheDocumento.Count > 0)
                    {
                        // A receipt is either all returns or all sales; cancellations cannot make
                        // up every row, nor be the first row by IdRiga.
                        if (RigheDocumento.Where(a => a.Reso).Count() > 0)
                        {
                            if (RigheDocumento.Where(a => !a.Reso).Count() > 0)
                            {
                                messageList.Add(new MessageItem("Non è possibile inserire uno scontrino con righe di reso e righe di vendita.", -1));
                            }
                        }
                        if (RigheDocumento.Where(a => a.Storno).Count() == RigheDocumento.Count)
                        {
                            messageList.Add(new MessageItem("Non è possibile inserire uno scontrino con solo righe di storno.", -1));
                        }
                        // The first row is chosen by lowest IdRiga, not by position in the
                        // collection.
                        RigaDocumentoScontrino primaRiga = RigheDocumento.OrderBy(a => a.IdRiga).FirstOrDefault();
                        if (primaRiga != null && primaRiga.Storno)
                        {
                            messageList.Add(new MessageItem("Non è possibile inserire uno scontrino con la prima riga di storno.", -1));
                        }
                    }


                    // Return receipts take cash only, with no second payment; the lottery code is
                    // checked only on sale receipts.
                    if (RigheDocumento.Where(a => a.Reso).Count() > 0)
                    {
                        if (TipologiaPagamento != TipoPagamento.Contante)
                        {
                            messageList.Add(new MessageItem("Non è possibile impostare una tipologia pagamento diversa da contante in uno scontrino con righe di reso.", -1));
                        }
                        if (TipologiaPagamento2 != TipoPagamento.Nessuno)
                        {
                            messageList.Add(new MessageItem("Non è possibile impostare una seconda tipologia pagamento in uno scontrino con righe di reso.", -1));
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(CodiceLotteria) && CodiceLotteria.Length != 8)
                        {
                            messageList.Add(new MessageItem("Il codice lotteria deve essere di 8 caratteri.", -1, "CodiceLotteria"));
                        }
                        if (!string.IsNullOrWhiteSpace(CodiceLotteria))
                        {
                            // The first type must be card or POS, and a second type, when present,
                            // must be card or POS too.
                            if (TipologiaPagamento != TipoPagamento.CartaDiCredito && TipologiaPagamento != TipoPagamento.POS)
                            {
                                messageList.Add(new MessageItem("E' possibile inserire il codice lotteria solo per pagamenti elettronici.", -1, "CodiceLotteria"));
                            }
                            else if (TipologiaPagamento2 != TipoPagamento.Nessuno && TipologiaPagamento2 != TipoPagamento.CartaDiCredito && TipologiaPagamento2 != TipoPagamento.POS)
                            {
                                messageList.Add(new MessageItem("E' possibile inserire il codice lotteria solo per pagamenti elettronici.", -1, "CodiceLotteria"));
                            }
                        }
                    }

                    #region CheckValidationRules righe

                    RowValidations righeValidations = new RowValidations();
                    // The range test relies on the numeric order of TipoRigaDocumento: any value
                    // below Articolo or above RigaDistintaBase is flagged.
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => a.TipoRiga < TipoRigaDocumento.Articolo || a.TipoRiga > TipoRigaDocumento.RigaDistintaBase,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il tipo riga", -1, MessageType.Error, pos)
                    });
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => a.TipoRiga == TipoRigaDocumento.Articolo && string.IsNullOrWhiteSpace(a.Articolo),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare codice articolo.", -1, MessageType.Error, pos)
                    });
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => a.TipoRiga == TipoRigaDocumento.Servizio && string.IsNullOrWhiteSpace(a.Articolo) && string.IsNullOrWhiteSpace(a.Descrizione),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice o la descrizione del servizio.", -1, MessageType.Error, pos)
                    });
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => a.TipoRiga == TipoRigaDocumento.Articolo && string.IsNullOrWhiteSpace(a.UnitaMisura),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare l'unità di misura", -1, MessageType.Error, pos)
                    });
                    // Articles and services need a positive quantity, so a return row carries a
                    // positive quantity and gets its sign from Reso when summed.
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Servizio) && a.Quantita <= 0,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una quantità maggiore di zero.", -1, MessageType.Error, pos)
                    });
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => string.IsNullOrWhiteSpace(a.Iva) && !(a.TipoRiga == TipoRigaDocumento.Nota),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice iva.", -1, MessageType.Error, pos)
                    });
                    // Note rows are the only exemption, so every other row, return rows included,
                    // needs a positive unit price.
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => a.ValoreUnitario <= 0 && !(a.TipoRiga == TipoRigaDocumento.Nota),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Il valore unitario è minore o uguale a zero, impostare un valore valido.", -1, MessageType.Error, pos)
                    });

                    // Row causale and deposit rules apply only once a header causale is set;
                    // notes, services, temporary articles, distinta base rows and rows that do not
                    // move stock are exempt.
                    if (!string.IsNullOrWhiteSpace(CausaleMagazzino))
                    {
                        righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                        {
                            Predicate = (a) => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Servizio && a.TipoRiga != TipoRigaDocumento.RigaArticoloTemporaneo && a.TipoRiga != TipoRigaDocumento.RigaDistintaBase && string.IsNullOrWhiteSpace(a.Causale1) && a.IsRigaDiMagazzino,
                            Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la causale principale", -1, MessageType.Error, pos)
                        });
                        righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                        {
                            Predicate = (a) => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Servizio && a.TipoRiga != TipoRigaDocumento.RigaArticoloTemporaneo && a.TipoRiga != TipoRigaDocumento.RigaDistintaBase && string.IsNullOrWhiteSpace(a.Deposito1) && a.IsRigaDiMagazzino,
                            Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il deposito di partenza", -1, MessageType.Error, pos)
                        });
                        // Flags a first causale that leaves availability unchanged; for
                        // deposit-to-deposit causali it is flagged only when the second causale
                        // does change availability.
                        righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                        {
                            Predicate = (a) => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Promo || a.TipoRiga == TipoRigaDocumento.RigaComponente) && !string.IsNullOrWhiteSpace(a.Causale1) &&
                                ((!a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_FlagQtaDisponibile == Segno.Nessuno) ||
                                 (a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_FlagQtaDisponibile != a.Causale2_FlagQtaDisponibile && a.Causale1_FlagQtaDisponibile == Segno.Nessuno)),
                            Message = (row, pos) => new MessageItem("Riga: {0} - L'azione sul Disponibile della Prima Causale di Magazzino deve sommare o sottrarre", -1, MessageType.Error, pos)
                        });
                    }

                    // Every row except notes needs a department.
                    righeValidations.Add(new RowValidation<RigaDocumentoScontrino>()
                    {
                        Predicate = (a) => string.IsNullOrWhiteSpace(a.Reparto) && !(a.TipoRiga == TipoRigaDocumento.Nota),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il reparto.", -1, MessageType.Error, pos)
                    });

                    // CheckValidationRules runs the collected rules over the rows and appends
                    // failures to messageList.
                    GetRigheDocumento<RigaDocumentoScontrino>().CheckValidationRules(righeValidations, messageList);

                    #endregion

                    break;
                default:
                    return;
            }

            // Base validation follows the receipt-specific checks and is reached only for added or
            // modified receipts.
            base.OnIsValid(messageList);

            #region CheckValidationRules righeDettagliate

            RowValidationsDettagli righeDettagliateValidations = new RowValidationsDettagli();
            // Rows tracked by serial number or lot need a first causale, plus a second one when
            // the first moves goods between deposits.
            righeDettagliateValidations.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
            {
                Predicate = (a) => (a.GestitoMatricole || a.GestitoLotti) && (string.IsNullOrWhiteSpace(a.Causale1) || (a.Causale1_MovimentoDaDepositoADeposito && string.IsNullOrWhiteSpace(a.Causale2))),
                Message = (row) => new MessageItem("L'articolo {0} è gestito a dettagli: impostare causale e deposito sulla riga {1}", -1, MessageType.Error, row.Articolo, row.NumeroRiga.ToString())
            });

            CheckValidationRules(righeDettagliateValidations, messageList, righeDettagliate);

            #endregion
        }

        #endregion

        #endregion

        #region Campi non salvati ma disponibili nel documento.

        [DataMember(Name = "TS28")]
        public ImpostazioniScontrino Impostazioni
        {
            // Stored in the base field mImpostazioni and read back with as, so it yields null if
            // that field holds another settings type; the constructor assigns an
            // ImpostazioniScontrino.
            get { return mImpostazioni as ImpostazioniScontrino; }
            private set { mImpostazioni = value; }
        }

        [DataMember(Name = "TS31")]
        public int IdMovimentoMagazzino { get; set; }

        [DataMember(Name = "TS33")]
        public bool AbilitaGestioneDateValidita { get; set; }

        #endregion
    }
}
