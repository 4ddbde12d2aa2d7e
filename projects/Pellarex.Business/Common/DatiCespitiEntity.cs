/*
 * Holds one asset record for data-contract serialization: registry codes, depreciation
 * percentages, useful-life dates and length, cost centre and causal data. Every property with a
 * backing field raises a changing notification, stores the value, then raises a changed
 * notification, and does so only when the value differs. SetCategoriaCespiti copies defaults from
 * a category object onto the entity, and CalcolaDatiAmmortamentoCivilistico derives the
 * useful-life fields or the civil percentage from that same object. Both read CategoriaCespiteEDI,
 * so a category has to be assigned before CalcolaDatiAmmortamentoCivilistico runs. OnIsValid
 * reports inconsistent combinations of these fields as error messages instead of throwing.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// IsReference = true makes the serializer keep object identity, so an instance reached twice
    /// in one graph is written once and referenced after that.
    /// </summary>
    [DataContract(Namespace = "http://tempuri.org/",IsReference = true)]
    public class DatiCespitiEntity : AbstractModalEntity
    {
        private string mAnagraficaCespite;
        [DataMember()]
        [Required(Title = "Anagrafica Cespite")]
        public string AnagraficaCespite
        {
            get { return this.mAnagraficaCespite; }
            set
            {
                // The same guard appears in every notifying setter below. The string != compares
                // by value, so assigning an equal string raises nothing, while going from null to
                // "" counts as a change and notifies.
                if (this.mAnagraficaCespite != value)
                {
                    // The changing notification comes before the write so listeners still see the
                    // old value, and the changed notification comes after it, once the new value
                    // can be read.
                    this.RaiseNotifyPropertyChanging("AnagraficaCespite");
                    this.mAnagraficaCespite = value;
                    this.RaiseNotifyPropertyChanged("AnagraficaCespite");
                }
            }
        }


        private string mDescrizione;
        [DataMember()]
        [StringLen(50)]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        private string mCategoria;
        [DataMember()]
        [Required(Title = "Categoria")]
        public string Categoria
        {
            get { return this.mCategoria; }
            set
            {
                if (this.mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        private string mClasse;
        [DataMember()]
        public string Classe
        {
            get { return this.mClasse; }
            set
            {
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mSottoclasse;
        [DataMember()]
        public string Sottoclasse
        {
            get { return this.mSottoclasse; }
            set
            {
                if (this.mSottoclasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottoclasse");
                    this.mSottoclasse = value;
                    this.RaiseNotifyPropertyChanged("Sottoclasse");
                }
            }
        }

        private string mCodiceCespite;
        [DataMember()]
        public string CodiceCespite
        {
            get { return this.mCodiceCespite; }
            set
            {
                if (this.mCodiceCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCespite");
                    this.mCodiceCespite = value;
                    this.RaiseNotifyPropertyChanged("CodiceCespite");
                }
            }
        }

        /// <summary>
        /// Decides which branch SetCategoriaCespiti takes for the civil percentage, and is one of
        /// the flags OnIsValid checks.
        /// </summary>
        private bool mAbilitaAmmortamentoCivilistico;
        [DataMember()]
        public bool AbilitaAmmortamentoCivilistico
        {
            get { return this.mAbilitaAmmortamentoCivilistico; }
            set
            {
                if (this.mAbilitaAmmortamentoCivilistico != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaAmmortamentoCivilistico");
                    this.mAbilitaAmmortamentoCivilistico = value;
                    this.RaiseNotifyPropertyChanged("AbilitaAmmortamentoCivilistico");
                }
            }
        }

        private bool mDatiAnagraficiNonModificabili;
        [DataMember()]
        public bool DatiAnagraficiNonModificabili
        {
            get { return this.mDatiAnagraficiNonModificabili; }
            set
            {
                if (this.mDatiAnagraficiNonModificabili != value)
                {
                    this.RaiseNotifyPropertyChanging("DatiAnagraficiNonModificabili");
                    this.mDatiAnagraficiNonModificabili = value;
                    this.RaiseNotifyPropertyChanged("DatiAnagraficiNonModificabili");
                }
            }
        }


        private bool mManutenzioneOrdinaria;
        [DataMember()]
        public bool ManutenzioneOrdinaria
        {
            get { return this.mManutenzioneOrdinaria; }
            set
            {
                if (this.mManutenzioneOrdinaria != value)
                {
                    this.RaiseNotifyPropertyChanging("ManutenzioneOrdinaria");
                    this.mManutenzioneOrdinaria = value;
                    this.RaiseNotifyPropertyChanged("ManutenzioneOrdinaria");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros, so replacing 1.0m with 1.00m is treated as no
        /// change and raises no notification.
        /// </summary>
        private decimal mCostoStorico;
        [DataMember()]
        public decimal CostoStorico
        {
            get { return this.mCostoStorico; }
            set
            {
                if (this.mCostoStorico != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoStorico");
                    this.mCostoStorico = value;
                    this.RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }

        /// <summary>
        /// SetCategoriaCespiti overwrites this from the category when defaults are requested, and
        /// may copy it into PercentualeCivilistica.
        /// </summary>
        private decimal mPercentualeFiscale;
        [DataMember()]
        public decimal PercentualeFiscale
        {
            get { return this.mPercentualeFiscale; }
            set
            {
                if (this.mPercentualeFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeFiscale");
                    this.mPercentualeFiscale = value;
                    this.RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }


        private decimal mPercentualeCivilistica;
        [DataMember()]
        public decimal PercentualeCivilistica
        {
            get { return this.mPercentualeCivilistica; }
            set
            {
                if (this.mPercentualeCivilistica != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    this.mPercentualeCivilistica = value;
                    this.RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }

        private decimal mPercentualeDeducibile;
        [DataMember()]
        public decimal PercentualeDeducibile
        {
            get { return this.mPercentualeDeducibile; }
            set
            {
                if (this.mPercentualeDeducibile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeDeducibile");
                    this.mPercentualeDeducibile = value;
                    this.RaiseNotifyPropertyChanged("PercentualeDeducibile");
                }
            }
        }


        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs only in Kind raises no
        /// notification. An unset date is recognised by DBHelper.IsNullDate rather than by a
        /// default comparison.
        /// </summary>
        private DateTime mDataInizioVitaUtile;
        [DataMember()]
        public DateTime DataInizioVitaUtile
        {
            get { return this.mDataInizioVitaUtile; }
            set
            {
                if (this.mDataInizioVitaUtile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioVitaUtile");
                    this.mDataInizioVitaUtile = value;
                    this.RaiseNotifyPropertyChanged("DataInizioVitaUtile");
                }
            }
        }

        private DateTime mDataFineVitaUtile;
        [DataMember()]
        public DateTime DataFineVitaUtile
        {
            get { return this.mDataFineVitaUtile; }
            set
            {
                if (this.mDataFineVitaUtile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineVitaUtile");
                    this.mDataFineVitaUtile = value;
                    this.RaiseNotifyPropertyChanged("DataFineVitaUtile");
                }
            }
        }


        private DateTime mDataAcquisizione;
        [DataMember]
        public DateTime DataAcquisizione
        {
            get { return this.mDataAcquisizione; }
            set
            {
                if (this.mDataAcquisizione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataAcquisizione");
                    this.mDataAcquisizione = value;
                    this.RaiseNotifyPropertyChanged("DataAcquisizione");
                }
            }
        }


        /// <summary>
        /// Counted in days when CalcolaDatiAmmortamentoCivilistico computes the end date; zero
        /// means no length has been entered yet.
        /// </summary>
        private short mDurataVitaUtile;
        [DataMember()]
        public short DurataVitaUtile
        {
            get { return this.mDurataVitaUtile; }
            set
            {
                if (this.mDurataVitaUtile != value)
                {
                    this.RaiseNotifyPropertyChanging("DurataVitaUtile");
                    this.mDurataVitaUtile = value;
                    this.RaiseNotifyPropertyChanged("DurataVitaUtile");
                }
            }
        }



      



        /// <summary>
        /// Source of defaults for SetCategoriaCespiti and CalcolaDatiAmmortamentoCivilistico, and
        /// its GestitoAVitaUtile flag takes part in the OnIsValid checks.
        /// </summary>
        private CategorieCespiti mCategoriaCespiteEDI;
        [DataMember]
        public CategorieCespiti CategoriaCespiteEDI {
          get { return this.mCategoriaCespiteEDI; }
          set {
            if( this.mCategoriaCespiteEDI != value ) {
              this.RaiseNotifyPropertyChanging( "CategoriaCespiteEDI" );
              this.mCategoriaCespiteEDI = value;
              this.RaiseNotifyPropertyChanged( "CategoriaCespiteEDI" );
            }
          }
        }
        /// <summary>
        /// Always stores the category, and only when impostaDefault is true does it overwrite the
        /// percentages and possibly the cost centre. With impostaDefault false, the existing
        /// percentages stay as they are.
        /// </summary>
        public void SetCategoriaCespiti(CategorieCespiti categorieCespiti, bool impostaDefault) {
          this.CategoriaCespiteEDI = categorieCespiti;
          if (impostaDefault) {
            // Set first because the last branch below copies this freshly assigned fiscal value
            // into the civil one.
            this.PercentualeFiscale = categorieCespiti.PercentualeFiscale;

						// Life-managed category together with financial depreciation turns the
						// civil flag on and leaves PercentualeCivilistica untouched.
						if (categorieCespiti.GestitoAVitaUtile && this.TipoAmmortamento == Enum.TipoAmmortamentoFiscaleFinanziario.Finanziario) {
              this.AbilitaAmmortamentoCivilistico = true;
            }
            else if (this.AbilitaAmmortamentoCivilistico) {
              // Example: category fiscal 20 and civil 15, with the flag already on and not in the
              // first case, gives a civil percentage of 15.
              this.PercentualeCivilistica = categorieCespiti.PercentualeCivilistica;
            }
						else {
              // Same category with the flag off gives a civil percentage of 20, matching the
              // fiscal one.
              this.PercentualeCivilistica = this.PercentualeFiscale;
            }
            
            this.PercentualeDeducibile = categorieCespiti.PercentualeDeducibile;

						// The cost centre is filled only when it is null or empty. Sottocentro is
						// replaced together with it even if it already had a value, and when a
						// cost centre exists both are kept.
						if (String.IsNullOrEmpty(CentroDiCosto)) {
							this.CentroDiCosto = categorieCespiti.CentroDiCosto;
							this.Sottocentro = categorieCespiti.Sottocentro;
						}
					}
        }

		#region QuantitaAcquisto
		private int mQuantitaAcquisto;
		[DataMember()]
		public int QuantitaAcquisto
		{
			get { return this.mQuantitaAcquisto; }
			set
			{
				if (this.mQuantitaAcquisto != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaAcquisto");
					this.mQuantitaAcquisto = value;
					this.RaiseNotifyPropertyChanged("QuantitaAcquisto");
				}
			}
		}
		#endregion

		#region CalcolaDatiAmmortamentoCivilistico

		/// <summary>
		/// Fills gaps only. Start date, length and end date that already hold values are kept, so
		/// changing the length later does not move an existing end date.
		/// </summary>
		public void CalcolaDatiAmmortamentoCivilistico()
    {
      if (this.CategoriaCespiteEDI.GestitoAVitaUtile)
      {
        // A missing start falls back to the acquisition date. If that date is also unset, the
        // start stays unset and the end date is not computed.
        if (DBHelper.IsNullDate(this.DataInizioVitaUtile))
        {
          this.DataInizioVitaUtile = this.DataAcquisizione;
        }
        // A zero length is taken from the category. If the category also gives zero, the end-date
        // step below is skipped.
        if (this.DurataVitaUtile == 0)
        {
          this.DurataVitaUtile = this.CategoriaCespiteEDI.DurataVitaUtile;
        }
        if (DBHelper.IsNullDate(this.DataFineVitaUtile) && this.DurataVitaUtile != 0 && !DBHelper.IsNullDate(this.DataInizioVitaUtile))
        {
          // The end day is inclusive. Example: start on 1 January with a length of 365 gives start
          // plus 364 days, which is 31 December in a non-leap year.
          this.DataFineVitaUtile = this.DataInizioVitaUtile.AddDays(this.DurataVitaUtile - 1);
        }
        // For life-managed categories the civil percentage is cleared whatever was there before.
        this.PercentualeCivilistica = 0;
      }
      else
      {
        // Resetting to DBHelper's null date makes later IsNullDate checks treat these fields as
        // unset, so they are filled again if the category becomes life-managed.
        this.DataInizioVitaUtile = DBHelper.NullDateValue;
        this.DataFineVitaUtile = DBHelper.NullDateValue;
        this.DurataVitaUtile = 0;
        this.PercentualeCivilistica = this.CategoriaCespiteEDI.PercentualeCivilistica;
      }
    }
    #endregion

    #region Aggiunta campi Durata, Contributo e Tipo Ammortamento
    private short mDurataConcessione;
    [DataMember]
    public short DurataConcessione
    {
      get { return this.mDurataConcessione; }
      set
      {
        if (this.mDurataConcessione != value)
        {
          this.RaiseNotifyPropertyChanging("DurataConcessione");
          this.mDurataConcessione = value;
          this.RaiseNotifyPropertyChanged("DurataConcessione");
        }
      }
    }
    private decimal mContributoConcedente;
    [DataMember]
    public decimal ContributoConcedente
    {
      get { return this.mContributoConcedente; }
      set
      {
        if (this.mContributoConcedente != value)
        {
          this.RaiseNotifyPropertyChanging("ContributoConcedente");
          this.mContributoConcedente = value;
          this.RaiseNotifyPropertyChanged("ContributoConcedente");
        }
      }
    }
    /// <summary>
    /// Read by SetCategoriaCespiti and OnIsValid. The Finanziario value combined with
    /// AbilitaAmmortamentoCivilistico is reported as an error.
    /// </summary>
    private Enum.TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
    [DataMember]
    public Enum.TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
    {
      get { return this.mTipoAmmortamento; }
      set
      {
        if (this.mTipoAmmortamento != value)
        {
          this.RaiseNotifyPropertyChanging("TipoAmmortamento");
          this.mTipoAmmortamento = value;
          this.RaiseNotifyPropertyChanged("TipoAmmortamento");
        }
      }
    }

    /// <summary>
    /// This and the auto-properties below raise no changing or changed notifications, unlike the
    /// properties with backing fields.
    /// </summary>
    [DataMember]
    public bool AmmortamentoEffettuato { get; set; }

		private string mCentroDiCosto;
		[DataMember]
		public string CentroDiCosto
		{
			get { return this.mCentroDiCosto; }
			set
			{
				if (this.mCentroDiCosto != value)
				{
					this.RaiseNotifyPropertyChanging("CentroDiCosto");
					this.mCentroDiCosto = value;
					this.RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		private string mSottocentro;
		[DataMember]
		public string Sottocentro
		{
			get { return this.mSottocentro; }
			set
			{
				if (this.mSottocentro != value)
				{
					this.RaiseNotifyPropertyChanging("Sottocentro");
					this.mSottocentro = value;
					this.RaiseNotifyPropertyChanged("Sottocentro");
				}
			}
		}


		#endregion


		#region CausaleCespite
		private string mCausaleCespite;
    [DataMember]
    public string CausaleCespite
    {
      get { return this.mCausaleCespite; }
      set
      {
        if (this.mCausaleCespite != value)
        {
          this.RaiseNotifyPropertyChanging("CausaleCespite");
          this.mCausaleCespite = value;
          this.RaiseNotifyPropertyChanged("CausaleCespite");
        }
      }
    }
    #endregion 
    /// <summary>
    /// Has no initializer, so it is null until something assigns it.
    /// </summary>
    [DataMember]
    public List<Cespiti.CausaliCespiti> CausaliCespiti { get; set; }

    /// <summary>
    /// Gates the useful-life completeness check in OnIsValid.
    /// </summary>
    [DataMember]
    public bool  CausaleOpeCostoStoricoAcq { get; set; }

    [DataMember]
    public int IdDoc { get; set; }

    [DataMember]
    public CardEntityState EntityStateDocChiamante { get; set; }

    #region Validazione
    /// <summary>
    /// Appends to messageList instead of throwing. The two checks are independent, so one call can
    /// add both errors.
    /// </summary>
    protected override void OnIsValid( MessageList messageList ) {
      if (this.AbilitaAmmortamentoCivilistico && this.TipoAmmortamento == Enum.TipoAmmortamentoFiscaleFinanziario.Finanziario)
      {
        messageList.Add(new MessageItem("I cespiti con ammortamento finanziario non possono avere gestioni separate tra ammortamento finanziario e civilistico", -1, "AbilitaAmmortamentoCivilistico ", MessageType.Error));
      }
		// Because && short-circuits, CategoriaCespiteEDI is read only when both flags before it
		// are true.
		if (this.CausaleOpeCostoStoricoAcq && this.AbilitaAmmortamentoCivilistico && this.CategoriaCespiteEDI.GestitoAVitaUtile ) {
				// Any one gap produces a single message: an unset start date, an unset end date,
				// or a zero length.
				if (DBHelper.IsNullDate(this.DataInizioVitaUtile) || DBHelper.IsNullDate(this.DataFineVitaUtile) || this.DurataVitaUtile == 0) {
					 messageList.Add(new MessageItem("Compilare i dati di vita utile", -1, MessageType.Error ));
				}
			}
		}
		#endregion
    
	}
}
