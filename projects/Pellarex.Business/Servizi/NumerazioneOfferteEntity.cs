/*
 * Holds one row of the offer numbering data and checks it before use. A row carries a class code
 * and year, a description, the last number and date, a prefix and suffix, and an offer type drawn
 * from TipoControparte. Setters raise changing and changed notifications around the write only
 * when the value differs. OnIsValid runs four independent checks and appends one error per failed
 * check to the caller's list. It has no early return, so a single call can report several
 * problems.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Rappresenta il dato Offerte presente sul database.
	/// </summary>
	/// <remarks>
	/// <para>PRIMARY KEY: 
	/// IdCifreOfferte
	/// </para>
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "<Pending>")]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioneOfferteEntity : AbstractCardEntity
	{
		private int mIdClasse;
		private short mAnno;
		private string mClasse;
		private string mDescrizione;
		private int mUltimoNumero;
		private DateTime mUltimaData;
		private string mPrefisso;
		private string mSuffisso;
		private TipoControparte mTipoOfferta;
		public bool mClasseOffertaUtilizzata;

		[DataMember]
		[Column(Name = "IdClasse")]
		public int IdClasse
		{
			get => mIdClasse;
			set
			{
				if (mIdClasse != value)
				{
					RaiseNotifyPropertyChanging("IdClasse");
					mIdClasse = value;
					RaiseNotifyPropertyChanged("IdClasse");
				}
			}
		}

		[DataMember]
		[Required]
		[Column(Name = "Anno")]
		public short Anno
		{
			get => mAnno;
			set
			{
				if (mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}

		[DataMember]
		[Required]
		[Column(Name = "CodClasse")]
		public string Classe
		{
			get => mClasse;
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		[DataMember]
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

		[DataMember]
		[Column(Name = "UltimoNumero")]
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

		[DataMember]
		[Column(Name = "UltimaData")]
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

		[DataMember]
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

		[DataMember]
		[Column(Name = "Suffisso")]
		public string Suffisso
		{
			get => mSuffisso;
			set
			{
				if (mSuffisso != value)
				{
					RaiseNotifyPropertyChanging("Suffisso");
					mSuffisso = value;
					RaiseNotifyPropertyChanged("Suffisso");
				}
			}
		}


		[DataMember]
		[Column(Name = "TipoOfferta")]
		public TipoControparte TipoOfferta
		{
			get => mTipoOfferta;
			set
			{
				if (mTipoOfferta != value)
				{
					RaiseNotifyPropertyChanging("TipoOfferta");
					mTipoOfferta = value;
					RaiseNotifyPropertyChanged("TipoOfferta");
				}
			}
		}

		/// <summary>
		/// No Column attribute: it is serialized through DataMember but not mapped to a table
		/// column.
		/// </summary>
		[DataMember]
		public bool ClasseOffertaUtilizzata
		{
			get => mClasseOffertaUtilizzata;
			set
			{
				if (mClasseOffertaUtilizzata != value)
				{
					RaiseNotifyPropertyChanging("ClasseOffertaUtilizzata");
					mClasseOffertaUtilizzata = value;
					RaiseNotifyPropertyChanged("ClasseOffertaUtilizzata");
				}
			}
		}

		protected override void OnIsValid(MessageList messageList)
		{
			// Anno is a short whose field starts at 0, so a new entity fails this check until a
			// positive year is set; negative values fail too.
			if (Anno <= 0)
			{
				messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));
			}
			// Leaving TipoOfferta at TipoControparte.Nessuno is rejected, so another member must
			// be chosen explicitly.
			if (TipoOfferta == TipoControparte.Nessuno)
			{
				messageList.Add(new MessageItem("Impostare il Tipo Offerta", -1, "TipoOfferta", MessageType.Error));
			}
			// Null, empty and whitespace-only text all fail, so spaces alone are not a valid
			// description.
			if (string.IsNullOrWhiteSpace(Descrizione))
			{
				messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));
			}
			const int maxLength = 6;

			// A prefix whose brace-stripped value is blank counts as 0. Otherwise the length is
			// taken after trimming the raw value and then removing braces, so leading and trailing
			// spaces never add to it. The suffix below follows the same rule.
			var prefixLength = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length;
			var suffixLength = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length;

			// The limit applies to the sum. If the stripped prefix has 4 characters and the suffix
			// 3, the total of 7 exceeds 6 and the error is added. A prefix and suffix of 3 each
			// pass, because the test is strictly greater than.
			if (prefixLength + suffixLength > maxLength)
			{
				// maxLength is passed as a string after the message type, matching the {0}
				// placeholder in the text; unlike the three messages above, no property name is
				// given.
				messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error,
													maxLength.ToString()));
			}
		}

		public NumerazioneOfferteEntity()
		{
		}
	}
}
