/*
 * Extends the warehouse movement line with movement header data for the counterparty dashboard:
 * registration number and date, Bollettario, document number and movement date, serialized as
 * TRM01 to TRM05. Since the base is a data contract too, one instance serializes these alongside
 * the inherited RM members, joining the header and the line in one object. Each setter skips an
 * equal value; otherwise it raises changing, stores, then raises changed.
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
	public class TestaRigaDocumentoMagazzinoCruscottoControparte : RigaDocumentoMagazzinoCruscottoControparte
	{
		private int mNumeroRegistrazione; 
		private DateTime mDataRegistrazione; 
		private string mBollettario; 
		private string mNumeroDocumento; 
		private DateTime mDataDocumento;

		/// <summary>
		/// Proprietario del campo NrReg
		/// </summary>
		[DataMember(Name = "TRM01")]
		[Column(Name = "NrReg")]
		public int NumeroRegistrazione // NrReg % Entity.DocumentoMagazzino.NumeroRegistrazione
		{
			get
			{
				return mNumeroRegistrazione;
			}
			set
			{
				// NumeroRegistrazione is an int while NumeroDocumento is a string, so the two
				// compare differently: 7 and 07 are equal only as ints.
				if (mNumeroRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("NumeroRegistrazione");

					mNumeroRegistrazione = value;

					RaiseNotifyPropertyChanged("NumeroRegistrazione");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo DataReg
		/// </summary>
		[DataMember(Name = "TRM02")]
		[Column(Name = "DataReg")]
		public DateTime DataRegistrazione // DataReg % Entity.DocumentoMagazzino.DataRegistrazione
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
		/// Proprietario del campo CodBollettario
		/// </summary>
		[DataMember(Name = "TRM03")]
		[Column(Name = "CodBollettario")]
		public string Bollettario // CodBollettario % Entity.DocumentoMagazzino.Bollettario
		{
			get
			{
				return mBollettario;
			}
			set
			{
				if (mBollettario != value)
				{
					RaiseNotifyPropertyChanging("Bollettario");

					mBollettario = value;

					RaiseNotifyPropertyChanged("Bollettario");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo NumMovMag
		/// </summary>
		[DataMember(Name = "TRM04")]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento // NumMovMag % Entity.DocumentoMagazzino.NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				// NumeroDocumento serializes as TRM04, while the accounting header uses TR2 for
				// its NumeroDocumento, so the two classes do not share a wire name for it.
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");

					mNumeroDocumento = value;

					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo DataMov
		/// </summary>
		[DataMember(Name = "TRM05")]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento // DataMov % Entity.DocumentoMagazzino.DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				// An unset date stays DateTime.MinValue, and DateTime inequality ignores Kind, so
				// setting the same ticks with another Kind raises nothing.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");

					mDataDocumento = value;

					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
	}
}
