/*
 * Holds one status record for an IdBollato, year and month as a data-contract card entity, plus
 * display fields for the period heading. Its setters raise notifications only when the value
 * really changes, and its validation adds no rules.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class StatoDocumentiBLEntity : AbstractCardEntity
	{
		/// <summary>
		/// Month members use 1 to 12 and the four quarter members use 23, 26, 29 and 32, so no
		/// quarter shares a value with a month or with NonValido.
		/// </summary>
		public enum TipoPeriodo
		{
			NonValido = 0,
			Gennaio = 1,
			Febbraio = 2,
			Marzo = 3,
			Aprile = 4,
			Maggio = 5,
			Giugno = 6,
			Luglio = 7,
			Agosto = 8,
			Settembre = 9,
			Ottobre = 10,
			Novembre = 11,
			Dicembre = 12,
			PrimoTrimestre = 23,
			SecondoTrimestre = 26,
			TerzoTrimestre = 29,
			QuartoTrimestre = 32,
		}

		private int mIdBollato;
		private short mAnno;
		/// <summary>
		/// Mese is a plain short, and nothing in this class keeps it consistent with
		/// DescrizionePeriodo.
		/// </summary>
		private short mMese;
		private bool mPresentazioneDefinitiva;
		private TextItem mIntestazionePeriodo;
		private TipoPeriodo mDescrizionePeriodo;
		private string mDescrizioneAnno;

		[DataMember]
		[Column(Name = "IdBollato")]
		public int IdBollato
		{
			get
			{
				return mIdBollato;
			}
			set
			{
				if (mIdBollato != value)
				{
					RaiseNotifyPropertyChanging("IdBollato");
					mIdBollato = value;
					RaiseNotifyPropertyChanged("IdBollato");
				}
			}
		}

		[DataMember]
		[Column(Name = "Anno")]
		public short Anno
		{
			get
			{
				return mAnno;
			}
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
		[Column(Name = "Mese")]
		public short Mese
		{
			get
			{
				return mMese;
			}
			set
			{
				if (mMese != value)
				{
					RaiseNotifyPropertyChanging("Mese");
					mMese = value;
					RaiseNotifyPropertyChanged("Mese");
				}
			}
		}

		[DataMember]
		[Column(Name = "PresentazioneDefinitiva")]
		public bool PresentazioneDefinitiva
		{
			get
			{
				return mPresentazioneDefinitiva;
			}
			set
			{
				if (mPresentazioneDefinitiva != value)
				{
					RaiseNotifyPropertyChanging("PresentazioneDefinitiva");
					mPresentazioneDefinitiva = value;
					RaiseNotifyPropertyChanged("PresentazioneDefinitiva");
				}
			}
		}

		[DataMember]
		public TextItem IntestazionePeriodo
		{
			get
			{
				return mIntestazionePeriodo;
			}
			set
			{
				// Compares by reference, so a different TextItem instance raises notifications
				// even when its content equals the current one; assigning null over null raises
				// nothing.
				if (!ReferenceEquals(mIntestazionePeriodo, value))
				{
					RaiseNotifyPropertyChanging("IntestazionePeriodo");
					mIntestazionePeriodo = value;
					RaiseNotifyPropertyChanged("IntestazionePeriodo");
				}
			}
		}

		/// <summary>
		/// Typed TipoPeriodo despite its name, while DescrizioneAnno is a plain string.
		/// </summary>
		[DataMember]
		public TipoPeriodo DescrizionePeriodo
		{
			get
			{
				return mDescrizionePeriodo;
			}
			set
			{
				if (mDescrizionePeriodo != value)
				{
					RaiseNotifyPropertyChanging("DescrizionePeriodo");
					mDescrizionePeriodo = value;
					RaiseNotifyPropertyChanged("DescrizionePeriodo");
				}
			}
		}

		[DataMember]
		public string DescrizioneAnno
		{
			get
			{
				return mDescrizioneAnno;
			}
			set
			{
				if (mDescrizioneAnno != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneAnno");
					mDescrizioneAnno = value;
					RaiseNotifyPropertyChanged("DescrizioneAnno");
				}
			}
		}
		/// <summary>
		/// Overrides with an empty body and does not call base.OnIsValid, so this entity adds no
		/// validation messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
	}
}
