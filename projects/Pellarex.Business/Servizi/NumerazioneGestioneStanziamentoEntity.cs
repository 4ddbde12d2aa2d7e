/*
 * Holds one budget-allocation numbering record as a data-contract entity whose properties map to
 * table columns, with validation and change notification. OnIsValid overrides the base card
 * entity's validation hook and adds one error to the given MessageList for each broken rule. It
 * does not stop at the first failure, so every problem is reported together. Each setter acts only
 * on a real change: it raises the changing notification, stores the value, then raises the changed
 * notification. UltimoNumero and UltimaData hold the last number and its date.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Entità Scheda Numerazione Gestione Stanziamento
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioneGestioneStanziamentoEntity : AbstractCardEntity
	{
		#region Metodi

		/// <summary>
		/// Errors are added, never thrown; messageList must be non-null whenever a rule fails,
		/// since Add is called on it directly.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (string.IsNullOrWhiteSpace(this.Classe))
				messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe", MessageType.Error));

			// Anno is a short that defaults to 0, so a year never set fails here, and so does any
			// negative year.
			if (this.Anno <= 0)
				messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));

			if (string.IsNullOrWhiteSpace(this.Descrizione))
				messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));

			// The blank test runs on RemoveBraces of the untrimmed value, but the count uses
			// RemoveBraces of the trimmed value, so outer spaces never count. A part that is blank
			// on the test counts as 0, and Trim is not called on it.
			int lunghezzaPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length;
			int lunghezzaSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length;

			// The limit applies to the sum: parts counting 4 and 3 give 7 and add the error, while
			// 4 and 2 give 6 and pass. The "6" in the string array fills the {0} placeholder, and
			// no property name is passed in this constructor call.
			if (lunghezzaPrefisso + lunghezzaSuffisso > 6)
				messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, new string[] { 6.ToString() }));

		}

		#endregion

		#region [Proprietà Entità]

		private short mAnno;
		/// <summary>
		/// Anno della numerazione
		/// </summary>
		[DataMember]
		[Required]
		[Column(Name = "Anno")]
		public short Anno
		{
			get { return this.mAnno; }

			set
			{
				// Assigning the value already held raises nothing. String setters compare by
				// content, so an equal copy is ignored as well.
				if (this.mAnno != value)
				{
					// Changing is raised while the field still holds the old value. The string
					// passed must match the property name for listeners that look properties up by
					// name.
					this.RaiseNotifyPropertyChanging("Anno");
					this.mAnno = value;
					this.RaiseNotifyPropertyChanged("Anno");
				}
			}
		}

		/// <summary>
		/// Classe is the class code, stored in column CodClasse and separate from the numeric
		/// IdClasse. Only this string is checked by OnIsValid.
		/// </summary>
		private string mClasse;
		/// <summary>
		/// Classe a cui appartiene la numerazione
		/// </summary>
		[DataMember]
		[Required]
		[Column(Name = "CodClasse")]
		public string Classe
		{
			get
			{
				return this.mClasse;
			}

			set
			{
				if (this.mClasse != value)
				{
					this.RaiseNotifyPropertyChanging("Classe");
					this.mClasse = value;
					this.RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		private string mDescrizione;

		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMember]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}

			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// IdClasse has no Required attribute and no rule in OnIsValid, so 0 passes validation.
		/// </summary>
		private int mIdClasse;

		/// <summary>
		/// Classe a cui appartiene la numerazione
		/// </summary>
		[DataMember]
		[Column(Name = "IdClasse")]
		public int IdClasse
		{
			get
			{
				return this.mIdClasse;
			}

			set
			{
				if (this.mIdClasse != value)
				{
					this.RaiseNotifyPropertyChanging("IdClasse");
					this.mIdClasse = value;
					this.RaiseNotifyPropertyChanged("IdClasse");
				}
			}
		}

		private string mPrefisso;
		/// <summary>
		/// Prefisso
		/// </summary>
		[DataMember]
		[Column(Name = "Prefisso")]
		public string Prefisso
		{
			get
			{
				return this.mPrefisso;
			}

			set
			{
				if (this.mPrefisso != value)
				{
					this.RaiseNotifyPropertyChanging("Prefisso");
					this.mPrefisso = value;
					this.RaiseNotifyPropertyChanged("Prefisso");
				}
			}
		}

		private string mSuffisso;
		/// <summary>
		/// Suffisso
		/// </summary>
		[DataMember]
		[Column(Name = "Suffisso")]
		public string Suffisso
		{
			get
			{
				return this.mSuffisso;
			}

			set
			{
				if (this.mSuffisso != value)
				{
					this.RaiseNotifyPropertyChanging("Suffisso");
					this.mSuffisso = value;
					this.RaiseNotifyPropertyChanged("Suffisso");
				}
			}
		}

		/// <summary>
		/// DateTime defaults to DateTime.MinValue until a value is assigned.
		/// </summary>
		private DateTime mUltimaData;
		/// <summary>
		/// Ultima data per cui è stato fatto l'ultimo numero
		/// </summary>
		[DataMember]
		[Column(Name = "UltimaData")]
		public DateTime UltimaData
		{
			get
			{
				return this.mUltimaData;
			}

			set
			{
				if (this.mUltimaData != value)
				{
					this.RaiseNotifyPropertyChanging("UltimaData");
					this.mUltimaData = value;
					this.RaiseNotifyPropertyChanged("UltimaData");
				}
			}
		}

		private int mUltimoNumero;
		/// <summary>
		/// Ultimo numero
		/// </summary>
		[DataMember]
		[Column(Name = "UltimoNumero")]
		public int UltimoNumero
		{
			get
			{
				return this.mUltimoNumero;
			}

			set
			{
				if (this.mUltimoNumero != value)
				{
					this.RaiseNotifyPropertyChanging("UltimoNumero");
					this.mUltimoNumero = value;
					this.RaiseNotifyPropertyChanged("UltimoNumero");
				}
			}
		}

		private bool mClasseInterventotilizzata;
		/// <summary>
		/// This property has no Column attribute, so unlike the others it travels in the data
		/// contract but carries no column name.
		/// </summary>
		[DataMember]
		public bool ClasseInterventoUtilizzata
		{
			get
			{
				return this.mClasseInterventotilizzata;
			}

			set
			{
				if (this.mClasseInterventotilizzata != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseInterventoUtilizzata");
					this.mClasseInterventotilizzata = value;
					this.RaiseNotifyPropertyChanged("ClasseInterventoUtilizzata");
				}
			}
		}

		private bool mNumerazioneManuale;
		/// <summary>
		/// Stored in its own column; nothing in this class reads it or uses it in validation.
		/// </summary>
		[DataMember]
		[Column(Name = "NumerazioneManuale")]
		public bool NumerazioneManuale
		{
			get
			{
				return this.mNumerazioneManuale;
			}

			set
			{
				if (this.mNumerazioneManuale != value)
				{
					this.RaiseNotifyPropertyChanging("NumerazioneManuale");
					this.mNumerazioneManuale = value;
					this.RaiseNotifyPropertyChanged("NumerazioneManuale");
				}
			}
		}

		#endregion

	}
}
