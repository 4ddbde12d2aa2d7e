/*
 * Carries the choices made when confirming a test report: an outcome, a report state and seven
 * Boolean flags, all serialized as data members. Every property except DichiarazioniCompilate is
 * backed by a private field. Each of those setters raises a changing notification before the
 * assignment and a changed one after it, and does so only when the new value differs from the
 * stored one. OnIsValid adds no messages, so any combination of values is accepted here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ConfermaRapportoCollaudoEntity : AbstractModalEntity
	{
		/// <summary>
		/// Backing fields start at their type defaults: false for the Boolean flags and the zero
		/// value of each enum until a setter runs.
		/// </summary>
		private Pellarex.Enum.Esito mEsitoRapporto;
		private Pellarex.Enum.StatoRapporto mStatoRapporto;
		private Boolean mGeneraMagazzino;
		private Boolean mRicondizionamento;
		private Boolean mDifettosita;
		private Boolean mSingoloDettaglio;
		private Boolean mPreservaDettagliEsitoPositivo;
		private Boolean mForzaChiusura;

		protected override void OnIsValid(MessageList messageList)
		{
		}
		[DataMember]
		public Pellarex.Enum.Esito EsitoRapporto
		{
			get
			{
				return mEsitoRapporto;
			}
			set
			{
				// Because of this equality check, assigning the current value raises neither
				// notification; each setter below follows the same pattern with its own property
				// name.
				if (mEsitoRapporto != value)
				{
					// The changing event fires while the field still holds the old value and the
					// changed event fires after it holds the new one, so a handler of the first
					// still reads the old value through the getter.
					this.RaiseNotifyPropertyChanging("EsitoRapporto");
					mEsitoRapporto = value;
					this.RaiseNotifyPropertyChanged("EsitoRapporto");
				}
			}
		}

		[DataMember]
		public Pellarex.Enum.StatoRapporto StatoRapporto
		{
			get
			{
				return mStatoRapporto;
			}
			set
			{
				if (mStatoRapporto != value)
				{
					this.RaiseNotifyPropertyChanging("StatoRapporto");
					mStatoRapporto = value;
					this.RaiseNotifyPropertyChanged("StatoRapporto");
				}
			}
		}

		[DataMember]
		public Boolean GeneraMagazzino
		{
			get
			{
				return mGeneraMagazzino;
			}
			set
			{
				if (mGeneraMagazzino != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMagazzino");
					mGeneraMagazzino = value;
					this.RaiseNotifyPropertyChanged("GeneraMagazzino");
				}
			}
		}

		[DataMember]
		public Boolean Ricondizionamento
		{
			get
			{
				return mRicondizionamento;
			}
			set
			{
				if (mRicondizionamento != value)
				{
					this.RaiseNotifyPropertyChanging("Ricondizionamento");
					mRicondizionamento = value;
					this.RaiseNotifyPropertyChanged("Ricondizionamento");
				}
			}
		}

		[DataMember] 
		public Boolean Difettosita
		{
			get
			{
				return mDifettosita;
			}
			set
			{
				if (mDifettosita != value)
				{
					this.RaiseNotifyPropertyChanging("Difettosita");
					mDifettosita = value;
					this.RaiseNotifyPropertyChanged("Difettosita");
				}
			}
		}

		[DataMember]
		public Boolean SingoloDettaglio
		{
			get
			{
				return mSingoloDettaglio;
			}
			set
			{
				if (mSingoloDettaglio != value)
				{
					this.RaiseNotifyPropertyChanging("SingoloDettaglio");
					mSingoloDettaglio = value;
					this.RaiseNotifyPropertyChanged("SingoloDettaglio");
				}
			}
		}

		[DataMember]
		[Column(Name = "Name")] 
		public Boolean PreservaDettagliEsitoPositivo
		{
			get
			{
				return mPreservaDettagliEsitoPositivo;
			}
			set
			{
				if (mPreservaDettagliEsitoPositivo != value)
				{
					this.RaiseNotifyPropertyChanging("PreservaDettagliEsitoPositivo");
					mPreservaDettagliEsitoPositivo = value;
					this.RaiseNotifyPropertyChanged("PreservaDettagliEsitoPositivo");
				}
			}
		}

		[DataMember]
		public Boolean ForzaChiusura
		{
			get
			{
				return mForzaChiusura;
			}
			set
			{
				if (mForzaChiusura != value)
				{
					this.RaiseNotifyPropertyChanging("ForzaChiusura");
					mForzaChiusura = value;
					this.RaiseNotifyPropertyChanged("ForzaChiusura");
				}
			}
		}

		/// <summary>
		/// Unlike the other members this is an auto-property, so setting it raises no change
		/// notification.
		/// </summary>
		[DataMember]
		public bool DichiarazioniCompilate { get; set; }
	}
}
