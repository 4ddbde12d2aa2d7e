/*
 * Holds the head data of a movement keyed by IdMovCommessa, with a registration date and number, a
 * comment and a movement type. Each property is a data-contract member whose column comes from its
 * Column Name. Each setter raises the inherited changing and changed notifications around the
 * write, and only when the value differs.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class TestaExtracontabileCruscottoOperativoCommessa : AbstractTempTableItem
	{

		private int mIdMovCommessa;
		[DataMember,
		Column(Name = "IdMovCommessa")]
		public int IdMovCommessa
		{
			get { return mIdMovCommessa; }
			set
			{
				if (this.mIdMovCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("IdMovCommessa");
					this.mIdMovCommessa = value;
					this.RaiseNotifyPropertyChanged("IdMovCommessa");
				}
			}
		}

		private DateTime mDataRegistrazione;
		/// <summary>
		/// Maps to DataReg. TestaPreventivoCruscottoOperativoCommessa maps a property of the same
		/// name to DataRegistrazione, so the two do not share a column name.
		/// </summary>
		[DataMember,
		Column(Name = "DataReg")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if (this.mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					this.mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		private int mNumeroRegistrazione;
		/// <summary>
		/// Maps to NrReg. This is an int, so 0 is both the default and a storable value and cannot
		/// mark "not set".
		/// </summary>
		[DataMember,
		Column(Name = "NrReg")]
		public int NumeroRegistrazione
		{
			get { return mNumeroRegistrazione; }
			set
			{
				if (this.mNumeroRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroRegistrazione");
					this.mNumeroRegistrazione = value;
					this.RaiseNotifyPropertyChanged("NumeroRegistrazione");
				}
			}
		}

		private string mCommento;
		[DataMember,
		Column(Name = "Commento")]
		public string Commento
		{
			get { return mCommento; }
			set
			{
				if (this.mCommento != value)
				{
					this.RaiseNotifyPropertyChanging("Commento");
					this.mCommento = value;
					this.RaiseNotifyPropertyChanged("Commento");
				}
			}
		}

		private TipoMovimentoAnalitico mTipoMovimento;
		/// <summary>
		/// A new head holds the zero value of TipoMovimentoAnalitico; enum values compare by their
		/// underlying number.
		/// </summary>
		[DataMember,
		Column(Name = "TipoMovimento")]
		public TipoMovimentoAnalitico TipoMovimento
		{
			get { return mTipoMovimento; }
			set
			{
				if (this.mTipoMovimento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoMovimento");
					this.mTipoMovimento = value;
					this.RaiseNotifyPropertyChanged("TipoMovimento");
				}
			}
		}



		/// <summary>
		/// Sets nothing, so the date starts at DateTime.MinValue and Commento at null.
		/// </summary>
		public TestaExtracontabileCruscottoOperativoCommessa() { }
	}
}
