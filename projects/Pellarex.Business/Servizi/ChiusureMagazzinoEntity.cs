/*
 * Holds the inputs and results of a two-step warehouse closing wizard that moves through the
 * states Filtri and Esito. SetEsercizioChiusura copies the status flags of a closing year and of
 * the year after it into this entity. OnIsValid reads those flags while in Filtri to build errors
 * and notices, so they describe a given year only after that call. Every property raises a
 * changing and a changed notification around its assignment, and only when the value actually
 * differs. Esito and EsitoNegativo hold the result tables.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using Pellarex.Common;
	using Pellarex.Enum;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class ChiusureMagazzinoEntity : AbstractWizardEntity
	{
		
		private TipoChiusuraEsercizio mTipoChiusura;
		
		private short mEsercizioChiusura;
		
		/// <summary>
		/// Filled from an Esercizio by SetEsercizioChiusura and read by OnIsValid, like the two
		/// flags after it and mEsercizioAperturaChiuso.
		/// </summary>
		private bool mEsercizioChiusuraChiuso;
		
		private bool mEsercizioChiusuraTemporaneo;
		
		private bool mEsercizioChiusuraMagazzinoChiuso;
		
		private short mEsercizioApertura;
		
		private bool mEsercizioAperturaChiuso;
		
		private TipoValorizzazioneMagazzino mTipoValorizzazione;
		
		private bool mScaglioniLifoPresentiValorizzaLifo;

        private bool mWarningBloccanti;

        private TempTable mEsito;
		
		private TempTable1N mEsitoNegativo;
		
		public ChiusureMagazzinoEntity()
		{
			// New entities start as Provvisorio; OnIsValid never checks the closing type.
			this.TipoChiusura = TipoChiusuraEsercizio.Provvisorio;
		}
		
		protected override void OnIsValid(MessageList messageList)
		{
			// Base checks run first, then the Filtri-specific ones; in any other state, such as
			// Esito, only the base checks apply.
			base.OnIsValid(messageList);
			if ((this.CurrentState == "Filtri")) 
			{
				// A code of 0 means no closing year was chosen; the closed, temporary and
				// warehouse-closed flags are checked only once a code is set.
				if ((this.EsercizioChiusura == 0)) 
				{
					messageList.Add(new MessageItem("L\'esercizio di chiusura non è stato definito", -1, MessageType.Error));
				}
				else 
				{
					if (this.EsercizioChiusuraChiuso) 
					{
						messageList.Add(new MessageItem("L\'esercizio di chiusura è chiuso", -1, MessageType.Error));
					}
					// Added without a MessageType, unlike the checks around it, so it gets
					// whatever type that MessageItem constructor assigns.
					if (this.EsercizioChiusuraTemporaneo) 
					{
						messageList.Add(new MessageItem("L\'esercizio di chiusura è temporaneo", -1));
					}
					if (this.EsercizioChiusuraMagazzinoChiuso)
					{
						messageList.Add(new MessageItem("L\'esercizio di chiusura ha il magazzino chiuso", -1, MessageType.Error));
					}
				}
				// SetEsercizioChiusura sets EsercizioApertura to 0 when no following year is
				// defined, so this error also covers that case.
				if ((this.EsercizioApertura == 0)) 
				{
					messageList.Add(new MessageItem("L\'esercizio successivo all\'esercizio di chiusura non è stato definito", -1, MessageType.Error));
				}
				else if (this.EsercizioAperturaChiuso)
                {
					// Like the temporary-year notice, built without an explicit MessageType.
					messageList.Add(new MessageItem("L'esercizio successivo è chiuso", -1));
				}
				// Nessuno counts as unset; every other TipoValorizzazione value passes.
				if ((this.TipoValorizzazione == TipoValorizzazioneMagazzino.Nessuno))
				{
					messageList.Add(new MessageItem("Impostare il Tipo Valorizzazione", -1, MessageType.Error));
				}
			}
		}
		
		protected override System.Collections.Generic.List<string> GetEntityStates()
		{
			// OnIsValid compares these names as plain strings, so "Filtri" here and there must
			// match exactly.
			return new List<string>(new string[] {
							"Filtri",
							"Esito"});
		}
		
		public void SetEsercizioChiusura(Esercizio esercizioChiusura)
		{
			// A null argument leaves every field unchanged, including flags from a previous call.
			if ((esercizioChiusura != null)) 
			{
				// Example: a year with EsercizioChiuso true, TemporaneoDaAggiornare false and
				// MagazzinoChiuso false sets only EsercizioChiusuraChiuso, so OnIsValid in Filtri
				// reports just the closed-year error. The code of the closing year itself is not
				// assigned here.
				this.EsercizioChiusuraChiuso = esercizioChiusura.EsercizioChiuso;
				this.EsercizioChiusuraTemporaneo = esercizioChiusura.TemporaneoDaAggiornare;
				this.EsercizioChiusuraMagazzinoChiuso = esercizioChiusura.MagazzinoChiuso;
				if (esercizioChiusura.EsercizioSuccessivoDefinito)
				{
					Esercizio esercizioApertura = esercizioChiusura.EsercizioSuccessivo;
					this.EsercizioApertura = esercizioApertura.CodiceEsercizio;
					this.EsercizioAperturaChiuso = esercizioApertura.EsercizioChiuso;
				}
				else 
				{
					// EsercizioAperturaChiuso keeps its earlier value here; OnIsValid ignores it,
					// because it reads that flag only when EsercizioApertura is not 0.
					this.EsercizioApertura = 0;
				}
			}
		}
		
		[DataMemberAttribute()]
		public TipoChiusuraEsercizio TipoChiusura
		{
			get { return mTipoChiusura; }
			set
			{
				// The equality guard means re-assigning the current value raises no notifications;
				// every property in this class follows the same pattern.
				if ((this.mTipoChiusura != value))
				{
					this.RaiseNotifyPropertyChanging("TipoChiusura");
					this.mTipoChiusura = value;
					this.RaiseNotifyPropertyChanged("TipoChiusura");
				}
			}
		}
		
		[DataMemberAttribute()]
		public short EsercizioChiusura
		{
			get { return mEsercizioChiusura; }
			set
			{
				if ((this.mEsercizioChiusura != value))
				{
					this.RaiseNotifyPropertyChanging("EsercizioChiusura");
					this.mEsercizioChiusura = value;
					this.RaiseNotifyPropertyChanged("EsercizioChiusura");
				}
			}
		}
		
		[DataMemberAttribute()]
		public bool EsercizioChiusuraChiuso
		{
			get { return mEsercizioChiusuraChiuso; }
			set
			{
				if ((this.mEsercizioChiusuraChiuso != value))
				{
					this.RaiseNotifyPropertyChanging("EsercizioChiusuraChiuso");
					this.mEsercizioChiusuraChiuso = value;
					this.RaiseNotifyPropertyChanged("EsercizioChiusuraChiuso");
				}
			}
		}
		
		[DataMemberAttribute()]
		public bool EsercizioChiusuraTemporaneo
		{
			get { return mEsercizioChiusuraTemporaneo; }
			set
			{
				if ((this.mEsercizioChiusuraTemporaneo != value))
				{
					this.RaiseNotifyPropertyChanging("EsercizioChiusuraTemporaneo");
					this.mEsercizioChiusuraTemporaneo = value;
					this.RaiseNotifyPropertyChanged("EsercizioChiusuraTemporaneo");
				}
			}
		}
		
		[DataMemberAttribute()]
		public bool EsercizioChiusuraMagazzinoChiuso
		{
			get { return mEsercizioChiusuraMagazzinoChiuso; }
			set
			{
				if ((this.mEsercizioChiusuraMagazzinoChiuso != value))
				{
					this.RaiseNotifyPropertyChanging("EsercizioChiusuraMagazzinoChiuso");
					this.mEsercizioChiusuraMagazzinoChiuso = value;
					this.RaiseNotifyPropertyChanged("EsercizioChiusuraMagazzinoChiuso");
				}
			}
		}
		
		[DataMemberAttribute()]
		public short EsercizioApertura
		{
			get { return mEsercizioApertura; }
			set
			{
				if ((this.mEsercizioApertura != value))
				{
					this.RaiseNotifyPropertyChanging("EsercizioApertura");
					this.mEsercizioApertura = value;
					this.RaiseNotifyPropertyChanged("EsercizioApertura");
				}
			}
		}
		
		[DataMemberAttribute()]
		public bool EsercizioAperturaChiuso
		{
			get { return mEsercizioAperturaChiuso; }
			set
			{
				if ((this.mEsercizioAperturaChiuso != value))
				{
					this.RaiseNotifyPropertyChanging("EsercizioAperturaChiuso");
					this.mEsercizioAperturaChiuso = value;
					this.RaiseNotifyPropertyChanged("EsercizioAperturaChiuso");
				}
			}
		}
		
		[DataMemberAttribute()]
		public TipoValorizzazioneMagazzino TipoValorizzazione
		{
			get { return mTipoValorizzazione; }
			set
			{
				if ((this.mTipoValorizzazione != value))
				{
					this.RaiseNotifyPropertyChanging("TipoValorizzazione");
					this.mTipoValorizzazione = value;
					this.RaiseNotifyPropertyChanged("TipoValorizzazione");
				}
			}
		}
		
		[DataMemberAttribute()]
		public bool ScaglioniLifoPresentiValorizzaLifo
		{
			get { return mScaglioniLifoPresentiValorizzaLifo; }
			set
			{
				if ((this.mScaglioniLifoPresentiValorizzaLifo != value))
				{
					this.RaiseNotifyPropertyChanging("ScaglioniLifoPresentiValorizzaLifo");
					this.mScaglioniLifoPresentiValorizzaLifo = value;
					this.RaiseNotifyPropertyChanged("ScaglioniLifoPresentiValorizzaLifo");
				}
			}
		}

		[DataMemberAttribute()]
		public bool WarningBloccanti
		{
			get { return mWarningBloccanti; }
			set
			{
				if (this.mWarningBloccanti != value)
				{
					this.RaiseNotifyPropertyChanging("WarningBloccanti");
					this.mWarningBloccanti = value;
					this.RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}

		[DataMemberAttribute()]
		public TempTable Esito
		{
			get { return mEsito; }
			set
			{
				if ((this.mEsito != value))
				{
					this.RaiseNotifyPropertyChanging("Esito");
					this.mEsito = value;
					this.RaiseNotifyPropertyChanged("Esito");
				}
			}
		}
		
		[DataMemberAttribute()]
		public TempTable1N EsitoNegativo
		{
			get { return mEsitoNegativo; }
			set
			{
				if ((this.mEsitoNegativo != value))
				{
					this.RaiseNotifyPropertyChanging("EsitoNegativo");
					this.mEsitoNegativo = value;
					this.RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}
	}
}
