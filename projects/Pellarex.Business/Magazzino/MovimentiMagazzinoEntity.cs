/*
 * Represents one warehouse movement document: header fields that raise change notifications,
 * validation, filling rows from lookup results, discount and total calculation, and the parameters
 * for a linked analytic movement by job (commessa). SetCausaleMagazzinoTesta applies a warehouse
 * reason (causale) and its defaults. SetRigaDocumento then fills each row, picking per-row reasons
 * and depots for bill-of-materials rows and inheriting the header's commessa data.
 * CalcolaTotaliRiga, CalcolaImportoSconto and CalcolaTotali all read the currencies from
 * CambioDocumentoEDI, so SetCambioDocumento has to run before any of them. OnIsValid appends every
 * problem it finds to one MessageList instead of stopping at the first.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.Common;
using Contabile = Pellarex.Contabilita;
using Analitica = Pellarex.Analitica;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Movimenti di Magazzino
    /// </summary>
    [DataContract(Namespace = "http://schemas.entity.example/entity")]
    [KnownType(typeof(Impostazioni))]
    public class MovimentiMagazzinoEntity : DocumentoCommonEntity
    {
        #region Constructors

        /// <summary>
        /// Creates the settings object and an empty CausaliMagazzino, so Impostazioni and
        /// CausaleMagazzinoEDI are objects rather than null right after construction.
        /// NumeroDocumento starts as an empty string, and because it is set through its property,
        /// the first notification pair fires here.
        /// </summary>
        public MovimentiMagazzinoEntity()
        {
            // The Impostazioni setter is private and writes the inherited mImpostazioni field. The
            // getter casts that field back with as, so it yields null if the field ever holds
            // another type.
            Impostazioni = new Impostazioni();            
            this.CausaleMagazzinoEDI = new CausaliMagazzino();
            this.NumeroDocumento = string.Empty;
        }

        #endregion

        #region Properties

        #region Contatori Properties

        /// <summary>
        /// Backing field for IdDocumento. It stays 0 until an id is assigned, and 0 is also what
        /// the missing-rows message reports.
        /// </summary>
        private int mIdDocumento;
        /// <summary>
        /// Identificativo del Movimento di Magazzino [IdMovMag]
        /// </summary>
        [NoTemplate]
        [Column("IdMovMag")]
        public override int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // Notifications fire only when the value actually changes, so assigning the same
                // value again raises no events. Every notifying property in this class follows
                // this same guard.
                if (mIdDocumento != value)
                {
                    // Changing is raised before the field is written and Changed after it, so a
                    // listener on the first event still reads the old value.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        #endregion

        #region Dati Identificativi Collegamento Documento Origine

        /// <summary>
        /// new DateTime() is DateTime.MinValue. The default therefore equals that value until a
        /// registration date is set.
        /// </summary>
        private DateTime mDataRegistrazione = new DateTime();
        /// <summary>
        /// Data del Movimento (Data di registrazione) [DataReg]
        /// </summary>
        [NoTemplate]
        [Column("DataReg"), Required()]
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

        /// <summary>
        /// Backing field for the movement number. The constructor sets it to an empty string. It is
        /// later filled from NumeroCompleto by SetCausaleMagazzinoTesta or SetNumerazioneDocumento,
        /// and OnIsValid requires it whenever the causale increments a bollettario.
        /// </summary>
        private string mNumeroDocumento;
        /// <summary>
        /// Numero del Movimento di Magazzino (NumDoc) [NumDoc]
        /// </summary>
        [NoTemplate]
        [Column("NumDoc")]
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
        /// <summary>
        /// Written by SetNumerazioneDocumento from the numbering's UltimoNumero.
        /// SetCausaleMagazzinoTesta sets only the number and leaves this untouched.
        /// </summary>
        int mProtocollo = 0;
        /// <summary>
        /// Protocollo Documento
        /// </summary>
        [Column("Protocollo"), NoTemplate]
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

        /// <summary>
        /// Together with IdDocumentoCollegato, this decides MovimentoScollegato. It also decides
        /// whether OnIsValid runs the bollettario and document-date checks. BollaTrasferimento here
        /// changes the register passed to the analytic parameters.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoCollegato;
        /// <summary>
        /// Tipo Documento del documento di orgine in caso di Movimento Collegato, [TipoDocumento]
        /// </summary>
        [NoTemplate]
        [Column("TipoDocumento")]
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

        /// <summary>
        /// Unlike most neighbouring properties this one is not an override. It carries its own
        /// DataMember name, which differs from the property name.
        /// </summary>
        private string mProprietaDocumentoCollegato;
        /// <summary>
        /// Proprietà del documento di Origine in caso di Movimento Collegato (CodProprieta)
        /// </summary>
        [DataMember(Name = "TM7"), Column("CodProprieta")]
        public string ProprietaDocumentoCollegato
        {
            get { return mProprietaDocumentoCollegato; }
            set
            {
                if (mProprietaDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDocumentoCollegato");
                    mProprietaDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("ProprietaDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Copied from the causale's TipoControparte in SetCausaleMagazzinoTesta.
        /// GetTipoAnagraficaBollettario maps it to TipologiaAnagrafica, and the analytic parameters
        /// pass it on as TipoAnagrafica.
        /// </summary>
        private TipoAnagraficaOperativa mTipologiaControparte;
        /// <summary>
        /// Controparte
        /// </summary>
        [Column("TipoCliFor")]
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
        /// Derived from TipologiaControparte by GetTipoAnagraficaBollettario. Unlike its neighbours
        /// it has no Column attribute, only a DataMember.
        /// </summary>
        private TipoAnagrafica mTipologiaAnagrafica;
        /// <summary>
        /// Solo per uso interno
        /// </summary>
        [DataMember(Name = "TM36")]
        public TipoAnagrafica TipologiaAnagrafica
        {
            get { return mTipologiaAnagrafica; }
            set
            {
                if (mTipologiaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAnagrafica");
                    mTipologiaAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipologiaAnagrafica");
                }
            }
        }

        /// <summary>
        /// Zero means no counterpart has been chosen. OnIsValid reports that only when the
        /// causale's TipoControparte is not Nessuna.
        /// </summary>
        int mIdAnagrafica = 0;
        /// <summary>
        /// ID Anagrafica del Movimento di magazzino [IdAnagrafica]        
        /// </summary>  
        [Column("IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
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
        /// Starts at DateTime.MinValue. OnIsValid compares it with DataRegistrazione only when
        /// DBHelper.IsNullDate says it is set. SetCausaleMagazzinoTesta can default it to the
        /// registration date.
        /// </summary>
        DateTime mDataDocumento = new DateTime();
        /// <summary>
        /// Data del Documento Esterno [DataDoc]
        /// </summary>
        [Column("DataDoc"), NoTemplate]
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
        /// Returned as CodiceNumerazione. OnIsValid requires it for unlinked movements whose
        /// causale increments a bollettario. SetCausaleMagazzinoTesta defaults it from the causale.
        /// </summary>
        string mBollettario;
        /// <summary>
        /// Bollettario del Movimento di Magazzino [CodBollettario]
        /// </summary>
        [DataMember(Name = "TM11")]
        [Column("CodBollettario")]
        public string Bollettario
        {
            get { return mBollettario; }
            set
            {
                if (mBollettario != value)
                {
                    RaiseNotifyPropertyChanging("Bollettario");
                    mBollettario = value;
                    RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        private int mNumeroRegistrazione = 0;
        /// <summary>
        /// Numero del Movimento di Magazzino in funzione della Data di Registrazione [NrReg]
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "TM12")]
        [Column("NrReg")]
        [IgnorePropertyInXML]
        public int NumeroRegistrazione
        {
            get { return mNumeroRegistrazione; }
            set
            {
                if (mNumeroRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRegistrazione");
                    mNumeroRegistrazione = value;
                    RaiseNotifyPropertyChanged("NumeroRegistrazione");
                }
            }
        }

        /// <summary>
        /// Overwritten by CalcolaTotali with the rounded sum of the rows' ImportoRiga. Editing rows
        /// does not refresh it by itself.
        /// </summary>
        private decimal mTotale = 0;
        /// <summary>
        /// Valore totale del Movimento di Magazzino in base valuta [Totale]
        /// </summary>
        [DataMember(Name = "TM13")]
        [Column("Totale")]
        [IgnorePropertyInXML]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        private bool mStampato = false;
        /// <summary>
        /// Indica se il Movimento è stato stampato [Stampato]
        /// </summary>
        [DataMember(Name = "TM14")]
        [Column("Stampato")]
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
        /// Zero, together with TipoDocumentoCollegato equal to Nessuno, makes MovimentoScollegato
        /// true.
        /// </summary>
        private int mIdDocumentoCollegato = 0;
        /// <summary>
        /// Id del documento di origine in caso di movimento collegato ad un documento (IdDoc) [IdDoc]
        /// </summary>
        [NoTemplate]
        [Column("IdDoc"), IgnorePropertyInXML]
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

        /// <summary>
        /// A blank or whitespace-only value makes OnIsValid report the causale and skip every other
        /// causale-dependent header check.
        /// </summary>
        private string mCausale;
        /// <summary>
        /// Causale di Magazzino del Movimento [CodCausale]
        /// </summary>
        [Column("CodCausale"), Required()]
        public override string CausaleMagazzino
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino");
                }
            }
        }

        /// <summary>
        /// SetCausaleMagazzinoTesta defaults it to the causale's Deposito1 when applicaDefault is
        /// set. OnIsValid requires it once a causale is set.
        /// </summary>
        private string mDeposito;
        /// <summary>
        /// Codice Deposito del Movimento [CodDep]
        /// </summary>
        [Column("CodDep")]
        public override string Deposito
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
        /// Second reason used for deposit-to-deposit transfers. SetCausaleMagazzinoTesta defaults
        /// it from the first causale's Causale2.
        /// </summary>
        private string mCausale2;
        /// <summary>
        /// Causale di Magazzino secondario del Movimento(Per Trasferimenti Deposito a Deposito) [CodCausale2]
        /// </summary>
        [Column("CodCausale2")]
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

        /// <summary>
        /// Filled either from the first causale's Deposito2 in SetCausaleMagazzinoTesta, or from
        /// the second causale's Deposito1 in SetCausaleMagazzino2Testa. The later of the two calls
        /// wins.
        /// </summary>
        private string mDeposito2;
        /// <summary>
        /// Codice Deposito secondario del Movimento(Per Trasferimenti Deposito a Deposito) [CodDep2]
        /// </summary>
        [Column("CodDep2")]        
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
        /// Header analytic reason for the commessa. It is copied into every row parameter entity
        /// and sent as CodCausaleCommessa. It also fills a row's CausaleAnalitica when the row
        /// leaves that blank.
        /// </summary>
        string mCausaleAnaliticaCommessa;
        /// <summary>
        /// Causale Cdr Analitica per Commessa
        /// </summary>
        [DataMember(Name = "TM26")]
        [Column("CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa
        {
            get { return mCausaleAnaliticaCommessa; }
            set
            {
                if (mCausaleAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    mCausaleAnaliticaCommessa = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }

        /// <summary>
        /// Header commessa. A row receives it, together with SottoCommessa, only when the row's own
        /// Commessa is blank after SetRigaDocumento copies the result's value.
        /// </summary>
        private string mCommessa;
        /// <summary>
        /// Codice Commessa Analitica
        /// </summary>
        [DataMember(Name = "TM27")]
        [Column("CodCommessa")]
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
        /// Copied to a row only alongside Commessa. A row that has its own commessa but no
        /// sottocommessa therefore keeps the blank sottocommessa.
        /// </summary>
        private string mSottoCommessa;
        /// <summary>
        /// Codice SottoCommessa Analitica
        /// </summary>
        [DataMember(Name = "TM28")]
        [Column("CodSottoCommessa")]        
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

        int mLinkMovimentoAnaCommesse = 0;
        /// <summary>
        /// Link al movimento di analitica per commessa collegato
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "TM29")]
        [Column("LinkMovimentoANACommesse")]
        public int LinkMovimentoAnaCommesse
        {
            get { return mLinkMovimentoAnaCommesse; }
            set
            {
                if (mLinkMovimentoAnaCommesse != value)
                {
                    RaiseNotifyPropertyChanging("LinkMovimentoAnaCommesse");
                    mLinkMovimentoAnaCommesse = value;
                    RaiseNotifyPropertyChanged("LinkMovimentoAnaCommesse");
                }
            }
        }

        /// <summary>
        /// The field itself carries the DataMember, so the linked analytic movement is serialized
        /// without a public property. It is reached through SetMovimentoAnaliticoCom,
        /// GetMovimentoAnaliticoCom, DeleteRigheMovimentoAnaliticoCom and the analytic parameters.
        /// </summary>
        [DataMember(Name = "TM30")]
        private MovimentoAnaliticoCom mMovimentoAnaliticoCom;
                      
        /// <summary>
        /// Quadratura commesse bloccante per il salvataggio del movimento di magazzino
        /// </summary>
        [DataMember(Name = "TM33")]
        public bool QuadraturaCommesseBloccante { get; set; }       
        /// <summary>
        /// Genera o meno Prima Nota
        /// </summary>
        [DataMember(Name = "TM35")]
        public bool GeneraPrimaNota { get; set; }
        /// <summary>
        /// Indica il tipo di ripartizione della commessa
        /// </summary>
        [DataMember(Name = "TM37")]        
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }  
        #endregion

        #region Parametri di uso specifico di questa classe   

        /// <summary>
        /// Document settings that steer validation (ControlliValoreUnitarioRigaMinoreZero),
        /// discount arithmetic (ScontoAValoreUnitario, TipoScontoListino) and free-goods rows
        /// (PromozioniScontoMerce). NumeroSconti is set from the causale result.
        /// </summary>
        [DataMember(Name = "TM16")]
        public Impostazioni Impostazioni
        {
            get { return mImpostazioni as Impostazioni; }
            private set { mImpostazioni = value; }
        }

        [DataMember(Name = "TM17")]
        public bool NumeroDocumentoCollegatoModificato { get; set; }

        /// <summary>
        /// Set from the counterpart's category by SetControparte when defaults are applied. It is
        /// then sent as CategoriaCliFor in the analytic parameters.
        /// </summary>
        [DataMember(Name = "TM18")]
        public string Categoria { get; set; }

        [DataMember(Name = "TM19")]
        public bool NoFiltroDepositoInCostoMedioUltimo { get; set; }

        [DataMember(Name = "TM20")]
        public bool NumeroDocumentoModificato { get; set; }
        
        /// <summary>
        /// Set to true by SetRigaDocumento when a bill-of-materials row loads and unloads
        /// semi-finished goods. Nothing in this class sets it back to false.
        /// </summary>
        [DataMember(Name = "TM25"), Column("MovimentoDaDepositoADepositoDB")]
        public bool MovimentoDaDepositoADepositoDB { get; set; }

        /// <summary>
        /// Copied from the counterpart only on a purchases register. CreateDefaultRighePerCom uses
        /// this header value for purchases and each row's own value otherwise.
        /// </summary>
        [DataMember(Name = "TM34")]
        public string UnitaBusiness { get; set; }

        [DataMember(Name = "TM31")]
        public int IdMovCommessaDaCancellare { get; set; }

        /// <summary>
        /// Tipo di Avanzamento
        /// </summary>
        [DataMember(Name = "TM32"), NoTemplate]        
        public TipoAvanzamento TipoAvanzamento { get; set; }

        /// <summary>
        /// Ordine di Produzione Collegato con il prelievo Separato
        /// </summary>
        [DataMember(Name = "TM38"), NoTemplate]        
        public bool OrdineProduzioneCollegatoUsaPrelievo { get; set; }

        /// <summary>
        /// indica se è il movimento selezionato per la sua Ultima Modifica
        /// </summary>
        [DataMember(Name = "TM39")]
        public bool MovimentoAnaliticoDettagliato { get; set; }

        /// <summary>
        /// indica se sono stati creati i movimenti di commessa
        /// </summary>
        [DataMember(Name = "TM40")]
        public bool MovimentiComGenerati { get; set; }

        /// <summary>
        /// Notifies on change like the mapped columns, although it sits among the class-specific
        /// settings and has no Column attribute.
        /// </summary>
        private TipoControlloDisponibilita mTipoControlloDisponibilita;
        [DataMember(Name = "TM21")]        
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
        /// The setter is protected, so outside code sets it through SetCambioDocumento. ValutaBase
        /// and ValutaDocumento are read from it by every total and discount calculation.
        /// </summary>
        [DataMember(Name = "TM23")]
        public Cambio CambioDocumentoEDI { get; protected set; }

        /// <summary>
        /// Set by SetNumerazioneDocumento or SetCausaleMagazzinoTesta. A null value makes OnIsValid
        /// ask for numbering information when a bollettario is required. Otherwise OnIsValid
        /// delegates the number check to it.
        /// </summary>
        [DataMember(Name = "TM24")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        public TipologiaDocumento Origine { get; set; }

        /// <summary>
        /// True only when both link fields are empty. For example, type Nessuno with
        /// IdDocumentoCollegato 5 still counts as linked.
        /// </summary>
        public bool MovimentoScollegato
        {
            get { return this.TipoDocumentoCollegato == TipologiaDocumento.Nessuno && this.IdDocumentoCollegato == 0; }
        }

        #endregion

        #region Altre Properties        

        /// <summary>
        /// Recomputed on every read from the current causale and link state, so it changes as soon
        /// as either changes.
        /// </summary>
        public TipoFamigliaDocumento TipoFamigliaDocumentoCollegato
        {
            get { return GetTipoFamigliaDocumentoCollegatoBollettario(); }
        }

        [DataMember]
        public TipoRipartoCdcCom TipoRipartizioneAnalitica { get; set; }

        [DataMember]
        public SchemaImportazioneFile SchemaImportazioneCopiaIncolla { get; set; }
        
        #endregion

        #endregion

        #region Collections

        #endregion

        #region Methods

        /// <summary>
        /// Header checks run first, then the bollettario and date checks for movements not linked
        /// to the listed orders, then per-row rules, then the base class checks. All findings are
        /// appended and nothing returns early, so one call can report several problems.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // A whitespace-only causale counts as missing. In that case the deposit, counterpart,
            // bollettario and number checks in the else branch are skipped.
            if (string.IsNullOrWhiteSpace(CausaleMagazzino))
            {
                messageList.Add(new MessageItem("Impostare la Causale di Magazzino", -1, "Causale"));
            }
            else
            {
                if (CausaleMagazzinoEDI == null)
                {
                    messageList.Add(new MessageItem("Impostare le informazioni riguardanti la Causale di Magazzino indicata"));
                }

                if (string.IsNullOrWhiteSpace(Deposito))
                {
                    messageList.Add(new MessageItem("Impostare il Deposito", -1, "Deposito"));
                }

                // A causale that names a counterpart type needs IdAnagrafica to be non-zero.
                if (CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna && this.IdAnagrafica == 0)
                {
                    messageList.Add(new MessageItem("Impostare la Controparte", -1, "IdAnagrafica"));
                }

                // The causale must either both increment a bollettario and name a counterpart
                // type, or do neither. For example, IncrementaBollettario Vendite with
                // TipoControparte Nessuna, or Nessuno with Cliente, each produce this message.
                if ((CausaleMagazzinoEDI.IncrementaBollettario == TipoIncrementoBollettario.Nessuno && CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna)
                    || (CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno && CausaleMagazzinoEDI.TipoControparte == TipoAnagraficaOperativa.Nessuna))
                {
                    messageList.Add(new MessageItem("Il Tipo di Bollettario non è congruente con il Tipo di Controparte", -1, "TipoControparte"));
                }

                // When the causale increments a bollettario, a blank NumeroDocumento is reported.
                if(CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno && string.IsNullOrWhiteSpace(NumeroDocumento))
                {
                    messageList.Add(new MessageItem("Impostare il Numero Documento", -1, "NumeroDocumento"));
                }
            }

            // Movements linked to any of the listed customer, supplier, purchase or production
            // order types skip the bollettario and document-date checks. Every other type runs
            // them, and Nessuno is named explicitly by the second clause.
            if((TipoDocumentoCollegato != TipologiaDocumento.OrdineDaCliente 
            && TipoDocumentoCollegato != TipologiaDocumento.BozzaOrdineCliente
            && TipoDocumentoCollegato != TipologiaDocumento.BozzaOrdineCliente2
            && TipoDocumentoCollegato != TipologiaDocumento.OrdineAFornitore
            && TipoDocumentoCollegato != TipologiaDocumento.BozzaOrdineFornitore
            && TipoDocumentoCollegato != TipologiaDocumento.BozzaOrdineFornitore2
            && TipoDocumentoCollegato != TipologiaDocumento.OrdineAcquistoCliente
            && TipoDocumentoCollegato != TipologiaDocumento.BozzaOrdineAcquistoCliente
            && TipoDocumentoCollegato != TipologiaDocumento.BozzaOrdineAcquistoCliente2
            && TipoDocumentoCollegato != TipologiaDocumento.OrdineProduzione)
            || (TipoDocumentoCollegato == TipologiaDocumento.Nessuno))
            {

                // CausaleMagazzinoEDI is null-checked here because this block also runs when the
                // causale code was blank.
                if(CausaleMagazzinoEDI != null && CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno)
                {
                    if (string.IsNullOrWhiteSpace(Bollettario))
                    {
                        messageList.Add(new MessageItem("Impostare il Bollettario", -1, "Bollettario"));
                    }
                    else
                    {
                        if (NumerazioneDocumentoEDI == null)
                        {
                            messageList.Add(new MessageItem("Impostare le informazioni riguardanti la numerazione"));
                        } 
                        else
                        {
                            // Number validity is left to the numbering object, which appends its
                            // own messages to the same list.
                            NumerazioneDocumentoEDI.CheckNumeroDocumento(messageList);
                        }
                    }
                }

                // A document date later than the registration date is reported. Equal dates pass.
                if (!DBHelper.IsNullDate(this.DataDocumento) && this.DataDocumento > this.DataRegistrazione)
                {
                    messageList.Add(new MessageItem("La Data documento è successiva alla data di registrazione"));
                }
            }            

            // With no rows, one error carrying IdDocumento is added and no row rules are built.
            // For example, a new movement with id 0 reports IdMovMag = 0.
            if (GetRigheDocumento<RigaDocumento>().Count() == 0)
            {
                messageList.Add(new MessageItem("Mancano le righe del Movimento di Magazzino(IdMovMag = {0})", -1, MessageType.Error, IdDocumento.ToString()));
            }
            else
            {
                // Each rule pairs a predicate that is true for a faulty row with a message factory
                // that receives the row and its position. The rules are collected here and applied
                // to all rows in one call at the end.
                var validations = new RowValidations();

                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => string.IsNullOrWhiteSpace(a.Articolo),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice Articolo", -1, MessageType.Error, pos)
                });

                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => string.IsNullOrWhiteSpace(a.Causale1),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Prima Causale di Magazzino", -1, MessageType.Error, pos)
                });

                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => string.IsNullOrWhiteSpace(a.Deposito1),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Primo Deposito", -1, MessageType.Error, pos)
                });

                // When the first causale is a deposit-to-deposit transfer, the row must also name
                // a second causale and a second deposit.
                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => a.Causale1_MovimentoDaDepositoADeposito && string.IsNullOrWhiteSpace(a.Causale2),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Seconda Causale di Magazzino", -1, MessageType.Error, pos)
                });

                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => a.Causale1_MovimentoDaDepositoADeposito && string.IsNullOrWhiteSpace(a.Deposito2),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Secondo Deposito", -1, MessageType.Error, pos)
                });

                // A second causale, when present, may not itself be a deposit-to-deposit transfer.
                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => a.Causale2_MovimentoDaDepositoADeposito && !string.IsNullOrWhiteSpace(a.Causale2),
                    Message = (r, p) => new MessageItem("Riga: {0} - La Seconda Causale di Magazzino non può essere di Movimento da Deposito a Deposito", -1, MessageType.Error, p)
                });

                // For a transfer, the two causali must act on availability with different flags.
                // Equal FlagQtaDisponibile values are reported.
                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_FlagQtaDisponibile == a.Causale2_FlagQtaDisponibile,
                    Message = (r, p) => new MessageItem("Riga: {0} - L'azione sul Disponibile delle Causali di Magazzino non può essere uguali", -1, MessageType.Error, p)
                });

                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => string.IsNullOrWhiteSpace(a.UnitaMisura),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Codice Unità di Misura", -1, MessageType.Error, pos)
                });
                // Zero counts as invalid as well as negative quantities.
                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => a.Quantita <= 0,
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una Quantità maggiore di zero", -1, MessageType.Error, pos)
                });
                // This rule is added only when the setting is on. Because it tests below zero, a
                // unit value of exactly 0 still passes.
                if (Impostazioni.ControlliValoreUnitarioRigaMinoreZero)
                {
                    validations.Add(new RowValidation<RigaDocumento>()
                    {
                        Predicate = a => a.ValoreUnitario < 0,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un Valore Unitario maggiore di zero", -1, MessageType.Error, pos)
                    });
                }

                // On a value-only movement, any positive percentage discount or a positive
                // ImportoSconto makes the row invalid.
                validations.Add(new RowValidation<RigaDocumento>()
                {
                    Predicate = a => a.Causale1_MovimentoAValore && (a.Sconto1 > 0 || a.Sconto2 > 0 || a.Sconto3 > 0 || a.Sconto3 > 0 || a.Sconto4 > 0 || a.ImportoSconto > 0),
                    Message = (r, p) => new MessageItem("Riga: {0} - Non è possibile indicare uno sconto in un movimento a valore", -1, MessageType.Error, p)
                });
                // Runs every collected rule over all rows and appends one message per failing row
                // and rule.
                GetRigheDocumento<RigaDocumento>().CheckValidationRules(validations, messageList);
            }
            // The base class checks run last, so its messages follow this class's messages in the
            // list.
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// The base method is still called, but its return value is discarded. The result is true
        /// when the new details' QtaNonFatturata sum differs from the given value. For example, 5
        /// against details of 2 and 2 returns true.
        /// </summary>
        protected override bool QuantitaNonFatturataModificata(decimal qtaNonFatturata, List<RigaDettaglioMovimentazioneBase> dettagliNuovi)
        {
            base.QuantitaNonFatturataModificata(qtaNonFatturata, dettagliNuovi);
            return qtaNonFatturata != dettagliNuovi.Sum(a => a.QtaNonFatturata);
        }

        /// <summary>
        /// Reads QuantitaNonFatturata through the RigaDocumento type of the row.
        /// </summary>
        protected override decimal GetQuantitaNonFatturata(RigaDocumentoBase rigaDocumentoBase)
        {
            return (rigaDocumentoBase as RigaDocumento).QuantitaNonFatturata;
        }

        /// <summary>
        /// After the base fills the row parameters, the header's analytic reason, commessa and
        /// sottocommessa are written over them.
        /// </summary>
        protected override void CompilaRigaParamEntity(RigaDocumentoBase rigaDocumentoBase, RigaDocumentoCommonParamEntity rigaParamEntity)
        {
            base.CompilaRigaParamEntity(rigaDocumentoBase, rigaParamEntity);
            rigaParamEntity.CausaleAnalitica = CausaleAnaliticaCommessa;
            rigaParamEntity.Commessa = Commessa;
            rigaParamEntity.Sottocommessa = SottoCommessa;
        }

        #region metodi di IDocument

        /// <summary>
        /// Tipo di Documento Magazzino
        /// </summary>
        [DataMember(Name = "T44"), Column("TipoDocumentoMagazzino")]
        [IgnorePropertyInXML]
        public override TipologiaDocumento TipoDocumento
        {
            // Always MovimentoDiMagazzino, whatever the causale or link.
            get { return TipologiaDocumento.MovimentoDiMagazzino; }
        }

        /// <summary>
        /// The document is numbered by its bollettario code.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return Bollettario; }
        }

        /// <summary>
        /// Derived on each read from the causale's IncrementaBollettario: Vendite and Acquisti map
        /// to the matching register, anything else to Nessuno.
        /// </summary>
        public override TipoRegistro TipoRegistro
        {
            get { return GetTipoRegistroBollettario(); }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.Magazzino; }
        }

        /// <summary>
        /// A number is due only while the entity is in the Added state.
        /// </summary>
        public override bool NumerazioneDaAssegnare
        {
            get { return this.EntityState == CardEntityState.Added; }
        }

        #endregion

        /// <summary>
        /// Removes every row whose RigaCollegata equals idRiga, together with that row's movement
        /// details. ToList takes a snapshot first, because the row collection is modified inside
        /// the loop.
        /// </summary>
        public void ImplodiDistintaBase(int idRiga)
        {
            foreach (RigaDocumento rigaDocumento in GetRigheDocumento<RigaDocumento>().Cast<RigaDocumento>().Where(a => a.RigaCollegata == idRiga).ToList())
            {
                GetRigheDocumento<RigaDocumento>().Remove(rigaDocumento);
                this.CancellaDettagliMovimentazione(rigaDocumento);
            }
        }

        /// <summary>
        /// Adds the finished-product result parameters, built from the same row, to the parameters
        /// the base produces.
        /// </summary>
        public override RigaDocumentoEsplosioneDistintaBaseParamEntity GeneraParametriEsplosioneDistinta(RigaDocumentoBase rigaDocumentoBase)
        {            
            RigaDocumentoEsplosioneDistintaBaseParamEntity p = base.GeneraParametriEsplosioneDistinta(rigaDocumentoBase);                        
            p.ParametriResultProdottoFinito = base.GeneraParametriRigaMovimentoResultList(rigaDocumentoBase);            
            return p;
        }

        /// <summary>
        /// The statements after the base call read CausaleMagazzinoEDI, which they expect to
        /// reflect the applied causale. The counterpart type is always copied. The header defaults
        /// are applied only when applicaDefault is true.
        /// </summary>
        public override void SetCausaleMagazzinoTesta(CausaleMagazzinoResult causaleMagazzinoResult, bool applicaDefault)
        {
            base.SetCausaleMagazzinoTesta(causaleMagazzinoResult, applicaDefault);
            this.TipologiaControparte = causaleMagazzinoResult.CausaleMagazzino.TipoControparte;
            this.TipologiaAnagrafica = this.GetTipoAnagraficaBollettario();
            if (applicaDefault)
            {
                // The document date is defaulted to the registration date only when the causale
                // names a counterpart type and its IncrementaBollettario is not NoData.
                if (CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna && CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.NoData)
                {
                    this.DataDocumento = this.DataRegistrazione;
                }
                this.Deposito = CausaleMagazzinoEDI.Deposito1;
                this.CausaleMagazzino2 = CausaleMagazzinoEDI.Causale2;
                this.Deposito2 = CausaleMagazzinoEDI.Deposito2;
                this.Bollettario = CausaleMagazzinoEDI.Bollettario;
                this.Impostazioni.NumeroSconti = causaleMagazzinoResult.NumeroSconti;
                // Numbering is copied only when the result carries one. Only NumeroDocumento is
                // set from NumeroCompleto; Protocollo is left as it was.
                if(causaleMagazzinoResult.NumerazioneDocumento != null)
                {
                    this.NumerazioneDocumentoEDI = causaleMagazzinoResult.NumerazioneDocumento;
                    this.NumeroDocumento = causaleMagazzinoResult.NumerazioneDocumento.NumeroCompleto;
                }
            }
        }

        /// <summary>
        /// Stores the second causale. With defaults, its Deposito1 becomes the header's Deposito2,
        /// overwriting whatever the first causale put there.
        /// </summary>
        public virtual void SetCausaleMagazzino2Testa(CausaliMagazzino causaleMagazzino, bool applicaDefault)
        {
            this.CausaleMagazzino2EDI = causaleMagazzino;
            if (applicaDefault)
            {
                this.Deposito2 = causaleMagazzino.Deposito1;
            }
        }

        /// <summary>
        /// Categoria is taken only from a valid counterpart when defaults are applied.
        /// UnitaBusiness is copied on a purchases register whether or not the counterpart is valid.
        /// </summary>
        public void SetControparte(ControparteMagazzinoResult controparte, bool applicaDefault)
        {
            if (controparte.IsValid)
            {
                if (applicaDefault)
                {
                    this.Categoria = controparte.Categoria;
                }
            }

            if(TipoRegistro == TipoRegistro.Acquisti)
            {
                this.UnitaBusiness = controparte.UnitaBusiness;
            }            
        }

        /// <summary>
        /// After the base fill, bill-of-materials rows get their causali and depots from the
        /// result. Then the description, price, price lists, movement details, quantities and
        /// commessa data are copied, and the row totals are recalculated last. Both arguments are
        /// cast with as to the movement-specific types.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
            RigaDocumento rigaDocumento = rigaBase as RigaDocumento;
            RigaMovimentoResult rigaMovimentoResult = rigaDocumentoBaseResult as RigaMovimentoResult;

            // For outgoing semi-finished rows, TipoMovimentazioneSemilavorati picks which load or
            // unload causale and depot the row uses. Each branch first clears the row's existing
            // movement details.
            if(rigaMovimentoResult.TipoRigaLegameDistintaBase == TipoRigaLegameDistintaBase.SemilavoratiUscenti)
            {
                switch (rigaMovimentoResult.TipoMovimentazioneSemilavorati)
                {
                    case TipoMovimentazioneSemilavorati.Carico:
                        CancellaDettagliMovimentazione(rigaDocumento);
                        this.SetCausale1Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoCaricoSemilavorato);
                        // The depot is replaced only when the result gives a non-blank code.
                        // Otherwise the row keeps its current Deposito1.
                        if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoCaricoSemilavorato.CodiceDeposito))
                        {
                            rigaDocumento.Deposito1 = rigaMovimentoResult.DepositoCaricoSemilavorato.CodiceDeposito;
                            this.SetDeposito1(rigaDocumento, rigaMovimentoResult.DepositoCaricoSemilavorato);
                        }
                        break;
                    // For load-and-unload, the header is flagged as a deposit-to-deposit movement.
                    // Whichever of the two causali is a transfer becomes Causale1 with its own
                    // depot as Deposito1, and the other supplies Causale2 and Deposito2.
                    case TipoMovimentazioneSemilavorati.CaricoScarico:
                    {
                        this.MovimentoDaDepositoADepositoDB = true;
                        CancellaDettagliMovimentazione(rigaDocumento);
                        if(rigaMovimentoResult.CausaliMagazzinoCaricoSemilavorato.MovimentoDaDepositoADeposito)
                        {
                            this.SetCausale1Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoCaricoSemilavorato);
                            if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoCaricoSemilavorato.CodiceDeposito))
                            {
                                rigaDocumento.Deposito1 = rigaMovimentoResult.DepositoCaricoSemilavorato.CodiceDeposito;
                                this.SetDeposito1(rigaDocumento, rigaMovimentoResult.DepositoCaricoSemilavorato);
                            }

                            if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.CausaliMagazzinoScaricoSemilavorato.Causale))
                            {
                                this.SetCausale2Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoScaricoSemilavorato);
                            }
                            if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoScaricoSemilavorato.CodiceDeposito))
                            {
                                rigaDocumento.Deposito2 = rigaMovimentoResult.DepositoScaricoSemilavorato.CodiceDeposito;
                                this.SetDeposito2(rigaDocumento, rigaMovimentoResult.DepositoScaricoSemilavorato);
                            }
                        }

                        // If both causali are transfers, this block runs after the previous one
                        // and its assignments replace those values.
                        if (rigaMovimentoResult.CausaliMagazzinoScaricoSemilavorato.MovimentoDaDepositoADeposito)
                        {
                            this.SetCausale1Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoScaricoSemilavorato);
                            if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoScaricoSemilavorato.CodiceDeposito))
                            {
                                rigaDocumento.Deposito1 = rigaMovimentoResult.DepositoScaricoSemilavorato.CodiceDeposito;
                                this.SetDeposito1(rigaDocumento, rigaMovimentoResult.DepositoScaricoSemilavorato);
                            }

                            if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.CausaliMagazzinoCaricoSemilavorato.Causale))
                            {
                                this.SetCausale2Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoCaricoSemilavorato);
                            }
                            if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoCaricoSemilavorato.CodiceDeposito))
                            {
                                rigaDocumento.Deposito2 = rigaMovimentoResult.DepositoCaricoSemilavorato.CodiceDeposito;
                                this.SetDeposito2(rigaDocumento, rigaMovimentoResult.DepositoCaricoSemilavorato);
                            }
                        }
                        break;
                    }
                    case TipoMovimentazioneSemilavorati.Scarico:
                        CancellaDettagliMovimentazione(rigaDocumento);
                        this.SetCausale1Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoScaricoSemilavorato);
                        if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoScaricoSemilavorato.CodiceDeposito))
                        {
                            rigaDocumento.Deposito1 = rigaMovimentoResult.DepositoScaricoSemilavorato.CodiceDeposito;
                            this.SetDeposito1(rigaDocumento, rigaMovimentoResult.DepositoScaricoSemilavorato);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            if (rigaMovimentoResult.TipoRigaLegameDistintaBase == TipoRigaLegameDistintaBase.MateriePrimeEntranti && rigaMovimentoResult.TipoMovimentazioneMateriePrime == TipoMovimentazioneMateriePrime.Scarico)
            {
                CancellaDettagliMovimentazione(rigaDocumento);
                this.SetCausale1Magazzino(rigaDocumento, rigaMovimentoResult.CausaliMagazzinoScaricoMateriaPrima);
                if (!string.IsNullOrWhiteSpace(rigaMovimentoResult.DepositoScaricoMateriaPrima.CodiceDeposito))
                {
                    rigaDocumento.Deposito1 = rigaMovimentoResult.DepositoScaricoMateriaPrima.CodiceDeposito;
                    this.SetDeposito1(rigaDocumento, rigaMovimentoResult.DepositoScaricoMateriaPrima);
                }
            }

            rigaDocumento.Descrizione = rigaDocumentoBaseResult.Descrizione;
            // A zero unit value in the result leaves the row's current unit value in place.
            if (rigaDocumentoBaseResult.ValoreUnitario != 0)
                rigaBase.ValoreUnitario = rigaDocumentoBaseResult.ValoreUnitario;
                        
            // Price-list and supplier fields are refreshed from PrezziProdotto only when the row
            // already has a non-zero IdListino.
            if(rigaDocumento.IdListino != 0)
            {
                rigaDocumento.IdListino = rigaDocumentoBaseResult.PrezziProdotto.IdListino;
                rigaDocumento.DescrizioneListino = rigaDocumentoBaseResult.PrezziProdotto.DescrizioneListino;
                rigaDocumento.TipoListino = rigaDocumentoBaseResult.PrezziProdotto.TipoListino;
                rigaDocumento.TipoPrezzoListino = rigaDocumentoBaseResult.PrezziProdotto.TipoPrezzoListino;

                rigaDocumento.IdListinoAcquisto = rigaDocumentoBaseResult.PrezziProdotto.IdListinoAcquisto;
                rigaDocumento.DescrizioneListinoAcquisto = rigaDocumentoBaseResult.PrezziProdotto.DescrizioneListinoAcquisto;
                rigaDocumento.TipoListinoAcquisto = rigaDocumentoBaseResult.PrezziProdotto.TipoListinoAcquisto;

                rigaDocumento.IdAnagraficaFornitore = rigaDocumentoBaseResult.PrezziProdotto.IdFornitoreAcquisto;                
                rigaDocumento.RagioneSociale = rigaDocumentoBaseResult.PrezziProdotto.RagioneSocialeFornitoreAcquisto;
            }            

            // Details are copied only for rows that manage details, locations or variants. Each
            // detail takes the row's IdDocumento and IdRiga before it is added to the document's
            // collection.
            if (rigaDocumento.GestitoDettagliOrUbicazioni || rigaDocumento.GestitoVarianti)
            {
                if (rigaMovimentoResult.DettagliMovimentazione != null)
                {
                    foreach (RigaDettaglioMovimentazioneBase riga in rigaDocumentoBaseResult.DettagliMovimentazione)
                    {
                        riga.IdDocumento = rigaDocumento.IdDocumento;
                        riga.IdRiga = rigaDocumento.IdRiga;
                        this.DettagliMovimentazione.Add(riga);
                    }
                }
            }
            rigaDocumento.QuantitaTotale = rigaMovimentoResult.QuantitaTotale;
            rigaDocumento.QuantitaPagata = rigaMovimentoResult.QuantitaPagata;

            rigaDocumento.IdPromozione = rigaMovimentoResult.IdPromozione;
            
            rigaDocumento.LineaProdotto = rigaMovimentoResult.LineaProdotto;
            rigaDocumento.CategoriaMerceologica = rigaMovimentoResult.CategoriaMerceologica;
            rigaDocumento.AbilitaGestioneQuantitaNonFatturata = rigaMovimentoResult.AbilitaGestioneQuantitaNonFatturata;

            //PER LA COMMESSA       
            rigaDocumento.Commessa = rigaDocumentoBaseResult.Commessa;
            rigaDocumento.SottoCommessa = rigaDocumentoBaseResult.SottoCommessa;
            // A null or empty analytic account in the result falls back to the result's
            // ContoAnaliticoDefault.
            if (!string.IsNullOrEmpty(rigaDocumentoBaseResult.ContoAnaliticoCOM))
            {
                rigaDocumento.ContoAnaliticoCOM = rigaDocumentoBaseResult.ContoAnaliticoCOM;
            }
            else
            {
                rigaDocumento.ContoAnaliticoCOM = rigaMovimentoResult.ContoAnaliticoDefault;
            }
            rigaDocumento.CausaleAnalitica = rigaDocumentoBaseResult.CausaleAnalitica;
            rigaDocumento.GeneraMovimentoCom = rigaDocumentoBaseResult.GeneraMovimentoCom;
            // The header flag becomes true if this row generates a commessa movement. It also
            // becomes true if any row in RigheDocumento both generates one and has a non-empty
            // Commessa.
            GeneraMovimentoCommessa = rigaDocumento.GeneraMovimentoCom || this.RigheDocumento.Where(a => a.GeneraMovimentoCom && !string.IsNullOrEmpty(a.Commessa)).Count() > 0;
            // The header values fill only blank row values, so a row's own analytic reason or
            // commessa is kept.
            if (string.IsNullOrWhiteSpace(rigaDocumento.CausaleAnalitica))
            {
                rigaDocumento.CausaleAnalitica = this.CausaleAnaliticaCommessa;
            }
            if (string.IsNullOrWhiteSpace(rigaDocumento.Commessa))
            {
                rigaDocumento.Commessa = this.Commessa;
                rigaDocumento.SottoCommessa = this.SottoCommessa;
            }         
            // Row totals are calculated last, after the quantities and unit value are set. This
            // call reads CambioDocumentoEDI.
            this.CalcolaTotaliRiga(rigaDocumento);
        }

        /// <summary>
        /// Fills the row, then inserts any promotion rows after it. The caller's counter is
        /// advanced past them through ref.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            this.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
            numeroRigaCorrente = InserisciRigheAggiuntive(rigaBase, rigaDocumentoBaseResult, numeroRigaCorrente);            
        }

        protected virtual int InserisciRigheAggiuntive(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, int numeroRigaCorrente)
        {
            RigaDocumento rigaDocumento = rigaBase as RigaDocumento;
            RigaMovimentoResult rigaMovimentoResult = rigaDocumentoBaseResult as RigaMovimentoResult;
            // Rows tied to a bill-of-materials row receive no promotion rows.
            if (!IsRigaCollegataDistintaBase(rigaDocumento))
            {
                if (rigaMovimentoResult.RighePromozioni.Count() > 0)
                {
                    // Promotions start one position after the current row, and the returned number
                    // is one past the last row inserted. For example, current 4 with two
                    // promotions inserts at 5 and 6 and returns 7.
                    numeroRigaCorrente = SetRighePromozioni(rigaMovimentoResult.RighePromozioni, numeroRigaCorrente + 1);
                }
            }
            return numeroRigaCorrente;
        }

        /// <summary>
        /// Each promotion gets a new row, inserted at the running position and filled through the
        /// two-argument SetRigaDocumento. Promotion rows therefore never add promotions of their
        /// own.
        /// </summary>
        public int SetRighePromozioni(List<RigaMovimentoResult> promozioni, int numeroRiga)
        {
            RigaDocumento documentoRigaCorrente = null;
            // inserisce le promozioni
            foreach (RigaMovimentoResult rigaAdd in promozioni)
            {
                documentoRigaCorrente = (RigaDocumento)GetRigheDocumento<RigaDocumento>().CreateRow();                                
                GetRigheDocumento<RigaDocumento>().Add(documentoRigaCorrente, numeroRiga);                
                this.SetRigaDocumento(documentoRigaCorrente, rigaAdd);
                numeroRiga++;
            }
            return numeroRiga;
        }

        /// <summary>
        /// An invalid price result leaves the row unchanged. A valid one lets the base set the
        /// prices, then copies the price type, the purchase price list and the supplier onto the
        /// row.
        /// </summary>
        public override void SetPrezziArticolo(RigaDocumentoBase riga, PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento)
        {
            if (prezziScontiProdottoRigaDocumento.IsValid)
            {
                base.SetPrezziArticolo(riga, prezziScontiProdottoRigaDocumento);
                (riga as RigaDocumento).TipoPrezzoListino = prezziScontiProdottoRigaDocumento.TipoPrezzoListino;

                (riga as RigaDocumento).IdListinoAcquisto = prezziScontiProdottoRigaDocumento.IdListinoAcquisto;
                (riga as RigaDocumento).DescrizioneListinoAcquisto = prezziScontiProdottoRigaDocumento.DescrizioneListinoAcquisto;
                (riga as RigaDocumento).TipoListinoAcquisto = prezziScontiProdottoRigaDocumento.TipoListinoAcquisto;

                (riga as RigaDocumento).IdAnagraficaFornitore = prezziScontiProdottoRigaDocumento.IdFornitoreAcquisto;
                (riga as RigaDocumento).RagioneSociale = prezziScontiProdottoRigaDocumento.RagioneSocialeFornitoreAcquisto;
            }
        }

        /// <summary>
        /// For a row without details, the new detail inherits the row's QuantitaNonFatturata. Rows
        /// with details keep whatever the base produced.
        /// </summary>
        protected override RigaDettaglioMovimentazioneBase GetNuovaRigaDettaglioMovimentazione(RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase result = base.GetNuovaRigaDettaglioMovimentazione(riga, numeroDettaglioMovimentazione);
            if (!riga.GestitoDettagli) // Riporta il valore della qta non fatturata sulla riga qualora sia una riga senza dettagli
            {
                result.QtaNonFatturata = (riga as RigaDocumento).QuantitaNonFatturata;
            }
            return result;
        }
           

        public void SetCambioDocumento(Cambio cambio)
        {
            this.CambioDocumentoEDI = cambio;
        }

        /// <summary>
        /// A valid numbering sets the number from NumeroCompleto and the protocol from
        /// UltimoNumero. An invalid one only clears NumerazioneDocumentoEDI and leaves the current
        /// number and protocol as they were.
        /// </summary>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazioneDocumento, bool assegnaNumeroDocumento, bool assegnaProtocollo)
        {
            if (numerazioneDocumento.IsValid)
            {
                this.NumerazioneDocumentoEDI = numerazioneDocumento;
                this.NumeroDocumento = numerazioneDocumento.NumeroCompleto;
                this.Protocollo = numerazioneDocumento.UltimoNumero;
            }
            else
            {
                NumerazioneDocumentoEDI = null;
            }
        }

        /// <summary>
        /// Sums the rows' current ImportoRiga and rounds the sum with the base currency's warehouse
        /// rounding. Rows must already be calculated, which RicalcolaRighe does first.
        /// </summary>
        public void CalcolaTotali()
        {
            this.Totale = CambioDocumentoEDI.ValutaBase.ArrotondaValoreMagazzino(GetRigheDocumento<RigaDocumento>().Sum(a => a.ImportoRiga));
        }

        /// <summary>
        /// ImportoRiga is the rounded value of QuantitaNetta times ValoreUnitario minus the
        /// discount. For example, 10 × 10 − 14.5 gives 85.5 before rounding.
        /// </summary>
        public void CalcolaTotaliRiga(RigaDocumento riga)
        {
            riga.ImportoSconto = CalcolaImportoSconto(riga);
            riga.ImportoRiga = CambioDocumentoEDI.ValutaBase.ArrotondaValoreMagazzino((riga.QuantitaNetta * riga.ValoreUnitario) - riga.ImportoSconto);
        }

        /// <summary>
        /// Returns the row's total discount, rounded in the document currency. A negative row value
        /// is handled by computing on its absolute value and negating the result, so the discount
        /// carries the row's sign.
        /// </summary>
        public decimal CalcolaImportoSconto(RigaDocumento riga)
        {
            decimal result = 0;            
            decimal totaleRiga = (decimal)(riga.QuantitaNetta * riga.ValoreUnitario);
            decimal sconto1 = 0;
            decimal sconto2 = 0;
            decimal sconto3 = 0;
            decimal sconto4 = 0;
            // Multiplier for the fixed ScontoAValore amount: 1 applies it once per row, and with
            // ScontoAValoreUnitario it becomes QuantitaNetta. For example, 2 × 10 gives 20 off.
            decimal scontoAValore = 1;

            if (Impostazioni.ScontoAValoreUnitario)
            {
                scontoAValore = riga.QuantitaNetta;
            }

            // Cascade from price list: each percentage applies to what the previous percentages
            // left, and the fixed amount is added separately. For example, a total of 100 with 10%
            // and 5% gives 10 + 4.5 = 14.5, plus the fixed amount.
            if (Impostazioni.TipoScontoListino == TipoScontoListino.CascadeDaListino)
            {
                if (totaleRiga >= 0)
                {                    
                    sconto1 = totaleRiga * riga.Sconto1 / 100;
                    sconto2 = (totaleRiga - sconto1) * riga.Sconto2 / 100;
                    sconto3 = (totaleRiga - sconto1 - sconto2) * riga.Sconto3 / 100;
                    sconto4 = (totaleRiga - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                    result = (scontoAValore * riga.ScontoAValore) + sconto1 + sconto2 + sconto3 + sconto4;
                }
                else
                {
                    decimal totaleRigaAValorePositivo = -totaleRiga;
                    sconto1 = totaleRigaAValorePositivo * riga.Sconto1 / 100;
                    sconto2 = (totaleRigaAValorePositivo - sconto1) * riga.Sconto2 / 100;
                    sconto3 = (totaleRigaAValorePositivo - sconto1 - sconto2) * riga.Sconto3 / 100;
                    sconto4 = (totaleRigaAValorePositivo - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                    result = (scontoAValore * riga.ScontoAValore) + sconto1 + sconto2 + sconto3 + sconto4;
                    result = -result;
                }
            }
            else // CascadeDaTotale
            {
                if (totaleRiga >= 0)
                {
                    sconto1 = (totaleRiga - (scontoAValore * riga.ScontoAValore)) * riga.Sconto1 / 100;
                    sconto2 = (totaleRiga - (scontoAValore * riga.ScontoAValore) - sconto1) * riga.Sconto2 / 100;
                    sconto3 = (totaleRiga - (scontoAValore * riga.ScontoAValore) - sconto1 - sconto2) * riga.Sconto3 / 100;
                    sconto4 = (totaleRiga - (scontoAValore * riga.ScontoAValore) - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                    result = (scontoAValore * riga.ScontoAValore) + sconto1 + sconto2 + sconto3 + sconto4;
                }
                else
                {
                    decimal totaleRigaAValorePositivo = -totaleRiga;
                    sconto1 = ((totaleRigaAValorePositivo) - (scontoAValore * riga.ScontoAValore)) * riga.Sconto1 / 100;
                    sconto2 = (totaleRigaAValorePositivo - (scontoAValore * riga.ScontoAValore) - sconto1) * riga.Sconto2 / 100;
                    sconto3 = (totaleRigaAValorePositivo - (scontoAValore * riga.ScontoAValore) - sconto1 - sconto2) * riga.Sconto3 / 100;
                    sconto4 = (totaleRigaAValorePositivo - (scontoAValore * riga.ScontoAValore) - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                    result = (scontoAValore * riga.ScontoAValore) + sconto1 + sconto2 + sconto3 + sconto4;
                    result = -result;
                }
            }

            // The discount is rounded with the document currency's Arrotonda, while ImportoRiga
            // and Totale use the base currency's ArrotondaValoreMagazzino.
            return CambioDocumentoEDI.ValutaDocumento.Arrotonda(result);
        }

        /// <summary>
        /// Recalculates every row first and only then the header total, since CalcolaTotali sums
        /// the freshly set ImportoRiga values.
        /// </summary>
        public void RicalcolaRighe()
        {
            foreach (RigaDocumento riga in this.GetRigheDocumento<RigaDocumento>())
            {
                this.CalcolaTotaliRiga(riga);
            }

            this.CalcolaTotali();
        }

        /// <summary>
        /// Stores the given linked analytic movement. The parameters and row deletion below read it
        /// from this field.
        /// </summary>
        public void SetMovimentoAnaliticoCom(MovimentoAnaliticoCom movimentoAnaliticoCom)
        {
            this.mMovimentoAnaliticoCom = movimentoAnaliticoCom;
        }       

        public MovimentoAnaliticoCom GetMovimentoAnaliticoCom()
        {
            return this.mMovimentoAnaliticoCom;
        }

        /// <summary>
        /// DataCompetenza mirrors DataRegistrazione. When the register is Nessuno, a
        /// BollaTrasferimento link sends Vendite instead. OnlyBrowsing is true when EntityState is
        /// None. DefaultRighe holds one entry per row that generates a commessa movement.
        /// </summary>
        public virtual ParametriMovimentiAnaliticiComEntity GeneraParametriMovimentoAnaliticoCom()
        {
            
            return new ParametriMovimentiAnaliticiComEntity()
            {
                IdDocumento = IdDocumento,
                TipoDocumento = TipoDocumento,
                DataRegistrazione = DataRegistrazione,
                DataCompetenza = DataRegistrazione,
                CodCausaleCommessa = CausaleAnaliticaCommessa,
                Commessa = Commessa,
                Sottocommessa = SottoCommessa,
                MovimentoAnaliticoCom = mMovimentoAnaliticoCom,                
                TipoDocumentoCollegato = this.TipoDocumentoCollegato,
                TipoRegistro = TipoRegistro == TipoRegistro.Nessuno ? (this.TipoDocumentoCollegato == TipologiaDocumento.BollaTrasferimento ? TipoRegistro.Vendite : TipoRegistro.Nessuno) : TipoRegistro,
                IdAnagrafica = this.IdAnagrafica,
                TipoAnagrafica = this.TipologiaControparte,
                CategoriaCliFor = this.Categoria,
                OnlyBrowsing = this.EntityState == CardEntityState.None,
                DefaultRighe = this.CreateDefaultRighePerCom(this.GetRigheDocumento<RigaDocumento>())
            };
        }

        /// <summary>
        /// Removes the linked analytic rows whose LinkIdRiga equals the row's IdRiga, iterating
        /// over a ToList snapshot. The warning is added whenever a list is passed, even if no rows
        /// matched. This method reads mMovimentoAnaliticoCom, so that must already be set.
        /// </summary>
        public void DeleteRigheMovimentoAnaliticoCom(RigaDocumento rigaMovimento, MessageList messageList)
        {
            foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in mMovimentoAnaliticoCom.Righe.Where(r => r.LinkIdRiga == rigaMovimento.IdRiga).ToList())
            {
                mMovimentoAnaliticoCom.Righe.Remove(riga);
            }
            if (messageList != null)
            {
                messageList.Add(new MessageItem("Le righe del movimento analitico per Commessa collegate sono state eliminate", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// GeneraMovimentoCommessa is recomputed as whether any row has GeneraMovimentoCom set. A
        /// blank causale code forces the distribution type to Nessuno, whatever TipoRipartizione
        /// says.
        /// </summary>
        public void SetDefaultCausaleAnalitica(Analitica.CausaleMovimentoAnalitico causaleAnalitica)
        {
            this.GeneraMovimentoCentroDiCosto = causaleAnalitica.GeneraMovimentoCentroDiCosto;
            this.GeneraMovimentoCommessa = this.RigheDocumento.Where(a => a.GeneraMovimentoCom).Count() > 0;
            if (string.IsNullOrWhiteSpace(causaleAnalitica.CodCausale))
            {
                this.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
            }
            else
            {
                this.TipoRipartoCausaleAnalitica = causaleAnalitica.TipoRipartizione;
            }
        }
        

        /// <summary>
        /// Splits the parent quantity into paid and free parts by whole promotion blocks. For
        /// example, Quantita 10, QuantitaTotale 3 and QuantitaPagata 2 give u = 1 and t = 9, so the
        /// parent gets 6 + 1 = 7 and the free row gets 3. A free quantity of 0 removes the free
        /// row.
        /// </summary>
        public void ImpostaValoriRighePromozione(RigaDocumento rigaPadre, RigaDocumento rigaOmaggio)
        {
            decimal q = 0;
            decimal o = 0;
            decimal r = rigaPadre.Quantita;
            decimal u = r % rigaPadre.QuantitaTotale;
            decimal t = r - u;
            q = t * rigaPadre.QuantitaPagata / rigaPadre.QuantitaTotale;
            o = t - q;
            rigaPadre.Quantita = q + u;
            // Base quantities are recomputed with each row's conversion factor, so they stay
            // consistent with the new quantities.
            rigaPadre.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaPadre.Quantita * rigaPadre.FattoreConversione);            
            rigaOmaggio.Quantita = o;
            rigaOmaggio.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaOmaggio.Quantita * rigaOmaggio.FattoreConversione);

            if (rigaOmaggio.Quantita == 0)
            {
                GetRigheDocumento<RigaDocumento>().Remove(rigaOmaggio);
            }                 
        }

        /// <summary>
        /// Row identity, state and all discount fields stay out of the copy. With
        /// PromozioniScontoMerce, the free row becomes a copy of the parent with type Omaggio and a
        /// 100% first discount. Otherwise only the link and the quantity split are applied.
        /// </summary>
        public void InserisciRigaOmaggio(RigaDocumento riga, RigaDocumento rigaOmaggio)
        {
            List<string> exceptions = new List<string>();
            exceptions.Add("NumeroRiga");
            exceptions.Add("IdRiga");
            exceptions.Add("State");
            exceptions.Add("Sconto1");
            exceptions.Add("Sconto2");
            exceptions.Add("Sconto3");
            exceptions.Add("Sconto4");
            exceptions.Add("ScontoAValore");
            exceptions.Add("ImportoSconto");
            if (Impostazioni.PromozioniScontoMerce)
            {
                EntityMapper.Copy(riga, rigaOmaggio, exceptions);
                rigaOmaggio.TipoRiga = TipoRigaDocumento.Omaggio;
                rigaOmaggio.Sconto1 = 100;
            }
            rigaOmaggio.RigaCollegata = riga.IdRiga;
            ImpostaValoriRighePromozione(riga, rigaOmaggio);
        }

        /// <summary>
        /// True when some row is a bill of materials and its IdRiga equals the given row's
        /// RigaCollegata.
        /// </summary>
        public bool IsRigaCollegataDistintaBase(RigaDocumentoBase riga)
        {
            return GetRigheDocumento<RigaDocumento>()
                                .ToList().Where(a => a.IsDistintaBase && a.IdRiga == riga.RigaCollegata)
                                .Count() > 0;
        }

        /// <summary>
        /// Applies only to RigaDocumento rows that enable not-invoiced quantity handling. For a
        /// deposit-to-deposit row, only details with a Negativo availability flag are summed into
        /// the not-invoiced and net quantities; the others are ignored.
        /// </summary>
        public override void AggiornaQuantitaNonFatturata(RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> dettagliNuovi)
        {
            RigaDocumento rigaBase = riga as RigaDocumento;
            if (rigaBase != null && rigaBase.AbilitaGestioneQuantitaNonFatturata)
            {
                if(rigaBase.Causale1_MovimentoDaDepositoADeposito)
                {
                    rigaBase.QuantitaNonFatturata = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaNonFatturata);
                    rigaBase.QuantitaNonFatturataBase = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaNonFatturataBase);
                    rigaBase.QuantitaNetta = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaNetta);
                }
                else
                {
                    rigaBase.QuantitaNonFatturata = dettagliNuovi.Sum(a => a.QtaNonFatturata);
                    rigaBase.QuantitaNonFatturataBase = dettagliNuovi.Sum(a => a.QtaNonFatturataBase);
                    rigaBase.QuantitaNetta = dettagliNuovi.Sum(a => a.QtaNetta);
                }
            }
        }

        #endregion

        #region Methods Private

        /// <summary>
        /// Builds one default entry per row with GeneraMovimentoCom, with IdMovCommessa set to −1.
        /// A non-zero ValoreUnitarioAnalitico replaces the row value. For example, Quantita 4 at
        /// 2.5 gives Importo 10; otherwise ImportoRiga is used.
        /// </summary>
        private List<ParametriDefaultRigaPerCom> CreateDefaultRighePerCom(IEnumerable<RigaDocumento> righeDocumento)
        {
            List<ParametriDefaultRigaPerCom> defaults = new List<ParametriDefaultRigaPerCom>();
            foreach (RigaDocumento riga in righeDocumento.Where(a => a.GeneraMovimentoCom))
            {
                ParametriDefaultRigaPerCom p = new ParametriDefaultRigaPerCom()
                {
                    IdMovCommessa = -1,
                    IdRiga = riga.IdRiga,
                    NrRiga = riga.NumeroRiga,
                    Importo = riga.ValoreUnitarioAnalitico != 0 ? riga.Quantita * riga.ValoreUnitarioAnalitico : riga.ImportoRiga,
                    LineaProdotto = riga.LineaProdotto,
                    UnitaBusiness = TipoRegistro == TipoRegistro.Acquisti ? this.UnitaBusiness : riga.UnitaBusiness,
                    Codarticolo = riga.Articolo,
                    TipoArticolo = TipoArticolo.Nessuno,
                    UnitaMisura = riga.UnitaMisura,
                    ValoreUnitario = riga.ValoreUnitarioAnalitico != 0 ? riga.ValoreUnitarioAnalitico : riga.ValoreUnitario,
                    Quantita = riga.Quantita,
                    CategoriaMerceologica = riga.CategoriaMerceologica,
                    Commessa = riga.Commessa,
                    Sottocommessa = riga.SottoCommessa,
                    CodCausaleMagazzino = riga.Causale1,
                    DataCompetenza = this.DataRegistrazione,
                    CodContoAnalitico = riga.ContoAnaliticoCOM,
                    CodCausaleAnalitica = riga.CausaleAnalitica
                };
                defaults.Add(p);
            }

            return defaults;
        }

        /// <summary>
        /// Backs the TipoRegistro property. Any IncrementaBollettario value other than Vendite or
        /// Acquisti maps to Nessuno.
        /// </summary>
        private TipoRegistro GetTipoRegistroBollettario()
        {
            switch (CausaleMagazzinoEDI.IncrementaBollettario)
            {
                case TipoIncrementoBollettario.Vendite:
                    return TipoRegistro.Vendite;
                case TipoIncrementoBollettario.Acquisti:
                    return TipoRegistro.Acquisti;
                case TipoIncrementoBollettario.Nessuno:
                default:
                    return TipoRegistro.Nessuno;
            }
        }

        /// <summary>
        /// An unlinked movement always gives Nessuno. A linked one takes the cycle from the
        /// causale's bollettario type.
        /// </summary>
        private TipoFamigliaDocumento GetTipoFamigliaDocumentoCollegatoBollettario()
        {
            if (!MovimentoScollegato)
            {
                switch (CausaleMagazzinoEDI.IncrementaBollettario)
                {
                    case TipoIncrementoBollettario.Vendite:
                        return TipoFamigliaDocumento.CicloAttivo;
                    case TipoIncrementoBollettario.Acquisti:
                        return TipoFamigliaDocumento.CicloPassivo;
                    case TipoIncrementoBollettario.Nessuno:                        
                    default:
                        return TipoFamigliaDocumento.Nessuno;
                }
            }
            else
            {
                return TipoFamigliaDocumento.Nessuno;
            }
        }

        /// <summary>
        /// Cliente and Fornitore map one to one. Every other counterpart type gives Nessuno.
        /// </summary>
        private TipoAnagrafica GetTipoAnagraficaBollettario()
        {
            switch (this.TipologiaControparte)
            {
                case TipoAnagraficaOperativa.Cliente:
                    return TipoAnagrafica.Cliente;
                case TipoAnagraficaOperativa.Fornitore:
                    return TipoAnagrafica.Fornitore;
                case TipoAnagraficaOperativa.Nessuna:
                default:
                    return TipoAnagrafica.Nessuno;
            }
        }
        #endregion

        /// <summary>
        /// The typed row collection. GetRigheDocumento returns this same instance, so rows added or
        /// removed through either path are seen by both.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumento> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }

    }
}
