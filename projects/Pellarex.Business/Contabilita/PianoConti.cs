/*
 * Holds one PianoConti temporary-table row: two short fields, four bool flags and two strings.
 * Each is exposed through a DataMember property with a same-named Column attribute. Each setter
 * stores a value only when it differs from the current one, raising the changing notification
 * before the store and the changed notification after it. The constructor sets nothing, so flags
 * start false, shorts at 0 and strings at null.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Linq.Expressions;
using System.Xml.XPath;

namespace Pellarex.Contabilita
{
	#region PianoConti
	#pragma warning disable 1591
	/// <summary>
	/// The contract name is pinned, so renaming the class does not change what is serialized.
	/// </summary>
	[DataContract(Name = "PianoConti",Namespace = "http://www.pellarex.it/entity")]
	public class PianoConti : AbstractTempTableItem
	{
		#region Private Fields
		private	short	mTipoConto;
		private	short	mSezioneBilancio;
		private	bool	mMovCont;
		private	bool	mGeneraMovCdc;
		private	bool	mGeneraMovCom;
		private	bool	mInfragruppo;
		private	string	mCodConto;
		private	string	mDescrizioneConto;
		#endregion

		#region Constructors
		public PianoConti(){
		}
		#endregion
        
		#region Public Properties

		/// <summary>
		/// TipoConto and SezioneBilancio accept any short value; no validation runs in the setters.
		/// </summary>
		[DataMember]
		[Column(Name="TipoConto")]
		public short	TipoConto
		{
			get{return mTipoConto;}
			set
			{
				if(mTipoConto != value)
				{
					RaiseNotifyPropertyChanging("TipoConto");
					mTipoConto = value;
					RaiseNotifyPropertyChanged("TipoConto");
				}
			}
		}
		[DataMember]
		[Column(Name="SezioneBilancio")]
		public short	SezioneBilancio
		{
			get{return mSezioneBilancio;}
			set
			{
				if(mSezioneBilancio != value)
				{
					RaiseNotifyPropertyChanging("SezioneBilancio");
					mSezioneBilancio = value;
					RaiseNotifyPropertyChanged("SezioneBilancio");
				}
			}
		}
		/// <summary>
		/// The four bool flags default to false, so assigning false on a new instance raises no
		/// notification; only true does.
		/// </summary>
		[DataMember]
		[Column(Name="MovCont")]
		public bool	MovCont
		{
			get{return mMovCont;}
			set
			{
				if(mMovCont != value)
				{
					RaiseNotifyPropertyChanging("MovCont");
					mMovCont = value;
					RaiseNotifyPropertyChanged("MovCont");
				}
			}
		}
		[DataMember]
		[Column(Name="GeneraMovCdc")]
		public bool	GeneraMovCdc
		{
			get{return mGeneraMovCdc;}
			set
			{
				if(mGeneraMovCdc != value)
				{
					RaiseNotifyPropertyChanging("GeneraMovCdc");
					mGeneraMovCdc = value;
					RaiseNotifyPropertyChanged("GeneraMovCdc");
				}
			}
		}
		[DataMember]
		[Column(Name="GeneraMovCom")]
		public bool	GeneraMovCom
		{
			get{return mGeneraMovCom;}
			set
			{
				if(mGeneraMovCom != value)
				{
					RaiseNotifyPropertyChanging("GeneraMovCom");
					mGeneraMovCom = value;
					RaiseNotifyPropertyChanged("GeneraMovCom");
				}
			}
		}
		[DataMember]
		[Column(Name="Infragruppo")]
		public bool	Infragruppo
		{
			get{return mInfragruppo;}
			set
			{
				if(mInfragruppo != value)
				{
					RaiseNotifyPropertyChanging("Infragruppo");
					mInfragruppo = value;
					RaiseNotifyPropertyChanged("Infragruppo");
				}
			}
		}
		/// <summary>
		/// CodConto and DescrizioneConto start at null and are compared by value; an equal string
		/// from another source is treated as no change.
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
		/// <summary>
		/// Last property of the row, using the same compare, notify, store and notify order.
		/// </summary>
		[DataMember]
		[Column(Name="DescrizioneConto")]
		public string	DescrizioneConto
		{
			get{return mDescrizioneConto;}
			set
			{
				if(mDescrizioneConto != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneConto");
					mDescrizioneConto = value;
					RaiseNotifyPropertyChanged("DescrizioneConto");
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
