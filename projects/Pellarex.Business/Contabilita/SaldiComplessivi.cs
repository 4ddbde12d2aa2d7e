/*
 * Holds one row of balance figures: two Int16 codes, two Int32 keys, an account code string and
 * nine decimal amounts. These are exposed as properties that are data-contract serialized and
 * tagged with Column attributes of the same names. Every setter follows one order: skip if the new
 * value equals the stored one, raise the changing notification, store, then raise the changed
 * notification. No amount is computed or checked here; each keeps whatever a caller last set.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class SaldiComplessivi : AbstractTempTableItem
    {	
		/// <summary>
		/// Backing field; only the property carries DataMember, so serialization reads and writes
		/// through the property setter and its notifications.
		/// </summary>
		private Int16 mTipoCliFor;
        [DataMember]
        [Column(Name="TipoCliFor")]
		public Int16 TipoCliFor
		{
			get { return mTipoCliFor; }
			set 
			{
				// The equality check means reassigning the current value raises nothing, so
				// listeners see only real changes; changing fires before the store, while the old
				// value is still readable.
				if (mTipoCliFor != value)
				{
					RaiseNotifyPropertyChanging("TipoCliFor");
					mTipoCliFor = value;
					RaiseNotifyPropertyChanged("TipoCliFor");
				}
			}
        }
		
		private Int16 mTipoConto;
        [DataMember]
        [Column(Name="TipoConto")]
		public Int16 TipoConto
		{
			get { return mTipoConto; }
			set 
			{
				if (mTipoConto != value)
				{
					RaiseNotifyPropertyChanging("TipoConto");
					mTipoConto = value;
					RaiseNotifyPropertyChanged("TipoConto");
				}
			}
        }
		
		private Int32 mIdCliFor;
        [DataMember]
        [Column(Name="IdCliFor")]
		public Int32 IdCliFor
		{
			get { return mIdCliFor; }
			set 
			{
				if (mIdCliFor != value)
				{
					RaiseNotifyPropertyChanging("IdCliFor");
					mIdCliFor = value;
					RaiseNotifyPropertyChanged("IdCliFor");
				}
			}
        }
		
		private Int32 mNroControllo;
        [DataMember]
        [Column(Name="NroControllo")]
		public Int32 NroControllo
		{
			get { return mNroControllo; }
			set 
			{
				if (mNroControllo != value)
				{
					RaiseNotifyPropertyChanging("NroControllo");
					mNroControllo = value;
					RaiseNotifyPropertyChanged("NroControllo");
				}
			}
        }
		
		/// <summary>
		/// The nine decimals form three groups, Iniziale, Periodo and Finale, each with Dare, Avere
		/// and Saldo; nothing here links them, so a Saldo value changes only when set directly.
		/// </summary>
		private Decimal mDareIniziale;
        [DataMember]
        [Column(Name="DareIniziale")]
		public Decimal DareIniziale
		{
			get { return mDareIniziale; }
			set 
			{
				// Decimal equality ignores trailing zeros, so assigning 10.0 over a stored 10.00
				// counts as no change and the stored scale stays 10.00.
				if (mDareIniziale != value)
				{
					RaiseNotifyPropertyChanging("DareIniziale");
					mDareIniziale = value;
					RaiseNotifyPropertyChanged("DareIniziale");
				}
			}
        }
		
		private Decimal mAvereIniziale;
        [DataMember]
        [Column(Name="AvereIniziale")]
		public Decimal AvereIniziale
		{
			get { return mAvereIniziale; }
			set 
			{
				if (mAvereIniziale != value)
				{
					RaiseNotifyPropertyChanging("AvereIniziale");
					mAvereIniziale = value;
					RaiseNotifyPropertyChanged("AvereIniziale");
				}
			}
        }
		
		private Decimal mSaldoIniziale;
        [DataMember]
        [Column(Name="SaldoIniziale")]
		public Decimal SaldoIniziale
		{
			get { return mSaldoIniziale; }
			set 
			{
				if (mSaldoIniziale != value)
				{
					RaiseNotifyPropertyChanging("SaldoIniziale");
					mSaldoIniziale = value;
					RaiseNotifyPropertyChanged("SaldoIniziale");
				}
			}
        }
		
		private Decimal mDarePeriodo;
        [DataMember]
        [Column(Name="DarePeriodo")]
		public Decimal DarePeriodo
		{
			get { return mDarePeriodo; }
			set 
			{
				if (mDarePeriodo != value)
				{
					RaiseNotifyPropertyChanging("DarePeriodo");
					mDarePeriodo = value;
					RaiseNotifyPropertyChanged("DarePeriodo");
				}
			}
        }
		
		private Decimal mAverePeriodo;
        [DataMember]
        [Column(Name="AverePeriodo")]
		public Decimal AverePeriodo
		{
			get { return mAverePeriodo; }
			set 
			{
				if (mAverePeriodo != value)
				{
					RaiseNotifyPropertyChanging("AverePeriodo");
					mAverePeriodo = value;
					RaiseNotifyPropertyChanged("AverePeriodo");
				}
			}
        }
		
		private Decimal mSaldoPeriodo;
        [DataMember]
        [Column(Name="SaldoPeriodo")]
		public Decimal SaldoPeriodo
		{
			get { return mSaldoPeriodo; }
			set 
			{
				if (mSaldoPeriodo != value)
				{
					RaiseNotifyPropertyChanging("SaldoPeriodo");
					mSaldoPeriodo = value;
					RaiseNotifyPropertyChanged("SaldoPeriodo");
				}
			}
        }
		
		private Decimal mDareFinale;
        [DataMember]
        [Column(Name="DareFinale")]
		public Decimal DareFinale
		{
			get { return mDareFinale; }
			set 
			{
				if (mDareFinale != value)
				{
					RaiseNotifyPropertyChanging("DareFinale");
					mDareFinale = value;
					RaiseNotifyPropertyChanged("DareFinale");
				}
			}
        }
		
		private Decimal mAvereFinale;
        [DataMember]
        [Column(Name="AvereFinale")]
		public Decimal AvereFinale
		{
			get { return mAvereFinale; }
			set 
			{
				if (mAvereFinale != value)
				{
					RaiseNotifyPropertyChanging("AvereFinale");
					mAvereFinale = value;
					RaiseNotifyPropertyChanged("AvereFinale");
				}
			}
        }
		
		private Decimal mSaldoFinale;
        [DataMember]
        [Column(Name="SaldoFinale")]
		public Decimal SaldoFinale
		{
			get { return mSaldoFinale; }
			set 
			{
				if (mSaldoFinale != value)
				{
					RaiseNotifyPropertyChanging("SaldoFinale");
					mSaldoFinale = value;
					RaiseNotifyPropertyChanged("SaldoFinale");
				}
			}
        }
		
		private string mCodConto;
        [DataMember]
        [Column(Name="CodConto")]
		public string CodConto
		{
			get { return mCodConto; }
			set 
			{
				// String != compares by value, so an equal string from another instance raises
				// nothing, while null and the empty string count as different and do raise
				// notifications.
				if (mCodConto != value)
				{
					RaiseNotifyPropertyChanging("CodConto");
					mCodConto = value;
					RaiseNotifyPropertyChanged("CodConto");
				}
			}
        }

        /// <summary>
        /// Leaves every field at its default: zero for the codes, keys and amounts, and null for
        /// CodConto.
        /// </summary>
        public SaldiComplessivi()
        {
        }
    }
}
