/*
 * Holds one row of the asset numbering data as a serializable object that reports its own changes.
 * Five properties map to database columns through Column attributes, and one more is carried only
 * in serialization. Every setter first compares the new value with the backing field. Only when
 * they differ does it raise the changing notification, store the value, then raise the changed
 * notification, so listeners see the old value first and the new one after. Assigning an equal
 * value raises nothing.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Rappresenta il dato NumerazioneAnagraficaCespiti presente sul database.
	/// </summary>
	/// <remarks>
	/// <para>PRIMARY KEY: 
	/// CodArt
	/// </para>
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "<Pending>")]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioneAnagraficaCespitiEntity : AbstractCardEntity
	{
		private string mCodiceCespite;
		private string mDescrizione;
		private int mUltimoNumeroCodice;
		private int mUltimoNumeroMatricola;
		private TipologiaCespite mTipoCespite;
		private bool mNumerazioneMatricoleGenerale;

		/// <summary>
		/// Adds no messages, so this entity brings no validation rules of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		/// <summary>
		/// Codice Cespite
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string CodiceCespite
		{
			get => mCodiceCespite;
			set
			{
				// Strings compare by value here, so setting an equal text held in a different
				// instance raises no notifications; null replacing null also counts as unchanged.
				if (mCodiceCespite != value)
				{
					RaiseNotifyPropertyChanging("CodiceCespite");
					mCodiceCespite = value;
					RaiseNotifyPropertyChanged("CodiceCespite");
				}
			}
		}

		/// <summary>
		/// Descrizione raggruppamento cespiti
		/// </summary>
		[DataMember]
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

		/// <summary>
		/// Ultimo codice cespite utilizzato per il sequenziale automatico.
		/// </summary>
		[DataMember]
		[Column(Name = "ProgressivoCespite")]
		public int UltimoNumeroCodice
		{
			// Maps to column ProgressivoCespite, so the property name and the stored column name
			// differ; the same holds for UltimoNumeroMatricola, which maps to UltimoNrSerie.
			get => mUltimoNumeroCodice;
			set
			{
				if (mUltimoNumeroCodice != value)
				{
					RaiseNotifyPropertyChanging("UltimoNumeroCodice");
					mUltimoNumeroCodice = value;
					RaiseNotifyPropertyChanged("UltimoNumeroCodice");
				}
			}
		}

		/// <summary>
		/// Ultimo numero delle matricole di serie assegnato al cespite.
		/// </summary>
		[DataMember]
		[Column(Name = "UltimoNrSerie")]
		public int UltimoNumeroMatricola
		{
			get => mUltimoNumeroMatricola;
			set
			{
				if (mUltimoNumeroMatricola != value)
				{
					RaiseNotifyPropertyChanging("UltimoNumeroMatricola");
					mUltimoNumeroMatricola = value;
					RaiseNotifyPropertyChanged("UltimoNumeroMatricola");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoCespite")]
		public TipologiaCespite TipoCespite
		{
			get => mTipoCespite;
			set
			{
				if (mTipoCespite != value)
				{
					RaiseNotifyPropertyChanging("TipoCespite");
					mTipoCespite = value;
					RaiseNotifyPropertyChanged("TipoCespite");
				}
			}
		}


		/// <summary>
		/// Proprieta' non salvata.
		/// </summary>
		[DataMember]
		public bool NumerazioneMatricoleGenerale
		{
			// Unlike the other properties it has no Column attribute, so it is not mapped to a
			// table column, yet the DataMember attribute still carries it when the entity is
			// serialized.
			get => mNumerazioneMatricoleGenerale;
			set
			{
				if (mNumerazioneMatricoleGenerale != value)
				{
					RaiseNotifyPropertyChanging("NumerazioneMatricoleGenerale");
					mNumerazioneMatricoleGenerale = value;
					RaiseNotifyPropertyChanged("NumerazioneMatricoleGenerale");
				}
			}
		}

		public NumerazioneAnagraficaCespitiEntity()
		{
		}
	}
}
