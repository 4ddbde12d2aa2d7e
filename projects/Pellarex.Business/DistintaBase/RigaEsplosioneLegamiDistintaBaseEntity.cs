/*
 * Row of a DistintaBase explosion that adds the data of the link to one child to the base row.
 * This covers the child's type and code, warehouse, unit value, origin, semi-finished handling,
 * phase references, validity dates, explosion flags, note and quantity factors. Every property
 * pairs a short DataMember name with a Column name. Every setter follows one pattern: compare,
 * raise changing, store, raise changed. A new property needs an L name not already in use.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// An explosion row extended with the link to its child. Under DataContract ordering, the base
    /// R members serialize before these L1 to L21 members, and all of these names must stay stable
    /// on the wire.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsplosioneLegamiDistintaBaseEntity : RigaEsplosioneDistintaBaseEntity
	{
		/// <summary>
		/// Backing fields start at their type defaults: null strings, 0 numbers and ids, false
		/// flags, DateTime.MinValue dates and the enum value 0.
		/// </summary>
		private TipoRigaLegameDistintaBase mTipoFiglio;
		private string mCodiceFiglio;
		private string mDeposito;
		private decimal mValoreLegameUnitario;
		private TipoProvenienza mTipoProvenienza;
		private int mIdDistintaSemilavorato;
		private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
		private TipoMovimentazioneSemilavorati mTipoMovimentazione;
		private int mIdDistintaFase;
		private int mIdRigaFase;
		private int mSequenzaFase;
		private string mCodiceFase;
		private DateTime mDataInizioValidita;
		private DateTime mDataFineValidita;
		private bool mStopEsplosione;
		private bool mEscludiElemento;
		private string mNota;
		private TipoQuantitaDistinta mTipoQuantita;
		private decimal mCoefficiente;
		private decimal mQuantitaPercentuale;
		private decimal mPercentualeScarto;

		/// <summary>
		/// The DataMember name L1, not TipoFiglio, is what appears when serialized. Renaming the
		/// property therefore changes nothing on the wire, while changing Name would.
		/// </summary>
		[DataMember(Name="L1")]
		[Column(Name = "TipoFiglio")]
		public TipoRigaLegameDistintaBase TipoFiglio
		{
			get
			{
				return this.mTipoFiglio;
			}
			set
			{
				// Enum != compares the underlying values, so no notification fires when the value
				// is unchanged.
				if (this.mTipoFiglio != value)
				{
					// Property names are passed as string literals. A renamed property also needs
					// these two strings changed, or listeners receive the old name.
					this.RaiseNotifyPropertyChanging("TipoFiglio");
					this.mTipoFiglio = value;
					this.RaiseNotifyPropertyChanged("TipoFiglio");
				}
			}
		}

		[DataMember(Name="L2")]
		[Column(Name = "CodiceFiglio")]
		public string CodiceFiglio
		{
			get
			{
				return this.mCodiceFiglio;
			}
			set
			{
				// String != is an ordinal value comparison. Null and empty are different, so
				// writing an empty string over null raises both notifications.
				if (this.mCodiceFiglio != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceFiglio");
					this.mCodiceFiglio = value;
					this.RaiseNotifyPropertyChanged("CodiceFiglio");
				}
			}
		}

		/// <summary>
		/// The property Deposito maps to the column CodDepProvenienza.
		/// </summary>
		[DataMember(Name="L3")]
		[Column(Name = "CodDepProvenienza")]
		public string Deposito
		{
			get
			{
				return this.mDeposito;
			}
			set
			{
				if (this.mDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito");
					this.mDeposito = value;
					this.RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		[DataMember(Name="L4")]
		[Column(Name = "ValoreLegameUnitario")]
		public decimal ValoreLegameUnitario
		{
			get
			{
				return this.mValoreLegameUnitario;
			}
			set
			{
				// Decimal != compares numeric value, not scale. 1.0m and 1.00m are equal, so
				// assigning 1.00m over 1.0m raises nothing and the stored value keeps the scale of
				// 1.0m.
				if (this.mValoreLegameUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreLegameUnitario");
					this.mValoreLegameUnitario = value;
					this.RaiseNotifyPropertyChanged("ValoreLegameUnitario");
				}
			}
		}

		/// <summary>
		/// Mapped to the column Provenienza.
		/// </summary>
		[DataMember(Name="L5")]
		[Column(Name = "Provenienza")]
		public TipoProvenienza TipoProvenienza
		{
			get
			{
				return this.mTipoProvenienza;
			}
			set
			{
				if (this.mTipoProvenienza != value)
				{
					this.RaiseNotifyPropertyChanging("TipoProvenienza");
					this.mTipoProvenienza = value;
					this.RaiseNotifyPropertyChanged("TipoProvenienza");
				}
			}
		}

		[DataMember(Name="L6")]
		[Column(Name = "IdDistintaSemilavorato")]
		public int IdDistintaSemilavorato
		{
			get
			{
				return this.mIdDistintaSemilavorato;
			}
			set
			{
				// An id left at 0 cannot be told apart from an id explicitly set to 0.
				if (this.mIdDistintaSemilavorato != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaSemilavorato");
					this.mIdDistintaSemilavorato = value;
					this.RaiseNotifyPropertyChanged("IdDistintaSemilavorato");
				}
			}
		}

		/// <summary>
		/// Mapped to the column TipoValCostoMP.
		/// </summary>
		[DataMember(Name="L7")]
		[Column(Name = "TipoValCostoMP")]
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
		{
			get
			{
				return this.mTipoValorizzazione;
			}
			set
			{
				if (this.mTipoValorizzazione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoValorizzazione");
					this.mTipoValorizzazione = value;
					this.RaiseNotifyPropertyChanged("TipoValorizzazione");
				}
			}
		}

		[DataMember(Name="L8")]
		[Column(Name = "TipoMovimentazione")]
		public TipoMovimentazioneSemilavorati TipoMovimentazione
		{
			get
			{
				return this.mTipoMovimentazione;
			}
			set
			{
				if (this.mTipoMovimentazione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoMovimentazione");
					this.mTipoMovimentazione = value;
					this.RaiseNotifyPropertyChanged("TipoMovimentazione");
				}
			}
		}

		[DataMember(Name="L9")]
		[Column(Name = "IdDistintaFase")]
		public int IdDistintaFase
		{
			get
			{
				return this.mIdDistintaFase;
			}
			set
			{
				// IdDistintaFase, IdRigaFase, SequenzaFase and CodiceFase are set one by one, and
				// nothing here keeps them consistent with each other.
				if (this.mIdDistintaFase != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaFase");
					this.mIdDistintaFase = value;
					this.RaiseNotifyPropertyChanged("IdDistintaFase");
				}
			}
		}

		[DataMember(Name="L10")]
		[Column(Name = "IdRigaFase")]
		public int IdRigaFase
		{
			get
			{
				return this.mIdRigaFase;
			}
			set
			{
				if (this.mIdRigaFase != value)
				{
					this.RaiseNotifyPropertyChanging("IdRigaFase");
					this.mIdRigaFase = value;
					this.RaiseNotifyPropertyChanged("IdRigaFase");
				}
			}
		}

		[DataMember(Name="L11")]
		[Column(Name = "SequenzaFase")]
		public int SequenzaFase
		{
			get
			{
				return this.mSequenzaFase;
			}
			set
			{
				// No range is enforced, so negative sequences are stored as given.
				if (this.mSequenzaFase != value)
				{
					this.RaiseNotifyPropertyChanging("SequenzaFase");
					this.mSequenzaFase = value;
					this.RaiseNotifyPropertyChanged("SequenzaFase");
				}
			}
		}

		/// <summary>
		/// Uses the same column name, CodFase, as RigaFaseCollegata.CodiceFase.
		/// </summary>
		[DataMember(Name="L12")]
		[Column(Name = "CodFase")]
		public string CodiceFase
		{
			get
			{
				return this.mCodiceFase;
			}
			set
			{
				if (this.mCodiceFase != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceFase");
					this.mCodiceFase = value;
					this.RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}

		/// <summary>
		/// A date that is never assigned stays DateTime.MinValue, the field default.
		/// </summary>
		[DataMember(Name="L13")]
		[Column(Name = "DataInizioValidita")]
		public DateTime DataInizioValidita
		{
			get
			{
				return this.mDataInizioValidita;
			}
			set
			{
				// DateTime != compares ticks and ignores Kind. Assigning the same instant with a
				// different Kind raises nothing and keeps the old Kind.
				if (this.mDataInizioValidita != value)
				{
					this.RaiseNotifyPropertyChanging("DataInizioValidita");
					// Assigned after Changing and before Changed, so a Changing handler still
					// reads the old date.
					this.mDataInizioValidita = value;
					this.RaiseNotifyPropertyChanged("DataInizioValidita");
				}
			}
		}

		[DataMember(Name="L14")]
		[Column(Name = "DataFineValidita")]
		public DateTime DataFineValidita
		{
			get
			{
				return this.mDataFineValidita;
			}
			set
			{
				// Compared the same way as DataInizioValidita. Nothing here requires it to fall
				// after the start date.
				if (this.mDataFineValidita != value)
				{
					this.RaiseNotifyPropertyChanging("DataFineValidita");
					this.mDataFineValidita = value;
					this.RaiseNotifyPropertyChanged("DataFineValidita");
				}
			}
		}

		[DataMember(Name="L15")]
		[Column(Name = "StopEsplosione")]
		public bool StopEsplosione
		{
			get
			{
				return this.mStopEsplosione;
			}
			set
			{
				// StopEsplosione and EscludiElemento are independent flags, and neither setter
				// touches the other.
				if (this.mStopEsplosione != value)
				{
					this.RaiseNotifyPropertyChanging("StopEsplosione");
					this.mStopEsplosione = value;
					this.RaiseNotifyPropertyChanged("StopEsplosione");
				}
			}
		}

		[DataMember(Name="L16")]
		[Column(Name = "EscludiElemento")]
		public bool EscludiElemento
		{
			get
			{
				return this.mEscludiElemento;
			}
			set
			{
				if (this.mEscludiElemento != value)
				{
					this.RaiseNotifyPropertyChanging("EscludiElemento");
					this.mEscludiElemento = value;
					this.RaiseNotifyPropertyChanged("EscludiElemento");
				}
			}
		}

		[DataMember(Name="L17")]
		[Column(Name = "Nota")]
		public string Nota
		{
			get
			{
				return this.mNota;
			}
			set
			{
				// Nota is stored without trimming or length checks.
				if (this.mNota != value)
				{
					this.RaiseNotifyPropertyChanging("Nota");
					this.mNota = value;
					this.RaiseNotifyPropertyChanged("Nota");
				}
			}
		}

		[DataMember(Name="L18")]
		[Column(Name = "TipoQuantita")]
		public TipoQuantitaDistinta TipoQuantita
		{
			get
			{
				return this.mTipoQuantita;
			}
			set
			{
				// TipoQuantita, Coefficiente and QuantitaPercentuale are set independently, and no
				// setter here changes another.
				if (this.mTipoQuantita != value)
				{
					this.RaiseNotifyPropertyChanging("TipoQuantita");
					this.mTipoQuantita = value;
					this.RaiseNotifyPropertyChanged("TipoQuantita");
				}
			}
		}

		[DataMember(Name="L19")]
		[Column(Name = "Coefficiente")]
		public decimal Coefficiente
		{
			get
			{
				return this.mCoefficiente;
			}
			set
			{
				// Any decimal is accepted, zero and negatives included.
				if (this.mCoefficiente != value)
				{
					this.RaiseNotifyPropertyChanging("Coefficiente");
					this.mCoefficiente = value;
					this.RaiseNotifyPropertyChanged("Coefficiente");
				}
			}
		}

		[DataMember(Name="L20")]
		[Column(Name = "QuantitaPercentuale")]
		public decimal QuantitaPercentuale
		{
			get
			{
				return this.mQuantitaPercentuale;
			}
			set
			{
				// No 0 to 100 limit is applied.
				if (this.mQuantitaPercentuale != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaPercentuale");
					this.mQuantitaPercentuale = value;
					this.RaiseNotifyPropertyChanged("QuantitaPercentuale");
				}
			}
		}

		/// <summary>
		/// Mapped to the column PercScarto. This is separate from the base PercentualeSfrido, which
		/// has its own column.
		/// </summary>
		[DataMember(Name="L21")]
		[Column(Name = "PercScarto")]
		public decimal PercentualeScarto
		{
			get
			{
				return this.mPercentualeScarto;
			}
			set
			{
				// Uses the same value-based decimal comparison as the other amounts.
				if (this.mPercentualeScarto != value)
				{
					this.RaiseNotifyPropertyChanging("PercentualeScarto");
					this.mPercentualeScarto = value;
					this.RaiseNotifyPropertyChanged("PercentualeScarto");
				}
			}
		}
	}
}
