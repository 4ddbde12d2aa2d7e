/*
 * Carries one row pairing a prima nota (IdPrimaNota) with a document (IdDoc) and its order data:
 * causale code, registration, document and order dates, party name, reference, total, currency and
 * comment. Each property is a DataMember for serialization and carries a Column attribute naming
 * its column, which for CausaleContabile differs from the property name. Setters follow one
 * pattern: if the value differs, raise the changing notification with the property name, assign,
 * then raise the changed notification; an equal value leaves the field and listeners untouched.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaTemporaneoDefinitiveDaEliminare : AbstractTempTableItem
	{
		/// <summary>
		/// The column is CodCausale but notifications use the property name CausaleContabile, so
		/// listeners keyed on the column name would not match.
		/// </summary>
		private System.String mCausaleContabile;
		[DataMember()]
		[Column(Name="CodCausale")]
		public System.String CausaleContabile
		{
			get
			{
				return mCausaleContabile;
			}
			set
			{
				if (mCausaleContabile != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleContabile");
					mCausaleContabile = value;
					this.RaiseNotifyPropertyChanged("CausaleContabile");
				}
			}
		}
		/// <summary>
		/// DateTime fields start as DateTime.MinValue; since the setter skips equal values,
		/// assigning MinValue to a new row raises nothing.
		/// </summary>
		private System.DateTime mDataRegistrazione;
		[DataMember()]
		[Column(Name="DataRegistrazione")]
		public System.DateTime DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				// DateTime equality compares ticks only, so a value that differs just in Kind
				// counts as equal and is not stored.
				if (mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}
		private System.String mRagioneSociale;
		[DataMember()]
		[Column(Name="RagioneSociale")]
		public System.String RagioneSociale
		{
			get
			{
				return mRagioneSociale;
			}
			set
			{
				if (mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		private System.String mNumeroDocumentoOrdine;
		[DataMember()]
		[Column(Name="NumeroDocumentoOrdine")]
		[StringLen(20)]
		public System.String NumeroDocumentoOrdine
		{
			get
			{
				return mNumeroDocumentoOrdine;
			}
			set
			{
				if (mNumeroDocumentoOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoOrdine");
					mNumeroDocumentoOrdine = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoOrdine");
				}
			}
		}
		private System.DateTime mDataDocumento;
		[DataMember()]
		[Column(Name="DataDocumento")]
		public System.DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				if (mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
		private System.DateTime mDataCompOrdine;
		[DataMember()]
		[Column(Name="DataCompOrdine")]
		public System.DateTime DataCompOrdine
		{
			get
			{
				return mDataCompOrdine;
			}
			set
			{
				if (mDataCompOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("DataCompOrdine");
					mDataCompOrdine = value;
					this.RaiseNotifyPropertyChanged("DataCompOrdine");
				}
			}
		}
		private System.DateTime mDataDocOrdine;
		[DataMember()]
		[Column(Name="DataDocOrdine")]
		public System.DateTime DataDocOrdine
		{
			get
			{
				return mDataDocOrdine;
			}
			set
			{
				if (mDataDocOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocOrdine");
					mDataDocOrdine = value;
					this.RaiseNotifyPropertyChanged("DataDocOrdine");
				}
			}
		}
		private System.DateTime mDataRegOrdine;
		[DataMember()]
		[Column(Name="DataRegOrdine")]
		public System.DateTime DataRegOrdine
		{
			get
			{
				return mDataRegOrdine;
			}
			set
			{
				if (mDataRegOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegOrdine");
					mDataRegOrdine = value;
					this.RaiseNotifyPropertyChanged("DataRegOrdine");
				}
			}
		}
		private System.String mRiferimento;
		[DataMember()]
		[Column(Name="Riferimento")]
		public System.String Riferimento
		{
			get
			{
				return mRiferimento;
			}
			set
			{
				if (mRiferimento != value)
				{
					this.RaiseNotifyPropertyChanging("Riferimento");
					mRiferimento = value;
					this.RaiseNotifyPropertyChanged("Riferimento");
				}
			}
		}
		private System.Decimal mTotDocumentoVB;
		[DataMember()]
		[Column(Name="TotDocumentoVB")]
		public System.Decimal TotDocumentoVB
		{
			get
			{
				return mTotDocumentoVB;
			}
			set
			{
				// Decimal equality ignores scale: with 1.0m stored, setting 1.00m compares equal,
				// so the field keeps 1.0m and no notification fires.
				if (mTotDocumentoVB != value)
				{
					this.RaiseNotifyPropertyChanging("TotDocumentoVB");
					mTotDocumentoVB = value;
					this.RaiseNotifyPropertyChanged("TotDocumentoVB");
				}
			}
		}
		private System.Int32 mIdDoc;
		[DataMember()]
		[Column(Name="IdDoc")]
		public System.Int32 IdDoc
		{
			get
			{
				return mIdDoc;
			}
			set
			{
				if (mIdDoc != value)
				{
					this.RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					this.RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
		/// <summary>
		/// Same IdPrimaNota column name as in EliminazionePrimeNoteRigaEsitoNegativo, so both row
		/// types carry the prima nota key under one name.
		/// </summary>
		private System.Int32 mIdPrimaNota;
		[DataMember()]
		[Column(Name="IdPrimaNota")]
		public System.Int32 IdPrimaNota
		{
			get
			{
				return mIdPrimaNota;
			}
			set
			{
				if (mIdPrimaNota != value)
				{
					this.RaiseNotifyPropertyChanging("IdPrimaNota");
					mIdPrimaNota = value;
					this.RaiseNotifyPropertyChanged("IdPrimaNota");
				}
			}
		}
		private System.String mCodDivisa;
		[DataMember()]
		[Column(Name="CodDivisa")]
		public System.String CodDivisa
		{
			get
			{
				return mCodDivisa;
			}
			set
			{
				// Null and empty string differ under string !=, so switching between them raises
				// both notifications.
				if (mCodDivisa != value)
				{
					this.RaiseNotifyPropertyChanging("CodDivisa");
					mCodDivisa = value;
					this.RaiseNotifyPropertyChanged("CodDivisa");
				}
			}
		}
		/// <summary>
		/// Commento is mapped like the other strings, with no length attribute, unlike
		/// NumeroDocumentoOrdine.
		/// </summary>
		private System.String mCommento;
		[DataMember()]
		[Column(Name="Commento")]
		public System.String Commento
		{
			get
			{
				return mCommento;
			}
			set
			{
				if (mCommento != value)
				{
					this.RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					this.RaiseNotifyPropertyChanged("Commento");
				}
			}
		}
	}
}
