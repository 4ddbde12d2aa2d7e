/*
 * Holds the state of a compensation of open items. Two TempTable references carry the installment
 * lists (Scadenze and AperturePeriodo), Current holds one row, and the remaining fields describe
 * the opening installment, its counterparty, dates, debit/credit amounts and totals. Each property
 * setter follows the same pattern: compare with the stored value, raise PropertyChanging, assign,
 * raise PropertyChanged, and do nothing when the value is unchanged. The class computes none of
 * its values from the others. Scostamento, TotaleChiusure and TotaleScadenza hold whatever is
 * assigned to them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// The data contract namespace is part of the serialized form, so payloads written under a
	/// different namespace are not matched to this type.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CompensaPartiteEntity : AbstractModalEntity
	{
		/// <summary>
		/// The setter stores the caller's TempTable reference as it is, so later edits to that
		/// table object are seen through this property.
		/// </summary>
		private TempTable mScadenze;

        private RigaTemporaneoScadenzeManutenzione mCurrent;

        private int mIdScadenzaApertura;

		private int mNrRataApertura;

		private int mRataApertura;

		private TipoAnagrafica mTipoAnagrafica;

		private string mRagioneSociale;

		private DateTime mDataScadenza;

		private DateTime mDataDoc;

		private decimal mDareVB;

		private decimal mAvereVB;

		private decimal mDare;

		private decimal mAvere;

		private string mDivisaApertura;

		private TempTable mAperturePeriodo;
		
        private decimal mScostamento;

		private decimal mTotaleChiusure;

		private decimal mTotaleScadenza;

		#region Properties

		[DataMember]
		public TempTable Scadenze
		{
			get
			{
				return this.mScadenze;
			}
			set
			{
				// The comparison is by reference because of the object casts. Assigning a
				// different table with identical rows still raises both events, while editing rows
				// inside the same instance raises neither.
				bool changed = (object)this.mScadenze != (object)value;
				if (changed)
				{
					// PropertyChanging is raised before the assignment, so handlers reading the
					// getter see the old table. PropertyChanged comes after, when the getter
					// returns the new one.
					base.RaiseNotifyPropertyChanging("Scadenze");
					this.mScadenze = value;
					base.RaiseNotifyPropertyChanged("Scadenze");
				}
			}
		}

        [DataMember]
		public RigaTemporaneoScadenzeManutenzione Current
		{
			get
			{
				return this.mCurrent;
			}
			set
			{
				// Current is also compared by reference, so only assigning another row object
				// counts as a change.
				bool changed = (object)this.mCurrent != (object)value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("Current");
					this.mCurrent = value;
					base.RaiseNotifyPropertyChanged("Current");
				}
			}
		}

		[DataMember]
		public int IdScadenzaApertura
		{
			get
			{
				return this.mIdScadenzaApertura;
			}
			set
			{
				// Integer comparison: setting the same id again raises no events.
				bool changed = this.mIdScadenzaApertura != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("IdScadenzaApertura");
					this.mIdScadenzaApertura = value;
					base.RaiseNotifyPropertyChanged("IdScadenzaApertura");
				}
			}
		}

		[DataMember]
		public int NrRataApertura
		{
			get
			{
				return this.mNrRataApertura;
			}
			set
			{
				bool changed = this.mNrRataApertura != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("NrRataApertura");
					this.mNrRataApertura = value;
					base.RaiseNotifyPropertyChanged("NrRataApertura");
				}
			}
		}

		[DataMember]
		public int RataApertura
		{
			get
			{
				return this.mRataApertura;
			}
			set
			{
				bool changed = this.mRataApertura != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("RataApertura");
					this.mRataApertura = value;
					base.RaiseNotifyPropertyChanged("RataApertura");
				}
			}
		}

		[DataMember]
		public TipoAnagrafica TipoAnagrafica
		{
			get
			{
				return this.mTipoAnagrafica;
			}
			set
			{
				bool changed = this.mTipoAnagrafica != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("TipoAnagrafica");
					this.mTipoAnagrafica = value;
					base.RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		[DataMember]
		public string RagioneSociale
		{
			get
			{
				return this.mRagioneSociale;
			}
			set
			{
				// String != compares content, not identity, so an equal string from another source
				// raises nothing. A change from null to "" does count as a change and raises both
				// events.
				bool changed = this.mRagioneSociale != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					base.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		[DataMember]
		public DateTime DataScadenza
		{
			get
			{
				return this.mDataScadenza;
			}
			set
			{
				// DateTime equality compares ticks only. Two values with the same instant but a
				// different Kind are treated as equal, so no event is raised and the old Kind is
				// kept.
				bool changed = this.mDataScadenza != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("DataScadenza");
					this.mDataScadenza = value;
					base.RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		[DataMember]
		public DateTime DataDoc
		{
			get
			{
				return this.mDataDoc;
			}
			set
			{
				bool changed = this.mDataDoc != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("DataDoc");
					this.mDataDoc = value;
					base.RaiseNotifyPropertyChanged("DataDoc");
				}
			}
		}

		[DataMember]
		public decimal DareVB
		{
			get
			{
				return this.mDareVB;
			}
			set
			{
				// Decimal comparison is numeric. With 1.0m stored, assigning 1.00m counts as
				// equal, raises no event and keeps the stored 1.0m with its scale.
				bool changed = this.mDareVB != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("DareVB");
					this.mDareVB = value;
					base.RaiseNotifyPropertyChanged("DareVB");
				}
			}
		}

		[DataMember]
		[Column(Name = "ImportoAvereVB")]
		public decimal AvereVB
		{
			get
			{
				return this.mAvereVB;
			}
			set
			{
				bool changed = this.mAvereVB != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("AvereVB");
					this.mAvereVB = value;
					base.RaiseNotifyPropertyChanged("AvereVB");
				}
			}
		}

		[DataMember]
		public decimal Dare
		{
			get
			{
				return this.mDare;
			}
			set
			{
				bool changed = this.mDare != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("Dare");
					this.mDare = value;
					base.RaiseNotifyPropertyChanged("Dare");
				}
			}
		}

		[DataMember]
		public decimal Avere
		{
			get
			{
				return this.mAvere;
			}
			set
			{
				bool changed = this.mAvere != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("Avere");
					this.mAvere = value;
					base.RaiseNotifyPropertyChanged("Avere");
				}
			}
		}

        [DataMember]
		public string DivisaApertura
		{
			get
			{
				return this.mDivisaApertura;
			}
			set
			{
				// Same string comparison as RagioneSociale: an equal currency code raises no
				// event.
				bool changed = this.mDivisaApertura != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("DivisaApertura");
					this.mDivisaApertura = value;
					base.RaiseNotifyPropertyChanged("DivisaApertura");
				}
			}
		}

		[DataMember]
		public TempTable AperturePeriodo
		{
			get
			{
				return this.mAperturePeriodo;
			}
			set
			{
				// Reference comparison as in Scadenze. This table is a separate object from
				// Scadenze and is replaced independently of it.
				bool changed = (object)this.mAperturePeriodo != (object)value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("AperturePeriodo");
					this.mAperturePeriodo = value;
					base.RaiseNotifyPropertyChanged("AperturePeriodo");
				}
			}
		}

		[DataMember]
		public decimal Scostamento
		{
			get
			{
				return this.mScostamento;
			}
			set
			{
				// Scostamento is stored exactly as assigned. Nothing in this class relates it to
				// Dare, Avere, TotaleChiusure or TotaleScadenza.
				bool changed = this.mScostamento != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("Scostamento");
					this.mScostamento = value;
					base.RaiseNotifyPropertyChanged("Scostamento");
				}
			}
		}

		[DataMember]
		public decimal TotaleChiusure
		{
			get
			{
				return this.mTotaleChiusure;
			}
			set
			{
				// Totals use numeric decimal comparison, so rewriting an equal total raises no
				// notification.
				bool changed = this.mTotaleChiusure != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("TotaleChiusure");
					this.mTotaleChiusure = value;
					base.RaiseNotifyPropertyChanged("TotaleChiusure");
				}
			}
		}

		[DataMember]
		public decimal TotaleScadenza
		{
			get
			{
				return this.mTotaleScadenza;
			}
			set
			{
				bool changed = this.mTotaleScadenza != value;
				if (changed)
				{
					base.RaiseNotifyPropertyChanging("TotaleScadenza");
					this.mTotaleScadenza = value;
					base.RaiseNotifyPropertyChanged("TotaleScadenza");
				}
			}
		}

		#endregion
	}
}
