/*
 * Modal entity carrying three serializable values, a property code, a description and a document
 * flag, each behind a setter that raises changing and changed notifications only when the new
 * value differs from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ConvertiProprietaPrimeNoteEntity : AbstractModalEntity
	{
		private string mCodiceProprieta;
		[DataMember]
		public string CodiceProprieta
		{
			get
			{
				return mCodiceProprieta;
			}
			set
			{
				// Strings are compared by value, so assigning equal text, or null over null,
				// raises nothing.
				if (mCodiceProprieta != value)
				{
					RaiseNotifyPropertyChanging("CodiceProprieta");
					mCodiceProprieta = value;
					RaiseNotifyPropertyChanged("CodiceProprieta");
				}
			}
		}

		private string mDescrizione;
		[DataMember]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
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

		private bool mPrimaNotaDocumento;
		[DataMember]
		public bool PrimaNotaDocumento
		{
			get
			{
				return mPrimaNotaDocumento;
			}
			set
			{
				if (mPrimaNotaDocumento != value)
				{
					RaiseNotifyPropertyChanging("PrimaNotaDocumento");
					mPrimaNotaDocumento = value;
					RaiseNotifyPropertyChanged("PrimaNotaDocumento");
				}
			}
		}

		public ConvertiProprietaPrimeNoteEntity()
		{
		}
	}
}
