/*
 * Holds one row of the bill numbering data as a serializable entity that raises changing and
 * changed notifications around each actual value change. Each numbering is keyed by IdNumerazione
 * and tied to a class, a document type and an exercise code, and it stores the last number and
 * last date. One extra flag exists only in serialization. Apart from the setters, the only logic
 * is a validation hook that adds nothing.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Rappresenta il dato NumerazioneDistinte presente sul database.
	/// </summary>
	/// <remarks>
	/// <para>PRIMARY KEY: 
	/// IdNumerazione
	/// </para>
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "<Pending>")]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioneDistinteEntity : AbstractCardEntity
	{
		public NumerazioneDistinteEntity()
		{
		}

		/// <summary>
		/// Adds no messages of its own; ClasseNumerazione, Descrizione and CodiceEsercizio are
		/// marked Required by attribute, with nothing checked in code here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		private string mClasseNumerazione;
		[DataMember()]
		[Required(Title = "Classe Numerazione")]
		[Column(Name = "ClasseNumerazione")]
		public string ClasseNumerazione
		{
			get => mClasseNumerazione;
			set
			{
				// Notifications fire only when the value really changes. The changing event comes
				// before the field is written and the changed event after, so a handler on the
				// first still reads the old value.
				if (mClasseNumerazione != value)
				{
					RaiseNotifyPropertyChanging("ClasseNumerazione");
					mClasseNumerazione = value;
					RaiseNotifyPropertyChanged("ClasseNumerazione");
				}
			}
		}

		private string mDescrizione;
		[DataMember()]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get => mDescrizione;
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

		private int mIdNumerazione;
		[DataMember()]
		[Column(Name = "idNumerazione")]
		public int IdNumerazione
		{
			get => mIdNumerazione;
			set
			{
				if (mIdNumerazione != value)
				{
					RaiseNotifyPropertyChanging("IdNumerazione");
					mIdNumerazione = value;
					RaiseNotifyPropertyChanged("IdNumerazione");
				}
			}
		}

		private string mPrefisso;
		[DataMember()]
		[Column(Name = "Prefisso")]
		public string Prefisso
		{
			get => mPrefisso;
			set
			{
				if (mPrefisso != value)
				{
					RaiseNotifyPropertyChanging("Prefisso");
					mPrefisso = value;
					RaiseNotifyPropertyChanged("Prefisso");
				}
			}
		}

		private TipologiaDocumento mTipoDocumento;
		[DataMember()]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get => mTipoDocumento;
			set
			{
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		/// <summary>
		/// UltimaData and UltimoNumero are the only properties here marked NoTemplate besides
		/// Column; the number maps to column UltimoNr rather than to a column with its own name.
		/// </summary>
		private DateTime mUltimaData;
		[DataMember()]
		[Column(Name = "UltimaData")]
		[NoTemplate()]
		public DateTime UltimaData
		{
			get => mUltimaData;
			set
			{
				if (mUltimaData != value)
				{
					RaiseNotifyPropertyChanging("UltimaData");
					mUltimaData = value;
					RaiseNotifyPropertyChanged("UltimaData");
				}
			}
		}

		private int mUltimoNumero;
		[DataMember()]
		[Column(Name = "UltimoNr")]
		[NoTemplate()]
		public int UltimoNumero
		{
			get => mUltimoNumero;
			set
			{
				if (mUltimoNumero != value)
				{
					RaiseNotifyPropertyChanging("UltimoNumero");
					mUltimoNumero = value;
					RaiseNotifyPropertyChanged("UltimoNumero");
				}
			}
		}

		/// <summary>
		/// Uses the same column name, CodEsercizio, and the same short type as the exercise
		/// entity's code, so it can carry negative codes and zero as well as positive ones.
		/// </summary>
		private short mCodiceEsercizio;
		[DataMember()]
		[Required(Title = "Codice Esercizio")]
		[Column(Name = "CodEsercizio")]
		public short CodiceEsercizio
		{
			get => mCodiceEsercizio;
			set
			{
				if (mCodiceEsercizio != value)
				{
					RaiseNotifyPropertyChanging("CodiceEsercizio");
					mCodiceEsercizio = value;
					RaiseNotifyPropertyChanged("CodiceEsercizio");
				}
			}
		}

		public bool mNumerazioneDistintaUtilizzata;
		/// <summary>
		/// Has no Column attribute, so it is not read from or written to a table column through
		/// this mapping, but DataMember keeps it in serialized copies of the entity.
		/// </summary>
		[DataMember()]
		public bool NumerazioneDistintaUtilizzata
		{
			get => mNumerazioneDistintaUtilizzata;
			set
			{
				if (mNumerazioneDistintaUtilizzata != value)
				{
					RaiseNotifyPropertyChanging("NumerazioneDistintaUtilizzata");
					mNumerazioneDistintaUtilizzata = value;
					RaiseNotifyPropertyChanged("NumerazioneDistintaUtilizzata");
				}
			}
		}
	}
}
