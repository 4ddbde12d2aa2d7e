/*
 * Holds one ContiCollegati temporary-table row: six short fields and three string fields, each
 * behind a DataMember property with a same-named Column attribute. Every setter compares the new
 * value with the stored one and, only if they differ, raises the changing notification, stores the
 * value and raises the changed notification. No setter checks ranges or formats, so any short or
 * string, null included, is accepted. The constructor leaves every field at 0 or null.
 */
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Xml.XPath;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	#region ContiCollegati
	#pragma warning disable 1591
	/// <summary>
	/// The serialized contract name stays "ContiCollegati" even if the class is renamed.
	/// </summary>
	[DataContract(Name = "ContiCollegati",Namespace = "http://www.pellarex.it/entity")]
	public class ContiCollegati : AbstractTempTableItem
	{
		#region Private Fields
		private	short	mIdBilancio;
		private	short	mIdRigaBilancio;
		private	short	mNrRiga;
		private	short	mSegno;
		private	short	mTipoValore;
		private	short	mSommaConti;
		private	string	mConto1;
		private	string	mConto2;
		private	string	mCodiceTree;
		#endregion

		#region Constructors
		/// <summary>
		/// Empty parameterless constructor; all values are assigned afterwards through the
		/// properties.
		/// </summary>
		public ContiCollegati(){
		}
		#endregion
        
		#region Public Properties

		/// <summary>
		/// IdBilancio is short here but int in both BilancioRiclassificato row types, so copying
		/// from those needs a cast. In an unchecked context that cast wraps: 40000 becomes -25536.
		/// </summary>
		[DataMember]
		[Column(Name="IdBilancio")]
		public short	IdBilancio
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
		[DataMember]
		[Column(Name="IdRigaBilancio")]
		public short	IdRigaBilancio
		{
			get{return mIdRigaBilancio;}
			set
			{
				if(mIdRigaBilancio != value)
				{
					RaiseNotifyPropertyChanging("IdRigaBilancio");
					mIdRigaBilancio = value;
					RaiseNotifyPropertyChanged("IdRigaBilancio");
				}
			}
		}
		/// <summary>
		/// NrRiga is short, so at most 32767 positive values are available for it.
		/// </summary>
		[DataMember]
		[Column(Name="NrRiga")]
		public short	NrRiga
		{
			get{return mNrRiga;}
			set
			{
				if(mNrRiga != value)
				{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}
		/// <summary>
		/// Segno accepts any short; nothing here restricts it to particular values.
		/// </summary>
		[DataMember]
		[Column(Name="Segno")]
		public short	Segno
		{
			get{return mSegno;}
			set
			{
				if(mSegno != value)
				{
					RaiseNotifyPropertyChanging("Segno");
					mSegno = value;
					RaiseNotifyPropertyChanged("Segno");
				}
			}
		}
		[DataMember]
		[Column(Name="TipoValore")]
		public short	TipoValore
		{
			get{return mTipoValore;}
			set
			{
				if(mTipoValore != value)
				{
					RaiseNotifyPropertyChanging("TipoValore");
					mTipoValore = value;
					RaiseNotifyPropertyChanged("TipoValore");
				}
			}
		}
		/// <summary>
		/// SommaConti is a short rather than a bool, so it can hold more than two states.
		/// </summary>
		[DataMember]
		[Column(Name="SommaConti")]
		public short	SommaConti
		{
			get{return mSommaConti;}
			set
			{
				if(mSommaConti != value)
				{
					RaiseNotifyPropertyChanging("SommaConti");
					mSommaConti = value;
					RaiseNotifyPropertyChanged("SommaConti");
				}
			}
		}
		/// <summary>
		/// Conto1 and Conto2 start at null and are compared by value, so setting one to an equal
		/// string built elsewhere raises no notification.
		/// </summary>
		[DataMember]
		[Column(Name="Conto1")]
		public string	Conto1
		{
			get{return mConto1;}
			set
			{
				if(mConto1 != value)
				{
					RaiseNotifyPropertyChanging("Conto1");
					mConto1 = value;
					RaiseNotifyPropertyChanged("Conto1");
				}
			}
		}
		[DataMember]
		[Column(Name="Conto2")]
		public string	Conto2
		{
			get{return mConto2;}
			set
			{
				if(mConto2 != value)
				{
					RaiseNotifyPropertyChanging("Conto2");
					mConto2 = value;
					RaiseNotifyPropertyChanged("Conto2");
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
		#endregion
        
        #region AsDataTable
        #endregion
	}
	#pragma warning restore 1591
	#endregion
}
