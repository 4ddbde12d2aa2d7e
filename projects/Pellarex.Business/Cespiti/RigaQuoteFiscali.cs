/*
 * Holds one record of asset values (strings, whole numbers, decimals, flags and a
 * TipoAmmortamento) as a data contract whose properties also carry Column names. Every property
 * follows the same pattern over its own private field. The setter returns without doing anything
 * when the new value equals the stored one. Otherwise it calls RaiseNotifyPropertyChanging with
 * the property name, stores the value, then calls RaiseNotifyPropertyChanged. The class keeps no
 * other logic and links no property to another, so any derived figure such as Residuo is only as
 * current as whoever last set it.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Cespiti {
    /// <summary>
    /// The Namespace string is part of the serialized contract, so changing it changes what the
    /// data contract serializer writes and expects. Only members marked DataMember are serialized.
    /// Here that is every public property and no private field, so deserializing goes through the
    /// setters and their notifications.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaQuoteFiscali : AbstractTempTableItem, IQuoteAmmortamentoFiscali, IUpdatableEntity {
        /// <summary>
        /// Backing fields start at their type defaults: null for the strings, zero for the numbers,
        /// false for the flags and the zero value of TipoAmmortamento. Setting a property to that
        /// default on a new instance therefore raises no notification.
        /// </summary>
        private String mCespite;
        private String mDescrizione;
        private Int16 mEsercizio;
        private Int32 mQuantita;
        private Int32 mQuantitaCorrente;
        private Decimal mQuotaAmmortamentoOrdinario;
        private Decimal mPercentualeFiscale;
        private Decimal mRivalutazioni;
        private Decimal mSvalutazioni;
        private Decimal mManutenzioneStraordinaria;
        private Decimal mAmmodernamentoTrasformazione;
        private Decimal mFondoDismesso;
        private Decimal mValoreDismesso;
        private Decimal mPlusvalenza;
        private Decimal mMinusvalenza;
        private Decimal mInsussistenza;
        private Decimal mRicavoVendita;
        private Decimal mVariazioneFondo;
        private TipoAmmortamento mTipologiaAmmortamento;
        private Decimal mValoreResiduoFiscale;
        private Decimal mFondoPrecedente;
        private Decimal mCostoStorico;
        private Boolean mAmmortamentoSospeso;
        private Decimal mQuotaPersa;
        private Decimal mCostoStoricoNonAmmortizzabile;
        private Decimal mCostoStoricoVisualizzato;
        private Decimal mResiduo;
        private Boolean mDatiRicalcolati;

		/// <summary>
		/// The stored column name is CodCespite, not the property name, so renaming the property
		/// leaves the Column attribute text as the name that attribute carries.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCespite")]
		public String Cespite
        {
			get { return mCespite; }
			set
            {
				// String != compares content, not reference. Assigning a different string instance
				// with the same characters is a no-op, and null to null is also a no-op. Null to
				// empty string counts as a change.
				if (mCespite != value)
                {
					RaiseNotifyPropertyChanging("Cespite");
					mCespite = value;
					RaiseNotifyPropertyChanged("Cespite");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		public String Descrizione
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
		/// Int16 limits the value to the range -32768 to 32767.
		/// </summary>
		[DataMember]
		[Column(Name = "Esercizio")]
		public Int16 Esercizio
        {
			get { return mEsercizio; }
			set
            {
				if (mEsercizio != value)
                {
					RaiseNotifyPropertyChanging("Esercizio");
					mEsercizio = value;
					RaiseNotifyPropertyChanged("Esercizio");
				}
			}
		}

		/// <summary>
		/// The Column name is Qta while the property is Quantita. Each property's Column text is
		/// independent of its C# name, so keep both in step by hand when editing.
		/// </summary>
		[DataMember]
		[Column(Name = "Qta")]
		public Int32 Quantita
        {
			get { return mQuantita; }
			set
            {
				if (mQuantita != value)
                {
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		/// <summary>
		/// Kept as a separate value from Quantita. Nothing here copies one into the other, so both
		/// must be set explicitly.
		/// </summary>
		[DataMember]
		[Column(Name = "QtaCorrente")]
		public Int32 QuantitaCorrente
        {
			get { return mQuantitaCorrente; }
			set
            {
				if (mQuantitaCorrente != value)
                {
					RaiseNotifyPropertyChanging("QuantitaCorrente");
					mQuantitaCorrente = value;
					RaiseNotifyPropertyChanged("QuantitaCorrente");
				}
			}
		}

		/// <summary>
		/// The Column name is QuotaAmmortamento while the property adds Ordinario.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaAmmortamento")]
		public Decimal QuotaAmmortamentoOrdinario
        {
			get { return mQuotaAmmortamentoOrdinario; }
			set
            {
				// Decimal equality ignores scale: 1.0m equals 1.00m. Assigning 1.00 over a stored
				// 1.0 raises nothing and keeps the old scale, which matters if the value is later
				// formatted.
				if (mQuotaAmmortamentoOrdinario != value)
                {
					RaiseNotifyPropertyChanging("QuotaAmmortamentoOrdinario");
					mQuotaAmmortamentoOrdinario = value;
					RaiseNotifyPropertyChanged("QuotaAmmortamentoOrdinario");
				}
			}
		}

		/// <summary>
		/// Maps to the column name PercAmmtoEs. No range check is done, so any decimal, negative
		/// included, is accepted and stored as given.
		/// </summary>
		[DataMember]
		[Column(Name = "PercAmmtoEs")]
		public Decimal PercentualeFiscale
        {
			get { return mPercentualeFiscale; }
			set
            {
				if (mPercentualeFiscale != value)
                {
					RaiseNotifyPropertyChanging("PercentualeFiscale");
					mPercentualeFiscale = value;
					RaiseNotifyPropertyChanged("PercentualeFiscale");
				}
			}
		}

		[DataMember]
		[Column(Name = "Rivalutazioni")]
		public Decimal Rivalutazioni
        {
			get { return mRivalutazioni; }
			set
            {
				if (mRivalutazioni != value)
                {
					RaiseNotifyPropertyChanging("Rivalutazioni");
					mRivalutazioni = value;
					RaiseNotifyPropertyChanged("Rivalutazioni");
				}
			}
		}

		[DataMember]
		[Column(Name = "Svalutazioni")]
		public Decimal Svalutazioni
        {
			get { return mSvalutazioni; }
			set
            {
				if (mSvalutazioni != value)
                {
					RaiseNotifyPropertyChanging("Svalutazioni");
					mSvalutazioni = value;
					RaiseNotifyPropertyChanged("Svalutazioni");
				}
			}
		}

		/// <summary>
		/// The Column text here is spelled ManutenzineStraordinaria, which differs from the
		/// property name. Keep the attribute string exactly as given when editing, since only the
		/// attribute carries the column name.
		/// </summary>
		[DataMember]
		[Column(Name = "ManutenzineStraordinaria")]
		public Decimal ManutenzioneStraordinaria
        {
			get { return mManutenzioneStraordinaria; }
			set
            {
				if (mManutenzioneStraordinaria != value)
                {
					RaiseNotifyPropertyChanging("ManutenzioneStraordinaria");
					mManutenzioneStraordinaria = value;
					RaiseNotifyPropertyChanged("ManutenzioneStraordinaria");
				}
			}
		}

		[DataMember]
		[Column(Name = "AmmodernamentoTrasformazione")]
		public Decimal AmmodernamentoTrasformazione
        {
			get { return mAmmodernamentoTrasformazione; }
			set
            {
				if (mAmmodernamentoTrasformazione != value)
                {
					RaiseNotifyPropertyChanging("AmmodernamentoTrasformazione");
					mAmmodernamentoTrasformazione = value;
					RaiseNotifyPropertyChanged("AmmodernamentoTrasformazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "FondoDismesso")]
		public Decimal FondoDismesso
        {
			get { return mFondoDismesso; }
			set
            {
				if (mFondoDismesso != value)
                {
					RaiseNotifyPropertyChanging("FondoDismesso");
					mFondoDismesso = value;
					RaiseNotifyPropertyChanged("FondoDismesso");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreDismesso")]
		public Decimal ValoreDismesso
        {
			get { return mValoreDismesso; }
			set
            {
				if (mValoreDismesso != value)
                {
					RaiseNotifyPropertyChanging("ValoreDismesso");
					mValoreDismesso = value;
					RaiseNotifyPropertyChanged("ValoreDismesso");
				}
			}
		}

		/// <summary>
		/// Plusvalenza and Minusvalenza are independent fields with no check between them, so both
		/// can be nonzero at once if callers set them so.
		/// </summary>
		[DataMember]
		[Column(Name = "Plusvalenza")]
		public Decimal Plusvalenza
        {
			get { return mPlusvalenza; }
			set
            {
				if (mPlusvalenza != value)
                {
					RaiseNotifyPropertyChanging("Plusvalenza");
					mPlusvalenza = value;
					RaiseNotifyPropertyChanged("Plusvalenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "Minusvalenza")]
		public Decimal Minusvalenza
        {
			get { return mMinusvalenza; }
			set
            {
				if (mMinusvalenza != value)
                {
					RaiseNotifyPropertyChanging("Minusvalenza");
					mMinusvalenza = value;
					RaiseNotifyPropertyChanged("Minusvalenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "Insussistenza")]
		public Decimal Insussistenza
        {
			get { return mInsussistenza; }
			set
            {
				if (mInsussistenza != value)
                {
					RaiseNotifyPropertyChanging("Insussistenza");
					mInsussistenza = value;
					RaiseNotifyPropertyChanged("Insussistenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "RicavoVendita")]
		public Decimal RicavoVendita
        {
			get { return mRicavoVendita; }
			set
            {
				if (mRicavoVendita != value)
                {
					RaiseNotifyPropertyChanging("RicavoVendita");
					mRicavoVendita = value;
					RaiseNotifyPropertyChanged("RicavoVendita");
				}
			}
		}

		[DataMember]
		[Column(Name = "VariazioneFondo")]
		public Decimal VariazioneFondo
        {
			get { return mVariazioneFondo; }
			set
            {
				if (mVariazioneFondo != value)
                {
					RaiseNotifyPropertyChanging("VariazioneFondo");
					mVariazioneFondo = value;
					RaiseNotifyPropertyChanged("VariazioneFondo");
				}
			}
		}

		/// <summary>
		/// Enum != compares the underlying numeric value. An undefined numeric value cast to
		/// TipoAmmortamento is stored without complaint.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoAmmortamento")]
		public TipoAmmortamento TipologiaAmmortamento
        {
			get { return mTipologiaAmmortamento; }
			set
            {
				if (mTipologiaAmmortamento != value)
                {
					RaiseNotifyPropertyChanging("TipologiaAmmortamento");
					mTipologiaAmmortamento = value;
					RaiseNotifyPropertyChanged("TipologiaAmmortamento");
				}
			}
		}

		/// <summary>
		/// Set directly like every other value. The class does not compute it from CostoStorico or
		/// the fund fields.
		/// </summary>
		[DataMember]
		[Column(Name = "ValoreResiduoFiscale")]
		public Decimal ValoreResiduoFiscale
        {
			get { return mValoreResiduoFiscale; }
			set
            {
				if (mValoreResiduoFiscale != value)
                {
					RaiseNotifyPropertyChanging("ValoreResiduoFiscale");
					mValoreResiduoFiscale = value;
					RaiseNotifyPropertyChanged("ValoreResiduoFiscale");
				}
			}
		}

		/// <summary>
		/// Maps to the column FondoPrec.
		/// </summary>
		[DataMember]
		[Column(Name = "FondoPrec")]
		public Decimal FondoPrecedente
        {
			get { return mFondoPrecedente; }
			set
            {
				if (mFondoPrecedente != value)
                {
					RaiseNotifyPropertyChanging("FondoPrecedente");
					mFondoPrecedente = value;
					RaiseNotifyPropertyChanged("FondoPrecedente");
				}
			}
		}

		[DataMember]
		[Column(Name = "CostoStorico")]
		public Decimal CostoStorico
        {
			get { return mCostoStorico; }
			set
            {
				if (mCostoStorico != value)
                {
					RaiseNotifyPropertyChanging("CostoStorico");
					mCostoStorico = value;
					RaiseNotifyPropertyChanged("CostoStorico");
				}
			}
		}

		/// <summary>
		/// A plain flag. Nothing in this class stops other values from being set while it is true.
		/// </summary>
		[DataMember]
		[Column(Name = "AmmortamentoSospeso")]
		public Boolean AmmortamentoSospeso
        {
			get { return mAmmortamentoSospeso; }
			set
            {
				if (mAmmortamentoSospeso != value)
                {
					RaiseNotifyPropertyChanging("AmmortamentoSospeso");
					mAmmortamentoSospeso = value;
					RaiseNotifyPropertyChanged("AmmortamentoSospeso");
				}
			}
		}

		/// <summary>
		/// The Column name is QuotaPersaPost2003, longer than the property name QuotaPersa.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaPersaPost2003")]
		public Decimal QuotaPersa
        {
			get { return mQuotaPersa; }
			set
            {
				if (mQuotaPersa != value)
                {
					RaiseNotifyPropertyChanging("QuotaPersa");
					mQuotaPersa = value;
					RaiseNotifyPropertyChanged("QuotaPersa");
				}
			}
		}

		/// <summary>
		/// Maps to the abbreviated column CSNonAmmortizzabile.
		/// </summary>
		[DataMember]
		[Column(Name = "CSNonAmmortizzabile")]
		public Decimal CostoStoricoNonAmmortizzabile
        {
			get { return mCostoStoricoNonAmmortizzabile; }
			set
            {
				if (mCostoStoricoNonAmmortizzabile != value)
                {
					RaiseNotifyPropertyChanging("CostoStoricoNonAmmortizzabile");
					mCostoStoricoNonAmmortizzabile = value;
					RaiseNotifyPropertyChanged("CostoStoricoNonAmmortizzabile");
				}
			}
		}

		/// <summary>
		/// A separate stored value from CostoStorico. Updating one does not update the other.
		/// </summary>
		[DataMember]
		[Column(Name = "CostoStoricoVisualizzato")]
		public Decimal CostoStoricoVisualizzato
        {
			get { return mCostoStoricoVisualizzato; }
			set
            {
				if (mCostoStoricoVisualizzato != value)
                {
					RaiseNotifyPropertyChanging("CostoStoricoVisualizzato");
					mCostoStoricoVisualizzato = value;
					RaiseNotifyPropertyChanged("CostoStoricoVisualizzato");
				}
			}
		}

		/// <summary>
		/// The property Residuo maps to the column ResiduoAttuale.
		/// </summary>
		[DataMember]
		[Column(Name = "ResiduoAttuale")]
		public Decimal Residuo
        {
			get { return mResiduo; }
			set
            {
				if (mResiduo != value)
                {
					RaiseNotifyPropertyChanging("Residuo");
					mResiduo = value;
					RaiseNotifyPropertyChanged("Residuo");
				}
			}
		}

		/// <summary>
		/// Only stored and notified here. No setter in this class sets or clears it when other
		/// figures change.
		/// </summary>
		[DataMember]
		[Column(Name = "DatiRicalcolati")]
		public Boolean DatiRicalcolati
        {
			get { return mDatiRicalcolati; }
			set
            {
				if (mDatiRicalcolati != value)
                {
					// Changing is raised before the field is assigned and Changed after it.
					// Handlers on the first still read the old value and handlers on the second
					// read the new one, and swapping these steps would break that.
					RaiseNotifyPropertyChanging("DatiRicalcolati");
					mDatiRicalcolati = value;
					RaiseNotifyPropertyChanged("DatiRicalcolati");
				}
			}
		}
	}
}
