/*
 * Carries one row describing a document by IdDoc with its registration, document and competence
 * dates, number and class code, serializable as a data contract and mapped to columns. Every
 * setter raises changing and changed notifications around the assignment, and only when the value
 * actually changes.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaTemporaneoOrdiniDaRiaprire : AbstractTempTableItem
	{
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
				if (mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}
		private System.String mNumeroDocumento;
		[DataMember()]
		[Column(Name="NumeroDocumento")]
		[StringLen(20)]
		public System.String NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				if (mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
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
		/// <summary>
		/// DataCompetenza keeps DateTime.MinValue until assigned, because the type is not nullable,
		/// so an unset date reads as that value rather than null.
		/// </summary>
		private System.DateTime mDataCompetenza;
		[DataMember()]
		[Column(Name="DataCompetenza")]
		public System.DateTime DataCompetenza
		{
			get
			{
				return mDataCompetenza;
			}
			set
			{
				if (mDataCompetenza != value)
				{
					this.RaiseNotifyPropertyChanging("DataCompetenza");
					mDataCompetenza = value;
					this.RaiseNotifyPropertyChanged("DataCompetenza");
				}
			}
		}
		private System.String mCodClasse;
		[DataMember()]
		[Column(Name="CodClasse")]
		public System.String CodClasse
		{
			get
			{
				return mCodClasse;
			}
			set
			{
				if (mCodClasse != value)
				{
					this.RaiseNotifyPropertyChanging("CodClasse");
					mCodClasse = value;
					this.RaiseNotifyPropertyChanged("CodClasse");
				}
			}
		}
		/// <summary>
		/// IdDoc shares its column name with RigaTemporaneoDefinitiveDaEliminare.IdDoc, so both row
		/// types identify the document under one name.
		/// </summary>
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
	}
}
