/*
 * Holds one expense-note numbering record as a serializable entity with column mappings,
 * validation and change-notifying properties. OnIsValid requires a class code, a positive year and
 * a description. It also limits the prefix plus suffix to 6 counted characters, adding one error
 * per broken rule to the list. Setters write their backing field only when the value differs,
 * raising the changing notification before the write and the changed notification after it.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Xml.Serialization;
using Pellarex.Common;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Entità Scheda Numerazione Gestione Note Spese
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioneNoteSpeseEntity : AbstractCardEntity
	{
		#region Metodi

		/// <summary>
		/// The rules are independent: a record with an empty class code, year 0 and an empty
		/// description gets three errors in one pass.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// IsNullOrWhiteSpace treats null, "" and spaces alike as missing. The code is stored
			// in column CodClasse.
			if (string.IsNullOrWhiteSpace(this.Classe))
				messageList.Add(new MessageItem("Inserire Codice classe", -1, "Classe", MessageType.Error));

			// Year 0, the default of a short, counts as missing.
			if (this.Anno <= 0)
				messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno", MessageType.Error));

			if (string.IsNullOrWhiteSpace(this.Descrizione))
				messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione", MessageType.Error));

			// The count is taken on the trimmed value after RemoveBraces, while the blank test
			// uses the untrimmed value. A part found blank counts as zero.
			int lunghezzaPrefisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Prefisso.Trim()).Length;
			int lunghezzaSuffisso = string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(this.Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(this.Suffisso.Trim()).Length;

			// A prefix counting 6 with no suffix passes, but 6 plus a 1-character suffix gives 7
			// and fails. The limit is also passed as the text "6" for the {0} placeholder.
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
				// Equal assignments are ignored, so writing the value already held fires no
				// notifications.
				if (this.mAnno != value)
				{
					this.RaiseNotifyPropertyChanging("Anno");
					this.mAnno = value;
					this.RaiseNotifyPropertyChanged("Anno");
				}
			}
		}

		/// <summary>
		/// Numeric class id with no Required attribute and no validation rule, unlike Classe.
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

		/// <summary>
		/// Remains DateTime.MinValue until assigned.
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
		[Required]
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
		/// Has no Column attribute, so only the data contract carries this flag.
		/// </summary>
		private bool mClasseNoteSpeseUtilizzata;
		[DataMember]
		public bool ClasseNoteSpeseUtilizzata
		{
			get
			{
				return this.mClasseNoteSpeseUtilizzata;
			}

			set
			{
				if (this.mClasseNoteSpeseUtilizzata != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseNotaSpeseUtilizzata");
					this.mClasseNoteSpeseUtilizzata = value;
					this.RaiseNotifyPropertyChanged("ClasseNotaSpeseUtilizzata");
				}
			}
		}

		#endregion
	}
}
