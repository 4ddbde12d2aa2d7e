/*
 * Represents one row of the solicitation list as a temp-table item: an instalment for an
 * IdAnagrafica with due date, days overdue, solicitation type and date, debit, credit and balance
 * in two amount sets, currency, notes, a solicited flag, payment type and the source document date
 * and number. Each property is a data member mapped to a column, and each setter raises changing,
 * stores the value, then raises changed, only when the value differs. Two properties map to
 * columns with another name, so the data side uses the column name while change notifications
 * carry the property name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
	/// <summary>
	/// Entity slave per la distinta dei solleciti.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSollecitiSlaveRC : AbstractTempTableItem
	{
		/// <summary>
		/// A plain mapped string that nothing in this class reads, so its content and format come
		/// entirely from whoever fills the row.
		/// </summary>
		private string mRelation;
		
		private int mIdAnagrafica;
	
		private DateTime mDataScadenza;
		
		/// <summary>
		/// Stored, not computed: it does not follow DataScadenza, so a later change of the due date
		/// leaves it as it was until it is set again.
		/// </summary>
		private int mGiorniScaduto;
		
		/// <summary>
		/// Declared int here but short in DistintaSollecitoDaSalvare and TipologieSollecitiEntity,
		/// so copying a type from this row into those needs an explicit cast.
		/// </summary>
		private int mTipoSollecito;
		
		private DateTime mDataSollecito;
		
		private string mPartita;
		
		/// <summary>
		/// short, unlike the int NrRata of DettaglioScadenze, so instalment numbers above 32767
		/// cannot be held here.
		/// </summary>
		private short mNrRata;
		
		private string mDivisaApertura;
		
		private decimal mDare;
		
		private decimal mAvere;
		
		private decimal mSaldo;
		
		private decimal mDareVB;
		
		private decimal mAvereVB;
		
		private decimal mSaldoVB;
		
		private string mAnnotazioni;
		
		/// <summary>
		/// Independent of DataSollecito: no setter links the two, so a row can carry a solicitation
		/// date with the flag false, or the reverse.
		/// </summary>
		private bool mSollecitato;
		
		private int mIdTipologiaPagamento;
		
		private string mDescrizionePagamento;
		
		private DateTime mDataDocumento;
		
		private string mNumeroDocumento;

		[DataMember]
		[Column(Name = "Relation")]
		public string Relation
		{
			get { return mRelation; }
			set
			{
				if (mRelation != value)
				{
					RaiseNotifyPropertyChanging("Relation");
					mRelation = value;
					RaiseNotifyPropertyChanged("Relation");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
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

		[DataMember]
		[Column(Name = "DataScadenza")]
		public DateTime DataScadenza
		{
			get { return mDataScadenza; }
			set
			{
				// The field starts at default(DateTime), which is DateTime.MinValue, so assigning
				// MinValue to a fresh row raises no event.
				if (mDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("DataScadenza");
					mDataScadenza = value;
					RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "GiorniScaduto")]
		public int GiorniScaduto
		{
			get { return mGiorniScaduto; }
			set
			{
				if (mGiorniScaduto != value)
				{
					RaiseNotifyPropertyChanging("GiorniScaduto");
					mGiorniScaduto = value;
					RaiseNotifyPropertyChanged("GiorniScaduto");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoSollecito")]
		public int TipoSollecito
		{
			get { return mTipoSollecito; }
			set
			{
				if (mTipoSollecito != value)
				{
					RaiseNotifyPropertyChanging("TipoSollecito");
					mTipoSollecito = value;
					RaiseNotifyPropertyChanged("TipoSollecito");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataSollecito")]
		public DateTime DataSollecito
		{
			get { return mDataSollecito; }
			set
			{
				if (mDataSollecito != value)
				{
					RaiseNotifyPropertyChanging("DataSollecito");
					mDataSollecito = value;
					RaiseNotifyPropertyChanged("DataSollecito");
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
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		[DataMember]
		[Column(Name = "NrRata")]
		public short NrRata
		{
			get { return mNrRata; }
			set
			{
				if (mNrRata != value)
				{
					RaiseNotifyPropertyChanging("NrRata");
					mNrRata = value;
					RaiseNotifyPropertyChanged("NrRata");
				}
			}
		}

		[DataMember]
		[Column(Name = "DivisaApertura")]
		public string DivisaApertura
		{
			get { return mDivisaApertura; }
			set
			{
				if (mDivisaApertura != value)
				{
					RaiseNotifyPropertyChanging("DivisaApertura");
					mDivisaApertura = value;
					RaiseNotifyPropertyChanged("DivisaApertura");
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
			// Not derived from Dare and Avere: with Dare 100 and Avere 40, Saldo still holds
			// whatever was last assigned, not 60.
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
		[Column(Name = "Sollecitato")]
		public bool Sollecitato
		{
			get { return mSollecitato; }
			set
			{
				if (mSollecitato != value)
				{
					RaiseNotifyPropertyChanging("Sollecitato");
					mSollecitato = value;
					RaiseNotifyPropertyChanged("Sollecitato");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdTipologiaPagamento")]
		public int IdTipologiaPagamento
		{
			get { return mIdTipologiaPagamento; }
			set
			{
				if (mIdTipologiaPagamento != value)
				{
					RaiseNotifyPropertyChanging("IdTipologiaPagamento");
					mIdTipologiaPagamento = value;
					RaiseNotifyPropertyChanged("IdTipologiaPagamento");
				}
			}
		}

		/// <summary>
		/// The mapped column is Descrizione while notifications report DescrizionePagamento, so
		/// binding code must listen for the property name, not the column name.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string DescrizionePagamento
		{
			get { return mDescrizionePagamento; }
			set
			{
				if (mDescrizionePagamento != value)
				{
					RaiseNotifyPropertyChanging("DescrizionePagamento");
					mDescrizionePagamento = value;
					RaiseNotifyPropertyChanged("DescrizionePagamento");
				}
			}
		}

		/// <summary>
		/// Mapped to column DataDoc: the Column name ties the value to the data, and the property
		/// name is what the notifications report.
		/// </summary>
		[DataMember]
		[Column(Name = "DataDoc")]
		public DateTime DataDocumento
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

		[DataMember]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					// Raised after the field update, so handlers of the changed event already read
					// the new NumeroDocumento.
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}
	}
}
