/*
 * Extends the accounting document line with header data for the counterparty dashboard: document
 * type, number, document and registration dates, and Divisa, serialized as TR1 to TR5. Because the
 * base is also a data contract, an instance serializes both these members and the inherited RC
 * members, so one object carries the header and the line together. Setters skip equal values;
 * otherwise they raise changing, store, then raise changed.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	/// Classe specifica usata nel cruscotto del controparte
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class TestaRigaDocumentoCruscottoControparte : RigaDocumentoCruscottoControparte
	{
		private int mTipoDocumento; 
		private string mNumeroDocumento; 
		private DateTime mDataDocumento; 
		private DateTime mDataRegistrazione;
		private string mDivisa;

		/// <summary>
		/// Proprietario del campo TipoDocumento
		/// </summary>
		[DataMember(Name = "TR1")]
		[Column(Name = "TipoDocumento")]
		public int TipoDocumento // TipoDocumento % Entity.DocumentoContabile.TipoDocumento
		{
			get
			{
				return mTipoDocumento;
			}
			set
			{
				// TipoDocumento is a plain int, not an enum, so no value is rejected.
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");

					mTipoDocumento = value;

					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo NumeroDocumento
		/// </summary>
		[DataMember(Name = "TR2")]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento // NumeroDocumento % Entity.DocumentoContabile.NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				// NumeroDocumento is a string, so "7" and "07" are different values and raise
				// change events when swapped.
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");

					mNumeroDocumento = value;

					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo DataDocumento
		/// </summary>
		[DataMember(Name = "TR3")]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento // DataDocumento % Entity.DocumentoContabile.DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				// DataDocumento and DataRegistrazione are independent; nothing orders them, and an
				// unset date stays DateTime.MinValue.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");

					mDataDocumento = value;

					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo DataRegistrazione
		/// </summary>
		[DataMember(Name = "TR4")]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione // DataReg % Entity.DocumentoContabile.DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");

					mDataRegistrazione = value;

					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Divisa
		/// </summary>
		[DataMember(Name = "TR5")]
		[Column(Name = "CodDivisa")]
		public string Divisa // Divisa % Entity.DocumentoContabile.Divisa
		{
			get
			{
				return mDivisa;
			}
			set
			{
				// Divisa is declared on this header class, so a plain
				// RigaDocumentoCruscottoControparte carries no currency of its own.
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");

					mDivisa = value;

					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
	}
}
