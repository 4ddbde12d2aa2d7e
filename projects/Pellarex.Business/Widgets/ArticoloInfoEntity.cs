/*
 * Holds the parameters of an article widget entity as a serializable data contract: document dates
 * and id, Articolo, the Deposito1/Deposito2 and Causale1/Causale2 codes, UnitaMisura and
 * UnitaMisuraBase with a FattoreConversione, a Quantita, and the TipoControlloDisponibilita and
 * TipoDocumento enums. Every property stores into its own private field. Only when the new value
 * differs from the stored one does it call the inherited RaiseNotifyPropertyChanging before the
 * assignment and RaiseNotifyPropertyChanged after it, so listeners see the old value first and
 * then the new one. No code here links the fields, so any relation between the units and the
 * conversion factor is left to callers.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	/// <summary>
	/// The two KnownType entries let the data-contract serializer read and write
	/// Common.ProprietaDocumentoVendita and Common.ProprietaDocumentoAcquisto instances wherever
	/// this entity's object graph declares a less specific type. Without them, serializing such
	/// instances fails.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(Common.ProprietaDocumentoVendita))]
    [KnownType(typeof(Common.ProprietaDocumentoAcquisto))]
	public class ArticoloInfoEntity : AbstractWidgetEntity
    {
		private DateTime mDataDocumento;
		private DateTime mDataRegistrazione;
		private CardEntityState mCardEntityState;
		private int mIdDocumento;
		private string mArticolo;
		private string mDeposito1;
		private string mDeposito2;
		private string mCausale1;
		private string mCausale2;
		private string mUnitaMisura;
		private string mUnitaMisuraBase;
		private Decimal mQuantita;
		private Decimal mFattoreConversione;
		private TipoControlloDisponibilita mTipoControlloDisponibilita;
		private TipologiaDocumento mTipoDocumento;

		[DataMember]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				// DateTime != compares ticks only and ignores Kind. Assigning the same instant
				// tagged Utc instead of Local therefore leaves the stored value and its Kind
				// unchanged and raises no notification.
				if (mDataDocumento != value)
				{
					// The string passed to both notifications must match the property name. If the
					// property is renamed and the string is not, listeners stay bound to the old
					// name.
					this.RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
		[DataMember]
		public DateTime DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				if (mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember]
		public CardEntityState CardEntityState
		{
			get { return mCardEntityState; }
			set
			{
				if (mCardEntityState != value)
				{
					this.RaiseNotifyPropertyChanging("CardEntityState");
					mCardEntityState = value;
					this.RaiseNotifyPropertyChanged("CardEntityState");
				}
			}
		}
		[DataMember]
		public int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if (mIdDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		[DataMember]
		public string Articolo
		{
			get
			{
				return mArticolo;
			}
			set
			{
				// String != is an ordinal value comparison. A different instance with the same
				// characters raises nothing, while a change of case, or a switch between null and
				// empty, does notify.
				if (mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		[DataMember]
		public string Causale1
		{
			get
			{
				return mCausale1;
			}
			set
			{
				if (mCausale1 != value)
				{
					this.RaiseNotifyPropertyChanging("Causale1");
					mCausale1 = value;
					this.RaiseNotifyPropertyChanged("Causale1");
				}
			}
		}
		[DataMember]
		public string Causale2
		{
			get
			{
				return mCausale2;
			}
			set
			{
				if (mCausale2 != value)
				{
					this.RaiseNotifyPropertyChanging("Causale2");
					mCausale2 = value;
					this.RaiseNotifyPropertyChanged("Causale2");
				}
			}
		}
		[DataMember]
		public string Deposito1
		{
			get
			{
				return mDeposito1;
			}
			set
			{
				if (mDeposito1 != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito1");
					mDeposito1 = value;
					this.RaiseNotifyPropertyChanged("Deposito1");
				}
			}
		}
		[DataMember]
		public string Deposito2
		{
			get { return mDeposito2; }
			set
			{
				if (mDeposito2 != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito2");
					mDeposito2 = value;
					this.RaiseNotifyPropertyChanged("Deposito2");
				}
			}
		}
		[DataMember]
		public string UnitaMisura
		{
			get { return mUnitaMisura; }
			set
			{
				if (mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");
					mUnitaMisura = value;
					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		[DataMember]
		public string UnitaMisuraBase
		{
			get { return mUnitaMisuraBase; }
			set
			{
				if (mUnitaMisuraBase != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
					mUnitaMisuraBase = value;
					this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
				}
			}
		}

		[DataMember]
		public decimal FattoreConversione
		{
			get { return mFattoreConversione; }
			set
			{
				// Decimal != compares numeric value, not scale. With 1.0 stored, assigning 1.00
				// counts as equal, so the field keeps 1.0 and no notification fires.
				if (mFattoreConversione != value)
				{
					this.RaiseNotifyPropertyChanging("FattoreConversione");
					mFattoreConversione = value;
					this.RaiseNotifyPropertyChanged("FattoreConversione");
				}
			}
		}

		[DataMember]
		public decimal Quantita
		{
			get { return mQuantita; }
			set
			{
				if (mQuantita != value)
				{
					this.RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					this.RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		[DataMember]
		public TipoControlloDisponibilita TipoControlloDisponibilita
		{
			get { return mTipoControlloDisponibilita; }
			set
			{
				if (mTipoControlloDisponibilita != value)
				{
					this.RaiseNotifyPropertyChanging("TipoControlloDisponibilita");
					mTipoControlloDisponibilita = value;
					this.RaiseNotifyPropertyChanged("TipoControlloDisponibilita");
				}
			}
		}
		[DataMember]
		public TipologiaDocumento TipoDocumento
		{
			get
			{
				return mTipoDocumento;
			}
			set
			{
				if (mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
	}

}
