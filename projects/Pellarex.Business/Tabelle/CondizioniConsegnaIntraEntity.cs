/*
 * Holds an integer key, text codes, a description and two flags as a serializable entity. Each
 * value sits behind a setter that raises the changing notification, stores the value and raises
 * the changed notification, but only when the value actually differs. OnIsValid returns
 * immediately, so the class adds no validation of its own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CondizioniConsegnaIntraEntity : AbstractCardEntity
	{
		private Int32 mCondizioneConsegna;

		private string mGruppo;

		private string mDescrizione;

		private string mIncoterm;

		private Boolean mPredefinito;

		private Boolean mNoCanc;

		/// <summary>
		/// These DataMember attributes give no Name, so the serialized names are the property names
		/// themselves. Renaming a property here therefore changes the serialized form.
		/// </summary>
		[DataMember]
		[Column(Name = "idCondConsegna")]
		public Int32 CondizioneConsegna
		{
			set
			{
				// A new instance holds 0, so assigning 0 fires no events. Assigning 5 raises
				// Changing, stores 5, then raises Changed.
				if (this.mCondizioneConsegna != value)
				{
					RaiseNotifyPropertyChanging("CondizioneConsegna");
					this.mCondizioneConsegna = value;
					RaiseNotifyPropertyChanged("CondizioneConsegna");
				}
			}
			get
			{
				return this.mCondizioneConsegna;
			}
		}


		[DataMember]
		[Column(Name = "CodGruppo")]
		public string Gruppo
		{
			set
			{
				if (this.mGruppo != value)
				{
					RaiseNotifyPropertyChanging("Gruppo");
					this.mGruppo = value;
					RaiseNotifyPropertyChanged("Gruppo");
				}
			}
			get
			{
				return this.mGruppo;
			}
		}


		/// <summary>
		/// Descrizione is the only member here marked Required.
		/// </summary>
		[DataMember]
        [Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			set
			{
				if (this.mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
			get
			{
				return this.mDescrizione;
			}
		}


		[DataMember]
		[Column(Name = "CodIncoterm")]
		public string Incoterm
		{
			set
			{
				if (this.mIncoterm != value)
				{
					RaiseNotifyPropertyChanging("Incoterm");
					this.mIncoterm = value;
					RaiseNotifyPropertyChanged("Incoterm");
				}
			}
			get
			{
				return this.mIncoterm;
			}
		}


		[DataMember]
		[Column(Name = "Predefinito")]
		public Boolean Predefinito
		{
			set
			{
				if (this.mPredefinito != value)
				{
					RaiseNotifyPropertyChanging("Predefinito");
					this.mPredefinito = value;
					RaiseNotifyPropertyChanged("Predefinito");
				}
			}
			get
			{
				return this.mPredefinito;
			}
		}


		[DataMember]
		[Column(Name = "NoCanc")]
		public Boolean NoCanc
		{
			set
			{
				if (this.mNoCanc != value)
				{
					RaiseNotifyPropertyChanging("NoCanc");
					this.mNoCanc = value;
					RaiseNotifyPropertyChanged("NoCanc");
				}
			}
			get
			{
				return this.mNoCanc;
			}
		}

		/// <summary>
		/// Returning at once leaves messageList unchanged, so this entity contributes no validation
		/// messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			return;
		}
	}
}
