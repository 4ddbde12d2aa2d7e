/*
 * Holds the settings for a bulk edit of document rows, plus a plain row type with a description.
 * ModificaMassivaRigheDocumentoEntity keeps the rows to edit and one value for each editable item:
 * Causale1, Deposito1, Sconto1 to Sconto4 and ScontoAValore with their Azzera flags, Iva, the
 * accounts, Commessa and cost-centre codes, the analytic codes and ForzaChiusuraManuale. Each of
 * these values notifies listeners when it changes. Context values such as TipologiaDocumento,
 * NumeroSconti and DataRegistrazione are auto-properties that raise no events. Validation requires
 * at least one selected row. RigaLista is a minimal updatable entity with one notifying
 * Descrizione.
 */
using System.Linq;
using System.Runtime.Serialization;
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Every notifying property follows one pattern: compare, raise changing, store, raise changed.
    /// The setter does nothing when the value is unchanged, so bindings see no event for a repeated
    /// assignment.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModificaMassivaRigheDocumentoEntity : Pellarex.EstroAF.AbstractModalEntity
    {
        #region Col Privati

        /// <summary>
        /// Backing fields for the notifying properties below. The constructor sets nothing, so they
        /// start at their type defaults (null, 0, false).
        /// </summary>
        private ObservableList<RigaDocumentoModifica> mRigheDocumento;
        private string mCausale1;
        private string mDeposito1;
        private decimal mSconto1;
        private bool mAzzeraSconto1;
        private decimal mSconto2;
        private bool mAzzeraSconto2;
        private decimal mSconto3;
        private bool mAzzeraSconto3;
        private decimal mSconto4;
        private bool mAzzeraSconto4;
        private decimal mScontoAValore;
        private bool mAzzeraScontoAValore;
        private string mIva;
        private string mContoContabile;
        private string mCommessa;
        private string mSottocommessa;
        private string mCentroDiCosto;
        private string mSottocentroDiCosto;
        private bool mForzaChiusuraManuale;
        private string mCausaleAnalitica;
        private string mContoAnaliticoCOM;
        private string mContoAnaliticoCDC;

        #endregion

        #region Properties

        /// <summary>
        /// Serialized under the contract name TC10 instead of the property name, so any peer
        /// reading or writing this contract must use that name. Renaming the property does not
        /// change the wire name.
        /// </summary>
        [DataMember(Name = "TC10")]
        public Pellarex.Enum.TipoAnagraficaOperativa TipologiaControparte { get; set; }

        [DataMember]
        public Pellarex.Enum.TipologiaDocumento TipologiaDocumento { get; set; }

        /// <summary>
        /// This and the following auto-properties carry context but raise no change events, so a
        /// view bound to them does not refresh when they are set after binding.
        /// </summary>
        [DataMember]
        public bool ModificaCausale { get; set; }

        [DataMember]
        public int NumeroSconti { get; set; }

        /// <summary>
        /// An unset DateTime stays at DateTime.MinValue; nothing here checks it.
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }

        /// <summary>
        /// GeneraMovimentoCommessa, GeneraMovimentoCentroDiCosto and DettagliCdc are independent
        /// flags. No check here requires Commessa or CentroDiCosto to be set when they are true.
        /// </summary>
        [DataMember]
        public bool GeneraMovimentoCommessa { get; set; }

        [DataMember]
        public bool GeneraMovimentoCentroDiCosto { get; set; }

        [DataMember]
        public bool DettagliCdc { get; set; }

        /// <summary>
        /// Compared by reference, not by content. Assigning a different list with identical rows
        /// still raises both events, while changes inside the current list raise none from this
        /// property.
        /// </summary>
        [DataMember]
        public ObservableList<RigaDocumentoModifica> RigheDocumento
        {
            get { return this.mRigheDocumento; }
            set
            {
                if (!object.ReferenceEquals(mRigheDocumento, value) == true)
                {
                    // Changing is raised while the old list is still stored and changed after the
                    // new one is in place, so handlers can see both states.
                    RaiseNotifyPropertyChanging("RigheDocumento");
                    mRigheDocumento = value;
                    RaiseNotifyPropertyChanged("RigheDocumento");
                }
            }
        }

        /// <summary>
        /// Causale1 and the string setters below use string !=, which compares content. Null and
        /// empty are different values, so switching between them raises events.
        /// </summary>
        [DataMember]
        public string Causale1
        {
            get
            {
                return this.mCausale1;
            }
            set
            {
                if (mCausale1 != value)
                {
                    RaiseNotifyPropertyChanging("Causale1");
                    mCausale1 = value;
                    RaiseNotifyPropertyChanged("Causale1");
                }
            }
        }

        [DataMember]
        public string Deposito1
        {
            get
            {
                return this.mDeposito1;
            }
            set
            {
                if (mDeposito1 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1");
                    mDeposito1 = value;
                    RaiseNotifyPropertyChanged("Deposito1");
                }
            }
        }

        /// <summary>
        /// Decimal != compares numeric value, so 10 and 10.0 count as equal and raise no events. No
        /// range is enforced here: negative or large values are stored as given.
        /// </summary>
        [DataMember]
        public decimal Sconto1
        {
            get
            {
                return this.mSconto1;
            }
            set
            {
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        /// <summary>
        /// Each Azzera flag is a field separate from its Sconto value. Setting the flag does not
        /// change the Sconto value, and nothing here links the two.
        /// </summary>
        [DataMember]
        public bool AzzeraSconto1
        {
            get
            {
                return this.mAzzeraSconto1;
            }
            set
            {
                if (mAzzeraSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("AzzeraSconto1");
                    mAzzeraSconto1 = value;
                    RaiseNotifyPropertyChanged("AzzeraSconto1");
                }
            }
        }

        [DataMember]
        public decimal Sconto2
        {
            get
            {
                return this.mSconto2;
            }
            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        [DataMember]
        public bool AzzeraSconto2
        {
            get
            {
                return this.mAzzeraSconto2;
            }
            set
            {
                if (mAzzeraSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("AzzeraSconto2");
                    mAzzeraSconto2 = value;
                    RaiseNotifyPropertyChanged("AzzeraSconto2");
                }
            }
        }

        [DataMember]
        public decimal Sconto3
        {
            get
            {
                return this.mSconto3;
            }
            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        [DataMember]
        public bool AzzeraSconto3
        {
            get
            {
                return this.mAzzeraSconto3;
            }
            set
            {
                if (mAzzeraSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("AzzeraSconto3");
                    mAzzeraSconto3 = value;
                    RaiseNotifyPropertyChanged("AzzeraSconto3");
                }
            }
        }

        [DataMember]
        public decimal Sconto4
        {
            get
            {
                return this.mSconto4;
            }
            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        [DataMember]
        public bool AzzeraSconto4
        {
            get
            {
                return this.mAzzeraSconto4;
            }
            set
            {
                if (mAzzeraSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("AzzeraSconto4");
                    mAzzeraSconto4 = value;
                    RaiseNotifyPropertyChanged("AzzeraSconto4");
                }
            }
        }

        /// <summary>
        /// Same notifying pattern as Sconto1 to Sconto4, with its own flag AzzeraScontoAValore.
        /// Nothing here ties it to NumeroSconti.
        /// </summary>
        [DataMember]
        public decimal ScontoAValore
        {
            get
            {
                return this.mScontoAValore;
            }
            set
            {
                if (mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }

        [DataMember]
        public bool AzzeraScontoAValore
        {
            get
            {
                return this.mAzzeraScontoAValore;
            }
            set
            {
                if (mAzzeraScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("AzzeraScontoAValore");
                    mAzzeraScontoAValore = value;
                    RaiseNotifyPropertyChanged("AzzeraScontoAValore");
                }
            }
        }

        /// <summary>
        /// The codes from here on are plain strings; this class checks neither their format nor
        /// their existence.
        /// </summary>
        [DataMember]
        public string Iva
        {
            get
            {
                return this.mIva;
            }
            set
            {
                if (mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        [DataMember]
        public string ContoContabile
        {
            get
            {
                return this.mContoContabile;
            }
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

        [DataMember]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }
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
        /// No rule here requires Commessa to be set before Sottocommessa. Each code is stored on
        /// its own, and the same holds for CentroDiCosto and SottocentroDiCosto.
        /// </summary>
        [DataMember]
        public string Sottocommessa
        {
            get
            {
                return this.mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        [DataMember]
        public string CentroDiCosto
        {
            get
            {
                return this.mCentroDiCosto;
            }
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

        [DataMember]
        public string SottocentroDiCosto
        {
            get
            {
                return this.mSottocentroDiCosto;
            }
            set
            {
                if (mSottocentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroDiCosto");
                    mSottocentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottocentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Plain bool change check: only a real true/false flip raises events.
        /// </summary>
        [DataMember]
        public bool ForzaChiusuraManuale
        {
            get
            {
                return this.mForzaChiusuraManuale;
            }
            set
            {
                if (mForzaChiusuraManuale != value)
                {
                    RaiseNotifyPropertyChanging("ForzaChiusuraManuale");
                    mForzaChiusuraManuale = value;
                    RaiseNotifyPropertyChanged("ForzaChiusuraManuale");
                }
            }
        }

        /// <summary>
        /// No rule here ties CausaleAnalitica to TipoRipartoCausaleAnalitica or to the
        /// ContoAnalitico values; all are stored independently.
        /// </summary>
        [DataMember]
        public string CausaleAnalitica
        {
            get
            {
                return this.mCausaleAnalitica;
            }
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
        public string ContoAnaliticoCOM
        {
            get
            {
                return this.mContoAnaliticoCOM;
            }
            set
            {
                if (mContoAnaliticoCOM != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCOM");
                    mContoAnaliticoCOM = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCOM");
                }
            }
        }

        [DataMember]
        public string ContoAnaliticoCDC
        {
            get
            {
                return this.mContoAnaliticoCDC;
            }
            set
            {
                if (mContoAnaliticoCDC != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCDC");
                    mContoAnaliticoCDC = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCDC");
                }
            }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Leaves RigheDocumento null, so callers must assign the row list before OnIsValid runs.
        /// </summary>
        public ModificaMassivaRigheDocumentoEntity() { }

        #endregion

        #region Method

        /// <summary>
        /// Runs base validation first, so its messages come before this one. It then adds a single
        /// error when no row in RigheDocumento has IsSelected equal to Selected. Example: three
        /// rows with one Selected give a count of 1 and no message. Three rows with none Selected,
        /// or an empty list, give a count of 0 and one error with code -1.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Where throws ArgumentNullException when RigheDocumento is null, so the list must be
            // assigned before validation; an empty list yields the error message instead.
            if (RigheDocumento.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).Count() == 0)//alm una riga
            {
                messageList.Add(new MessageItem("Selezionare almeno una riga.", -1, MessageType.Error));
            }
        }

        #endregion
    }

    /// <summary>
    /// Updatable entity with a single notifying Descrizione. Its setter follows the same order as
    /// the other entities: compare, changing, store, changed.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaLista : Pellarex.EstroAF.AbstractUpdatableEntity
    {
        #region Col
        private string mDescrizione;

        #endregion
        #region Properties
        [DataMember]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        #endregion

        #region Ctor
        public RigaLista()
        {
        }
        #endregion
    }
}
