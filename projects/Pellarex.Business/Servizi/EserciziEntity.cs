using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Rappresenta il dato Esercizi presente sul database.
	/// </summary>
	/// <remarks>
	/// <para>PRIMARY KEY: CodEsercizio.</para>
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "<Pending>")]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EserciziEntity : AbstractCardEntity
	{
		/// <summary>
		/// A new instance starts with both dates at default(DateTime) and every flag false.
		/// OnIsValid accepts that state: equal dates are not out of order, and the closed/temporary
		/// pair is rejected only when both are true.
		/// </summary>
		public EserciziEntity()
		{

		}

		/// <inheritdoc />
		[DataMember]
		public new bool EseguiCreazioneNumerazioni { get; set; }

		/// <inheritdoc />
		[DataMember]
		public new bool UserContextModificato { get; set; }

		#region Public properties

		private bool mAmmortamentoEffettuato;
		[DataMember()]
		[Column(Name = "AmmortamentoEffettuato")]
		public bool AmmortamentoEffettuato
		{
			get => mAmmortamentoEffettuato;
			set
			{
				// The event pair is raised only on a real change, so assigning the current value
				// is silent. Changing fires before the field is written and Changed after it, so
				// Changing handlers still read the old value. Every property in these entities
				// follows this pattern.
				if (mAmmortamentoEffettuato != value)
				{
					RaiseNotifyPropertyChanging("AmmortamentoEffettuato");
					mAmmortamentoEffettuato = value;
					RaiseNotifyPropertyChanged("AmmortamentoEffettuato");
				}
			}
		}

		private short mCodiceEsercizio;
		/// <summary>
		/// AKA "ciEsercizio" / "Codice esercizio".
		/// </summary>
		/// <remarks> 
		/// <para>Generalmente vengono utilizzati due esercizi: il corrente e il precedente.</para>
		/// <para>Il programma presuppone che:"esercizio corrente" = Esercizio chiuso + 1.</para>
		/// <para>Il database pu&ograve; contenere un massimo di 32767 esercizi (campo short).</para>
		/// <para>
		/// Il codice zero identifica "il corrente". Il programma lo tratta come se fosse uguale a Esercizi(Esercizio chiuso + 1). Con un esercizio corrente al 2014, la riga della tabella esercizi con CodiceEsercizio=0 verr&agrave; trattata come se fosse un esercizio nel 2015.
		/// </para>
		/// <para>Per gestire contabilit&agrave; multihost usare i codici da -32768 a -1.</para>
		/// <para>I codici negativi, contrariamente a quelli positivi, non corrispondono ad anni di esercizi.
		/// Viene gestita un &quot;esercizio corrente&quot; per codice negativo:
		/// ad esempio, se &quot;corrente=1&quot;,
		/// &quot;esercizio corrente -1&quot; &egrave; l&apos;esercizio 1,
		/// e &quot;esercizio corrente -2&quot; &egrave; il 2.
		/// Il programma presuppone che "esercizio corrente -1" = Esercizio chiuso.</para>
		/// </remarks>
		[DataMember()]
		[Column(Name="CodEsercizio")]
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

		private bool mContabilitaChiusa;
		[DataMember()]
		[Column(Name = "ContabilitaChiusa")]
		public bool ContabilitaChiusa
		{
			get => mContabilitaChiusa;
			set
			{
				if (mContabilitaChiusa != value)
				{
					RaiseNotifyPropertyChanging("ContabilitaChiusa");
					mContabilitaChiusa = value;
					RaiseNotifyPropertyChanged("ContabilitaChiusa");
				}
			}
		}

		private bool mContabilitaInfraDaAggiornare;
		[DataMember()]
		[Column(Name = "ContabilitaInfraDaAggiornare")]
		public bool ContabilitaInfraDaAggiornare
		{
			get => mContabilitaInfraDaAggiornare;
			set
			{
				if (mContabilitaInfraDaAggiornare != value)
				{
					RaiseNotifyPropertyChanging("ContabilitaInfraDaAggiornare");
					mContabilitaInfraDaAggiornare = value;
					RaiseNotifyPropertyChanged("ContabilitaInfraDaAggiornare");
				}
			}
		}

		private bool mEsercizioChiuso;
		[DataMember()]
		[Column(Name = "EsercizioChiuso")]
		public bool EsercizioChiuso
		{
			get => mEsercizioChiuso;
			set
			{
				if (mEsercizioChiuso != value)
				{
					RaiseNotifyPropertyChanging("EsercizioChiuso");
					mEsercizioChiuso = value;
					RaiseNotifyPropertyChanged("EsercizioChiuso");
				}
			}
		}

		private bool mEsercizioTemporaneo;
		[DataMember()]
		[Column(Name = "EsercizioTemporaneo")]
		public bool EsercizioTemporaneo
		{
			get => mEsercizioTemporaneo;
			set
			{
				if (mEsercizioTemporaneo != value)
				{
					RaiseNotifyPropertyChanging("EsercizioTemporaneo");
					mEsercizioTemporaneo = value;
					RaiseNotifyPropertyChanged("EsercizioTemporaneo");
				}
			}
		}

		private bool mMagazzinoChiuso;
		[DataMember()]
		[Column(Name = "MagazzinoChiuso")]
		public bool MagazzinoChiuso
		{
			get => mMagazzinoChiuso;
			set
			{
				if (mMagazzinoChiuso != value)
				{
					RaiseNotifyPropertyChanging("MagazzinoChiuso");
					mMagazzinoChiuso = value;
					RaiseNotifyPropertyChanged("MagazzinoChiuso");
				}
			}
		}

		private bool mMagazzinoDaAggiornare;
		[DataMember()]
		[Column(Name = "MagazzinoDaAggiornare")]
		public bool MagazzinoDaAggiornare
		{
			get => mMagazzinoDaAggiornare;
			set
			{
				if (mMagazzinoDaAggiornare != value)
				{
					RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
					mMagazzinoDaAggiornare = value;
					RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
				}
			}
		}

		private TipoValorizzazioneMagazzino mTipoValorizzazioneRimanenze;
		[DataMember()]
		[Column(Name = "TipoValorizzazioneRimanenze")]
		public TipoValorizzazioneMagazzino TipoValorizzazioneRimanenze
		{
			get => mTipoValorizzazioneRimanenze;
			set
			{
				if (mTipoValorizzazioneRimanenze != value)
				{
					RaiseNotifyPropertyChanging("TipoValorizzazioneRimanenze");
					mTipoValorizzazioneRimanenze = value;
					RaiseNotifyPropertyChanged("TipoValorizzazioneRimanenze");
				}
			}
		}

		private DateTime mDataInizio;
		/// <summary>
		/// AKA "dInizio"
		/// </summary>
		/// <remarks>
		/// <para>Ciascun esercizio pu&ograve; avere una data di inizio diversa; quelle previste di default sono:</para>
		/// <para>1 gennaio</para>
		/// <para>1 luglio</para>
		/// <para>1 ottobre</para>
		/// </remarks>
		[DataMember()]
		[Required(Title = "Data Inizio Esercizio")]
		[Column(Name = "DataInizio")]
		public DateTime DataInizio
		{
			get => mDataInizio;
			set
			{
				if (mDataInizio != value)
				{
					RaiseNotifyPropertyChanging("DataInizio");
					mDataInizio = value;
					RaiseNotifyPropertyChanged("DataInizio");
				}
			}
		}

		private DateTime mDataFine;

		/// <summary>
		/// AKA "dFine"
		/// </summary>
		[DataMember()]
		[Required(Title = "Data Fine Esercizio")]
		[Column(Name = "DataFine")]
		public DateTime DataFine
		{
			get => mDataFine;
			set
			{
				if (mDataFine != value)
				{
					RaiseNotifyPropertyChanging("DataFine");
					mDataFine = value;
					RaiseNotifyPropertyChanged("DataFine");
				}
			}
		}

		/// <summary>
		/// There is no Column attribute, so this value travels in the data contract but is not
		/// mapped to a table column, unlike CodiceEsercizio.
		/// </summary>
		private short mEsercizioCorrente;
		[DataMember()]
		public short EsercizioCorrente
		{
			get => mEsercizioCorrente;
			set
			{
				if (mEsercizioCorrente != value)
				{
					RaiseNotifyPropertyChanging("EsercizioCorrente");
					mEsercizioCorrente = value;
					RaiseNotifyPropertyChanged("EsercizioCorrente");
				}
			}
		}

		#endregion //	Public properties

		/// <summary>
		/// Problems are added to messageList rather than thrown, so both checks can report in one
		/// call.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// The order check runs only when neither date equals DBHelper.NullDateValue, so a
			// record with an unset date is not flagged here. Equal start and end dates pass; only
			// a start strictly after the end is an error, for example a start one day past the
			// end.
			if ((DateTime.Compare(DataInizio, DBHelper.NullDateValue) != 0) && (DateTime.Compare(DataFine, DBHelper.NullDateValue) != 0) && (DataInizio > DataFine))
				messageList.Add(new MessageItem("La data di Inizio Esercizio non può essere successiva alla Data di Fine Esercizio", -1, MessageType.Error));
			// Closed and temporary exclude each other. Either flag alone, or neither, is accepted.
			if (EsercizioChiuso && EsercizioTemporaneo)
				messageList.Add(new MessageItem("Un esercizio non può essere sia chiuso che temporaneo", -1, MessageType.Error));
		}
	}
}
