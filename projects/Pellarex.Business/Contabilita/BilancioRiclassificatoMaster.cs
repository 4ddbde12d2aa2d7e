/*
 * Holds the values of one BilancioRiclassificatoMaster temporary-table row in seventeen fields:
 * seven short, three int, two decimal and five string. Each field is exposed through a property
 * that carries DataMember, for data-contract serialization, and a Column attribute repeating the
 * property's own name. Every setter follows the same pattern. It does nothing when the new value
 * equals the stored one; otherwise it raises the changing notification, stores the value, then
 * raises the changed notification. The constructor sets nothing, so numbers start at 0, decimals
 * at 0m and strings at null until assigned.
 */
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Xml.XPath;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	#region BilancioRiclassificatoMaster
	#pragma warning disable 1591
	/// <summary>
	/// The contract Name is fixed here, so renaming the class keeps the serialized name. The
	/// DataMember attributes below give no Name, so renaming a property changes its serialized
	/// member name; the matching Column name must then be edited by hand.
	/// </summary>
	[DataContract(Name = "BilancioRiclassificatoMaster",Namespace = "http://www.pellarex.it/entity")]
	public class BilancioRiclassificatoMaster : AbstractTempTableItem
	{
		#region Private Fields
		/// <summary>
		/// Backing fields are meant to change only through the setters below; assigning them
		/// directly inside the class skips both change notifications.
		/// </summary>
		private	short	mSezione;
		private	short	mFormato;
		private	short	mVisualizzaTotale;
		private	short	mIdRiga;
		private	short	mIdRigaPadre;
		private	short	mVisualizza;
		private	short	mTipoOperazione;
		/// <summary>
		/// IdBilancio, TreeLevel and IdRigaTotale are int, while IdRiga and IdRigaPadre above are
		/// short, so a value above 32767 fits IdRigaTotale but not IdRiga.
		/// </summary>
		private	int	mIdBilancio;
		private	int	mTreeLevel;
		private	int	mIdRigaTotale;
		/// <summary>
		/// Decimal equality ignores scale, so setting Saldo1 to 1.00m when it holds 1.0m counts as
		/// no change and raises no notification.
		/// </summary>
		private	decimal	mSaldo1;
		private	decimal	mSaldo2;
		/// <summary>
		/// Strings are compared by value with !=, so null and an empty string are different:
		/// assigning "" to a field still at null raises both notifications.
		/// </summary>
		private	string	mDescrizione;
		private	string	mCodiceTree;
		private	string	mCella1;
		private	string	mCella2;
		private	string	mNomePagXLS;
		#endregion

		#region Constructors
		/// <summary>
		/// Empty constructor; a parameterless constructor lets the row be created before its
		/// properties are filled one by one.
		/// </summary>
		public BilancioRiclassificatoMaster(){
		}
		#endregion
        
		#region Public Properties

		[DataMember]
		[Column(Name="Sezione")]
		public short	Sezione
		{
			get{return mSezione;}
			set
			{
				// The guard makes repeated assignments silent: setting Sezione to 3 on a new row
				// notifies once (0 to 3), and setting 3 again raises nothing.
				if(mSezione != value)
				{
					// Changing is raised before the store and Changed after it, so a handler of
					// the first still reads the old value and a handler of the second reads the
					// new one.
					RaiseNotifyPropertyChanging("Sezione");
					mSezione = value;
					RaiseNotifyPropertyChanged("Sezione");
				}
			}
		}
		[DataMember]
		[Column(Name="Formato")]
		public short	Formato
		{
			get{return mFormato;}
			set
			{
				if(mFormato != value)
				{
					RaiseNotifyPropertyChanging("Formato");
					mFormato = value;
					RaiseNotifyPropertyChanged("Formato");
				}
			}
		}
		[DataMember]
		[Column(Name="VisualizzaTotale")]
		public short	VisualizzaTotale
		{
			get{return mVisualizzaTotale;}
			set
			{
				if(mVisualizzaTotale != value)
				{
					RaiseNotifyPropertyChanging("VisualizzaTotale");
					mVisualizzaTotale = value;
					RaiseNotifyPropertyChanged("VisualizzaTotale");
				}
			}
		}
		[DataMember]
		[Column(Name="IdRiga")]
		public short	IdRiga
		{
			get{return mIdRiga;}
			set
			{
				if(mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		/// <summary>
		/// Same short type as IdRiga, so a parent reference can hold any IdRiga value and nothing
		/// larger.
		/// </summary>
		[DataMember]
		[Column(Name="IdRigaPadre")]
		public short	IdRigaPadre
		{
			get{return mIdRigaPadre;}
			set
			{
				if(mIdRigaPadre != value)
				{
					RaiseNotifyPropertyChanging("IdRigaPadre");
					mIdRigaPadre = value;
					RaiseNotifyPropertyChanged("IdRigaPadre");
				}
			}
		}
		[DataMember]
		[Column(Name="Visualizza")]
		public short	Visualizza
		{
			get{return mVisualizza;}
			set
			{
				if(mVisualizza != value)
				{
					RaiseNotifyPropertyChanging("Visualizza");
					mVisualizza = value;
					RaiseNotifyPropertyChanged("Visualizza");
				}
			}
		}
		[DataMember]
		[Column(Name="TipoOperazione")]
		public short	TipoOperazione
		{
			get{return mTipoOperazione;}
			set
			{
				if(mTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("TipoOperazione");
					mTipoOperazione = value;
					RaiseNotifyPropertyChanged("TipoOperazione");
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
		[DataMember]
		[Column(Name="TreeLevel")]
		public int	TreeLevel
		{
			get{return mTreeLevel;}
			set
			{
				if(mTreeLevel != value)
				{
					RaiseNotifyPropertyChanging("TreeLevel");
					mTreeLevel = value;
					RaiseNotifyPropertyChanged("TreeLevel");
				}
			}
		}
		[DataMember]
		[Column(Name="IdRigaTotale")]
		public int	IdRigaTotale
		{
			get{return mIdRigaTotale;}
			set
			{
				if(mIdRigaTotale != value)
				{
					RaiseNotifyPropertyChanging("IdRigaTotale");
					mIdRigaTotale = value;
					RaiseNotifyPropertyChanged("IdRigaTotale");
				}
			}
		}
		/// <summary>
		/// Saldo1 and Saldo2 are separate decimal columns; each setter compares and notifies
		/// independently of the other.
		/// </summary>
		[DataMember]
		[Column(Name="Saldo1")]
		public decimal	Saldo1
		{
			get{return mSaldo1;}
			set
			{
				if(mSaldo1 != value)
				{
					RaiseNotifyPropertyChanging("Saldo1");
					mSaldo1 = value;
					RaiseNotifyPropertyChanged("Saldo1");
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
		/// Descrizione and CodiceTree share their column names with BilancioRiclassificatoSlave,
		/// where they are also strings.
		/// </summary>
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
		[DataMember]
		[Column(Name="Cella1")]
		public string	Cella1
		{
			get{return mCella1;}
			set
			{
				if(mCella1 != value)
				{
					RaiseNotifyPropertyChanging("Cella1");
					mCella1 = value;
					RaiseNotifyPropertyChanged("Cella1");
				}
			}
		}
		[DataMember]
		[Column(Name="Cella2")]
		public string	Cella2
		{
			get{return mCella2;}
			set
			{
				if(mCella2 != value)
				{
					RaiseNotifyPropertyChanging("Cella2");
					mCella2 = value;
					RaiseNotifyPropertyChanged("Cella2");
				}
			}
		}
		/// <summary>
		/// Last property of the row, following the same compare, notify, store and notify order as
		/// every other setter.
		/// </summary>
		[DataMember]
		[Column(Name="NomePagXLS")]
		public string	NomePagXLS
		{
			get{return mNomePagXLS;}
			set
			{
				if(mNomePagXLS != value)
				{
					RaiseNotifyPropertyChanging("NomePagXLS");
					mNomePagXLS = value;
					RaiseNotifyPropertyChanged("NomePagXLS");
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
