/*
 * Represents one step of a quantity-based discount scale as a temporary-table item. Each step has
 * a quantity range QtaDa to QtaA for an article code, a unit value, four discount percentages and
 * a discount amount. Each setter raises the changing and changed notifications only when the value
 * actually differs. No setter checks ranges, so an inverted quantity range or a percentage above
 * 100 is stored as given.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaScalaSconti : AbstractTempTableItem
	{
		#region Data Members Definition

		/// <summary>
		/// Four integer ids, each mapped to a column of the same name; they stay 0 until set.
		/// </summary>
		private int mIdListino;
		private int mIdValidita;
		private int mIdRiga;
		private int mIdRigaQta;
		private int mNumeroRiga;
		private string mCodArt;
		private decimal mQtaDa;
		private decimal mQtaA;
		private decimal mValoreUnitario;
		private decimal mPercSconto1;
		private decimal mPercSconto2;
		private decimal mPercSconto3;
		private decimal mPercSconto4;
		private decimal mImportoSconto;

		#endregion

		[DataMember]
		[Column(Name = "IdListino")]
		public int IdListino
		{
			get { return mIdListino; }
			set
			{
				if (mIdListino != value)
				{
					RaiseNotifyPropertyChanging("IdListino");
					mIdListino = value;
					RaiseNotifyPropertyChanged("IdListino");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdValidita")]
		public int IdValidita
		{
			get { return mIdValidita; }
			set
			{
				if (mIdValidita != value)
				{
					RaiseNotifyPropertyChanging("IdValidita");
					mIdValidita = value;
					RaiseNotifyPropertyChanged("IdValidita");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaQta")]
		public int IdRigaQta
		{
			get { return mIdRigaQta; }
			set
			{
				if (mIdRigaQta != value)
				{
					RaiseNotifyPropertyChanging("IdRigaQta");
					mIdRigaQta = value;
					RaiseNotifyPropertyChanged("IdRigaQta");
				}
			}
		}

		/// <summary>
		/// Property and column names differ here: NumeroRiga maps to the column NrRigaQta.
		/// </summary>
		[DataMember]
		[Column(Name = "NrRigaQta")]
		public int NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				if (mNumeroRiga != value)
				{
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		/// <summary>
		/// String comparison is by value, so assigning an equal string from another instance raises
		/// nothing, while switching between null and empty does raise.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string CodArt
		{
			get { return mCodArt; }
			set
			{
				if (mCodArt != value)
				{
					RaiseNotifyPropertyChanging("CodArt");
					mCodArt = value;
					RaiseNotifyPropertyChanged("CodArt");
				}
			}
		}

		/// <summary>
		/// Decimal equality ignores scale, so setting 5.00 while 5.0 is stored raises no
		/// notification and keeps the 5.0 representation.
		/// </summary>
		[DataMember]
		[Column(Name = "QtaDa")]
		public decimal QtaDa
		{
			get { return mQtaDa; }
			set
			{
				if (mQtaDa != value)
				{
					RaiseNotifyPropertyChanging("QtaDa");
					mQtaDa = value;
					RaiseNotifyPropertyChanged("QtaDa");
				}
			}
		}

		[DataMember]
		[Column(Name = "QtaA")]
		public decimal QtaA
		{
			get { return mQtaA; }
			set
			{
				if (mQtaA != value)
				{
					RaiseNotifyPropertyChanging("QtaA");
					mQtaA = value;
					RaiseNotifyPropertyChanged("QtaA");
				}
			}
		}
		
		/// <summary>
		/// ValoreUnitario, the PercentualeSconto columns and ImportoSconto use the same column
		/// names in RigaSelezioneProdottoListino.
		/// </summary>
		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get { return mValoreUnitario; }
			set
			{
				if (mValoreUnitario != value)
				{
					RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		/// <summary>
		/// The four percentages are independent fields mapped to PercentualeSconto1 through
		/// PercentualeSconto4; nothing in this class combines them or derives ImportoSconto from
		/// them.
		/// </summary>
		[DataMember]
		[Column(Name = "PercentualeSconto1")]
		public decimal PercSconto1
		{
			get { return mPercSconto1; }
			set
			{
				if (mPercSconto1 != value)
				{
					RaiseNotifyPropertyChanging("PercSconto1");
					mPercSconto1 = value;
					RaiseNotifyPropertyChanged("PercSconto1");
				}
			}
		}

		[DataMember]
		[Column(Name = "PercentualeSconto2")]
		public decimal PercSconto2
		{
			get { return mPercSconto2; }
			set
			{
				if (mPercSconto2 != value)
				{
					RaiseNotifyPropertyChanging("PercSconto2");
					mPercSconto2 = value;
					RaiseNotifyPropertyChanged("PercSconto2");
				}
			}
		}

		[DataMember]
		[Column(Name = "PercentualeSconto3")]
		public decimal PercSconto3
		{
			get { return mPercSconto3; }
			set
			{
				if (mPercSconto3 != value)
				{
					RaiseNotifyPropertyChanging("PercSconto3");
					mPercSconto3 = value;
					RaiseNotifyPropertyChanged("PercSconto3");
				}
			}
		}

		[DataMember]
		[Column(Name = "PercentualeSconto4")]
		public decimal PercSconto4
		{
			get { return mPercSconto4; }
			set
			{
				if (mPercSconto4 != value)
				{
					RaiseNotifyPropertyChanging("PercSconto4");
					mPercSconto4 = value;
					RaiseNotifyPropertyChanged("PercSconto4");
				}
			}
		}

		[DataMember]
		[Column(Name = "ImportoSconto")]
		public decimal ImportoSconto
		{
			get { return mImportoSconto; }
			set
			{
				if (mImportoSconto != value)
				{
					RaiseNotifyPropertyChanging("ImportoSconto");
					mImportoSconto = value;
					RaiseNotifyPropertyChanged("ImportoSconto");
				}
			}
		}
	}
}
