namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Righe dettaglio movimentazione (lotti e matricole) proveniente dalle analisi fabbisogni per tabella tempiorario (RigaDettaglioMovimentazioneAnalisiFabbisogni)
    /// </summary>
    [Serializable()]
    public class RigaDettaglioMovimentazioneAnalisiFabbisogni : RigaDettaglioMovimentazioneBase
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Lot settings. GestitoLotti switches lots on, and together with GestitoMatricole it
        /// decides GestitoDettagli.
        /// </summary>
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        /// <summary>
        /// The letter codes B, F and G in the lot comments below match the flag letters named in
        /// those comments.
        /// </summary>
        private bool mLottiCaricoAutomatico;
        private bool mLottiScaricoAutomatico;
        private bool mGeneraCodiceLottoPreSalvataggio;
        /// <summary>
        /// The lot numbering class code may be null, and no length is declared for it.
        /// </summary>
        private string mCodClasseNumerazioneLotti;

        /// <summary>
        /// The serial number settings mirror the lot settings one for one: the flag that turns them
        /// on, automatic creation, automatic load and unload, code generation before saving, and
        /// the numbering class.
        /// </summary>
        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mMatricoleCaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mCodClasseNumerazioneMatricole;

        /// <summary>
        /// Variant settings do not count toward GestitoDettagli.
        /// </summary>
        private bool mGestitoVarianti;
        /// <summary>
        /// NrVarianti is a count; it starts at 0 and nothing here stops a negative value.
        /// </summary>
        private int mNrVarianti;
        /// <summary>
        /// 0 until a proposal is assigned.
        /// </summary>
        private int mIdProposta;

        #endregion

        /// <summary>
        /// Serve solo per la serializzazione
        /// </summary>
        public RigaDettaglioMovimentazioneAnalisiFabbisogni() 
        { 
        
        }

        /// <summary>
        /// Get or set the flag GestitoLotti.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                // The equality check raises Changing and Changed only on a real change, Changing
                // before the write and Changed after it. All the properties below follow the same
                // rule.
                if (mGestitoLotti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    this.RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// Get or set the property LottiAutomatici.
        /// B: Tracciatura (crea lotti)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return mLottiAutomatici; }
            set
            {
                if (mLottiAutomatici != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiAutomatici");
                    mLottiAutomatici = value;
                    this.RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        /// <summary>
        /// Get or set the property LottiCaricoAutomatico.
        /// F: Lotti1 (Crea lotti da Carico e assegnali a Mov.Prod)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return mLottiCaricoAutomatico; }
            set
            {
                if (mLottiCaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    mLottiCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Get or set the property LottiScaricoAutomatico.
        /// G: Lotti2 (Assegna lotti da Mov.Prod e scaricali da Mag.)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return mLottiScaricoAutomatico; }
            set
            {
                if (mLottiScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    mLottiScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Get or set the flag GeneraCodiceLottoPreSalvataggio.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    mGeneraCodiceLottoPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Accepts any string including null, and raises notifications only when the code changes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodClasseNumerazioneLotti")]
        public string CodClasseNumerazioneLotti
        {
            get { return mCodClasseNumerazioneLotti; }
            set
            {
                if (mCodClasseNumerazioneLotti != value)
                {
                    this.RaiseNotifyPropertyChanging("CodClasseNumerazioneLotti");
                    mCodClasseNumerazioneLotti = value;
                    this.RaiseNotifyPropertyChanged("CodClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// Get or set the flag GestitoMatricole.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    this.RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// Get or set the flag MatricoleAutomatiche.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return mMatricoleAutomatiche; }
            set
            {
                if (mMatricoleAutomatiche != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    mMatricoleAutomatiche = value;
                    this.RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        /// <summary>
        /// Get or set the flag MatricoleCaricoAutomatico.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return mMatricoleCaricoAutomatico; }
            set
            {
                if (mMatricoleCaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    mMatricoleCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Get or set the flag MatricoleScaricoAutomatico.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return mMatricoleScaricoAutomatico; }
            set
            {
                if (mMatricoleScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    mMatricoleScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Get or set the flag GeneraCodiceMatricolaPreSalvataggio.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    mGeneraCodiceMatricolaPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Same rules as CodClasseNumerazioneLotti, but for serial numbers.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        public string CodClasseNumerazioneMatricole
        {
            get { return mCodClasseNumerazioneMatricole; }
            set
            {
                if (mCodClasseNumerazioneMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("CodClasseNumerazioneMatricole");
                    mCodClasseNumerazioneMatricole = value;
                    this.RaiseNotifyPropertyChanged("CodClasseNumerazioneMatricole");
                }
            }
        }

        /// <summary>
        /// Get or set the flag GestitoVarianti.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    this.RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// Get or set the property NrVarianti.
        /// This property is NOT NULLABLE.
        /// Type of this field is Count.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "NrVarianti")]
        public int NrVarianti
        {
            get { return mNrVarianti; }
            set
            {
                if (mNrVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("NrVarianti");
                    mNrVarianti = value;
                    this.RaiseNotifyPropertyChanged("NrVarianti");
                }
            }
        }

        /// <summary>
        /// Get or set the property IdProposta.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdProposta")]
        public int IdProposta
        {
            get { return mIdProposta; }
            set
            {
                if (mIdProposta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdProposta");
                    mIdProposta = value;
                    this.RaiseNotifyPropertyChanged("IdProposta");
                }
            }
        }

        #region Computed
        /// <summary>
        /// Indica se la movimentazione attuale gestisce dettagli: (Gestito Lotti o GestitoMatricole)
        /// </summary>
        public bool GestitoDettagli
        {
            // True when lots, serial numbers, or both are managed. This property has no
            // DataMember, no Column and no setter, so it is never stored and always follows the
            // two flags. Changing GestitoLotti or GestitoMatricole raises no notification for
            // GestitoDettagli.
            get { return GestitoLotti || GestitoMatricole; }
        }
        #endregion
    }
}
