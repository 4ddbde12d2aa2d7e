/*
 * Describes a supplier-qualification criterion as a data-contract entity with five String codes
 * and texts, three Decimal index point values and three Boolean flags. Every property follows one
 * pattern: a DataMember for serialization, a Column attribute naming the stored column, and a
 * setter that compares with the current value and, only on a change, raises the changing
 * notification, stores the value, then raises the changed notification. No property reads or
 * adjusts another, so nothing in this class keeps the values consistent with each other.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CriteriQualificazioneFornitoriEntity : AbstractCardEntity
	{
		private String mCodClasse;
		private String mDescrizione;
		private Boolean mQuestionariAnagrafici;
		/// <summary>
		/// The three PuntiIndice values are Decimal and start at 0; the setters enforce no range
		/// and no total across the three, so any value, including a negative one, is stored.
		/// </summary>
		private Decimal mPuntiIndicePrezzo;
		private Decimal mPuntiIndicePuntualita;
		private Decimal mPuntiIndiceQualita;
		/// <summary>
		/// The Qual and NonQual flags are independent Booleans: both can be true or both false at
		/// once, because nothing here ties one to the other.
		/// </summary>
		private Boolean mPunteggioAnagraficoQual;
		private Boolean mPunteggioAnagraficoNonQual;
		/// <summary>
		/// ClasseQualificata and ClasseNonQualificata hold codes as free strings; the setters do no
		/// lookup or format check, and the two may even hold the same code.
		/// </summary>
		private String mClasseQualificata;
		private String mClasseNonQualificata;
		private String mCategoriaFornitori;

		public CriteriQualificazioneFornitoriEntity()
		{

		}

		[DataMember]
		[Column(Name="CodClasse")]
		public String CodClasse
		{
			get { return this.mCodClasse; }
			set
			{
				if (this.mCodClasse != value)
				{
					this.RaiseNotifyPropertyChanging("CodClasse");
					this.mCodClasse = value;
					this.RaiseNotifyPropertyChanged("CodClasse");
				}
			}
		}

		/// <summary>
		/// Descrizione is the only property in this class marked Required, yet its setter still
		/// accepts null or empty text without complaint.
		/// </summary>
		[DataMember]
		[Required]
		[Column(Name="Descrizione")]
		public String Descrizione
		{
			get { return this.mDescrizione; }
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

		[DataMember]
		[Column(Name="QuestionariAnagrafici")]
		public Boolean QuestionariAnagrafici
		{
			get { return this.mQuestionariAnagrafici; }
			set
			{
				if (this.mQuestionariAnagrafici != value)
				{
					this.RaiseNotifyPropertyChanging("QuestionariAnagrafici");
					this.mQuestionariAnagrafici = value;
					this.RaiseNotifyPropertyChanged("QuestionariAnagrafici");
				}
			}
		}

		[DataMember]
		[Column(Name="PuntiIndicePrezzo")]
		public Decimal PuntiIndicePrezzo
		{
			get { return this.mPuntiIndicePrezzo; }
			set
			{
				// Decimal comparison is by value, so assigning 10.0 while 10 is stored counts as
				// no change: no notification is raised and the stored 10 keeps its original scale.
				if (this.mPuntiIndicePrezzo != value)
				{
					this.RaiseNotifyPropertyChanging("PuntiIndicePrezzo");
					this.mPuntiIndicePrezzo = value;
					this.RaiseNotifyPropertyChanged("PuntiIndicePrezzo");
				}
			}
		}

		[DataMember]
		[Column(Name="PuntiIndicePuntualita")]
		public Decimal PuntiIndicePuntualita
		{
			get { return this.mPuntiIndicePuntualita; }
			set
			{
				if (this.mPuntiIndicePuntualita != value)
				{
					this.RaiseNotifyPropertyChanging("PuntiIndicePuntualita");
					this.mPuntiIndicePuntualita = value;
					this.RaiseNotifyPropertyChanged("PuntiIndicePuntualita");
				}
			}
		}

		[DataMember]
		[Column(Name="PuntiIndiceQualita")]
		public Decimal PuntiIndiceQualita
		{
			get { return this.mPuntiIndiceQualita; }
			set
			{
				if (this.mPuntiIndiceQualita != value)
				{
					this.RaiseNotifyPropertyChanging("PuntiIndiceQualita");
					this.mPuntiIndiceQualita = value;
					this.RaiseNotifyPropertyChanged("PuntiIndiceQualita");
				}
			}
		}

		[DataMember]
		[Column(Name="PunteggioAnagraficoQual")]
		public Boolean PunteggioAnagraficoQual
		{
			get { return this.mPunteggioAnagraficoQual; }
			set
			{
				if (this.mPunteggioAnagraficoQual != value)
				{
					this.RaiseNotifyPropertyChanging("PunteggioAnagraficoQual");
					this.mPunteggioAnagraficoQual = value;
					this.RaiseNotifyPropertyChanged("PunteggioAnagraficoQual");
				}
			}
		}

		[DataMember]
		[Column(Name="PunteggioAnagraficoNonQual")]
		public Boolean PunteggioAnagraficoNonQual
		{
			get { return this.mPunteggioAnagraficoNonQual; }
			set
			{
				if (this.mPunteggioAnagraficoNonQual != value)
				{
					this.RaiseNotifyPropertyChanging("PunteggioAnagraficoNonQual");
					this.mPunteggioAnagraficoNonQual = value;
					this.RaiseNotifyPropertyChanged("PunteggioAnagraficoNonQual");
				}
			}
		}

		[DataMember]
		[Column(Name="ClasseQualificata")]
		public String ClasseQualificata
		{
			get { return this.mClasseQualificata; }
			set
			{
				if (this.mClasseQualificata != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseQualificata");
					this.mClasseQualificata = value;
					this.RaiseNotifyPropertyChanged("ClasseQualificata");
				}
			}
		}

		[DataMember]
		[Column(Name="ClasseNonQualificata")]
		public String ClasseNonQualificata
		{
			get { return this.mClasseNonQualificata; }
			set
			{
				if (this.mClasseNonQualificata != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseNonQualificata");
					this.mClasseNonQualificata = value;
					this.RaiseNotifyPropertyChanged("ClasseNonQualificata");
				}
			}
		}

		/// <summary>
		/// The stored column is CodCatFornitore while the notification strings use the property
		/// name CategoriaFornitori, so renaming the property means updating those strings but not
		/// the column, and the other way round.
		/// </summary>
		[DataMember]
		[Column(Name="CodCatFornitore")]
		public String CategoriaFornitori
		{
			get { return this.mCategoriaFornitori; }
			set
			{
				if (this.mCategoriaFornitori != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaFornitori");
					this.mCategoriaFornitori = value;
					this.RaiseNotifyPropertyChanged("CategoriaFornitori");
				}
			}
		}
		
		protected override void OnIsValid(MessageList messageList)
		{

		}
	}
}
