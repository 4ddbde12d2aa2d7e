/*
 * Holds one row of the customer due-date schedule as a temp-table item: an instalment with its
 * debit, credit and balance amounts in two sets (plain and VB suffixed), due date, unpaid flag,
 * currency code, notes, payment type and the customer and company bank descriptions. Every
 * property is a data-contract member mapped to the column of the same name. Every setter follows
 * one pattern: when the new value differs, it raises the changing notification, stores the value,
 * then raises the changed notification, so listeners see the old value first and the new one
 * after.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
	/// <summary>
	/// Entity slave per la maschera dello scadenzario clienti.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DettaglioScadenze : AbstractTempTableItem
	{

		/// <summary>
		/// Stored as int, while RigaSollecitiSlaveRC keeps NrRata as short, so copying from that
		/// type widens implicitly but copying back needs an explicit cast.
		/// </summary>
		private int mNrRata;

		/// <summary>
		/// Nothing in this class assigns it, so it stays 0 until a caller sets it.
		/// </summary>
		private int mIdSollecito;

		private decimal mDare;

		private decimal mAvere;

		private decimal mSaldo;

		private decimal mDareVB;

		private decimal mAvereVB;

		private decimal mSaldoVB;

		private DateTime mDataScadenza;

		private bool mRataInsoluta;

		private string mPartita;

		private string mCodDivisa;

		private string mAnnotazioni;

		private string mTipologiaPagamento;

		private string mBancaCliente;

		private string mBancaDitta;

		[DataMember]
		[Column(Name = "NrRata")]
		public int NrRata
		{
			get { return mNrRata; }
			set
			{
				// Guard on unchanged values: assigning the same number again raises neither
				// notification and leaves the field untouched.
				if (mNrRata != value)
				{
					RaiseNotifyPropertyChanging("NrRata");
					mNrRata = value;
					RaiseNotifyPropertyChanged("NrRata");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdSollecito")]
		public int IdSollecito
		{
			get { return mIdSollecito; }
			set
			{
				if (mIdSollecito != value)
				{
					RaiseNotifyPropertyChanging("IdSollecito");
					mIdSollecito = value;
					RaiseNotifyPropertyChanged("IdSollecito");
				}
			}
		}

		[DataMember]
		[Column(Name = "Dare")]
		public decimal Dare
		{
			get { return mDare; }
			set
			{
				// decimal equality ignores scale, so assigning 10.00m over a stored 10.0m counts
				// as no change, raises no event and keeps the stored 10.0.
				if (mDare != value)
				{
					RaiseNotifyPropertyChanging("Dare");
					mDare = value;
					RaiseNotifyPropertyChanged("Dare");
				}
			}
		}

		[DataMember]
		[Column(Name = "Avere")]
		public decimal Avere
		{
			get { return mAvere; }
			set
			{
				if (mAvere != value)
				{
					RaiseNotifyPropertyChanging("Avere");
					mAvere = value;
					RaiseNotifyPropertyChanged("Avere");
				}
			}
		}

		[DataMember]
		[Column(Name = "Saldo")]
		public decimal Saldo
		{
			get { return mSaldo; }
			set
			{
				if (mSaldo != value)
				{
					RaiseNotifyPropertyChanging("Saldo");
					mSaldo = value;
					RaiseNotifyPropertyChanged("Saldo");
				}
			}
		}

		[DataMember]
		[Column(Name = "DareVB")]
		public decimal DareVB
		{
			get { return mDareVB; }
			set
			{
				if (mDareVB != value)
				{
					RaiseNotifyPropertyChanging("DareVB");
					mDareVB = value;
					RaiseNotifyPropertyChanged("DareVB");
				}
			}
		}

		[DataMember]
		[Column(Name = "AvereVB")]
		public decimal AvereVB
		{
			get { return mAvereVB; }
			set
			{
				if (mAvereVB != value)
				{
					RaiseNotifyPropertyChanging("AvereVB");
					mAvereVB = value;
					RaiseNotifyPropertyChanged("AvereVB");
				}
			}
		}

		[DataMember]
		[Column(Name = "SaldoVB")]
		public decimal SaldoVB
		{
			get { return mSaldoVB; }
			set
			{
				if (mSaldoVB != value)
				{
					RaiseNotifyPropertyChanging("SaldoVB");
					mSaldoVB = value;
					RaiseNotifyPropertyChanged("SaldoVB");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataScadenza")]
		public DateTime DataScadenza
		{
			get { return mDataScadenza; }
			set
			{
				// DateTime inequality compares ticks only, so a value that differs just in Kind at
				// the same tick count is ignored and not stored.
				if (mDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("DataScadenza");
					mDataScadenza = value;
					RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "RataInsoluta")]
		public bool RataInsoluta
		{
			get { return mRataInsoluta; }
			set
			{
				if (mRataInsoluta != value)
				{
					RaiseNotifyPropertyChanging("RataInsoluta");
					mRataInsoluta = value;
					RaiseNotifyPropertyChanged("RataInsoluta");
				}
			}
		}

		[DataMember]
		[Column(Name = "Partita")]
		public string Partita
		{
			get { return mPartita; }
			set
			{
				// string != compares contents, not references, but null and empty differ, so
				// changing null to an empty string does raise both notifications.
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodDivisa")]
		public string CodDivisa
		{
			get { return mCodDivisa; }
			set
			{
				if (mCodDivisa != value)
				{
					RaiseNotifyPropertyChanging("CodDivisa");
					mCodDivisa = value;
					RaiseNotifyPropertyChanged("CodDivisa");
				}
			}
		}

		[DataMember]
		[Column(Name = "Annotazioni")]
		public string Annotazioni
		{
			get { return mAnnotazioni; }
			set
			{
				if (mAnnotazioni != value)
				{
					RaiseNotifyPropertyChanging("Annotazioni");
					mAnnotazioni = value;
					RaiseNotifyPropertyChanged("Annotazioni");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipologiaPagamento")]
		public string TipologiaPagamento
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

		[DataMember]
		[Column(Name = "BancaCliente")]
		public string BancaCliente
		{
			get { return mBancaCliente; }
			set
			{
				if (mBancaCliente != value)
				{
					RaiseNotifyPropertyChanging("BancaCliente");
					mBancaCliente = value;
					RaiseNotifyPropertyChanged("BancaCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "BancaDitta")]
		public string BancaDitta
		{
			get { return mBancaDitta; }
			set
			{
				if (mBancaDitta != value)
				{
					RaiseNotifyPropertyChanging("BancaDitta");
					// The field is written between the two notifications, so handlers of the
					// changing event still read the old value through the getter.
					mBancaDitta = value;
					RaiseNotifyPropertyChanged("BancaDitta");
				}
			}
		}
	}
}
