/*
 * Holds one row of production-phase progress as change-notifying properties. The row carries a
 * document and row identifier, the phase type, state and code, a description, a unit of measure,
 * the quantities to work and already worked, and paired preventivo and consuntivo figures for
 * labour and processing time and cost. Each property is a data-contract member, and its Column
 * attribute's Name string gives the column it maps to, which often differs from the property name.
 * Every setter works the same way: when the value differs from the stored one, it calls the
 * inherited RaiseNotifyPropertyChanging, writes the field, then calls RaiseNotifyPropertyChanged.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	/// <summary>
	/// The data-contract namespace is part of the serialized element names, so changing it stops
	/// data serialized under the old namespace from matching this type.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaAvanzamentoFasi : AbstractTempTableItem
	{

		private int mIdDocumento;
		/// <summary>
		/// Maps to column IdDoc, not IdDocumento. Only the Column Name string decides the column,
		/// so renaming the property leaves the mapping as it is.
		/// </summary>
		[DataMember,
		Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			set
			{
				// Assigning the value already held raises neither notification; for an int,
				// setting 5 over 5 is silent.
				if (this.mIdDocumento != value)
				{
					// The name passed to both notifications is a literal, so it must be edited by
					// hand if the property is renamed. Changing is raised before the write and
					// Changed after it, so code run by the first call reads the old value through
					// the getter and code run by the second reads the new one.
					this.RaiseNotifyPropertyChanging("IdDocumento");
					this.mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		private int mIdRiga;
		[DataMember,
		Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		private TipoFaseProduzione mTipoRiga;
		/// <summary>
		/// Enums compare by their underlying number. A new row holds the zero value of
		/// TipoFaseProduzione, whether or not the enum names one.
		/// </summary>
		[DataMember,
		Column(Name = "TipoRiga")]
		public TipoFaseProduzione TipoRiga
		{
			get { return mTipoRiga; }
			set
			{
				if (this.mTipoRiga != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRiga");
					this.mTipoRiga = value;
					this.RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		private StatoFaseProduzione mStatoFase;
		/// <summary>
		/// Maps to the short column Stato, while the property is StatoFase.
		/// </summary>
		[DataMember,
		Column(Name = "Stato")]
		public StatoFaseProduzione StatoFase
		{
			get { return mStatoFase; }
			set
			{
				if (this.mStatoFase != value)
				{
					this.RaiseNotifyPropertyChanging("StatoFase");
					this.mStatoFase = value;
					this.RaiseNotifyPropertyChanged("StatoFase");
				}
			}
		}

		private string mFase;
		[DataMember,
		Column(Name = "CodFase")]
		public string Fase
		{
			get { return mFase; }
			set
			{
				// String != compares contents, so an equal string from another instance is silent.
				// Null and the empty string count as different, so switching between them raises
				// both notifications.
				if (this.mFase != value)
				{
					this.RaiseNotifyPropertyChanging("Fase");
					this.mFase = value;
					this.RaiseNotifyPropertyChanged("Fase");
				}
			}
		}

		private string mDescrizione;
		[DataMember,
		Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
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

		private string mUnitaMisura;
		[DataMember,
		Column(Name = "CodUnMis")]
		public string UnitaMisura
		{
			get { return mUnitaMisura; }
			set
			{
				if (this.mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");
					this.mUnitaMisura = value;
					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		private decimal mQuantitaDaLavorare;
		[DataMember,
		Column(Name = "QtaDaLavorare")]
		public decimal QuantitaDaLavorare
		{
			get { return mQuantitaDaLavorare; }
			set
			{
				// Decimal equality ignores scale: 2.5m equals 2.50m, so assigning 2.50m over 2.5m
				// keeps the stored 2.5m and raises nothing, which changes how the value later
				// formats.
				if (this.mQuantitaDaLavorare != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaDaLavorare");
					this.mQuantitaDaLavorare = value;
					this.RaiseNotifyPropertyChanged("QuantitaDaLavorare");
				}
			}
		}

		/// <summary>
		/// Nothing here checks QuantitaLavorata against QuantitaDaLavorare, so a worked quantity
		/// larger than the quantity to work is stored as given.
		/// </summary>
		private decimal mQuantitaLavorata;
		[DataMember,
		Column(Name = "QtaLavorata")]
		public decimal QuantitaLavorata
		{
			get { return mQuantitaLavorata; }
			set
			{
				if (this.mQuantitaLavorata != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaLavorata");
					this.mQuantitaLavorata = value;
					this.RaiseNotifyPropertyChanged("QuantitaLavorata");
				}
			}
		}

		private int mTempoManodoperaPreventivo;
		/// <summary>
		/// The time figures are ints, while the cost figures below are decimals. No code here
		/// computes a difference or ratio between a preventivo value and its consuntivo pair.
		/// </summary>
		[DataMember,
		Column(Name = "TempoManPrev")]
		public int TempoManodoperaPreventivo
		{
			get { return mTempoManodoperaPreventivo; }
			set
			{
				if (this.mTempoManodoperaPreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("TempoManodoperaPreventivo");
					this.mTempoManodoperaPreventivo = value;
					this.RaiseNotifyPropertyChanged("TempoManodoperaPreventivo");
				}
			}
		}

		private int mTempoManodoperaConsuntivo;
		[DataMember,
		Column(Name = "TempoManCons")]
		public int TempoManodoperaConsuntivo
		{
			get { return mTempoManodoperaConsuntivo; }
			set
			{
				if (this.mTempoManodoperaConsuntivo != value)
				{
					this.RaiseNotifyPropertyChanging("TempoManodoperaConsuntivo");
					this.mTempoManodoperaConsuntivo = value;
					this.RaiseNotifyPropertyChanged("TempoManodoperaConsuntivo");
				}
			}
		}

		private int mTempoLavorazionePreventivo;
		[DataMember,
		Column(Name = "TempoLavPrev")]
		public int TempoLavorazionePreventivo
		{
			get { return mTempoLavorazionePreventivo; }
			set
			{
				if (this.mTempoLavorazionePreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("TempoLavorazionePreventivo");
					this.mTempoLavorazionePreventivo = value;
					this.RaiseNotifyPropertyChanged("TempoLavorazionePreventivo");
				}
			}
		}

		private int mTempoLavorazioneConsuntivo;
		[DataMember,
		Column(Name = "TempoLavCons")]
		public int TempoLavorazioneConsuntivo
		{
			get { return mTempoLavorazioneConsuntivo; }
			set
			{
				if (this.mTempoLavorazioneConsuntivo != value)
				{
					this.RaiseNotifyPropertyChanging("TempoLavorazioneConsuntivo");
					this.mTempoLavorazioneConsuntivo = value;
					this.RaiseNotifyPropertyChanged("TempoLavorazioneConsuntivo");
				}
			}
		}

		private decimal mCostoManodoperaPreventivo;
		/// <summary>
		/// Each cost is stored as set; nothing here derives a cost from the matching time figure.
		/// </summary>
		[DataMember,
		Column(Name = "CostoManPrev")]
		public decimal CostoManodoperaPreventivo
		{
			get { return mCostoManodoperaPreventivo; }
			set
			{
				if (this.mCostoManodoperaPreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("CostoManodoperaPreventivo");
					this.mCostoManodoperaPreventivo = value;
					this.RaiseNotifyPropertyChanged("CostoManodoperaPreventivo");
				}
			}
		}

		private decimal mCostoManodoperaConsuntivo;
		[DataMember,
		Column(Name = "CostoManCons")]
		public decimal CostoManodoperaConsuntivo
		{
			get { return mCostoManodoperaConsuntivo; }
			set
			{
				if (this.mCostoManodoperaConsuntivo != value)
				{
					this.RaiseNotifyPropertyChanging("CostoManodoperaConsuntivo");
					this.mCostoManodoperaConsuntivo = value;
					this.RaiseNotifyPropertyChanged("CostoManodoperaConsuntivo");
				}
			}
		}

		private decimal mCostoLavorazionePreventivo;
		[DataMember,
		Column(Name = "CostoLavPrev")]
		public decimal CostoLavorazionePreventivo
		{
			get { return mCostoLavorazionePreventivo; }
			set
			{
				if (this.mCostoLavorazionePreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("CostoLavorazionePreventivo");
					this.mCostoLavorazionePreventivo = value;
					this.RaiseNotifyPropertyChanged("CostoLavorazionePreventivo");
				}
			}
		}

		private decimal mCostoLavorazioneConsuntivo;
		[DataMember,
		Column(Name = "CostoLavCons")]
		public decimal CostoLavorazioneConsuntivo
		{
			get { return mCostoLavorazioneConsuntivo; }
			set
			{
				if (this.mCostoLavorazioneConsuntivo != value)
				{
					this.RaiseNotifyPropertyChanging("CostoLavorazioneConsuntivo");
					this.mCostoLavorazioneConsuntivo = value;
					this.RaiseNotifyPropertyChanged("CostoLavorazioneConsuntivo");
				}
			}
		}

		/// <summary>
		/// Sets nothing, so a new row starts with ints and decimals at zero, strings null and enums
		/// at zero. No notification fires for these defaults, because no setter runs.
		/// </summary>
		public RigaAvanzamentoFasi() { }
	}
}
