/*
 * Holds one BilancioRiclassificatoSlave temporary-table row in nine fields behind DataMember
 * properties, each with a Column attribute of the same name. Each setter raises changing and
 * changed notifications only when the value actually differs, storing it between the two. It
 * shares IdRiga (short), IdBilancio (int), CodiceTree and Descrizione with
 * BilancioRiclassificatoMaster, using the same types. It carries three decimal balances (Saldo,
 * Saldo2, SaldoAnnoPrecedente) where the master row has Saldo1 and Saldo2. Fields start at 0, 0m
 * or null.
 */
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Xml.XPath;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	#region BilancioRiclassificatoSlave
	#pragma warning disable 1591
	/// <summary>
	/// The contract name is fixed, independent of the class name; member names come from the
	/// property names because DataMember gives none.
	/// </summary>
	[DataContract(Name = "BilancioRiclassificatoSlave",Namespace = "http://www.pellarex.it/entity")]
	public class BilancioRiclassificatoSlave : AbstractTempTableItem
	{
		#region Private Fields
		private	short	mIdRiga;
		private	int	mIdBilancio;
		private	decimal	mSaldo;
		private	decimal	mSaldo2;
		private	decimal	mSaldoAnnoPrecedente;
		private	string	mCodiceTree;
		private	string	mCodConto;
		private	string	mDescrizione;
		private	string	mUserName;
		#endregion

		#region Constructors
		public BilancioRiclassificatoSlave(){
		}
		#endregion
        
		#region Public Properties

		[DataMember]
		[Column(Name="IdRiga")]
		public short	IdRiga
		{
			get{return mIdRiga;}
			set
			{
				// Equal values skip both notifications, so reassigning the current IdRiga is
				// silent.
				if(mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		[DataMember]
		[Column(Name="IdBilancio")]
		public int	IdBilancio
		{
			get{return mIdBilancio;}
			set
			{
				if(mIdBilancio != value)
				{
					RaiseNotifyPropertyChanging("IdBilancio");
					mIdBilancio = value;
					RaiseNotifyPropertyChanged("IdBilancio");
				}
			}
		}
		/// <summary>
		/// The first balance is named Saldo here but Saldo1 in the master row, so code copying
		/// between the two must map the names explicitly.
		/// </summary>
		[DataMember]
		[Column(Name="Saldo")]
		public decimal	Saldo
		{
			get{return mSaldo;}
			set
			{
				if(mSaldo != value)
				{
					RaiseNotifyPropertyChanging("Saldo");
					mSaldo = value;
					RaiseNotifyPropertyChanged("Saldo");
				}
			}
		}
		[DataMember]
		[Column(Name="Saldo2")]
		public decimal	Saldo2
		{
			get{return mSaldo2;}
			set
			{
				if(mSaldo2 != value)
				{
					RaiseNotifyPropertyChanging("Saldo2");
					mSaldo2 = value;
					RaiseNotifyPropertyChanged("Saldo2");
				}
			}
		}
		/// <summary>
		/// A third decimal balance with no counterpart in the master row; like the others it
		/// defaults to 0m.
		/// </summary>
		[DataMember]
		[Column(Name="SaldoAnnoPrecedente")]
		public decimal	SaldoAnnoPrecedente
		{
			get{return mSaldoAnnoPrecedente;}
			set
			{
				if(mSaldoAnnoPrecedente != value)
				{
					RaiseNotifyPropertyChanging("SaldoAnnoPrecedente");
					mSaldoAnnoPrecedente = value;
					RaiseNotifyPropertyChanged("SaldoAnnoPrecedente");
				}
			}
		}
		[DataMember]
		[Column(Name="CodiceTree")]
		public string	CodiceTree
		{
			get{return mCodiceTree;}
			set
			{
				if(mCodiceTree != value)
				{
					RaiseNotifyPropertyChanging("CodiceTree");
					mCodiceTree = value;
					RaiseNotifyPropertyChanged("CodiceTree");
				}
			}
		}
		/// <summary>
		/// CodConto is a string here and in PianoConti, under the same column name in both.
		/// </summary>
		[DataMember]
		[Column(Name="CodConto")]
		public string	CodConto
		{
			get{return mCodConto;}
			set
			{
				if(mCodConto != value)
				{
					RaiseNotifyPropertyChanging("CodConto");
					mCodConto = value;
					RaiseNotifyPropertyChanged("CodConto");
				}
			}
		}
		[DataMember]
		[Column(Name="Descrizione")]
		public string	Descrizione
		{
			get{return mDescrizione;}
			set
			{
				if(mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		/// <summary>
		/// Starts at null; assigning null again raises nothing, while assigning any string to it
		/// notifies.
		/// </summary>
		[DataMember]
		[Column(Name="UserName")]
		public string	UserName
		{
			get{return mUserName;}
			set
			{
				if(mUserName != value)
				{
					RaiseNotifyPropertyChanging("UserName");
					mUserName = value;
					RaiseNotifyPropertyChanged("UserName");
				}
			}
		}
		#endregion
        
        #region AsDataTable
        #endregion
	}
	#pragma warning restore 1591
	#endregion
}
