/*
 * Defines a card entity holding a code, a description, notes, linked codes and five flags. Each
 * field maps to a same-named column, with the shared guard that notifies only on a real change.
 * OnIsValid ties four of the flags together and adds a warning when none of
 * GeneraDDTRicevutoCliente, GeneraOrdineSostituzione, GeneraNC and GeneraNCProvvisoria is set.
 * Sostituzione and the code fields take no part in that check.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CausaliResiEntity: AbstractCardEntity
    {
		#region Campi
		/// <summary>
		/// The four Genera flags start false, so a freshly built entity draws the OnIsValid warning
		/// until at least one of them is set.
		/// </summary>
		private Boolean mGeneraDDTRicevutoCliente;
		private Boolean mGeneraOrdineSostituzione;
		private Boolean mGeneraNC;
		private Boolean mGeneraNCProvvisoria;
		/// <summary>
		/// Sostituzione is separate from GeneraOrdineSostituzione and is not read by OnIsValid.
		/// </summary>
		private Boolean mSostituzione;
		/// <summary>
		/// Linked codes are stored as given; nothing here checks them against the flags, so
		/// CodCausaleNC can be set while GeneraNC is false.
		/// </summary>
		private string mCodCausaleCollegata;
		private string mCodCausaleNC;
		private string mCodMotivazione;
		private string mCodCausale;
		private string mDescrizione;
		private string mNote;
		#endregion

		#region Costruttori
		/// <summary>
		/// Leaves every flag false and every string null.
		/// </summary>
		public CausaliResiEntity()
        {
        }
		#endregion

		/// <summary>
		/// Adds at most one message. Example: with only GeneraNCProvvisoria true, the OR is true,
		/// its negation is false and nothing is added, while all four false yields the warning.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            // The message is added with -1 as its second argument and MessageType.Warning.
            // Sostituzione set to true on its own still leaves the warning, because it is outside
            // the OR.
            if (!(GeneraDDTRicevutoCliente || GeneraOrdineSostituzione || GeneraNC || GeneraNCProvvisoria))
                messageList.Add(new MessageItem("Impostare almeno un'opzione di Generazione Documenti", -1, MessageType.Warning));
        }
        #region Proprietà
        [DataMember]
		[Column(Name = "GeneraDDTRicevutoCliente")]
		public Boolean GeneraDDTRicevutoCliente
		{
			get { return (mGeneraDDTRicevutoCliente); }
			set
			{
				if (mGeneraDDTRicevutoCliente != value)
				{
					RaiseNotifyPropertyChanging("GeneraDDTRicevutoCliente");
					mGeneraDDTRicevutoCliente = value;
					RaiseNotifyPropertyChanged("GeneraDDTRicevutoCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "GeneraOrdineSostituzione")]
		public Boolean GeneraOrdineSostituzione
		{
			get { return (mGeneraOrdineSostituzione); }
			set
			{
				if (mGeneraOrdineSostituzione != value)
				{
					RaiseNotifyPropertyChanging("GeneraOrdineSostituzione");
					mGeneraOrdineSostituzione = value;
					RaiseNotifyPropertyChanged("GeneraOrdineSostituzione");
				}
			}
		}

		[DataMember]
		[Column(Name = "GeneraNC")]
		public Boolean GeneraNC
		{
			get { return (mGeneraNC); }
			set
			{
				if (mGeneraNC != value)
				{
					RaiseNotifyPropertyChanging("GeneraNC");
					mGeneraNC = value;
					RaiseNotifyPropertyChanged("GeneraNC");
				}
			}
		}

		[DataMember]
		[Column(Name = "GeneraNCProvvisoria")]
		public Boolean GeneraNCProvvisoria
		{
			get { return (mGeneraNCProvvisoria); }
			set
			{
				if (mGeneraNCProvvisoria != value)
				{
					RaiseNotifyPropertyChanging("GeneraNCProvvisoria");
					mGeneraNCProvvisoria = value;
					RaiseNotifyPropertyChanged("GeneraNCProvvisoria");
				}
			}
		}

		[DataMember]
		[Column(Name = "Sostituzione")]
		public Boolean Sostituzione
		{
			get { return (mSostituzione); }
			set
			{
				if (mSostituzione != value)
				{
					RaiseNotifyPropertyChanging("Sostituzione");
					mSostituzione = value;
					RaiseNotifyPropertyChanged("Sostituzione");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodCausaleCollegata")]
		public string CodCausaleCollegata
		{
			get { return (mCodCausaleCollegata); }
			set
			{
				if (mCodCausaleCollegata != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleCollegata");
					mCodCausaleCollegata = value;
					RaiseNotifyPropertyChanged("CodCausaleCollegata");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodCausaleNC")]
		public string CodCausaleNC
		{
			get { return (mCodCausaleNC); }
			set
			{
				if (mCodCausaleNC != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleNC");
					mCodCausaleNC = value;
					RaiseNotifyPropertyChanged("CodCausaleNC");
				}
			}
		}

        [DataMember]
        [Column(Name = "CodMotivazione")]
        public string CodMotivazione
        {
            get { return (mCodMotivazione); }
            set
            {
                if (mCodMotivazione != value)
                {
                    RaiseNotifyPropertyChanging("CodMotivazione");
                    mCodMotivazione = value;
                    RaiseNotifyPropertyChanged("CodMotivazione");
                }
            }
        }

		/// <summary>
		/// CodCausale accepts null or empty; OnIsValid does not require it.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCausale")]
		public string CodCausale
		{
			get { return (mCodCausale); }
			set
			{
				if (mCodCausale != value)
				{
					RaiseNotifyPropertyChanging("CodCausale");
					mCodCausale = value;
					RaiseNotifyPropertyChanged("CodCausale");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return (mDescrizione); }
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
		/// Note is a free string with no length check in the setter.
		/// </summary>
		[DataMember]
		[Column(Name = "Note")]
		public string Note
		{
			get { return (mNote); }
			set
			{
				if (mNote != value)
				{
					RaiseNotifyPropertyChanging("Note");
					mNote = value;
					RaiseNotifyPropertyChanged("Note");
				}
			}
		}

        #endregion
    }
}
