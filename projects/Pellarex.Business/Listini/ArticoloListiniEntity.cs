/*
 * Holds one article's header data for price-list handling, serialized by data contract, and
 * reaches its price-list rows through a paged master/detail container kept in RigheListinoMS.
 * Every setter compares the new value with the stored one, and only when they differ does it raise
 * the changing notification, store the value, then raise the changed notification. Listeners
 * therefore see the old value on the first event and the new one on the second. The two table-name
 * properties read the master and detail table names from that same container, so RigheListinoMS
 * must be set before either is read.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Listini;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ArticoloListiniEntity : AbstractActiveCardEntity
	{
		#region Data Members Definition
		private string mArticolo;
		private string mDescrizione;
		private TipoRigaDocumento mTipoArticolo;
		private bool mIsContributoRaee;
		private int mNumeroSconti;
		/// <summary>
		/// Master/detail container for the price-list rows; both table-name properties dereference
		/// it, so reading them while it is null throws NullReferenceException.
		/// </summary>
		private AbstractPagedData1N mRigheListinoMS;

		private string mUnitaMisuraBase;
		private string mUnitaMisuraVendite;
		private string mUnitaMisuraAcquisti;
		#endregion

		public string ListiniTableName
		{
			get { return mRigheListinoMS.Master.TableName.ToString(); }
		}

		/// <summary>
		/// Same container as ListiniTableName but its Slave side, so the two names describe the two
		/// levels of one master/detail pair.
		/// </summary>
		public string QuantitaTableName
		{
			get { return mRigheListinoMS.Slave.TableName.ToString(); }
		}

		#region Data Members Access Properties 
		/// <summary>
		/// The short DataMember names AL1, AL2 and so on are what is serialized, so a property can
		/// be renamed without changing the contract, while changing a Name changes it.
		/// </summary>
		[DataMember(Name = "AL1")]
		[Column(Name = "CodArt")]
		[StringLen(50)]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		[DataMember(Name = "AL2")]
		[Column(Name = "Descrizione")]
		[StringLen(1024)]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// Unlike Articolo and Descrizione, this member and the next three carry no Column
		/// attribute.
		/// </summary>
		[DataMember(Name = "AL3")]
		public TipoRigaDocumento TipoArticolo
		{
			get { return mTipoArticolo; }
			set
			{
				if (mTipoArticolo != value)
				{
					RaiseNotifyPropertyChanging("TipoArticolo");
					mTipoArticolo = value;
					RaiseNotifyPropertyChanged("TipoArticolo");
				}
			}
		}

		[DataMember(Name = "AL4")]
		public bool IsContributoRaee
		{
			get { return mIsContributoRaee; }
			set
			{
				if (mIsContributoRaee != value)
				{
					RaiseNotifyPropertyChanging("IsContributoRaee");
					mIsContributoRaee = value;
					RaiseNotifyPropertyChanged("IsContributoRaee");
				}
			}
		}

		[DataMember(Name = "AL5")]
		public int NumeroSconti
		{
			get { return mNumeroSconti; }
			set
			{
				if (mNumeroSconti != value)
				{
					RaiseNotifyPropertyChanging("NumeroSconti");
					mNumeroSconti = value;
					RaiseNotifyPropertyChanged("NumeroSconti");
				}
			}
		}
		/// <summary>
		/// Compared by reference, not content: assigning a different container with identical rows
		/// still raises both notifications.
		/// </summary>
		[DataMember(Name = "AL10")]
		public AbstractPagedData1N RigheListinoMS
		{
			get { return mRigheListinoMS; }
			set
			{
				if (!ReferenceEquals(mRigheListinoMS, value))
				{
					RaiseNotifyPropertyChanging("RigheListinoMS");
					mRigheListinoMS = value;
					RaiseNotifyPropertyChanged("RigheListinoMS");
				}
			}
		}

		[DataMember(Name = "AL11")]
		[Column(Name = "CodUnMisBase")]
		[StringLen(10)]
		public string UnitaMisuraBase
		{
			get { return mUnitaMisuraBase; }
			set
			{
				if (mUnitaMisuraBase != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisuraBase");
					mUnitaMisuraBase = value;
					RaiseNotifyPropertyChanged("UnitaMisuraBase");
				}
			}
		}

		[DataMember(Name = "AL12")]
		[Column(Name = "CodUnMisVend")]
		[StringLen(10)]
		public string UnitaMisuraVendite
		{
			get { return mUnitaMisuraVendite; }
			set
			{
				if (mUnitaMisuraVendite != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisuraVendite");
					mUnitaMisuraVendite = value;
					RaiseNotifyPropertyChanged("UnitaMisuraVendite");
				}
			}
		}

		[DataMember(Name = "AL13")]
		[Column(Name = "CodUnMisAcq")]
		[StringLen(10)]
		public string UnitaMisuraAcquisti
		{
			get { return mUnitaMisuraAcquisti; }
			set
			{
				if (mUnitaMisuraAcquisti != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisuraAcquisti");
					mUnitaMisuraAcquisti = value;
					RaiseNotifyPropertyChanged("UnitaMisuraAcquisti");
				}
			}
		}

		#endregion

		#region Metodi Privati
		/// <summary>
		/// Copies only the list's description and currency code onto the row; every other field of
		/// the row is left as it was.
		/// </summary>
		private void ImpostaDatiListino(Listino listino, RigaListino riga)
		{
			riga.DescrizioneListino = listino.Descrizione;
			riga.Divisa = listino.CodDivisa;
		}
		#endregion

		#region IEntity METHODS

		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion

	}
}
