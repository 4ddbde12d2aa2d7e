/*
 * Defines the Anticipay entity: a DigitalHubServicesEntity whose UtentiAnticipay collection holds
 * RigaUtenteAnticipay rows. Each row maps its fields to columns, and each setter raises the
 * changing and changed notifications only when it receives a different value. OnIsValid adds no
 * messages, so this entity's own validation never reports a problem. AnticipayParam and
 * AnticipayResult are plain property bags with no change notification, no column mapping and no
 * DataMember marking.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Tabelle;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class AnticipayEntity: DigitalHubServicesEntity
	{
		/// <summary>
		/// Leaves UtentiAnticipay unset, so it stays null until a caller assigns a collection.
		/// </summary>
		public AnticipayEntity()
		{
		}

        /// <summary>
        /// Adds nothing to messageList, so rows with empty user names or e-mail addresses pass this
        /// check.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
		}
		#region Proprietà

        /// <summary>
        /// Auto-property with no notification: swapping in a new collection raises no change event,
        /// unlike the row setters.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaUtenteAnticipay> UtentiAnticipay { get; set; }

        #endregion

		#region Sotto-Entità
		/// <summary>
		/// One user row; IdRiga and IdParametri are plain ints that default to 0 until set.
		/// </summary>
		public class RigaUtenteAnticipay : AbstractUpdatableEntity
		{
			#region Campi
			private string mUtenteAutorizzato;
			private int mIdRiga;
			private int mIdParametri;
			private bool mAutorizzatoVisualizzazione;
			private bool mAutorizzatoCreditCheck;
			private bool mAutorizzatoCreditReport;
			private string mEmailInvioCreditReport;
			#endregion

			#region Proprietà
			[DataMember]
			[Column(Name = "UtenteAutorizzato")]
			public string UtenteAnticipay
			{
				get { return (mUtenteAutorizzato); }
				set
				{
					// Equality guard: assigning the current value raises no events, and null and
					// empty string count as different values.
					if (mUtenteAutorizzato != value)
					{
						// Notifications carry the name UtenteAutorizzato, which matches the column
						// and the field rather than the property name UtenteAnticipay, so
						// listeners must watch that name.
						RaiseNotifyPropertyChanging("UtenteAutorizzato");
						mUtenteAutorizzato = value;
						RaiseNotifyPropertyChanged("UtenteAutorizzato");
					}
				}
			}

			[DataMember]
			[Column(Name = "IdRiga")]
			public int IdRiga
			{
				get { return (mIdRiga); }
				set
				{
					if (mIdRiga != value)
					{
						RaiseNotifyPropertyChanging("IdRiga");
						mIdRiga = value;
						RaiseNotifyPropertyChanged("IdRiga");
					}
				}
			}
			
			[DataMember]
			[Column(Name = "IdParametri")]
			public int IdParametri
			{
				get { return (mIdParametri); }
				set
				{
					if (mIdParametri != value)
					{
						RaiseNotifyPropertyChanging("IdParametri");
						mIdParametri = value;
						RaiseNotifyPropertyChanged("IdParametri");
					}
				}
			}

			/// <summary>
			/// The three authorisation flags default to false, so a new row has every flag false
			/// until it is set.
			/// </summary>
			[DataMember]
			[Column(Name = "AutorizzatoVisualizzazione")]
			public bool AutorizzatoVisualizzazione
			{
				get { return (mAutorizzatoVisualizzazione); }
				set
				{
					if (mAutorizzatoVisualizzazione != value)
					{
						RaiseNotifyPropertyChanging("AutorizzatoVisualizzazione");
						mAutorizzatoVisualizzazione = value;
						RaiseNotifyPropertyChanged("AutorizzatoVisualizzazione");
					}
				}
			}

			[DataMember]
			[Column(Name = "AutorizzatoCreditCheck")]
			public bool AutorizzatoCreditCheck
			{
				get { return (mAutorizzatoCreditCheck); }
				set
				{
					if (mAutorizzatoCreditCheck != value)
					{
						RaiseNotifyPropertyChanging("AutorizzatoCreditCheck");
						mAutorizzatoCreditCheck = value;
						RaiseNotifyPropertyChanged("AutorizzatoCreditCheck");
					}
				}
			}

			[DataMember]
			[Column(Name = "AutorizzatoCreditReport")]
			public bool AutorizzatoCreditReport
			{
				get { return (mAutorizzatoCreditReport); }
				set
				{
					if (mAutorizzatoCreditReport != value)
					{
						RaiseNotifyPropertyChanging("AutorizzatoCreditReport");
						mAutorizzatoCreditReport = value;
						RaiseNotifyPropertyChanged("AutorizzatoCreditReport");
					}
				}
			}

			[DataMember]
			[Column(Name = "EmailInvioCreditReport")]
			public string EmailInvioCreditReport
			{
				get { return (mEmailInvioCreditReport); }
				set
				{
					if (mEmailInvioCreditReport != value)
					{
						RaiseNotifyPropertyChanging("EmailInvioCreditReport");
						mEmailInvioCreditReport = value;
						RaiseNotifyPropertyChanged("EmailInvioCreditReport");
					}
				}
			}
			#endregion
		}
		#endregion
		#region Inner Class
		/// <summary>
		/// Plain holder with auto-properties; setting them raises no notifications, and nothing
		/// here checks the values.
		/// </summary>
		public class AnticipayParam
        {
            public string PartitaIva { get; set; }
            public string User { get; set; }
            public string Password { get; set; }
            public int Servizio { get; set; }
        }
		/// <summary>
		/// Holds Esito and Url as plain strings; both are null until assigned.
		/// </summary>
		public class AnticipayResult
		{
			public string Esito { get; set; }
			public string Url { get; set; }			
        }
        #endregion
    }
}
